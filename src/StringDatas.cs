/*
 * Holds display text built through Localization.Get: item and set names, tutorial lines, episode
 * titles, ending lines and scripted magic-test dialogue. Every field initializer runs when the
 * component instance is constructed, so each array keeps the strings looked up at that moment and
 * reading a field later does no new lookup. Each magic-test row is a four-string array: the
 * localized text of a name key, a fixed key such as b1_1 or p_a_2, a digit kept as text, and the
 * localized line.
 */
using UnityEngine;

/// <summary>
/// GIRL_ITEM_NAME has 3 rows of 4, the same shape as ImgDatas.GIRL_ITEM_LIST and
/// Strings.GIRL_ITEM_GOLD, and EPISODE_TITLE has 18 entries like Strings.EPISODE_PLACE.
/// TUTORIAL_TARO_MENT has 25 entries, with string.Empty at indexes 5, 6, 14, 15, 20 and 22, so text
/// keys drift from the indexes: index 7 holds TUTORIAL_TARO_MENT_6 and index 24 holds
/// TUTORIAL_TARO_MENT_19.
/// </summary>
public class StringDatas : MonoSingleton<StringDatas> {
	//보상 이름 리스트(여자)
	//(모자0 / 상의1 / 옷2 / 장비3)
	public string[][] GIRL_ITEM_NAME = new string[][] {
		new string[] { Localization.Get("PACKAGE_1_1"), Localization.Get("PACKAGE_1_2"), Localization.Get("PACKAGE_1_3"), Localization.Get("PACKAGE_1") },
		new string[] { Localization.Get("PACKAGE_2_1"), Localization.Get("PACKAGE_2_2"), Localization.Get("PACKAGE_2_3"), Localization.Get("PACKAGE_2") },
		new string[] { Localization.Get("PACKAGE_3_1"), Localization.Get("PACKAGE_3_2"), Localization.Get("PACKAGE_3_3"), Localization.Get("PACKAGE_3") }
	};

	//타로 세트 이름 리스트
	public string[] TARO_ITEM_NAME = new string[] { Localization.Get("SET_1"), Localization.Get("SET_2"), Localization.Get("SET_3") };

	//튜토리얼 타로 대사 리스트
	//클릭해서 다음으로 넘어가는 대사의 경우, 용이 날아간 후 출력되는 대사의 경우 string.Empty값이 들어감.
	//1, 2, 3, 4, 5, 8, 9, 10, 11, 12, 13, 14, 17, 18, 21, 22
	public string[] TUTORIAL_TARO_MENT = new string[] { Localization.Get("TUTORIAL_TARO_MENT_1"), Localization.Get("TUTORIAL_TARO_MENT_2"), Localization.Get("TUTORIAL_TARO_MENT_3"), Localization.Get("TUTORIAL_TARO_MENT_4"), Localization.Get("TUTORIAL_TARO_MENT_5"), string.Empty, string.Empty, Localization.Get("TUTORIAL_TARO_MENT_6"), Localization.Get("TUTORIAL_TARO_MENT_7"), Localization.Get("TUTORIAL_TARO_MENT_8"), Localization.Get("TUTORIAL_TARO_MENT_9"), Localization.Get("TUTORIAL_TARO_MENT_10"), Localization.Get("TUTORIAL_TARO_MENT_11"), Localization.Get("TUTORIAL_TARO_MENT_12"), string.Empty, string.Empty, Localization.Get("TUTORIAL_TARO_MENT_13"), Localization.Get("TUTORIAL_TARO_MENT_14"), Localization.Get("TUTORIAL_TARO_MENT_15"), Localization.Get("TUTORIAL_TARO_MENT_16"), string.Empty, Localization.Get("TUTORIAL_TARO_MENT_17"), string.Empty, Localization.Get("TUTORIAL_TARO_MENT_18"), Localization.Get("TUTORIAL_TARO_MENT_19") };

	//에피소드 타이틀 리스트
	public string[] EPISODE_TITLE = new string[] { Localization.Get("EPISODE_TITLE_1"), Localization.Get("EPISODE_TITLE_2"), Localization.Get("EPISODE_TITLE_3"), Localization.Get("EPISODE_TITLE_4"), Localization.Get("EPISODE_TITLE_5"), Localization.Get("EPISODE_TITLE_6"), Localization.Get("EPISODE_TITLE_7"), Localization.Get("EPISODE_TITLE_8"), Localization.Get("EPISODE_TITLE_9"), Localization.Get("EPISODE_TITLE_10"), Localization.Get("EPISODE_TITLE_11"), Localization.Get("EPISODE_TITLE_12"), Localization.Get("EPISODE_TITLE_13"), Localization.Get("EPISODE_TITLE_14"), Localization.Get("EPISODE_TITLE_15"), Localization.Get("EPISODE_TITLE_16"), Localization.Get("EPISODE_TITLE_17"), Localization.Get("EPISODE_TITLE_18") };

	//노멀, 해피 엔딩 대사 리스트
	public string[] ENDING_MENT = new string[] { Localization.Get("ENDING_LINES_1"), Localization.Get("ENDING_LINES_2"), Localization.Get("ENDING_LINES_3"), Localization.Get("ENDING_LINES_4") };

	//마법시험 실패0 대사(연조와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_0 = new string[][] {
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_0_1") },
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_0_2") }
	};

	//마법시험 실패1 대사(타로와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_1 = new string[][] {
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_1") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_2") },
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_3") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_4") }
	};

	//마법시험 실패2 대사(우하와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_2 = new string[][] {
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_1") },
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_2") },
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_3") }
	};

	//마법시험 성공0 대사(강테하와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_SUCCESS_0 = new string[][] {
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_0_1") },
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_0_2") },
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_0_3") },
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_0_4") }
	};

	//마법시험 성공1 대사(영조와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_SUCCESS_1 = new string[][] {
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_1_1") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_1_2") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_1_3") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_1_4") }
	};

	//마법시험 성공2 대사(우하와 같이한 엔딩을 절반 이상 봤을 때)
	public string[][] MAGIC_TEST_SUCCESS_2 = new string[][] {
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_2_1") },
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_2_2") },
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_2_3") },
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_2_4") }
	};

	//마법시험 실패0 대사(연조 재연결 X보다 우선순위가 높은 경우)
	public string[][] MAGIC_TEST_FAIL_0 = new string[][] {
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_FAIL_0_1") },
		new string[] { Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_0_2") },
		new string[] { Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_FAIL_0_3") },
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_FAIL_0_4") }
	};

	//마법시험 실패1 대사(타로 재연결 X보다 우선순위가 높은 경우)
	public string[][] MAGIC_TEST_FAIL_1 = new string[][] {
		new string[] { Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_1_1") },
		new string[] { Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_1_2") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_FAIL_1_3") },
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_FAIL_1_4") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_FAIL_1_5") },
		new string[] { Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_1_6") }
	};

	//마법시험 실패2 대사(우하 재연결 X보다 우선순위가 높은 경우)
	public string[][] MAGIC_TEST_FAIL_2 = new string[][] {
		new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_FAIL_2_1") },
		new string[] { Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_2_2") },
		new string[] { Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_FAIL_2_3") },
		new string[] { Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_FAIL_2_4") }
	};
}
