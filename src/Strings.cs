/*
 * Keeps fixed game tables (item prices and item numbers as strings, reward numbers per date,
 * in-app product ids, episode places) plus a helper that hands out StringBuilder objects.
 */
using UnityEngine;
using System.Text;

public class Strings : MonoSingleton<Strings>
{
	//보상 가격 리스트(여자)
	public string[][] GIRL_ITEM_GOLD = new string[][] {
		new string[] { "7000", "10000", "5000", "20000" },
		new string[] { "7000", "10000", "5000", "20000" },
		new string[] { "7000", "10000", "5000", "20000" }
	};

	//보상 번호 리스트(여자)
	public string[][] GIRL_ITEM_NO = new string[][] {
		new string[] { "1", "2", "3", "10" },
		new string[] { "4", "5", "6", "11" },
		new string[] { "7", "8", "9", "12" },
		new string[] { "21", "22", "23", "30" }
	};

	//데이트 보상 번호 리스트
	public int[][] DATE_ITEM_NO = new int[][] {
		new int[] { 1, 2 },
		new int[] { 1, 2, 3 },
		new int[] { 4, 5 },
		new int[] { 4, 5, 6 },
		new int[] { 7, 8 },
		new int[] { 7, 8, 9 }
	};

	/// <summary>
	/// Prices are stored as text, so callers must parse them before doing arithmetic; the three
	/// entries line up with the three names in StringDatas.TARO_ITEM_NAME.
	/// </summary>
	public string[] TARO_ITEM_GOLD = new string[] { "2000", "3000", "5000" };

	public string[] MAGIC_ITEM_UPGRADE_GOLD = new string[] { "0", "0", "1500", "3000" };

	//인앱 구매 상품명
	public readonly string[] INAPP_PRODUCT_NAME = new string[] {"firstlove.heart3300", "firstlove.heart30000", "firstlove.heart73500", "firstlove.heart115000", "firstlove.package1"};

	public string MAGIC_MIRROR_GOLD = "10000";

	public string PLUS_SKINSHIP_COUNT_GOLD = "2000";

	//에피소드 장소 리스트
	public int[] EPISODE_PLACE = new int[] { 0, 0, 0, 0, 1, 1, 2, 3, 3, 4, 0, 5, 4, 0, 6, 0, 4, 7 };

	public int[] SYMBOL_IMG_BACKGROUND = new int[] { 3, 0, 2, 2, 2, 3, 1, 3, 0, 2, 2, 3, 2, 3, 2, 3 };

	public string[] HAPPY_ENDING_POINT = new string[] { "430", "260", "380" };

	/// <summary>
	/// Returns a new StringBuilder on every call, so callers such as DataPaser can chain
	/// AppendFormat and ToString without sharing or clearing a buffer.
	/// </summary>
	public StringBuilder sbBuilder()
	{
		return new StringBuilder();
	}
}
