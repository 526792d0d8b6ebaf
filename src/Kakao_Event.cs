/// <summary>
/// Kakao_ event.
/// カカオイエロー用のイベント
/// 2015.1.6
/// </summary>
using IgaworksUnityAOS;
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Kakao channel reward panel. Clicking yes opens an external page and sets a flag. The next app
/// resume grants 300 once, stores KAKAO_YELLOW_KEY, and shows gObjBlck over the panel.
/// </summary>
public class Kakao_Event : EventManager
{
	public GameObject gObjBlck;

	/// <summary>
	/// Set only by the yes click and cleared on the next resume, so leaving and returning pays once
	/// per click.
	/// </summary>
	bool kakaoYellowFlag = false;

	void OnApplicationPause( bool pause)
	{
		if (pause)
		{
			
		}
		else 
		{
			// The flag is cleared before the coroutine starts, so a second resume does not start a
			// second reward.
			if(kakaoYellowFlag){
				kakaoYellowFlag = false;
				StartCoroutine(DelayGivePopup());
			} 
		}
	}

	/// <summary>
	/// ビヘイビアが表示された時に呼ばれる
	/// </summary>
	void OnEnable()
	{
		checkBtn();
	}

	/// <summary>
	/// すでに報酬を受け取っているかどうか
	/// </summary>
	public void checkBtn()
	{
		// Only activates the blocker once the key is stored; nothing here hides it again.
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.KAKAO_YELLOW_KEY))
		{
			gObjBlck.SetActive(true);
		}
	}
	
	/// <summary>
	/// クリックされたオブジェクトに応じて何かする関数
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		
		if("yes".Equals(gui.name)){
			kakaoYellowFlag = true;
			UnityEngine.Application.OpenURL("https://goto.kakao.com/@jaltevio");

		}
	}
	
	IEnumerator DelayGivePopup()
	{
		// Waits 0.2 seconds after resume before paying.
		yield return new WaitForSeconds(0.2F);
		// マネージャーにハートの保存をリクエスト
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		// Stored after the gold is given; checkBtn then shows the blocker right away.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.KAKAO_YELLOW_KEY, true);
		checkBtn();
	}
}
