/*
 * Drives the title bar: it shows gold, hides the back button during a magic test or date, and
 * routes clicks by object name to back, three free-reward ad sources and the heart popup. While
 * enabled it listens for ad reward events; for each it calls setPrefsGold, refreshes the gold
 * label and heart view and shows a notice. Rewards are skipped while the heart-event view is
 * active.
 */
using IgaworksUnityAOS;
using System;
using UnityEngine;

public class TitleView : EventManager
{
	public UILabel goldTxt;

	public UILabel[] uLabelPopupGoldTxt;

	public GameObject gObjBack;

    public GameObject[] hideADObject;

	private void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so rewards are granted only while the
		// title bar is active, and not while the heart-event popup, which pays them itself, is open.
		BecomeVideoAds.BecomeVideoAdsFinished += VideoAdsComplate;
		BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
		if (!object.Equals(GMOSmaADManager.Instance, null))
		{
			GMOSmaADManager.Instance.OnSmaAdVideoSuccess += OnGMOSuccess;
		}
		viewGoldUI();
		hideBackBtn();

        if(!SA_Singleton<BecomeAdPlugin>.Instance.isUseBecomeAd()){
            ActiveObject(hideADObject, false);
        }else{
            ActiveObject(hideADObject, true);
        }
	}

	private void OnDisable()
	{
		BecomeVideoAds.BecomeVideoAdsFinished -= VideoAdsComplate;
		BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
		if (!object.Equals(GMOSmaADManager.Instance, null))
		{
			GMOSmaADManager.Instance.OnSmaAdVideoSuccess -= OnGMOSuccess;
		}
	}

	/// <summary>
	/// Dispatch goes by GameObject name, so renaming a button detaches it from its action.
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		if ("back".Equals(gui.name))
		{
			// This only flags the press; Main handles it in its next Update.
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
		else if ("free1".Equals(gui.name))
		{
			GMOSmaADManager.Instance.GMOSmaADCanPlayVideo();
		}
		else if ("free2".Equals(gui.name))
		{
			BecomeVideoAds.Instance.showVideo();
		}
		else if ("free3".Equals(gui.name))
		{
			IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
		}
		else if ("heart".Equals(gui.name))
		{
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("heart", null, null, null, false);
		}
	}

	public void viewGoldUI()
	{
		int gold = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold();
		goldTxt.text = gold.ToString();
	}

	/// <summary>
	/// Writes the same gold value to every popup label; an empty array does nothing.
	/// </summary>
	public void popupViewGoldUI()
	{
		int gold = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold();
		for (int i = 0; i < uLabelPopupGoldTxt.Length; i++)
		{
			uLabelPopupGoldTxt[i].text = gold.ToString();
		}
	}

	/// <summary>
	/// Runs on enable, so it reflects the flags at that moment; the button keeps this state until
	/// the next call.
	/// </summary>
	public void hideBackBtn()
	{
		if (MagicTest_Event.mMagicTestFlag || Home_Event.mDateStartFlag)
		{
			gObjBack.SetActive(false);
		}
		else
		{
			gObjBack.SetActive(true);
		}
	}

	private void VideoAdsComplate()
	{
		if (MonoSingleton<Main>.Instance.heartEventEvent.gameObject.activeInHierarchy)
		{
			return;
		}
		// Fixed reward of 300, the same amount OnGMOSuccess uses.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		if (!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent, null))
		{
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		// The notice text is NGUI markup: HEART, the amount and GET_MENT are colored 1a2e45, and
		// [-] closes the color.
		string msg = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), 300, Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
	}

	/// <summary>
	/// Same flow as VideoAdsComplate, but it passes the offerwall's reported point count to
	/// setPrefsGold and shows that count in the notice.
	/// </summary>
	private void OfferwallSuccess(int _point)
	{
		if (MonoSingleton<Main>.Instance.heartEventEvent.gameObject.activeInHierarchy)
		{
			return;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(_point);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		if (!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent, null))
		{
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		string msg = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), _point, Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
	}

	private void OnGMOSuccess()
	{
		if (MonoSingleton<Main>.Instance.heartEventEvent.gameObject.activeInHierarchy)
		{
			return;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		if (!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent, null))
		{
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}
		string msg = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), 300, Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, null, null, false);
	}

    /// <summary>
    /// Sets every object in the array to the same active state.
    /// </summary>
    private void ActiveObject(GameObject[] _obj, bool _isActive){
        for(int i =0; i < _obj.Length; ++i){
            _obj[i].SetActive(_isActive);
        }
    }
}
