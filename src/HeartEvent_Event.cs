/// <summary>
/// Heart event_ event.
/// 基本のイベント
/// 2014.12.15
/// </summary>
using IgaworksUnityAOS;
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Free-heart event panel. It offers one-time social rewards, each tracked by a
/// "&lt;GOLD_EVENT&gt;_&lt;index&gt;" pref key, plus repeatable rewards from video ads and an
/// offerwall. Page-based rewards are granted when the app resumes, using flags set at click time.
/// Ad and post rewards arrive through events that are subscribed only while the panel is enabled.
/// </summary>
public class HeartEvent_Event : EventManager
{

	public GameObject[] items;
	public UILabel uLabelHeartTxt;

	public GameObject[] hideADObject;			//アド使って無い時は非表示
	

	/// <summary>
	/// Each flag is set when its external page is opened and is consumed in OnApplicationPause on
	/// the next resume.
	/// </summary>
	bool facebookFlag = false;			// フェイスブック用
	bool kakaoStoryFlag = false;		// ストーリー用フラグ
	bool twitterFlag = false;			// ツイッター用フラグ

	private static bool IsTwitterAuntifivated = false;
	bool isPosting = false;

	/// <summary>
	/// ビヘイビアが表示された時に呼ばれる
	/// </summary>
	void OnEnable()
	{
		checkBtn();
		// Every subscription here has a matching removal in OnDisable, so reward handlers never
		// run for a disabled panel.
		TwitterManager.Instance.OnTwitterPostSuccess += EventSucceed_Twitter;
		BecomeVideoAds.BecomeVideoAdsFinished += VideoAdsComplate;
		BecomeOfferwallAds.Event_OfferwallSuccess += OfferwallSuccess;
		GMOSmaADManager.Instance.OnSmaAdVideoSuccess += OnGMOSuccess;

		if (!BecomeAdPlugin.Instance.isUseBecomeAd()) {
			HideObject(hideADObject);
		}

	}

	void OnDisable(){
		TwitterManager.Instance.OnTwitterPostSuccess -= EventSucceed_Twitter;
		BecomeVideoAds.BecomeVideoAdsFinished -= VideoAdsComplate;
		BecomeOfferwallAds.Event_OfferwallSuccess -= OfferwallSuccess;
		GMOSmaADManager.Instance.OnSmaAdVideoSuccess -= OnGMOSuccess;
	}


	/// <summary>
	/// 戻ってきたときに報酬を渡す
	/// </summary>
	void OnApplicationPause( bool pause)
	{
		if (pause)
		{

		}
		else 
		{
			// Each flag is cleared before its coroutine starts, so one click rewards at most once.
			// The numbers 2, 4 and 3 match the switch cases that set these flags, and so the claim
			// keys. Nothing checks what the user did on the page.
			if(kakaoStoryFlag){
				kakaoStoryFlag = false;
				StartCoroutine(DelayGivePopup(2));
			} 
			if(twitterFlag){
				twitterFlag = false;
				StartCoroutine(DelayGivePopup(4));
			}
			if(facebookFlag){
				facebookFlag = false;
				StartCoroutine(DelayGivePopup(3));
			}
		}
	}
	
