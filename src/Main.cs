/*
 * Runs scene navigation, fades, server time, timed-event popups, audio registration and
 * asset-bundle lookups from one singleton. onNextScene only records a target scene. Update notices
 * that mCur_scene differs from mOld_scene and starts StartLoadFade, which pushes the scene being
 * left onto mSceneStack, fades to black, unloads the old scene, loads the new one additively and
 * fades back. Back presses pop that history, and onFindScene pops it down to a chosen scene. The
 * static mBtnClickOff blocks input and change detection while transitions run.
 */
using com.adgather;
using com.sma.ads;
using IgaworksUnityAOS;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoSingleton<Main>
{
	/// <summary>
	/// Shared signature of onFadeIn and onFadeOut: a null object means the full-screen gObjBlack
	/// cover, and any other object is tweened itself.
	/// </summary>
	public delegate IEnumerator FadeInOut(GameObject obj);

	/// <summary>
	/// Each member's ToString() is the scene name passed to SceneManager and compared with the name
	/// of the object tagged SCENE, so names must match both.
	/// </summary>
	public enum SCENELIST
	{
		none,
		scene_intro,
		scene_intro_main,
		scene_load_asset,
		scene_home,
		scene_story_map,
		scene_date_start,
		scene_date_map,
		scene_diary,
		scene_charm,
		scene_story,
		scene_date_story,
		scene_ending,
		scene_prologue,
		scene_magic_test,
		scene_tutorial
	}

	public Popup popup;

	public GameObject gObjBlack;

	public GameObject titleBar;

	public Camera mMainCamera;

	public GameObject gObjClickParticle;

	/// <summary>
	/// Set by onClickBackBtn and consumed by the next Update, so on-screen back buttons take the
	/// same path as the Escape key.
	/// </summary>
	public bool mBackPressed;

	/// <summary>
	/// Set when a transition comes from popping mSceneStack; StartLoadFade then clears it instead
	/// of pushing the scene being left.
	/// </summary>
	private bool mPopFlag;

	public BuyHeart_Event buyHeartEvent;

	public HeartEvent_Event heartEventEvent;

	private bool mIsPakageTranBtn;

	/// <summary>
	/// Back history: each entry is a one-key dictionary mapping a left scene to the fade flag used
	/// on return (StartLoadFade always stores true).
	/// </summary>
	private Stack<Dictionary<SCENELIST, bool>> mSceneStack = new Stack<Dictionary<SCENELIST, bool>>();

	/// <summary>
	/// Names of timed events waiting for the timeEvent popup to close.
	/// </summary>
	private Queue<string> mTimeEvents = new Queue<string>();

	/// <summary>
	/// Read by the keys "illust", "background", "minicut" and "sound"; mAssetBundleNameTable holds
	/// string arrays of asset names under the same keys.
	/// </summary>
	public Hashtable mAssetBundleTable = new Hashtable();

	public Hashtable mAssetBundleNameTable = new Hashtable();

	public static System.Random random = new System.Random();

	/// <summary>
	/// Server time as text; after bindServerTime succeeds, serverTimeClock advances it once a
	/// second in yyyy-MM-dd HH:mm:ss form.
	/// </summary>
	public static string serverTime = string.Empty;

	/// <summary>
	/// Static, so repeated Awake calls start no second request; a pause clears it so the next
	/// resume asks again.
	/// </summary>
	public static bool serverTimeFlag = false;

	public string mBgmName = string.Empty;

	public string mEffectName = string.Empty;

	/// <summary>
	/// While true, Update skips taps, back presses and scene-change detection alike, so
	/// StartLoadFade and magicTestEnd set it for their whole run.
	/// </summary>
	public static bool mBtnClickOff = false;

	/// <summary>
	/// Seconds used by fadeIn and fadeOut; onNextScene can raise it for one transition, and
	/// StartLoadFade and onBackPressed put it back to 0.5.
	/// </summary>
	private float mFadeDuration = 0.5f;

	public SCENELIST mOld_scene;

	public SCENELIST mCur_scene;

	/// <summary>
	/// Fade flag of the pending transition, passed to StartLoadFade when Update notices the change.
	/// </summary>
	private bool mSceneFade;

	public FadeInOut onFadeIn { get; set; }

	public FadeInOut onFadeOut { get; set; }

	public bool isPakageTranBtn
	{
		get
		{
			return mIsPakageTranBtn;
		}
		set
		{
			mIsPakageTranBtn = value;
		}
	}

	private void OnEnable()
	{
		SA_Singleton<BecomeInappManager>.Instance.Init();
	}

	private void OnDisable()
	{
	}

	private void initAdComplete(bool flag)
	{
		onNextScene(SCENELIST.scene_intro, true, 0.5f);
	}

	private void EventSucceed_FaceBook(string response)
	{
		UnityEngine.Debug.LogError("[B21Plugin] 페이스북 보상");
		// The key is GOLD_EVENT with suffix 0 here and 1 in the next handler, so each reward runs
		// only while its own flag is unset, and the flag is set right after setPrefsGold.
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, 0).ToString();
		if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
		{
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
			heartEventEvent.checkBtn();
			heartEventEvent.setHeart();
		}
	}

	private void EventSucceed_Twitter(string response)
	{
		UnityEngine.Debug.LogError("[B21Plugin] 트위터 보상");
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, 1).ToString();
		if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
		{
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
			heartEventEvent.checkBtn();
			heartEventEvent.setHeart();
		}
	}

	private void Event_VideoAdFinished()
	{
		// Only a live DateStory_Event gets the charge; elsewhere a finished video does nothing
		// here.
		if (tallaDexSingleTone<DateStory_Event>.Instance != null)
		{
			tallaDexSingleTone<DateStory_Event>.Instance.chargeSkinShipCount();
		}
	}

	private void Start()
	{
		BC21ADLib.Init(BC21ADLib.Domain._7DAY, BC21ADLib.Orientation.portrait, new Vector2(720f, 1280f), true, true);
		SA_Singleton<BecomeAdPlugin>.Instance.initAd(null, null, BecomeAdPlugin.DOMAIN_7DAY);
		// A sleepTimeout of -1 is Unity's NeverSleep; with vSync off, the 60 frame target takes
		// effect.
		UnityEngine.Screen.sleepTimeout = -1;
		UnityEngine.QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 60;
		// The fade delegates are set before any transition can call them.
		onFadeIn = fadeIn;
		onFadeOut = fadeOut;
		titleBar.SetActive(false);
		// This only sets mCur_scene; the intro loads on the first Update that sees it differ from
		// mOld_scene.
		onNextScene(SCENELIST.scene_intro, true, 0.5f);
		// Timed server events: a kept user id checks at once; a new id checks when it arrives.
		Singleton<TimeEventManager>.Instance.OnHasEvent = openTimeEvent;
		Singleton<TimeEventManager>.Instance.StartCoroutine(Singleton<TimeEventManager>.Instance.getBecomeUserID());
		Singleton<TimeEventManager>.Instance.CheckEvent();
	}

	/// <summary>
	/// Shows each timed event in turn: one that arrives while the popup is open waits until it closes.
	/// </summary>
	private void openTimeEvent(DataServerEvent evt)
	{
		// A null evt, as sent by timeEventCallBack, only drains the queue.
		if (evt != null)
		{
			mTimeEvents.Enqueue(evt.evtName);
		}
		// For example, events A and B arrive together: A opens and B waits; closing A calls back
		// and opens B.
		if (!popup.timeEvent.activeSelf && mTimeEvents.Count > 0)
		{
			popup.OpenPopUP("timeEvent", mTimeEvents.Dequeue(), timeEventCallBack, null);
		}
	}

	private void timeEventCallBack(bool bOK, object caller)
	{
		openTimeEvent(null);
	}

	private void Awake()
	{
		if (!serverTimeFlag)
		{
			serverTimeFlag = true;
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getServerTime(bindServerTime));
		}
	}

	private void OnApplicationPause(bool pause)
	{
		// Pausing stops the clock and clears the flag, so resuming fetches fresh server time
		// instead of ticking on from the old value.
		if (pause)
		{
			serverTimeFlag = false;
			CancelInvoke("serverTimeClock");
		}
		else if (!serverTimeFlag)
		{
			serverTimeFlag = true;
			StartCoroutine(MonoSingleton<WWWNetwork>.Instance.getServerTime(bindServerTime));
		}
	}

	private void Update()
	{
		if (!mBtnClickOff)
		{
			if (Input.GetMouseButtonUp(0))
			{
				// Spawns the tap particle at the world point under the pointer when the button is
				// released.
				Vector3 position = mMainCamera.ScreenToWorldPoint(Input.mousePosition);
				GameObject clickParticle = UnityEngine.Object.Instantiate(gObjClickParticle);
				clickParticle.transform.localPosition = position;
			}
			// Back runs exactly one action, in priority order: close the open post window on Home,
			// close the top popup, handle intro main, confirm leaving a magic test, leave a date,
			// then pop history.
			if (Input.GetKeyDown(KeyCode.Escape) || mBackPressed)
			{
				mBackPressed = false;
				if (tallaDexSingleTone<Home_Event>.Instance && tallaDexSingleTone<Home_Event>.Instance.twitterWindow.transform.GetChild(0).gameObject.activeSelf)
				{
					tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().HidePostWindow();
				}
				else if (popup.popupStack.Count > 0)
				{
					UnityEngine.Debug.LogWarning("PopUp BackPress");
					popup.ClosPopUP(false);
					// Returning here skips the scene-change check until the next frame.
					return;
				}
				else if (mCur_scene == SCENELIST.scene_intro_main)
				{
					// On intro main, with ads allowed, back hides the banner and calls ReqADEnd
					// instead of quitting; with AD_NOT_SHOW set it quits at once.
					if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.AD_NOT_SHOW))
					{
						ZucksADManager.Instance.BannerHide();
						BC21ADLib.ReqADEnd();
					}
					else
					{
						Application.Quit();
					}
				}
				else if (MagicTest_Event.mMagicTestFlag)
				{
					string msg = Localization.Get("GIVE_UP_LEAVE_LINES");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg, magicTestPopupCallBack, null, true);
				}
				else if (Home_Event.mDateStartFlag && mCur_scene == SCENELIST.scene_date_map)
				{
					// During a date, back on the date map goes straight home; the next branch asks
					// before giving up in any other date scene except date story.
					MonoSingleton<Main>.Instance.onFindScene(SCENELIST.scene_home, true);
				}
				else if (Home_Event.mDateStartFlag && mCur_scene != SCENELIST.scene_date_story)
				{
					string msg2 = Localization.Get("REALLY_GIVE_UP_ASK");
					tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", msg2, tallaDexSingleTone<Home_Event>.Instance.dateXCallBack, null, true);
				}
				else if (mSceneStack.Count > 0)
				{
					StartCoroutine(onBackPressed());
				}
			}
			// Scene-change detector: mOld_scene is updated at once, so each onNextScene call
			// starts only one load.
			if (mOld_scene != mCur_scene)
			{
				StartCoroutine(StartLoadFade(mCur_scene, mOld_scene, mSceneFade));
				mOld_scene = mCur_scene;
			}
		}
	}

	public void dateEndCallBack(bool bOK, object caller)
	{
		if (bOK)
		{
			MonoSingleton<Main>.Instance.onFindScene(SCENELIST.scene_home, true);
		}
	}

	private void magicTestPopupCallBack(bool bOK, object caller)
	{
		if (bOK)
		{
			// Giving up sets this episode's MAGIC_TEST key and resets the magic-test statics;
			// inside the test scene it leaves through back, otherwise it only refreshes Home
			// behind a fade.
			string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST, MagicTest_Event.mEpisodeNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
			MagicTest_Event.mMagicTestFlag = false;
			MagicTest_Event.mLookFailFlag = false;
			MagicTest_Event.mEpisodeNo = 0;
			if (mCur_scene == SCENELIST.scene_magic_test)
			{
				onClickBackBtn();
			}
			else
			{
				StartCoroutine(magicTestEnd());
			}
		}
	}

	private IEnumerator magicTestEnd()
	{
		mBtnClickOff = true;
		yield return StartCoroutine(onFadeIn(null));
		if (tallaDexSingleTone<Home_Event>.Instance)
		{
			tallaDexSingleTone<Home_Event>.Instance.magicTestEndBtnRefresh();
		}
		yield return StartCoroutine(onFadeOut(null));
		mBtnClickOff = false;
	}

	public void onClickBackBtn()
	{
		mBackPressed = true;
	}

	/// <summary>
	/// Pops history down to the newest entry for cur_scene and goes there, dropping every scene
	/// above it; if no entry holds it, the stack is emptied and no change happens. With
	/// mFadeDuration at 0.5, a duration of 1.0 is kept and 0.3 becomes 0.5.
	/// </summary>
	public void onFindScene(SCENELIST cur_scene, bool fadeFlag, float duration = 0.5f)
	{
		while (mSceneStack.Count > 0)
		{
			Dictionary<SCENELIST, bool> sceneEntry = mSceneStack.Peek();
			if (sceneEntry.ContainsKey(cur_scene))
			{
				mPopFlag = true;
				mSceneStack.Pop();
				if (mFadeDuration < duration)
				{
					onNextScene(cur_scene, fadeFlag, duration);
				}
				else
				{
					onNextScene(cur_scene, fadeFlag, 0.5f);
				}
				break;
			}
			mSceneStack.Pop();
		}
	}

	/// <summary>
	/// Loads nothing itself: it records the target, fade flag and duration for Update and
	/// StartLoadFade, and starts the title-bar change at once, so the two fades can overlap.
	/// </summary>
	public void onNextScene(SCENELIST cur_scene, bool fadeFlag = true, float duration = 0.5f)
	{
		StartCoroutine(titleBarOnOff(cur_scene, fadeFlag));
		mCur_scene = cur_scene;
		mSceneFade = fadeFlag;
		mFadeDuration = duration;
	}

	/// <summary>
	/// Pops the newest entry and goes to its only key with the stored fade flag; the loop breaks
	/// after the first pair because each entry holds one. mFadeDuration returns to 0.5 after one
	/// fade length.
	/// </summary>
	private IEnumerator onBackPressed()
	{
		mBtnClickOff = true;
		Dictionary<SCENELIST, bool> sceneEntry = mSceneStack.Pop();
		foreach (KeyValuePair<SCENELIST, bool> dic in sceneEntry)
		{
			onNextScene(dic.Key, dic.Value);
			break;
		}
		mPopFlag = true;
		yield return new WaitForSeconds(mFadeDuration);
		mFadeDuration = 0.5f;
	}

	public void gameEnd(bool bOK, object caller)
	{
		if (bOK)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Home, diary and charm show the bar; with fadeFlag set, a bar that is already visible fades
	/// out and in again. Intro scenes hide it at once, and every other scene fades it out first
	/// when fadeFlag is set.
	/// </summary>
	private IEnumerator titleBarOnOff(SCENELIST cur_scene, bool fadeFlag)
	{
		switch (cur_scene)
		{
		case SCENELIST.scene_home:
		case SCENELIST.scene_diary:
		case SCENELIST.scene_charm:
			if (fadeFlag)
			{
				if (titleBar.activeSelf)
				{
					yield return StartCoroutine(onFadeOut(titleBar));
				}
				yield return StartCoroutine(onFadeIn(titleBar));
			}
			titleBar.SetActive(true);
			break;
		case SCENELIST.scene_intro:
		case SCENELIST.scene_intro_main:
			titleBar.SetActive(false);
			break;
		default:
			if (fadeFlag)
			{
				yield return StartCoroutine(onFadeOut(titleBar));
			}
			titleBar.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Unlike the scene overload, this one always fades.
	/// </summary>
	public IEnumerator titleBarOnOff(bool onOffFlag)
	{
		if (onOffFlag)
		{
			yield return StartCoroutine(onFadeIn(titleBar));
			titleBar.SetActive(true);
		}
		else
		{
			yield return StartCoroutine(onFadeOut(titleBar));
			titleBar.SetActive(false);
		}
	}

	/// <summary>
	/// Tweens alpha from 0 to 1 over mFadeDuration and returns after that time; with null it
	/// activates gObjBlack first and covers the screen.
	/// </summary>
	private IEnumerator fadeIn(GameObject obj)
	{
		GameObject target = null;
		if (obj != null)
		{
			target = obj;
		}
		else
		{
			target = gObjBlack;
			target.SetActive(true);
		}
		TweenAlpha ta = TweenAlpha.Begin(target, mFadeDuration, 1f);
		ta.from = 0f;
		yield return new WaitForSeconds(mFadeDuration);
	}

	/// <summary>
	/// Reverses fadeIn; only the gObjBlack cover is deactivated afterwards, and a given object
	/// stays active.
	/// </summary>
	private IEnumerator fadeOut(GameObject obj)
	{
		GameObject target = null;
		if (obj != null)
		{
			target = obj;
		}
		else
		{
			target = gObjBlack;
		}
		TweenAlpha ta = TweenAlpha.Begin(target, mFadeDuration, 0f);
		ta.from = 1f;
		yield return new WaitForSeconds(mFadeDuration);
		if (obj == null)
		{
			target.SetActive(false);
		}
	}

	/// <summary>
	/// Scenes listed here are never pushed to history, so back cannot return to them.
	/// </summary>
	private bool checkStackAdd(SCENELIST cur_scene)
	{
		if (cur_scene == SCENELIST.none || cur_scene == SCENELIST.scene_intro || cur_scene == SCENELIST.scene_prologue || cur_scene == SCENELIST.scene_ending || cur_scene == SCENELIST.scene_magic_test || cur_scene == SCENELIST.scene_load_asset || cur_scene == SCENELIST.scene_tutorial || cur_scene == SCENELIST.scene_date_start)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The old scene is unloaded only when the object tagged SCENE carries its name, so the first
	/// load from none goes straight to loading. Loads are additive and keep this object's scene
	/// loaded. Input stays blocked after scene_load_asset finishes loading.
	/// </summary>
	private IEnumerator StartLoadFade(SCENELIST cur_scene, SCENELIST old_scene, bool sceneFade)
	{
		mBtnClickOff = true;
		if (cur_scene == SCENELIST.scene_home)
		{
			Saebom.mMagicClothesFlag = false;
		}
		GameObject sceneRoot = GameObject.FindGameObjectWithTag("SCENE");
		if (sceneRoot && sceneRoot.name.Equals(old_scene.ToString()))
		{
			if (!mPopFlag)
			{
				if (checkStackAdd(old_scene))
				{
					Dictionary<SCENELIST, bool> sceneEntry = new Dictionary<SCENELIST, bool>();
					sceneEntry.Add(old_scene, true);
					mSceneStack.Push(sceneEntry);
				}
			}
			else
			{
				mPopFlag = false;
			}
			if (sceneFade)
			{
				yield return StartCoroutine(onFadeIn(null));
			}
			SceneManager.UnloadScene(sceneRoot.name);
		}
		Resources.UnloadUnusedAssets();
		AsyncOperation operation = SceneManager.LoadSceneAsync(cur_scene.ToString(), LoadSceneMode.Additive);
		while (!operation.isDone)
		{
			GC.Collect();
			yield return new WaitForEndOfFrame();
		}
		switch (cur_scene)
		{
		case SCENELIST.scene_intro_main:
		case SCENELIST.scene_load_asset:
		case SCENELIST.scene_prologue:
		case SCENELIST.scene_story_map:
			break;
		default:
			ZucksADManager.Instance.BannerShow();
			break;
		}
		if (sceneFade)
		{
			yield return StartCoroutine(onFadeOut(null));
			mFadeDuration = 0.5f;
		}
		if (cur_scene != SCENELIST.scene_load_asset)
		{
			mBtnClickOff = false;
		}
	}

	/// <summary>
	/// Reads the first Item element and the msgcode and msg fields, storing the latter two on
	/// WWWNetwork; only a success code sets serverTime and starts the clock.
	/// </summary>
	public void bindServerTime(string packet)
	{
		JSONObject response = new JSONObject(packet);
		if (response == null)
		{
			UnityEngine.Debug.LogError("Failed Result:" + packet);
			return;
		}
		JSONObject item = response["Item"][0];
		MonoSingleton<WWWNetwork>.Instance.MsgCode = int.Parse(MonoSingleton<WWWNetwork>.Instance.GetJsonField(response, "msgcode"));
		MonoSingleton<WWWNetwork>.Instance.Msg = MonoSingleton<WWWNetwork>.Instance.GetJsonField(response, "msg");
		if (MonoSingleton<WWWNetwork>.Instance.MsgCode != (int)WWWNetwork.MSGCODE.successed)
		{
			return;
		}
		serverTime = item["servertime"].str;
		// A second successful response (a resume while a request was in flight) restarts the one clock.
		CancelInvoke("serverTimeClock");
		InvokeRepeating("serverTimeClock", 0f, 1f);
	}

	public void serverTimeClock()
	{
		// Parsing and reformatting handle rollover: 23:59:59 ticks to 00:00:00 of the next day.
		DateTime dateTime = DateTime.Parse(serverTime).AddSeconds(1.0);
		serverTime = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
	}

	public void goldFailOpenOfferwall(bool bOK, object caller)
	{
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
	}

	/// <summary>
	/// The same name again is ignored, so the track does not restart; otherwise its clip is
	/// registered from the sound bundle before playing.
	/// </summary>
	public void playBgm(string bgmName)
	{
		if (!mBgmName.Equals(bgmName))
		{
			mBgmName = bgmName;
			AudioController.StopMusic();
			setAudioClip("Bgm", bgmName);
			AudioController.PlayMusic(bgmName);
		}
	}

	public void playSingleffect(string effectName)
	{
		setAudioClip("Effect", effectName);
		AudioController.Play(effectName);
	}

	/// <summary>
	/// Stops the previous effect by name, so effects played here do not overlap; playSingleffect
	/// stops nothing.
	/// </summary>
	public void playEffect(string effectName, bool dateFlag = false, float startTime = 0f, float endTime = 0f)
	{
		if (!string.Empty.Equals(mEffectName))
		{
			AudioController.Stop(mEffectName);
		}
		mEffectName = effectName;
		setAudioClip("Effect", effectName);
		AudioController.Play(effectName);
	}

	/// <summary>
	/// Adds a clip to the category once: it skips the add when the bundle has no matching clip or
	/// the category already holds an item of this name.
	/// </summary>
	public void setAudioClip(string categoryName, string audioClipName)
	{
		AudioClip audioClip = findAudioClip(audioClipName);
		if (!(audioClip == null))
		{
			AudioCategory category = AudioController.GetCategory(categoryName);
			if (category.AudioItems == null)
			{
				addAudioClip(audioClip, category);
			}
			else if (!findSoundName(category, audioClipName))
			{
				addAudioClip(audioClip, category);
			}
		}
	}

	private bool findSoundName(AudioCategory category, string audioClipName)
	{
		for (int i = 0; i < category.AudioItems.Length; i++)
		{
			if (category.AudioItems[i].Name.Equals(audioClipName))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The item takes the clip's own name, which findSoundName compares later; Bgm items loop their
	/// single subitem.
	/// </summary>
	private void addAudioClip(AudioClip audioClip, AudioCategory category)
	{
		AudioItem audioItem = new AudioItem();
		audioItem.Name = audioClip.name;
		if ("Bgm".Equals(category.Name))
		{
			audioItem.Loop = AudioItem.LoopMode.LoopSubitem;
		}
		audioItem.subItems = new AudioSubItem[1];
		AudioSubItem audioSubItem = new AudioSubItem();
		audioSubItem.Clip = audioClip;
		audioItem.subItems[0] = audioSubItem;
		AudioController.AddToCategory(category, audioItem);
	}

	public void endPlayEffect()
	{
		AudioController.StopAll();
	}

	/// <summary>
	/// Type 0 is illust, 1 background, 2 minicut and 3 sound. Returns the first listed name that
	/// contains both findKey and objName as substrings, so objName "a1" also matches "illust_a10"
	/// if that name comes first.
	/// </summary>
	private string findAssetBundleName(string objName, string findKey, int type)
	{
		string bundleType = string.Empty;
		switch (type)
		{
		case 0:
			bundleType = "illust";
			break;
		case 1:
			bundleType = "background";
			break;
		case 2:
			bundleType = "minicut";
			break;
		case 3:
			bundleType = "sound";
			break;
		}
		string[] assetNames = mAssetBundleNameTable[bundleType] as string[];
		if (assetNames != null)
		{
			for (int i = 0; i < assetNames.Length; i++)
			{
				if (assetNames[i].Contains(findKey) && assetNames[i].Contains(objName))
				{
					return assetNames[i];
				}
			}
		}
		return null;
	}

	private AssetBundle findAssetBundle(int type)
	{
		string bundleType = string.Empty;
		switch (type)
		{
		case 0:
			bundleType = "illust";
			break;
		case 1:
			bundleType = "background";
			break;
		case 2:
			bundleType = "minicut";
			break;
		case 3:
			bundleType = "sound";
			break;
		}
		return mAssetBundleTable[bundleType] as AssetBundle;
	}

	/// <summary>
	/// Returns null when no name matches; the background, minicut and audio lookups below follow
	/// the same pattern with their own key.
	/// </summary>
	public Sprite getIllustSprite(string spriteName)
	{
		Sprite sprite = null;
		string assetName = findAssetBundleName(spriteName, "illust_", 0);
		if (assetName != null)
		{
			AssetBundle assetBundle = findAssetBundle(0);
			sprite = assetBundle.LoadAsset(assetName, typeof(Sprite)) as Sprite;
		}
		return sprite;
	}

	public Sprite findBackground(string spriteName)
	{
		Sprite sprite = null;
		string assetName = findAssetBundleName(spriteName, "bg_", 1);
		if (assetName != null)
		{
			AssetBundle assetBundle = findAssetBundle(1);
			sprite = assetBundle.LoadAsset(assetName, typeof(Sprite)) as Sprite;
		}
		return sprite;
	}

	public Sprite findMinicut(string spriteName)
	{
		Sprite sprite = null;
		string assetName = findAssetBundleName(spriteName, "minicut_", 2);
		if (assetName != null)
		{
			AssetBundle assetBundle = findAssetBundle(2);
			sprite = assetBundle.LoadAsset(assetName, typeof(Sprite)) as Sprite;
		}
		return sprite;
	}

	public AudioClip findAudioClip(string audioName)
	{
		AudioClip audioClip = null;
		string assetName = findAssetBundleName(audioName, "mp3", 3);
		if (assetName != null)
		{
			AssetBundle assetBundle = findAssetBundle(3);
			audioClip = assetBundle.LoadAsset(assetName, typeof(AudioClip)) as AudioClip;
		}
		return audioClip;
	}

	/// <summary>
	/// True when the item number stored under GIRL_ITEM_ON_&lt;type&gt; equals _itemNo.
	/// </summary>
	public bool EquipItemCotains(int _type, int _itemNo)
	{
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, _type).ToString();
		int prefsInt = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
		if (_itemNo.Equals(prefsInt))
		{
			return true;
		}
		return false;
	}
}
