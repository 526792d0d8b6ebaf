/*
 * Drives the home screen. Start rebuilds the heroine's and Taro's looks, the charm slider and the
 * tab rows from PlayerPrefsManager. It then reads static flags set by other scenes (hidden story,
 * magic test, date start) and the saved episode number, and either leaves for another scene or
 * lays out the home, test or date-start screen. OnClick routes button clicks by GameObject name,
 * and item rows are found by parsing their grandparent's name. Buying spends gold, saves an
 * ownership flag and equips the item at once. Equipping writes a GIRL_ITEM_ON or TARO_ITEM_ON
 * slot, and the looks and row buttons are then rebuilt from those saved values.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton event handler for the home scene. OnClick overrides the base manager's click hook,
/// while Start and OnApplicationPause are Unity callbacks.
/// </summary>
public class Home_Event : EventManagerSingleTone<Home_Event> {
	// 背景
	public UI2DSprite background;

	/// <summary>
	/// onOffPanel shows one of these two panels and hides the other behind a fade: 0 shows the
	/// contents panel and 1 shows the ending panel.
	/// </summary>
	public GameObject gObjContentsPanel;
	public GameObject gObjEndingPanel;

	// 탭메뉴
	public UIToggle[] tabs;
	// 탭 내용물들
	public GameObject[] tabItems;
	// 타로 탭 내용물들
	public GameObject[] tabTaroItems;
	// 남자탭 
	private int mTabNo = 1;

	// 마법의 상자 버튼 오브젝트
	public GameObject gObjMagicBox;
	// 이야기 버튼 오브젝트
	public GameObject gObjStory;
	// 대화 버튼 오브젝트
	public GameObject gObjDate;
	// 생얼 버튼 오브젝트
	public GameObject gObjDiary;
	// 시험 버튼 오브젝트
	public GameObject gObjMagicTest;

	// 타로 만남요청 오브젝트
	public GameObject gObjStarBalloon;
	// 타로 꿀팁 오브젝트
	public GameObject gObjTipBalloon;

	// 주인공
	public Saebom saebom;

	// 타로
	public Taro taro;

	// 진척도(하트모양)
	public UISlider uSliderCharm;

	// 주인공 캐릭터 옷갈아입기 파티클
	public GameObject gObjGirlClothsParticle;

	// 타로 캐릭터 옷갈아입기 파티클
	public GameObject gObjTaroClothsParticle;

	// 남자 상단 탭 메뉴
	public GameObject[] gObjMenSelectTab;

	// 에피소드 탭 메뉴
	public GameObject gObjTab2;

	// 데이트 시작 OK 버튼
	public GameObject gObjDateO;
	// 데이트 시작 취소 버튼
	public GameObject gObjDateX;

	// 숨겨진 story열기 플래그
	public static bool mHiddenStoryFlag = false;

	// 배경 스프라이트
	public Sprite[] spObjBackground;

	// 에피소드
	private int mEpisodeNo;

	/// <summary>
	/// Purchase confirmation window. Buy clicks store its post data first, and the purchase methods
	/// activate it and set which character it shows.
	/// </summary>
	public GameObject twitterWindow;
	/// <summary>
	/// Start hides this button once SPECIAL_PACKAGE_KEY is saved.
	/// </summary>
	public GameObject packageBtn;

	/// <summary>
	/// 데이트 시작
	/// </summary>
	public static bool mDateStartFlag;

	//리뷰를 하지 않고 팝업을 넘겼을 때 리뷰를 한 유효한 판정(한 경우, true)
	public static bool mReviewFlag = false;

	/// <summary>
	/// Set when the player agrees to open the review page. OnApplicationPause uses it up on the
	/// next resume to grant the review reward once.
	/// </summary>
	private bool reviewRewardFlag = false;

	// Use this for initialization
	void Start () {
		MonoSingleton<Main>.Instance.playBgm("bgm_myroom");

		//패키지를 샀다면 비활성화된다
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			packageBtn.SetActive(false);
		}

		// 배너 광고 show
		ZucksADManager.Instance.BannerShow();

		// 탭메뉴 기본 open
		openTab (true);

		// 배경 기본
		setBackground (1);

		// mEpisodeNo is assigned only here, so OnClick and PacKagePopupTodayOpen use the value
		// read at scene start.
		mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);

		// 마법의 상자 기본 오픈 열기
		MagicBox_Event.mBtnOpenNo = 4;

		// 탭메뉴 내용물 세팅
		if (!mDateStartFlag) {
			// In date-start mode this call is skipped, because setDateStartUI fills the rows
			// itself after forcing the tab to the episode's man.
			setTabItemData (mTabNo);
		}

		// 타로 탭메뉴 내용물 세팅
		setTaroItemData ();

		// 주인공 룩변경
		saebomLookChange ();

		// 타로 룩변경
		taroLookChange ();

		// 진척도 체크
		checkCharmHeart ();


		// The home panel fade is started before the branches below, including the ones that leave
		// the scene.
		StartCoroutine(onOffPanel (0));
		// 숨겨진 스토리 여는 플래그가 활성화 되어 있으면, 엔딩 화면으로 이동
		if (mHiddenStoryFlag) {
			// The flag is cleared before switching scenes so the next Home start does not jump to
			// the ending again. The fixed value 3 is handed to Ending_Event.
			mHiddenStoryFlag = false;
			Ending_Event.mEndingMenNo = 3;
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending);
			return;

		} else {
			// 시험 열기 플래그가 활성화 되어 있으면, 시험 보기 화면으로 연결
			if (MagicTest_Event.mMagicTestFlag) {
				// Test layout: only the magic box and test buttons stay visible and the second tab
				// is selected. magicTestEndBtnRefresh brings the other buttons back.
				gObjMagicBox.SetActive (true);
				gObjStory.SetActive (false);
				gObjDate.SetActive (false);
				gObjDiary.SetActive (false);
				gObjMagicTest.SetActive (true);
				openTab (false);
			} else {
				// 데이트 시작 플래그가 활성화 되어 있으면, 데이트 시작 화면으로 세팅
				if (mDateStartFlag) {
					// Date-start layout: every home button is hidden and only the O and X date
					// buttons show, over the date background.
					setBackground (2);

					gObjMagicBox.SetActive (false);
					gObjStory.SetActive (false);
					gObjDate.SetActive (false);
					gObjDiary.SetActive (false);
					gObjMagicTest.SetActive (false);
					gObjDateO.SetActive (true);
					gObjDateX.SetActive (true);
					setDateStartUI ();
				} else {
						// 에피소드 5, 9, 13번은 스토리 시작시에 시험을 체크 해야 하므로..
						if (mEpisodeNo == 5 || mEpisodeNo == 9|| mEpisodeNo == 13) {
							// Episodes 5, 9 and 13 send the player to the test scene on every Home
							// start until MAGIC_TEST_<episode> is saved. This method never writes
							// that flag.
							if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST + "_" + mEpisodeNo)) {
								MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_magic_test);
								return;
							}
						} else if (mEpisodeNo == 8 || mEpisodeNo == 14|| mEpisodeNo == 18) {
							// The charm flag is written before the transition, so the charm scene
							// opens only once each for episodes 8, 14 and 18.
							if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.CHARM_CHECK + "_" + mEpisodeNo)) {
								MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.CHARM_CHECK + "_" + mEpisodeNo, true);
								MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_charm, false);
								return;
							}
						} else if (mEpisodeNo == 4 || mEpisodeNo == 12) {
							// The review popup appears at episodes 4 and 12 until REVIEW_KEY is
							// saved. mReviewFlag is static, so once the player answers, the popup
							// stays away for the rest of this run even after a decline.
							if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.REVIEW_KEY) && !mReviewFlag) {
								string popupStr = Localization.Get("REVIEW_LINES");
								tallaDexSingleTone<Popup>.Instance.OpenPopUP ("notice", popupStr, reviewPopupCallBack, null, true);
							}
						}else if (mEpisodeNo == 6 || mEpisodeNo == 11 || mEpisodeNo == 16) {
							// This branch only marks MIDDLEAD_KEY_<episode> as saved; nothing else
							// happens here.
							if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.MIDDLEAD_KEY + "_" + mEpisodeNo)) {
								MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.MIDDLEAD_KEY + "_" + mEpisodeNo, true);
							}
						}

					// 패키지 특별건을 열지 여부 체크
					if (mEpisodeNo == 5 || mEpisodeNo == 9|| mEpisodeNo == 16) {
						// Reached only when no branch above left the scene, for example episode 5
						// with its test already passed.
						PacKagePopupTodayOpen (false,mEpisodeNo);
					}
				}
			}
		}

		// 매일 1회 출력
		PacKagePopupTodayOpen(true);
	}

	/// <summary>
	/// 데이트 시작시 UI 상태 세팅
	/// </summary>
	private void setDateStartUI ()
	{
		// Maps the episode to the man whose tab stays visible and to the DATE_ITEM_NO row to
		// check. Episode 4 gives tab 0 and row 0, episode 8 gives tab 1 and row 2, episode 14
		// gives tab 2 and row 4. Any other episode falls back to tab 0 and row 0.
		int episodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		
		int menTabIdx = 0; // 남자탭 인덱스
		int chkNo = 0; // 에피소드 인덱스
		switch (episodeNo) {
		case 4:
			menTabIdx = 0;
			chkNo = 0;
			break;
		case 8:
			menTabIdx = 1;
			chkNo = 2;
			break;	
		case 14:
			menTabIdx = 2;
			chkNo = 4;
			break;	
		}
		
		// Collects the item number worn in each of slots 0–2; stripItem writes 0 for an empty
		// slot.
		int[] itemArr = new int[3];
		for (int ii = 0; ii < 3; ii++) {
			string checkFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, ii).ToString ();
			int itemCheckNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (checkFlag);
			itemArr [ii] = itemCheckNo;
		}
		
		// Counts the worn items that appear in the episode's required list. For example, if worn
		// {1, 5, 0} were checked against a list {1, 5, 9}, the count would be 2 and the O button's
		// lock child would hide. With a single match the lock stays shown.
		int equipCnt = 0;
		int[] checkDate = MonoSingleton<Strings>.Instance.DATE_ITEM_NO [chkNo];
		for(int i1 = 0; i1<itemArr.Length; i1++){
			for(int i2 = 0; i2<checkDate.Length; i2++){
				if(itemArr[i1] == checkDate[i2]){
					equipCnt++;
				}
			}
		}

		if(equipCnt >= 2){
			gObjDateO.transform.FindChild("lock").gameObject.SetActive(false);
		}else{
			gObjDateO.transform.FindChild("lock").gameObject.SetActive(true);
		}

		// The tip balloon replaces the meet balloon, the episode tab hides, and every man tab
		// except the episode's one is hidden. onOffStartDateBtn undoes all of this.
		gObjStarBalloon.SetActive (false);
		gObjTipBalloon.SetActive (true);
		gObjTab2.SetActive (false);
		for (int ii = 0; ii < gObjMenSelectTab.Length; ii++) {
			if (ii != menTabIdx) {
				gObjMenSelectTab [ii].SetActive (false);	
			}
		}

		// Tab numbers are 1-based, while menTabIdx is the 0-based index of the tab left visible.
		mTabNo = menTabIdx + 1;
		setTabItemData (mTabNo);
	}

	/// <summary>
	/// 배경 choice
	/// </summary>
	/// <param name="type">Type.</param>
	private void setBackground (int type)
	{
		// 배경 종류.
		string bgName = string.Empty;
		// Type 1 picks the home background and type 2 the date-start background. The sprite is
		// looked up by name in spObjBackground and is null when no entry matches.
		if (type == 1) {
			// 기본
			bgName = "p1_1_bg1";
		} else if (type == 2) {
			// 데이트시작
			bgName = "bg_47";
		}
		
		background.sprite2D = findBackground (bgName);
	}

	// 시험 종료 했을 때
	public void magicTestEndBtnRefresh ()
	{
		// Reverses Start's test layout: the story, date and diary buttons return, the test button
		// hides and the first tab is selected again.
		gObjStory.SetActive (true);
		gObjDate.SetActive (true);
		gObjDiary.SetActive (true);
		gObjMagicTest.SetActive (false);
		openTab (true);
	}

	// 메인 메뉴 열기.
	private void openTab (bool firstTab)
	{
		// tabs[0] and tabs[1] are set as an opposite pair; true selects the first.
		if (firstTab) {
			tabs [0].Set (true);
			tabs [1].Set (false);
		} else {
			tabs [0].Set (false);
			tabs [1].Set (true);
		}
	}

	//アプリ機能復帰時の処理
	void OnApplicationPause (bool pause)
    {
        // Only the resume edge matters here. When the player comes back after opening the review
        // page, the flag is cleared and the reward is started, so later resumes give nothing.
        if(pause)
        {
        }
        else if (reviewRewardFlag)
        {
            reviewRewardFlag = false;

            //リワードを付与
            StartCoroutine(DelayReviewReward());
        }
    }

	// 리뷰 보상지급 일시정지
	private IEnumerator DelayReviewReward()
	{
		// Waits one second after resuming before handing out the reward.
		yield return new WaitForSeconds(1f);

		// Saving REVIEW_KEY keeps the review popup away in later runs. setPrefsGold is called with
		// 500 and the title bar gold is redrawn before the notice opens.
		mReviewFlag = false;
		//リワードを付与
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.REVIEW_KEY, true);
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(500);
        MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

		string popupStr = Localization.Get ("HEART_500_GET");
		tallaDexSingleTone<Popup>.Instance.OpenPopUP ("notice", popupStr);
	}

	/// <summary>
	/// 클릭 이벤트 처리.
	/// </summary>
	/// <param name="gui">클릭한 오브젝트.</param>
	public override void OnClick (GameObject gui)
	{
		// 터치시 사운드
		MonoSingleton<Main>.Instance.playSingleffect ("e_button");

		// 남자메뉴 탭
		if (gui.name.IndexOf ("ManTab_") >= 0) {
			// Tab buttons are named ManTab_<n>. For example, ManTab_2 sets mTabNo to 2 and refills
			// the rows for that man.
			mTabNo = int.Parse (gui.name.Split('_')[1]);
			setTabItemData (mTabNo);
		}
		// 마법의 상자
		else if ("MagicBox".Equals(gui.name)) {
			tallaDexSingleTone<Popup>.Instance.OpenPopUP ("magicBox");
		}
		// 스토리 = 이야기
		else if ("Story".Equals(gui.name)) {
			// 19번 에피소트 이상시는, 엔딩화면
			if(mEpisodeNo >= 19){
				// From episode 19 on, Story leads to the ending instead of the story map.
				int endingMenNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN);
				// A negative or never-written ENDING_MEN means no ending man has been chosen yet, so
				// the in-scene ending panel opens instead.
				if(endingMenNo < 0 || !PlayerPrefs.HasKey(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN)){
					StartCoroutine(onOffPanel(1));
				}else{
					Ending_Event.mEndingMenNo = endingMenNo;
					MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending);
				}
			} else {
				// Date episodes 4, 8 and 14 open the date-start scene until DATE_START_<episode>
				// is saved; after that they go to the story map.
				if (mEpisodeNo == 4 || mEpisodeNo == 8 || mEpisodeNo == 14) {
					if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (MonoSingleton<PlayerPrefsManager>.Instance.DATE_START + "_" + mEpisodeNo)) {
						MonoSingleton<Main>.Instance.onNextScene (Main.SCENELIST.scene_story_map);
					} else {
						MonoSingleton<Main>.Instance.onNextScene (Main.SCENELIST.scene_date_start);
					}
				} else {
					MonoSingleton<Main>.Instance.onNextScene (Main.SCENELIST.scene_story_map);
				}
			}
		} 
		// 대화 
		else if ("Date".Equals(gui.name)) {
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_map);
		}
		// 생얼
		else if ("Diary".Equals(gui.name)) {
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_diary);
		}
		// 시험 - 준비 완료 버튼
		else if ("ready".Equals(gui.name)) {
			// 시험화면으로 가기.
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_magic_test);
		}
		// 아이템 구매버튼
		else if ("buy".Equals(gui.name)) {
			// Buy buttons sit two levels under the item row, so the row name is read from the
			// grandparent. For example, taro_item_3 yields Taro item 3 from its third part.
			if(gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0){
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split('_')[2]);
				
				//캐릭터 상세정보창 > 구매(트위터화면에)행동 예약
				string itmenNm = gui.transform.parent.parent.FindChild("name").GetComponent<UILabel>().text;
				twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(itmenNm, TwitterToItemBuy.EItemType.single , "+0");
				
				buyTaroItem(itemNo);
			}else{
				// Heroine rows carry the slot number in the second part of their name, and slot 3
				// is the set.
				int itemType = int.Parse(gui.transform.parent.parent.name.Split('_')[1]);
				
				//캐릭터 상세정보창 > 구매(트위터화면에)행동 예약
				string itmenNm = gui.transform.parent.parent.FindChild("name").GetComponent<UILabel>().text;
				TwitterToItemBuy.EItemType buyType = TwitterToItemBuy.EItemType.single;
				
				//캐릭터 호감도 상승 수치(UI수치)를 가져온다
				string addCharm = gui.transform.parent.parent.FindChild("charm").GetComponentInChildren<UILabel>().text;
				if (itemType == 3)
				{
					// A set purchase is refused with a notice when any one of the current man's
					// three items is already owned.
					if (checkSetItem())
					{
						string str = Localization.Get ("PAKAGE_BUY_FAIL");
						tallaDexSingleTone<Popup>.Instance.OpenPopUP ("notice", str);
						return ;
					}
					buyType = TwitterToItemBuy.EItemType.set;
				}
				
				// Post data is stored before buyItem, which reaches bindBuyItme and activates the
				// window only if the gold check passes.
				twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(itmenNm, buyType, addCharm);
				
				buyItem(itemType);
			}
		}
		// 옷입기
		else if("put_on".Equals(gui.name)){
			if(gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0){
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split('_')[2]);
				equipTaroItem(itemNo);
			}else{
				int itemType = int.Parse(gui.transform.parent.parent.name.Split('_')[1]);
				// The item number comes from GIRL_ITEM_NO for the current man tab and slot, so it
				// matches the item shown in that row.
				int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[mTabNo-1][itemType]);
				equipItem(itemType, itemNo);
			}
		}
		// 옷벗기
		else if("strip".Equals(gui.name)){
			if(gui.transform.parent.parent.name.IndexOf("taro_item_") >= 0){
				int itemNo = int.Parse(gui.transform.parent.parent.name.Split('_')[2]);
				stripTaroItem(itemNo);
			}else{
				int itemType = int.Parse(gui.transform.parent.parent.name.Split('_')[1]);
				stripItem(itemType);
			}
		}
		// 타로 만남요구
		else if("StarBalloonBtn".Equals(gui.name)){
			StartCoroutine(taroTipBallon());
		}
		// 데이트 start
		else if("date_o".Equals(gui.name)){
			MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_map);
		}else if("date_x".Equals(gui.name)){
			string popupStr = Localization.Get("REALLY_GIVE_UP_ASK");
			// Giving up takes two popups: the confirmation handled by dateXCallBack, then a help
			// notice handled by dateXGoHomeCallBack.
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr,dateXCallBack, null, true);
		}
		// 패키지
		else if("package".Equals(gui.name)){			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package");
		}
	}

    //데이트 시작 X버튼
    public void dateXCallBack(bool bOK, object caller)
    {
        // Only OK moves on; cancelling leaves the date-start screen as it is.
        if(bOK)
        {
			string popupStr = Localization.Get("DATE_GIVE_UP_HELP_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr, dateXGoHomeCallBack);
        }
    }

    public void dateXGoHomeCallBack(bool bOK, object caller)
    {
        // Runs whichever button closed the help notice.
        StartCoroutine(onOffStartDateBtn());
    }

	// 데이트 시작전 페이드 OFF, On처리.
	public IEnumerator onOffStartDateBtn ()
	{
		// Clearing the static flag first stops later equip and strip calls from re-running
		// setDateStartUI. The layout changes happen between the fade-in and the fade-out, so they
		// stay hidden.
		mDateStartFlag = false;
        StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));
		
		yield return StartCoroutine (MonoSingleton<Main>.Instance.onFadeIn (null));

		setBackground(1);
		gObjMagicBox.SetActive (true);
		gObjStory.SetActive (true);
		gObjDate.SetActive (true);
		gObjDiary.SetActive (true);
		gObjMagicTest.SetActive (false);
		gObjDateO.SetActive (false);
		gObjDateX.SetActive (false);
		gObjStarBalloon.SetActive (true);
		gObjTipBalloon.SetActive (false);
		gObjTab2.SetActive (true);
		for (int ii = 0; ii < gObjMenSelectTab.Length; ii++) {
			gObjMenSelectTab [ii].SetActive (true);
		}

		// mTabNo still holds the man chosen by setDateStartUI.
		setTabItemData (mTabNo);

        StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));
		StartCoroutine (MonoSingleton<Main>.Instance.onFadeOut (null));
	}

	/// <summary>
	/// 타로 꿀팁 대화창 출력 On.Off.
	/// </summary>
	private IEnumerator taroTipBallon ()
	{
		// Shows the tip balloon in place of the meet balloon for five seconds, then swaps them
		// back.
		gObjStarBalloon.SetActive (false);
		gObjTipBalloon.SetActive (true);

		yield return new WaitForSeconds (5.0f);
		gObjStarBalloon.SetActive (true);
		gObjTipBalloon.SetActive (false);
	}

	// 리뷰 페이지에 접속했는가 아닌가를 판단하는 CallBack
	private void reviewPopupCallBack(bool bOK, object caller)
	{
		// Marked as answered whether the player accepts or declines, which stops the Start popup
		// for this run. Only accepting arms the resume reward.
		mReviewFlag = true;
		if (bOK)
		{
			reviewRewardFlag = true;
			// 링크로 이동시킴.
			Application.OpenURL (Localization.Get ("REVIEW-AND-URL"));
		}
	}

	// 패널 on.off
	public IEnumerator onOffPanel(int panelNo){
		// home 화면 켜기
		if (panelNo == 0) {
			// The title bar toggle is not awaited, but the panel swap waits for the fade-in to
			// finish so the swap is not seen.
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(true));

			yield return StartCoroutine (MonoSingleton<Main>.Instance.onFadeIn (null));
			
			gObjContentsPanel.SetActive (true);
			gObjEndingPanel.SetActive (false);
			
			yield return StartCoroutine (MonoSingleton<Main>.Instance.onFadeOut (null));
		}
		// 엔딩 화면 켜기
		else if (panelNo == 1) {
			StartCoroutine(MonoSingleton<Main>.Instance.titleBarOnOff(false));

			yield return StartCoroutine (MonoSingleton<Main>.Instance.onFadeIn (null));
			
			gObjContentsPanel.SetActive (false);
			gObjEndingPanel.SetActive (true);
			
			yield return StartCoroutine (MonoSingleton<Main>.Instance.onFadeOut (null));
		}
	}

	
	/// <summary>
	/// 하트 체크.
	/// </summary>
	private void checkCharmHeart ()
	{
		int charmPoint = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
		// The ×100 and ÷100 cancel out, so the slider gets charm / 300. For example, 150 gives 0.5
		// and 300 fills the slider.
		float charmRate = ((float)charmPoint / 300.0f * 100.0f) / 100.0f;
		uSliderCharm.value = charmRate;
	}

	/// <summary>
	/// 세트템 사이에 남자탭의 장비 아이템이 갖추어져 있는지 체크
	/// </summary>
	/// <returns><c>true</c>, if set item was checked, <c>false</c> otherwise.</returns>
	private bool checkSetItem ()
	{
		// Returns true as soon as any of the three items for the current man tab has its
		// GIRL_ITEM_<slot>_<no> flag saved. It returns false only if none do.
		bool flag = false;
		for (int i = 0; i < 3; i++) {
			int girlItemNo = int.Parse (MonoSingleton<Strings>.Instance.GIRL_ITEM_NO [mTabNo - 1] [i]);
			string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, i, girlItemNo).ToString();
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (itemFlag)) {
				flag = true;
				break;
			}
		}
		return flag;
	}

	/// <summary>
	/// 탭에 아이템 세팅
	/// </summary>
	/// <param name="selectNo">Select no.</param>
	private void setTabItemData (int selectNo)
	{
		// Row i is 0 hair, 1 clothes, 2 accessory, 3 pack. Its sprite name is the path plus the
		// man number, for example character_clothes_2 when selectNo is 2. The name and price come
		// from the selectNo − 1 row of the tables.
		var hairPath = "character_hair";
		var clothPath = "character_clothes";
		var accPath = "character_acc";
		var packPath = "character_pack";

		for (int i = 0; i < tabItems.Length; i++) {
			string path = string.Empty;
			switch (i) {
			case 0:
				path = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", hairPath, selectNo).ToString();
				break;
			case 1:
				path = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", clothPath, selectNo).ToString();
				break;
			case 2:
				path = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", accPath, selectNo).ToString();
				break;
			case 3:
				path = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", packPath, selectNo).ToString();
				break;
			}

			tabItems [i].transform.FindChild ("item").GetComponent<UISprite> ().spriteName = path;
			tabItems [i].transform.FindChild ("name").GetComponent<UILabel> ().text = MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME [selectNo - 1] [i];
			tabItems [i].transform.FindChild ("btn").FindChild ("buy").FindChild ("txt").GetComponent<UILabel> ().text = MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD [selectNo - 1] [i];


			// 3번은 아이템이 아님. 아이템얻기 버튼의 경우
			if (i < 3) {
				// 참조 : name_item(i)_0
				int itemType = int.Parse (tabItems [i].name.Split ('_') [1]);
				// The slot is parsed from the row's own name rather than taken from i.
				int itemNo = int.Parse (MonoSingleton<Strings>.Instance.GIRL_ITEM_NO [selectNo - 1] [itemType]);

				string girlItemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, itemType, itemNo).ToString();
				// Button state: a row not owned shows buy, owned but not worn shows put_on, and
				// worn shows strip. Row 3 keeps whatever buttons it already has.
				if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (girlItemFlag)) {
					string girlItemOnFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, itemType).ToString();
					if (itemNo == MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (girlItemOnFlag)) {
						// 착용중
						viewItemOnOff (tabItems [i], false, false, true);
					} else {
						// 착용전
						viewItemOnOff (tabItems [i], false, true, false);
					}
				} else {
					// 구입전
					viewItemOnOff (tabItems [i], true, false, false);
				}
			}
		}
	}

	/// <summary>
	/// 타로 탭에 아이템 셋팅
	/// </summary>
	private void setTaroItemData ()
	{
		// Taro items are 1-based: row i is item i + 1, and a TARO_ITEM_ON of 0 means nothing is
		// worn, which matches no row.
		int taroItemOnNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		for (int i = 0; i < tabTaroItems.Length; i++) {
			tabTaroItems [i].transform.FindChild ("btn").FindChild ("buy").FindChild ("txt").GetComponent<UILabel> ().text = MonoSingleton<Strings>.Instance.TARO_ITEM_GOLD [i];
			
			string taroItemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM, i+1).ToString();
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean (taroItemFlag)) {
				if (taroItemOnNo == i + 1) {
					// 착용중
					viewItemOnOff (tabTaroItems [i], false, false, true);
				} else {
					// 착용전
					viewItemOnOff (tabTaroItems [i], false, true, false);
				}
			} else {
				// 구입전
				viewItemOnOff (tabTaroItems [i], true, false, false);
			}
		}
	}

	/// <summary>
	/// Views the item on off.
	/// </summary>
	/// <param name="itemRow">Object.</param>
	/// <param name="buyFlag">If set to <c>true</c> buy flag.</param>
	/// <param name="putOnFlag">If set to <c>true</c> put on flag.</param>
	/// <param name="stripFlag">If set to <c>true</c> strip flag.</param>
	private void viewItemOnOff (GameObject itemRow, bool buyFlag, bool putOnFlag, bool stripFlag)
	{
		// Turns on exactly the buttons flagged true. Every caller in this class passes a single
		// true flag.
		itemRow.transform.FindChild ("btn").FindChild ("buy").gameObject.SetActive (buyFlag);
		itemRow.transform.FindChild ("btn").FindChild ("put_on").gameObject.SetActive (putOnFlag);
		itemRow.transform.FindChild ("btn").FindChild ("strip").gameObject.SetActive (stripFlag);
	}


	/// <summary>
	/// 타로의 옷 구입
	/// </summary>
	/// <param name="itemNo">Item no.</param>
	private void buyTaroItem (int itemNo)
	{
		// The price string comes from TARO_ITEM_GOLD. If gold is short, a notice with the
		// offerwall callback opens and nothing is saved.
		int type = int.Parse (MonoSingleton<Strings>.Instance.TARO_ITEM_GOLD [itemNo - 1]);
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold () < type) {
			string popupStr = Localization.Get ("HEART_WANT_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP ("notice", popupStr, MonoSingleton<Main>.Instance.goldFailOpenOfferwall);
			return;
		}
		// Gold is spent and redrawn before the ownership flag is written, and the item is then
		// worn at once.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (-type);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

		// 아이템 구입완료.
		string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM, itemNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(itemFlag, true);

		//行動確定ポップアップを開く
		twitterWindow.SetActive(true);

		// 손님이 누군지 체크
		twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Taro;

		// 바로 착용
		equipTaroItem (itemNo);
	}


	/// <summary>
	/// 옷 구입
	/// </summary>
	/// <param name="itemType">Item type.</param>
	private void buyItem (int itemType)
	{
		// The price is read from the current man's row for this slot. Slot 3 holds the set price.
		int type = int.Parse (MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD [mTabNo - 1] [itemType]);
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold () < type) {
			// 어드가 없을 때는 화폐부족을 통지
			if(SA_Singleton<BecomeAdPlugin>.Instance.isUseBecomeAd()){
				string popupStr = Localization.Get("HEART_WANT_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr, MonoSingleton<Main>.Instance.goldFailOpenOfferwall);
			}else{
				string popupStr = "[1a2e45]ハートが足りない\nミュー！[-]";
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			}
			return;
		}
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold (-type);
		MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();


		// 3面plはバラバラに購入
		if (itemType == 3) {
			for (int ii = 0; ii < 3; ii++) {
				bindBuyItme (ii);
			}
		} else {
			bindBuyItme (itemType);
		}
	}

	/// <summary>
	/// Used by both single and set purchases. It saves ownership, raises LOOK_CHARM_SCORE by the
	/// slot's amount (0 for any other slot), redraws the slider and equips the item.
	/// </summary>
	private void bindBuyItme (int itemType)
	{
		// 아이템 구입완료.
		int girlItemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[mTabNo-1][itemType]);
		string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, itemType,girlItemNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(itemFlag, true);
		
		// 호감도 증가.		
		int charmPoint = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);

		//体型によって上昇する呼び方の値に変更
		int addCharm = 0;
		switch(itemType)
		{
		case 0:
			//帽子
			addCharm += 30;
			break;
		case 1:
			//服
			addCharm += 50;
			break;
		case 2:
			//カバン
			addCharm += 20;
			break;
		}
		// For example, a score of 120 rises to 170 after buying clothes.
		charmPoint += addCharm;
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE, charmPoint);
		checkCharmHeart();

		//行動確定ポップアップを開く
		twitterWindow.SetActive(true);

		//　손님이 누군지 체크
		twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Saebom;

		// 바로 착용
		equipItem (itemType, girlItemNo);
	}



	/// <summary>
	/// 타로 옷 착용
	/// </summary>
	/// <param name="itemNo">Item no.</param>
	private void equipTaroItem (int itemNo)
	{
		// A single number is stored, so Taro wears at most one item and equipping replaces the
		// previous one.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON, itemNo);
		gObjTaroClothsParticle.SetActive (true);
		taroLookChange ();
		MonoSingleton<Main>.Instance.playEffect ("e_changelook", false, 0.0f, 0.0f);
		setTaroItemData ();
	}
	
	/// <summary>
	/// 타로 옷 벗기
	/// </summary>
	/// <param name="itemNo">Item no.</param>
	private void stripTaroItem (int itemNo)
	{
		// Writing 0 clears Taro's outfit, and setTaroItemData then shows put_on again on the owned
		// rows. Unlike equipping, no particle or sound plays here.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON, 0);
		taroLookChange ();
		setTaroItemData ();
	}

	/// <summary>
	/// 의상 착용 - 입기
	/// </summary>
	/// <param name="itemType">Item type.</param>
	/// <param name="itemNo">Item no.</param>
	private void equipItem (int itemType, int itemNo)
	{
		string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, itemType).ToString();
		// Each slot holds one worn item number, so equipping replaces whatever that slot held
		// before.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (itemFlag, itemNo);
		
		gObjGirlClothsParticle.SetActive (true);
		saebomLookChange ();
		MonoSingleton<Main>.Instance.playSingleffect ("e_changelook");

		setTabItemData (mTabNo);

		// While date start is active, the lock and visible tab are recomputed so the O button
		// follows the new outfit.
		if (mDateStartFlag) {
			setDateStartUI ();
		}
	}
	
	/// <summary>
	/// 의상 착용해제 - 의상 벗기기
	/// </summary>
	/// <param name="itemType">Item type.</param>
	private void stripItem (int itemType)
	{
		string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, itemType).ToString();
		// 0 marks the slot as empty, which saebomLookChange maps to no look and setDateStartUI
		// treats as a worn value.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt (itemFlag, 0);

		saebomLookChange ();
		setTabItemData (mTabNo);
		
		if (mDateStartFlag) {
			setDateStartUI ();
		}
	}


	/// <summary>
	/// 주인공 상태 변경
	/// </summary>
	private void saebomLookChange ()
	{
		// 헤어
		int hair = -1;

		// 옷
		string clothID = null;
		// 악세서리
		string accID = null;

		// 옷
		int cloth = -1;
		// 악세서리
		int acc = -1;
		
		// Each slot's worn number is mapped to a look index. Clothes indices start at 1, while
		// hair and accessory start at 0. A 0 or any unlisted number leaves the value at -1, and if
		// two slots map to the same part the later slot wins.
		for (int i = 0; i < 3; i++) {
			string itemFlag = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			int itemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (itemFlag);

			switch (itemNo) {
			case 1:
				hair = 0;	
				break;
			case 2:
				cloth = 1;
				break;
			case 3:
				acc = 0;
				break;
			case 4:
				hair = 1;	
				break;
			case 5:
				cloth = 2;
				break;
			case 6:
				acc = 1;
				break;
			case 7:
				hair = 2;	
				break;
			case 8:
				cloth = 3;
				break;
			case 9:
				acc = 2;
				break;
			case 21:
				hair = 3;	
				break;
			case 22:
				cloth = 4;
				break;
			case 23:
				acc = 3;
				break;
			}
		}

		// Clothes and accessory reach Saebom as ID strings, or null when nothing is worn, while
		// hair is passed as its index.
		if (cloth >= 0) {
			clothID = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES [cloth];
		} else {
			clothID = null;
		}
		
		if (acc >= 0) {
			accID = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY [acc];
		} else {
			accID = null;
		}
		
		saebom.characterSetting (null, hair, clothID, accID);
	}


	/// <summary>
	/// 타로 상태 변경
	/// </summary>
	private void taroLookChange ()
	{
		int taroOnNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt (MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		string clothID = null;
		// TARO_CLOTHES is indexed from 0, so item 1 uses entry 0.
		if (taroOnNo > 0) {
			clothID = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES [taroOnNo - 1];
		}

		taro.characterSetting (null, clothID);
	}

	/// <summary>
	/// 배경 이미지 찾기.
	/// </summary>
	/// <returns>The background.</returns>
	/// <param name="spriteName">Sprite name.</param>
	private Sprite findBackground(string spriteName) {
		// Linear search by sprite name; the first match wins.
		for (int i = 0; i < spObjBackground.Length; i++) {
			if (spriteName.Equals (spObjBackground [i].name)) {
				return spObjBackground [i];
			}
		}
		return null;
	}

	/// <summary>
	/// 패키지 팝업을 매일 1회 출력
	/// </summary>
	private void PacKagePopupTodayOpen(bool _isToday = false,int _episodeNum = -1)
	{
		//패키지를 구매 했는지
		if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			//이미 구매된 상태
			return;
		}
		
		// Daily mode shows the package popup while SPECIAL_PACKAGE_POPUP_TODAY_KEY is unset and
		// then saves the key.
		if (_isToday)
		{
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY))
			{
				//既に行われた
				return ;
			}
			

			//引数が無い場合にだけ出現
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package");
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		}
		else
		{
			// Episode mode is skipped once SPECIAL_PACKAGE_POPUP_KEY itself is saved. Otherwise a
			// per-episode key limits the popup to once per episode.
			if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_KEY))
			{
				//既に行われた
				return ;
			}
			
			
			// For example, episode 9 checks and saves the key ending in _9. The argument only
			// decides whether the check runs; the suffix always comes from mEpisodeNo.
			string episodeNum = string.Format("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_POPUP_KEY,mEpisodeNo);
			if (_episodeNum >= 0 && MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(episodeNum))
			{
				
				return ;
			}

			tallaDexSingleTone<Popup>.Instance.OpenPopUP("package");
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(episodeNum, true);
		}
	}


}