	/// <summary>
	/// すでに報酬を受け取っているかどうか
	/// </summary>
	public void checkBtn()
	{
		// Item index i maps to key "<GOLD_EVENT>_i", and a claimed item gets its "lock" child
		// shown. This only turns locks on; it never turns them off.
		for (int i = 0; i < this.items.Length; i++)
		{
			string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, i).ToString();
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(eventKey))
			{
				this.items[i].transform.FindChild("lock").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// クリックされたオブジェクトに応じて何かする関数
	/// </summary>
	public override void OnClick(GameObject gui)
	{
		MonoSingleton<Main>.Instance.playSingleffect("e_button");

		if("take".Equals(gui.name)){
			// The index is parsed from the parent's name the same way as in BuyHeart_Event, for
			// example "item_3" gives 3.
			int selectNo = int.Parse(gui.transform.parent.name.Split('_')[1]);

			// Case numbers equal item indices and claim-key indices. Case 1 posts through
			// TwitterManager and is rewarded in EventSucceed_Twitter. Cases 2–4 open a page and
			// set a flag for the resume reward.
			switch (selectNo) {
				case 0:
					break;
				case 1:
					// SNS Image
					Texture2D t2d = (Texture2D)Resources.Load("Social/social_img");
							
						// The localized template receives the localized download-URL string as its
						// single argument.
						string message = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("HEART_EVENT_TWITTER_POST_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();

						TwitterManager.Instance.OnTwitterScreenShotPosting(message, t2d);


					break;
				case 2:
					kakaoStoryFlag = true;
					UnityEngine.Application.OpenURL("https://story.kakao.com/ch/7daygame");
					break;
				case 3:
					facebookFlag = true;
					UnityEngine.Application.OpenURL("https://www.facebook.com/7daygame");
					break;
				case 4:
					twitterFlag = true;
					UnityEngine.Application.OpenURL("https://twitter.com/7daylife");
					break;
			}
		} else if("free1".Equals(gui.name)){

			GMOSmaADManager.Instance.GMOSmaADCanPlayVideo();

		} else if("free2".Equals(gui.name)){

			BecomeVideoAds.Instance.showVideo();

		} else if("free3".Equals(gui.name)){

			IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
		}
	}

	IEnumerator DelayGivePopup( int keyNo )
	{
		// Waits 0.2 seconds after resume before granting the reward.
		yield return new WaitForSeconds(0.2F);
		// マネージャーにハートの保存をリクエスト
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		// Marks keyNo as claimed. The checkBtn call below then shows that item's lock.
		string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, keyNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey, true);

		// 自身のハートを更新
		setHeart();
		checkBtn();
	}

	// ハートをセットする関数
	public void setHeart()
	{
		int heart = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold();
		this.uLabelHeartTxt.text = heart.ToString();
	}

	void EventSucceed_Twitter(){
		string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, 1).ToString();
		// Index 1 is the post reward. It pays only on the first success; later successes just show
		// the already-received popup.
		if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(eventKey)){
			// マネージャーにハートの保存をリクエスト
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
			// タイトルバー(ゴールドとジェムの部分)の値を更新
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean( eventKey, true);
			checkBtn();
			// 自身のハートを更新
			setHeart();

			// The message is the localized heart word, then the amount, then the localized get
			// text, all inside the same label markup.
			string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", 
			                                                                       Localization.Get("HEART"),300,Localization.Get("GET_MENT")).ToString();
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
		} else {
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", "[1a2e45]既にハートを受けてい[-]", null, null, false);
		}
	}

	/// <summary>
	/// A fixed 300 with no claim key, so every finished video pays again.
	/// </summary>
	void VideoAdsComplate(){
		// マネージャーにハートの保存をリクエスト
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		

		// 自身のハートを更新
		setHeart();
		
		string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", 
		                                                                       Localization.Get("HEART"),300,Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
	}

	/// <summary>
	/// The amount comes from the offerwall event. Besides this panel's setPrefsGold call, it
	/// refreshes the label on Main's buyHeartEvent when that reference is set.
	/// </summary>
	void OfferwallSuccess(int _point){

		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(_point);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

		if(!object.Equals(MonoSingleton<Main>.Instance.buyHeartEvent, null)){
			MonoSingleton<Main>.Instance.buyHeartEvent.setHeart();
		}

		string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", 
		                                                                       Localization.Get("HEART"), _point, Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
	}

	/// <summary>
	/// Same fixed 300 reward as the video handler, paid on every success event.
	/// </summary>
	void OnGMOSuccess(){
		// マネージャーにハートの保存をリクエスト
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
		// タイトルバー(ゴールドとジェムの部分)の値を更新
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		
		// 自身のハートを更新
		setHeart();
		
		string mess = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", 
		                                                                       Localization.Get("HEART"),300,Localization.Get("GET_MENT")).ToString();
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", mess, null, null, false);
	}

	/// <summary>
	/// Hides each ad-only object and never reactivates it.
	/// </summary>
	void HideObject(GameObject[] _obj){
		for(int i=0; i<_obj.Length; i++){
			_obj[i].SetActive(false);
		}
	}
}
