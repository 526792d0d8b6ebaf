/*
 * Plays one story episode as a dialogue scene. OnEnable reads the saved episode number and asks
 * DataPaser to load that episode's table, and Start takes the row list from DataInfo. Each "next"
 * click moves mIndex forward one position, and playData shows that row: its sounds, symbol image,
 * the speaking character's placement and look, and the line for the current choice. Some tag_type
 * values branch off instead: choice menus, magic item prompts, prologue animations, and a
 * black-screen fade. The fade runs as two tween passes that each call animationEnd, and the second
 * pass resumes or advances the story. The two choices of an episode are saved to preference keys
 * so a restart resumes after the last one. The end row adds charm points, awards a random card,
 * moves the episode number on, and returns home through popups. Main.mBtnClickOff and
 * mFadeInOutClickFlag block input while animations run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Story_Event : EventManagerSingleTone<Story_Event>
{
	public GameObject gObjBackGround;
	public GameObject gObjSaebom;
	public GameObject gObjTaro;
	/// <summary>
	/// findMenObject indexes this array from 0 to 3, so it needs at least four entries. Both
	/// LEEJAEMIN and LEEJAEHA use entry 3, and setCharacter tells them apart by setting a different
	/// body sprite.
	/// </summary>
	public GameObject[] gObjMens;
	public GameObject gObjOther;
	public GameObject gObjOtherGirl;
	public GameObject gObjSymbolImg1;
	public GameObject gObjSymbolImg2;
	public GameObject gObjFocusLine;
	public GameObject gObjMinicut;
	public GameObject gObjSelectGroup;
	public GameObject gObjTalkBox;
	public GameObject gObjMirrorBox;
	public GameObject gObjBlackBg;
	public GameObject gObjBtnNext;
	public GameObject gObjSkillPanel;
	public GameObject gObjMagicBox;
	
	// 알림창
	public GameObject gObjAlert;
	/// <summary>
	/// changePrologueAni maps tag_type 8 to 11 onto indices 0 to 3, so this array needs at least
	/// four entries.
	/// </summary>
	public GameObject[] gObjPrologueAnis;

	public UILabel uiLabelTitle;
	public UILabel uiLabelName;
	public UILabel uiLabelTalk;

	public CameraShake mCameraShake;

	/// <summary>
	/// playData reads rows by list position using mIndex, while reLoadPlayData and the choice keys
	/// work with each row's idx field.
	/// </summary>
	List<DialogTable> mList_story;
	DialogTable mStory_data;

	/// <summary>
	/// Collects the idx of each tag_type 6 row played. When the item-level check fails on "next",
	/// OnClick rewinds to the first collected entry, and the list is cleared on both outcomes.
	/// </summary>
	List<int> mReTableIdx = new List<int>();

	/// <summary>
	/// PlayStoryMent and setCharacter treat 0 and 1 the same: both read line_0 and face_0.
	/// </summary>
	int mChoiceNumber = 0; // 0:작은대사, 1:첫번째 선택, 2:두번째 선택, 3:세번째 선택
	/// <summary>
	/// mBgAni is true during the fade-to-black pass of the black panel. mBackGroundChange asks
	/// animationEnd to swap the background while the screen is black. mFadeInOut asks the end of
	/// the fade to advance to the next row rather than show the current one.
	/// </summary>
	bool mBgAni;
	bool mBackGroundChange;
	bool mFadeInOut;
	bool mMagicItemCheckFlag = false;
	bool mPrologueAniFlag = false;
	/// <summary>
	/// True for the one second a fadeIn coroutine runs. OnClick ignores every click while it is
	/// set.
	/// </summary>
	bool mFadeInOutClickFlag = false;

	//애니 값
	Vector3 mVecLeft = new Vector3(-160, -55, 0);
	/// <summary>
	/// chrPos 0, 1 and 2 pick x = -160, 0 and 160 for the main cast at y = -55. The two groups
	/// below use the same x slots with lower y values: -80 for gObjOther and -96 for gObjOtherGirl.
	/// </summary>
	Vector3 mVecCenter = new Vector3(0, -55, 0);
	Vector3 mVecRight = new Vector3(160, -55, 0);

	Vector3 mOtherVecLeft = new Vector3(-160, -80, 0);
	Vector3 mOtherVecCenter = new Vector3(0, -80, 0);
	Vector3 mOtherVecRight = new Vector3(160, -80, 0);

	Vector3 mOtherGirlVecLeft = new Vector3(-160, -96, 0);
	Vector3 mOtherGirlVecCenter = new Vector3(0, -96, 0);
	Vector3 mOtherGirlVecRight = new Vector3(160, -96, 0);

	/// <summary>
	/// Stays -1 until setMirrorBoxTxt copies line_param_0 into it. The mirror click and the
	/// purchase callback build their preference key from it.
	/// </summary>
	int mMigicMirrorNo = -1;

	int mEpisodeNo;

    /// <summary>
    /// Starts at 1, so a fresh run begins at list position 1. checkSaveChoiceKey can overwrite it
    /// to resume, and the tag 4 rewind can also overwrite it.
    /// </summary>
    int mIndex = 1;

	/// <summary>
	/// The first row with a background sets the sprite directly. Every later background row goes
	/// through a black fade instead.
	/// </summary>
	bool mBasicBackground = true;

	/// <summary>
	/// Charm points for the first and second choice of the episode. They are paired by order with
	/// the entries of mChoiceMenNoArr when storyEnd adds them to each character's score.
	/// </summary>
	int mCharmPoint1;
	int mCharmPoint2;
	List<int> mChoiceMenNoArr = new List<int>();

	/// <summary>
	/// Card numbers findCardNo picks from. Group 1 is for a first play of episodes 1 to 3, group 2
	/// for other first-play episodes, and group 3 for any play after the play count rises above 0.
	/// </summary>
	int [] mCardGroup1 = { 1, 3, 4};
	int [] mCardGroup2 = { 1, 2, 3, 4, 6};
	int [] mCardGroup3 = { 1, 2, 3, 4, 5, 6};

	void OnEnable()
	{
		// OnEnable runs before Start, so mEpisodeNo is already set when Start builds the title.
		mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);
		// EPISODE
		MonoSingleton<DataPaser>.Instance.getDataXMLTable("episode", mEpisodeNo);
	}

	void OnDisable()
	{
		// The flag is static, so clearing it here keeps magic clothes turned on by a tag 17 row
		// from carrying over when this scene is disabled.
		Saebom.mMagicClothesFlag = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Episode numbers are 1-based, so episode 3 reads EPISODE_TITLE[2].
		uiLabelTitle.text = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("Episode{0}. {1}", mEpisodeNo, MonoSingleton<StringDatas>.Instance.EPISODE_TITLE [mEpisodeNo - 1]).ToString ();
		mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList (); // Episode

		// Either starts the story from mIndex 1 or resumes after a saved choice.
		checkSaveChoiceKey ();
	}

	// 메모 상태인지 체크
	void checkSaveChoiceKey()
	{
		// 선택지 스토리 보는 중에 꺼진 경우
		string choice1 = MonoSingleton<Strings>.Instance.sbBuilder ().
			AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 1).ToString ();
		// These two keys hold the "idx_answer_character_charm" strings that the item_ branch of
		// OnClick writes. storyEnd empties them again.
		string choice2 = MonoSingleton<Strings>.Instance.sbBuilder ().
			AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 2).ToString ();
		string choice_str = string.Empty;
		
		// Both keys empty means no choice is pending from an interrupted run, so playback starts
		// fresh.
		if(string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice1)) 
		   && string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice2)))
		{
			playData ();
		}
		else
		{
			if(!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice1)))
			{
				choice_str = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice1);
				string[] choice1_arr = choice_str.Split('_');
				
				// Field 2 is the line_param_0 saved at choice time, and field 3 is the charm
				// score. For "12_2_1_5", character 1 is added and 5 goes into mCharmPoint1.
				mChoiceMenNoArr.Add(int.Parse (choice1_arr[2]));
				
				mCharmPoint1 += int.Parse(choice1_arr[3]);
			}
			
			if(!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice2)))
			{
				choice_str = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice2);
				string[] choice2_arr = choice_str.Split('_');
				
				mChoiceMenNoArr.Add(int.Parse (choice2_arr[2]));
				
				mCharmPoint2 += int.Parse(choice2_arr[3]);
			}
			
			// choice_str ends up holding the later saved choice, because slot 2 is read after slot
			// 1. Resuming from "12_2_1_5" sets mIndex to 13 and mChoiceNumber to 2.
			if(!string.Empty.Equals(choice_str))
			{
				string[] choice_arr = choice_str.Split('_');
				
				int idx = int.Parse (choice_arr[0]);
				int answer = int.Parse (choice_arr[1]);
				
				mIndex = idx + 1;
				mChoiceNumber = answer;
				
				reLoadPlayData();
			}
		}
	}

	/// <summary>
	/// Walks rows from position 0 until a row's idx equals mIndex. On the way it reapplies each
	/// background and bgm so the screen matches the resumed point, then calls playData. playData
	/// then reads position mIndex, not the matched row. If no idx matches, nothing is played.
	/// </summary>
	void reLoadPlayData()
	{
		for (int i = 0; i < mList_story.Count; i++) 
		{
			if (mList_story [i].idx == mIndex) 
			{
				playData ();
				break;
			}

			if (!string.Empty.Equals (mList_story [i].background)) {
				gObjBackGround.GetComponent<UI2DSprite> ().sprite2D = MonoSingleton<Main>.Instance.findBackground (mList_story [i].background);
			}

			// The bgm of row 0 is not replayed during the walk.
			if (i > 0)
			{
				if (!string.Empty.Equals (mList_story [i].bgm)) {
                  
    				MonoSingleton<Main>.Instance.playBgm (mList_story [i].bgm);
				}
			}
		}
	}

	/// <summary>
	/// Routes each click by the clicked object's name.
	/// </summary>
	public override void OnClick( GameObject gui ) 
	{
		// Clicks are dropped while a fade, move or skill cut holds mBtnClickOff, or while a fadeIn
		// runs.
		if(Main.mBtnClickOff){return;}
		if(mFadeInOutClickFlag){return;}

		// Every button except "next" plays the button sound.
		if(!"next".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
		}
	

		if( "back".Equals( gui.name ) )
		{
			// 뒤로 - 확인 없이 종료
			MonoSingleton<Main>.Instance.onClickBackBtn();
		}
		else if("MagicBox".Equals(gui.name))
		{
			// The "right" child is active only while a magic box prompt from a tag 2, 3 or 4 row
			// is pending. In that case this opens the magicBox popup and stops the repeating
			// prompt sound. Otherwise it only shows a warning.
			if(gObjMagicBox.transform.FindChild("right").gameObject.activeSelf)
			{
				gObjAlert.SetActive(false);
				CancelInvoke("magicBoxSelectSound");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP( "magicBox", null, null, null, false );
			}
			else
			{
				string message = Localization.Get("TARO_WARNING_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP( "notice", message, null, null, false );
			}
		}
		else if( "next".Equals( gui.name ) )
		{
			// mFadeInOut was set by bindCharacterAndMent for an ani 1 row. The click first fades
			// to black, and the second pass of animationEnd then calls playNext.
			if(mFadeInOut)
			{
				uiLabelName.text = string.Empty;
				uiLabelTalk.text = string.Empty;

				defaultCharacterOff();
				
				playBlackBg(2);
			}
			else
			{
				// This flag is set by the tag 4 branch of playData when the magic items were below
				// the row's level.
				if(mMagicItemCheckFlag)
				{
					mMagicItemCheckFlag = false;

					gObjAlert.SetActive(false);
					if(!checkMagicItemLevel(mStory_data)) 
					{
						// The check failed again, so the story rewinds to the first tag 6 row.
						// mIndex is set to its idx minus one so the increment in playNext lands on
						// it. A recorded idx of 20 becomes 19, and playNext then plays position
						// 20.
						mIndex = mReTableIdx[0]; 
						mReTableIdx.Clear();
						mIndex--;
						playNext();
					}
					else
					{
						mReTableIdx.Clear();
						playNext();
					}
				}
				else
				{
					playNext();
				}
			}
		}
		else if( gui.name.IndexOf( "item_" )>=0 ) // 대답 버튼 선택
		{
			// A button named "item_2" gives index 2. PlayStoryMent and setCharacter then use
			// line_1 and face_1.
			int index = int.Parse(gui.name.Split('_')[1]);
			mChoiceNumber = index;

			gObjTalkBox.SetActive(true);
			gObjMirrorBox.SetActive(false);
			gObjSelectGroup.SetActive(false);

			// The score comes from the "point" label that playData filled from favorPoint_0 to
			// favorPoint_2.
			int charmScore = int.Parse(gui.transform.FindChild("point").GetComponent<UILabel>().text);
			// mChoiceMenNoArr gains one entry in openMagicMirrorBox before each choice. A count of
			// 1 credits the first choice and 2 the second. Any other count adds the score to
			// neither.
			if(mChoiceMenNoArr.Count == 1)
			{
				mCharmPoint1 += charmScore;
			}
			else if(mChoiceMenNoArr.Count == 2)
			{
				mCharmPoint2 += charmScore;
			}

			// 한 에피소드 안에 선택지는 두개.
			string choice1 = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 1).ToString ();
			string choice2 = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, 2).ToString ();

			string choice_key = string.Empty;

			// If slot 1 already holds a choice, this one is written to slot 2.
			if(!string.Empty.Equals(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsString (choice1)))
			{
				choice_key = choice2;
			}
			else
			{
				choice_key = choice1;
			}
	
			// Written as "idx_answer_lineparam0_charm", the format checkSaveChoiceKey splits on
			// '_' when resuming.
			string choice_text = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}_{2}_{3}", mStory_data.idx, index, mStory_data.line_param_0, charmScore).ToString ();
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString (choice_key, choice_text);

			// Redraws the same row with the new mChoiceNumber, so the chosen line and face variant
			// appear.
			bindCharacterAndMent();
		}
		else if("magic_mirror".Equals(gui.name))
		{
			// Each mirror number has its own purchase flag.
			string buy_key = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString ();


			if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(buy_key))
			{
				// Only an already bought mirror reveals the hint. Right after buying, the hint
				// appears on the next tap.
				changeSelectGroupImgae();
			}
			else
			{
				string message = string.Empty;
				
				// For a mirror number outside 0 to 2, the notice opens with an empty message.
				switch(mMigicMirrorNo)
				{
				case 0:
					message = Localization.Get ("TAERIM_MAGIC_MIRROR_BUY_MESSAGE");
					break;
				case 1:
					message = Localization.Get ("YEONGJO_MAGIC_MIRROR_BUY_MESSAGE");
					break;
				case 2:
					message = Localization.Get ("UHA_MAGIC_MIRROR_BUY_MESSAGE");
					break;
				}
				
				tallaDexSingleTone<Popup>.Instance.OpenPopUP( "notice", message, new Popup.CALLBACK(buyMagicMirrorCallBack), null, true );
			}
		}
	}

	void defaultSelectGroupImgae()
	{
		// Resets all three answer buttons to the plain sprite, so a hint from an earlier choice
		// does not remain on the next menu.
		gObjSelectGroup.transform.FindChild("item_1").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
		gObjSelectGroup.transform.FindChild("item_2").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
		gObjSelectGroup.transform.FindChild("item_3").GetComponent<UISprite>().spriteName = "p2_1_btn_talk";
	}

	void changeSelectGroupImgae()
	{
		MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f);

		// Only the first option with a positive favor point is marked. With favor points 0, 3 and
		// 5, only item_2 gets the hint sprite.
		if(mStory_data.favorPoint_0 > 0)
		{
			gObjSelectGroup.transform.FindChild("item_1").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
		}
		else if(mStory_data.favorPoint_1 > 0)
		{
			gObjSelectGroup.transform.FindChild("item_2").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
		}
		else if(mStory_data.favorPoint_2 > 0)
		{
			gObjSelectGroup.transform.FindChild("item_3").GetComponent<UISprite>().spriteName = "p2_1_btn_talk_hint";
		}
	}

	void buyMagicMirrorCallBack( bool bOK, object caller )
	{
		// bOK is the confirm result of the purchase notice. On cancel nothing changes.
		if( bOK )
		{
			MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f);

			// The price string is parsed each time. When gold is short, the popup offers the
			// offerwall callback and no flag is set.
			int tempGold = int.Parse(MonoSingleton<Strings>.Instance.MAGIC_MIRROR_GOLD);

			if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < tempGold) 
			{
				string message = Localization.Get("HEART_LACK_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP( "notice", message, new Popup.CALLBACK(MonoSingleton<Main>.Instance.goldFailOpenOfferwall), null, false );
				return;
			}
			else
			{
				// The price is passed to setPrefsGold negated. The title bar gold display is then
				// refreshed.
				MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-tempGold);
				MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			}

			string mirror_name = string.Empty;

			switch(mMigicMirrorNo)
			{
			case 0:
				mirror_name = Localization.Get ("UHA_MAGIC_MIRROR");
				break;
			case 1:
				mirror_name = Localization.Get ("YEONGJO_MAGIC_MIRROR");
				break;
			case 2:
				mirror_name = Localization.Get ("TAERIM_MAGIC_MIRROR");
				break;
			}

			string buy_key = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString ();

			// The purchase flag is saved before the price label is hidden, and the following
			// read-back decides whether that label is shown.
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(buy_key, true);

			if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(buy_key))
			{
				gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("price").gameObject.SetActive(false);
			}
			else
			{
				gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("price").gameObject.SetActive(true);
			}

			MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f);
		}
	}

	// BlackBg Play
	void playBlackBg(int type)
	{
		// Starts the first pass of the black fade and blocks clicks until the second pass ends in
		// animationEnd. Type 1 swaps the background at black, and type 2 advances the story at the
		// end. Any other type only runs the fade.
		Main.mBtnClickOff = true;
		mBgAni = true;
		switch(type)
		{
		case 1:
			mBackGroundChange = true;
			break;
		case 2:
			mFadeInOut= true;
			break;
		}

		gObjBlackBg.SetActive(true);
		TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0, 1, 0, 1);
		EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
		// When this tween finishes it calls animationEnd with mBgAni still true, which starts the
		// second pass.
		EventDelegate.Add(tweenAlpha.onFinished, ed);
	}

	// 에피소드 프롤로그 애니
	void changePrologueAni()
	{
		// Hides all prologue animations and shows one. tag_type 8 to 11 pick indices 0 to 3, and
		// any other tag falls back to index 0.
		for(int i=0; i<gObjPrologueAnis.Length; i++)
		{
			gObjPrologueAnis[i].SetActive(false);
		}

		int type = 0;

		switch(mStory_data.tag_type)
		{
		case 8: type = 0; break;
		case 9: type = 1; break;
		case 10: type = 2; break;
		case 11: type = 3; break;
		}

		gObjPrologueAnis[type].SetActive(true);
	}

	public void playData()
	{
		// mIndex is used as a list position here, not as the row idx.
		mStory_data = mList_story [mIndex];

		// end == 10 marks the last row. It is not displayed; the episode rewards run instead.
		if(mStory_data.end == 10)
		{
			storyEnd();
			return;
		}

		soundPlay( mStory_data );

		// tag 17 turns the static magic clothes flag on and tag 7 turns it off. OnDisable also
		// clears it.
		if(mStory_data.tag_type == 17)
		{
			Saebom.mMagicClothesFlag = true;
		}
		if(mStory_data.tag_type == 7)
		{
			Saebom.mMagicClothesFlag = false;
		}

		if(!string.Empty.Equals(mStory_data.symbol_img))
		{
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
			gObjMinicut.SetActive(false);
			
			// magic open symbol img on object
			if(mStory_data.ani == 7)
			{
				// ani 7 shows the symbol as a minicut. It starts at alpha 0 so fadeIn brings it up
				// from invisible.
				gObjMinicut.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findMinicut(mStory_data.symbol_img);
				gObjMinicut.GetComponent<UI2DSprite>().color = new Color(255f, 255f, 255f, 0f);
				gObjMinicut.SetActive(true);
				StartCoroutine(fadeIn(gObjMinicut));
			}
			else if("2_1_item1".Equals(mStory_data.symbol_img) || "2_1_item2".Equals(mStory_data.symbol_img) || "2_1_item3".Equals(mStory_data.symbol_img) || "2_1_item4".Equals(mStory_data.symbol_img))
			{
				gObjSymbolImg1.GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
				gObjSymbolImg1.SetActive(true);
				StartCoroutine(fadeIn(gObjSymbolImg1));
			}
			else
			{
				// The third '_' field of the symbol name is a 1-based symbol number. Number 4
				// reads SYMBOL_IMG_BACKGROUND[3]. Background types other than 1 to 3 leave the
				// frame sprite name empty.
				int symbolNo = int.Parse(mStory_data.symbol_img.Split('_')[2]);
				string backImg = string.Empty;
				
				int symbolBackGroundType = MonoSingleton<Strings>.Instance.SYMBOL_IMG_BACKGROUND[symbolNo - 1];
				
				switch(symbolBackGroundType)
				{
				case 0: backImg = string.Empty;break;
				case 1: backImg="story_item_0_1"; break;
				case 2: backImg="story_item_0_2"; break;
				case 3: backImg="story_item_0_3"; break;
				}
				
				gObjSymbolImg2.GetComponent<UISprite>().spriteName = backImg;
				gObjSymbolImg2.transform.FindChild("img").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
				gObjSymbolImg2.SetActive(true);
				StartCoroutine(fadeIn(gObjSymbolImg2));
			}
		}
		else
		{
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
			gObjMinicut.SetActive(false);
		}


		// 프롤로그를 여는 경우
		if(mStory_data.tag_type == 8 || mStory_data.tag_type == 9 || mStory_data.tag_type == 10 || mStory_data.tag_type == 11)
		{
			// Prologue rows clear the labels and set mPrologueAniFlag. animationEnd then shows the
			// animation at black and, at the end, binds this row instead of advancing.
			uiLabelName.text = string.Empty;
			uiLabelTalk.text = string.Empty;

			mPrologueAniFlag = true;
			// Cleared so the prologue fade never swaps the background.
			mBackGroundChange = false;
			playBlackBg(2);
		}
		else if(mStory_data.tag_type == 12)
		{
			// tag 12 hides all characters and fades. At black, animationEnd hides the prologue
			// animations, and because mFadeInOut is set it then calls playNext, so this row's own
			// line is not shown.
			uiLabelName.text = string.Empty;
			uiLabelTalk.text = string.Empty;

			defaultCharacterOff();
			
			playBlackBg(2);
		}
		else
		{
			// 배경이 있을 경우
			if(!string.Empty.Equals(mStory_data.background))
			{
				// Only the first background row is applied at once. Every later one returns below
				// after starting a type 1 fade. That fade swaps the sprite at black and ends in
				// bindCharacterAndMent, so the tag handling below is skipped for those rows.
				if(mBasicBackground)
				{
					mBasicBackground = false;
					// 최초 오픈 (기본)
					gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground (mStory_data.background);
				}
				else
				{
					uiLabelName.text = string.Empty;
					uiLabelTalk.text = string.Empty;

					defaultCharacterOff();
					
					playBlackBg(1);
					return;
				}
			}

			// tag 0 is a choice menu. It hides the talk box and waits for an item_ click, which
			// sets mChoiceNumber and redraws this row.
			if(mStory_data.tag_type == 0)
			{
				mChoiceNumber = 0;

				gObjSelectGroup.transform.FindChild("item_1").FindChild("txt").GetComponent<UILabel>().text =  mStory_data.line_0;
				gObjSelectGroup.transform.FindChild("item_2").FindChild("txt").GetComponent<UILabel>().text =  mStory_data.line_1;
				gObjSelectGroup.transform.FindChild("item_3").FindChild("txt").GetComponent<UILabel>().text =  mStory_data.line_2;

				gObjSelectGroup.transform.FindChild("item_1").FindChild("point").GetComponent<UILabel>().text = mStory_data.favorPoint_0.ToString();
				gObjSelectGroup.transform.FindChild("item_2").FindChild("point").GetComponent<UILabel>().text = mStory_data.favorPoint_1.ToString();
				gObjSelectGroup.transform.FindChild("item_3").FindChild("point").GetComponent<UILabel>().text = mStory_data.favorPoint_2.ToString();

				gObjTalkBox.SetActive(false);

				defaultSelectGroupImgae();
				gObjSelectGroup.SetActive(true);
			}
			else
			{
				// 인덱스 잠시 보관
				if(mStory_data.tag_type == 6)
				{
					// Records this row as the rewind target for a failed tag 4 check.
					mReTableIdx.Add(mStory_data.idx);
				}

				if(mStory_data.tag_type == 2 || mStory_data.tag_type == 3) // 마법 사용
				{	
					// 구매상품 확인
					int item_code = 21;
					int dropNumber = 3;
					
					// 마법지팡이 4단계 드레스 4단계 체크(패키지 메시지 안나오게)
					for(int i=0; i<3; i++)
					{
						if(!MonoSingleton<Main>.Instance.EquipItemCotains(i, item_code))
						{
							break;
						}

						item_code += 1;
						dropNumber -= 1;
						
						if(dropNumber <= 0)
						{
							if(mStory_data.tag_type == 2) // 드레스 사용
							{
								tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(3);
							}
							else if(mStory_data.tag_type == 3) // 지팡이 사용
							{
								tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
							}
							return;
						}
					}
					
					// The prompt hides the next button, so only the magic box can move the story
					// on. The sound repeats every 2 seconds until OnClick cancels it.
					MonoSingleton<Main>.Instance.isPakageTranBtn = false;
					MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;
					MonoSingleton<Main>.Instance.playSingleffect("e_usemagicbox");
					
					gObjBtnNext.SetActive(false);
					
					gObjMagicBox.transform.FindChild("right").gameObject.SetActive(true);
					
					string warningMessage = string.Empty;
					
					if(mStory_data.tag_type == 2)
					{
						warningMessage = Localization.Get("MAGIC_DRESS_PLEASE");
					}
					else if(mStory_data.tag_type == 3)
					{
						warningMessage = Localization.Get("MAGIC_STICK_PLEASE");
					}
					
					gObjAlert.transform.FindChild("txt").GetComponent<UILabel>().text = warningMessage;
					
					gObjAlert.SetActive(true);	
					StartCoroutine(fadeIn(gObjAlert));
					InvokeRepeating("magicBoxSelectSound", 0, 2.0f);
				}
				// 구매 상품 준비중
				else if(mStory_data.tag_type == 4)
				{
					// With the special package owned, the row returns without showing anything,
					// and the next click moves on.
					if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY)){return;}
					
					// When the levels are too low, mMagicItemCheckFlag makes the next "next" click
					// run this check again, and the magic box is offered. The message shows
					// line_param_1 + 1, so a required level of 2 displays 3.
					if(!checkMagicItemLevel(mStory_data)) 
					{
						MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;
						
						mMagicItemCheckFlag = true;
						
						gObjAlert.transform.FindChild("txt").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("UPGRADE_HELP_LINE_1")  + "{0}" + Localization.Get("UPGRADE_HELP_LINE_2"), mStory_data.line_param_1 + 1).ToString();
						
						gObjAlert.SetActive(true);	
						StartCoroutine(fadeIn(gObjAlert));
						gObjMagicBox.transform.FindChild("right").gameObject.SetActive(true);
						InvokeRepeating("magicBoxSelectSound", 0, 2.0f);
					}
					else
					{
						bindCharacterAndMent();
					}
				}
				else
				{
					bindCharacterAndMent();
				}
			}
		}
	}

	public void magicBoxSelectSound()
	{
		MonoSingleton<Main>.Instance.playEffect("e_usemagicbox", false, 0f, 0f);
	}

	// 마법아이템 체크 패키지 메시지 나올 때 마법아이템 레벨체크
	bool checkMagicItemLevel(DialogTable story_data)
	{
		// Both saved levels must reach line_param_1. Clothes 3, stick 1 and level 2 gives false.
		int magicCloth = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		int magicStick = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
		
		int level = story_data.line_param_1;
		
		if( magicCloth >= level && magicStick >= level)
		{
			return true;
		}
		return false;
	}

	// bind Character And Ment
	void bindCharacterAndMent()
	{
		// Idx ani charpos 화면 애니
		if(mStory_data.ani == 1)
		{
			// ani 1 only arms mFadeInOut, so the following "next" fades out before advancing.
			// Every other ani value runs setEffect.
			mFadeInOut = true;
		}
		else
		{
			StartCoroutine(setEffect(mStory_data));
		}
		// For ani 5 and 6, setCharacter leaves the position alone, so the move setEffect has
		// started runs from wherever the character last stood.
		setCharacter(mStory_data);
		openSkillCut(mStory_data);
		PlayStoryMent(mStory_data);
	}

	/// <summary>
	/// line_param_0 picks mirror 0 to 2 and is kept in mMigicMirrorNo for the click and purchase
	/// handlers. The price is hidden once that mirror is owned.
	/// </summary>
	void setMirrorBoxTxt(DialogTable story_data)
	{
		string mirror_name = string.Empty;
		
		switch(story_data.line_param_0)
		{
		case 0:
			mirror_name = Localization.Get ("TAERIM_MAGIC_MIRROR");
			break;
		case 1:
			mirror_name = Localization.Get ("YEONGJO_MAGIC_MIRROR");
			break;
		case 2:
			mirror_name = Localization.Get ("UHA_MAGIC_MIRROR");
			break;
		}
		
		mMigicMirrorNo = story_data.line_param_0;
		
		gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("txt").GetComponent<UILabel>().text = mirror_name; 
		gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("price").FindChild("Label").GetComponent<UILabel>().text = 
			MonoSingleton<Strings>.Instance.MAGIC_MIRROR_GOLD;
		
		string buy_key = MonoSingleton<Strings>.Instance.sbBuilder ().
			AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_MIRROR, mMigicMirrorNo).ToString ();
		
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(buy_key))
		{
			gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("price").gameObject.SetActive(false);
		}
		else
		{
			gObjMirrorBox.transform.FindChild("magic_mirror").FindChild("price").gameObject.SetActive(true);
		}
		
		gObjMirrorBox.SetActive(true);
	}

	public void openMagicMirrorBox()
	{
		// Records the character number for the coming choice. This must happen before the item_
		// click, because OnClick credits charm points by the count of this list.
		mChoiceMenNoArr.Add(mStory_data.line_param_0);
		setMirrorBoxTxt(mStory_data);
	}

	// 스킬컷
	public void openSkillCut(DialogTable story_data)
	{
		// A negative skill_no shows no skill cut. Skill 0 is created once, found by name under the
		// panel, and left in place. Other numbers create a new copy each time, block clicks and
		// play the clip. The character 능력카피어 plays the "_1" variant of the clip.
		if(story_data.skill_no >= 0)
		{
			string prefabName = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("Skill{0}", story_data.skill_no).ToString ();

			GameObject skillCut = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill", 
				prefabName);

			if(story_data.skill_no == 0) // 기본 표시
			{
				if(gObjSkillPanel.transform.FindChild(prefabName) == null)
				{
					GameObject skillObj = Instantiate(skillCut);
					skillObj.name = prefabName;
					skillObj.transform.parent = gObjSkillPanel.transform;
					skillObj.transform.localPosition = new Vector3(0, 0, 0);
					skillObj.transform.localScale = new Vector3(1, 1, 1);
				}
			}
			else
			{
				Main.mBtnClickOff = true;

				GameObject skillObj = Instantiate(skillCut);
				skillObj.name = prefabName;
				skillObj.transform.parent = gObjSkillPanel.transform;
				skillObj.transform.localPosition = new Vector3(0, 0, 0);
				skillObj.transform.localScale = new Vector3(1, 1, 1);
				
				string aniName = string.Empty;
				
				if("능력카피어".Equals(story_data.character))
				{
					aniName = MonoSingleton<Strings>.Instance.sbBuilder ().
						AppendFormat ("Skill{0}_1", story_data.skill_no).ToString ();
				}
				else
				{
					aniName = MonoSingleton<Strings>.Instance.sbBuilder ().
						AppendFormat ("Skill{0}", story_data.skill_no).ToString ();
				}
				
				skillObj.GetComponent<Animation> ().Play (aniName);
			}
		}
	}

	public void PlayStoryMent(DialogTable story_data)
	{
		uiLabelName.text = story_data.name;

		// Choices 0 and 1 both show line_0. An empty variant falls back to line_0, so choice 3
		// with an empty line_2 shows line_0.
		if(mChoiceNumber == 0)
		{
			uiLabelTalk.text = story_data.line_0;
		}
		else if(mChoiceNumber == 1)
		{
			uiLabelTalk.text = story_data.line_0;
		}
		else if(mChoiceNumber == 2)
		{
			uiLabelTalk.text = story_data.line_1;
		}
		else if(mChoiceNumber == 3)
		{
			uiLabelTalk.text = story_data.line_2;
		}

		if(string.Empty.Equals(uiLabelTalk.text))
		{
			uiLabelTalk.text = story_data.line_0;
		}
	}

	// 캐릭터의 표시 다 끔.
	void defaultCharacterOff()
	{
		gObjSaebom.SetActive(false);
		gObjTaro.SetActive(false);

		for(int i=0; i<gObjMens.Length; i++)
		{
			gObjMens[i].SetActive(false);
		}
		gObjOther.SetActive(false);
		gObjOtherGirl.SetActive(false);
	}
		
	IEnumerator fadeIn(GameObject obj)
	{
		mFadeInOutClickFlag = true;
		// Sets alpha from 0 to 1 over one second. Clicks stay blocked for the same second.
		TweenAlpha.Begin(obj, 1f, 1f).from = 0;
		yield return new WaitForSeconds(1f);
		mFadeInOutClickFlag = false;
	}

	IEnumerator setEffect(DialogTable story_data)
	{
		// charaPos (좌, 중, 우, / 이동 / 카메라 흔들림)
		// 이펙트(세로줄, 페이드인, 화면전체어둡게 / 기본)
		gObjFocusLine.SetActive(false);

		// A negative ani plays no effect. ani 0 fades with type 2, so the end of that fade
		// advances the story by itself. ani 2 shakes the camera and ani 3 shows focus lines. ani 5
		// slides the character to the left slot of its group and ani 6 to the right slot; a
		// missing character skips the move.
		if(story_data.ani >= 0)
		{
			GameObject charObj = findCharacter(story_data);
			
			switch(story_data.ani)
			{
			case 0:
				playBlackBg(2);break;
			case 1:break;
			case 2:
				mCameraShake.PlayCameraShake();
				break;
			case 3:
				gObjFocusLine.SetActive(true);break;
			case 4:	//페이드인
				if(charObj != null)
				{
					yield return StartCoroutine(fadeIn(charObj));
				}
				break;
			case 5: // 이동
				if(charObj != null)
				{
					Vector3 newVec = new Vector3(0, 0, 0);
					
					if(!string.Empty.Equals(story_data.character))
					{
						if(Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character)
						   ||Localization.Get("TARO").Equals(story_data.character)
						   ||Localization.Get("HATAERIM").Equals(story_data.character)
						   ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
						   ||Localization.Get("LEEUHA").Equals(story_data.character)
						   ||Localization.Get("LEEJAEMIN").Equals(story_data.character)
						   ||Localization.Get("LEEJAEHA").Equals(story_data.character))
						{
							newVec = mVecLeft;
						}
						else if(Localization.Get("NARI").Equals(story_data.character)
						        ||Localization.Get("TEACHER").Equals(story_data.character))
						{
							newVec = mOtherGirlVecLeft;
						}
						else
						{
							newVec = mOtherVecLeft;
						}
					}

					yield return StartCoroutine(CharacterMove(charObj, newVec));
				}
				break; 
			case 6: // 등장
				// 일단 이동처럼
				if(charObj != null)
				{
					Vector3 newVec = new Vector3(0, 0, 0);
					
					if(!string.Empty.Equals(story_data.character))
					{
						if(Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character)
						   ||Localization.Get("TARO").Equals(story_data.character)
						   ||Localization.Get("HATAERIM").Equals(story_data.character)
						   ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
						   ||Localization.Get("LEEUHA").Equals(story_data.character)
						   ||Localization.Get("LEEJAEMIN").Equals(story_data.character)
						   ||Localization.Get("LEEJAEHA").Equals(story_data.character))
						{
							newVec = mVecRight;
						}
						else if(Localization.Get("NARI").Equals(story_data.character)
						        ||Localization.Get("TEACHER").Equals(story_data.character))
						{
							newVec = mOtherGirlVecRight;
						}
						else
						{
							newVec = mOtherVecRight;
						}
					}
					
					yield return StartCoroutine(CharacterMove(charObj, newVec));
				}
				break;
			}
		}
	}

	IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
	{
        // Clicks stay blocked until the character reaches the target.
        Main.mBtnClickOff = true;

		float lerpFactor= 0.0f;
		GameObject moveObj = charObj;
		
		if("Taro".Equals(charObj.name))
		{
			// For Taro, the inner child named "Taro" is moved, which is the same object that
			// setCharacter positions.
			moveObj = charObj.transform.FindChild("Taro").gameObject;
		}
		
		Vector3 nowVec = moveObj.transform.localPosition;
		
		while(true)
		{
			// Lerp clamps the factor at 1. At 5 × deltaTime per frame the target is reached after
			// about 0.2 seconds, and the loop exits on the following frame.
			lerpFactor += Time.deltaTime*5f;

			// The move ends once the character stands at the target, from either side, and only
			// then are clicks released.
			if(moveObj.transform.localPosition == moveVec)
			{
				if(moveObj.transform.localPosition.y >= moveVec.y)
				{
                    lerpFactor = 0.0f;
                    Main.mBtnClickOff = false;
					break;
				}
			}
			
			moveObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, lerpFactor);	
			yield return new WaitForEndOfFrame();
		}
	}

	public void setCharacter(DialogTable story_data)
	{
		// 캐릭터 오프시키고
		defaultCharacterOff();

		// All characters are hidden first, so only the speaker of this row is shown at the end.
		GameObject charObj = findCharacter(story_data);

		if(charObj != null)
		{
			if( story_data.ani != 5 && story_data.ani != 6)
			{	
				Vector3 newVec = setChrPos(story_data);
				
				if("Taro".Equals(charObj.name))
				{
					charObj.transform.FindChild("Taro").localPosition = newVec;
				}
				else
				{
					charObj.transform.localPosition = newVec;
				}
			}
		}

		string face = string.Empty;
		
		// Picks the face variant the same way PlayStoryMent picks the line, and falls back to
		// face_0 when the variant is empty.
		if(mChoiceNumber == 0)
		{
			face = story_data.face_0;
		}
		else if(mChoiceNumber == 1)
		{
			face = story_data.face_0;
		}
		else if(mChoiceNumber == 2)
		{
			face = story_data.face_1;
		}
		else if(mChoiceNumber == 3)
		{
			face = story_data.face_2;
		}
		
		if(string.Empty.Equals(face))
		{
			face = story_data.face_0;
		}
		
		// 캐릭터 확인 후 on
		if(charObj != null)
		{
			if(!string.Empty.Equals(story_data.character))
			{
				if(Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
				{
					saebomLookChange(face);
				}
				else if(Localization.Get("HATAERIM").Equals(story_data.character)
				        ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
				        ||Localization.Get("LEEUHA").Equals(story_data.character))
				{
					// The face name's second '_' field decides between the animated face object
					// (1) and a static face sprite (any other number). "x_1" turns on face_ani. A
					// name without a second field cannot be parsed here.
					int isAni = int.Parse(face.Split('_')[1]);

					if(isAni == 1)
					{
						charObj.transform.FindChild("face").gameObject.SetActive(false);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
					}
					else
					{
						charObj.transform.FindChild("face").gameObject.SetActive(true);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
						charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = face;
					}
				}
				else if(Localization.Get("LEEJAEMIN").Equals(story_data.character)
				        ||Localization.Get("LEEJAEHA").Equals(story_data.character))
				{
					// These two share one object, so the body sprite is set every time to draw the
					// right one.
					if(Localization.Get("LEEJAEMIN").Equals(story_data.character))
					{
						charObj.transform.FindChild("face").gameObject.SetActive(true);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
						charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = face;
						charObj.transform.FindChild("body").GetComponent<UISprite>().spriteName = "b4_body";
					}
					else if(Localization.Get("LEEJAEHA").Equals(story_data.character))
					{
						int isAni = int.Parse(face.Split('_')[1]);
						
						if(isAni == 1)
						{
							charObj.transform.FindChild("face").gameObject.SetActive(false);
							charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
						}
						else
						{
							charObj.transform.FindChild("face").gameObject.SetActive(true);
							charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
							charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = face;
						}

						charObj.transform.FindChild("body").GetComponent<UISprite>().spriteName = "b5_body";
					}
				}
				else if(Localization.Get("TARO").Equals(story_data.character))
				{
					taroLookChange(face);
				}
				else if(Localization.Get("NARI").Equals(story_data.character)
				        ||Localization.Get("TEACHER").Equals(story_data.character))
				{
					// These characters take the face sprite on the root object and the body sprite
					// on the "body" child.
					charObj.GetComponent<UISprite>().spriteName = face;
					
					string bodyImg = string.Empty;

					if(Localization.Get("NARI").Equals(story_data.character))
					{
						bodyImg = "g2_body";
					}
					else if(Localization.Get("TEACHER").Equals(story_data.character))
					{
						bodyImg = "g3_body";
					}
					charObj.transform.FindChild("body").GetComponent<UISprite>().spriteName = bodyImg;
				}
				else
				{
					charObj.GetComponent<UISprite>().spriteName = face;
				}
		
			}
			
			charObj.SetActive(true);
		}
	}

	GameObject findCharacter(DialogTable story_data)
	{
		GameObject charObj = null;

		// An empty character gives null, so no one is shown. Any name not listed falls to
		// gObjOther.
		if(!string.Empty.Equals(story_data.character))
		{
			if(Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
			{
				charObj = gObjSaebom;
			}
			else if(Localization.Get("HATAERIM").Equals(story_data.character)
			   ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
			   ||Localization.Get("LEEUHA").Equals(story_data.character)
			   ||Localization.Get("LEEJAEMIN").Equals(story_data.character)
			   ||Localization.Get("LEEJAEHA").Equals(story_data.character))
			{
				charObj = findMenObject(story_data.character);
			}
			else if(Localization.Get("TARO").Equals(story_data.character))
			{
				charObj = gObjTaro;
			}
			else if(Localization.Get("NARI").Equals(story_data.character)
			        ||Localization.Get("TEACHER").Equals(story_data.character))
			{
				charObj = gObjOtherGirl;
			}
			else
			{
				charObj = gObjOther;
			}
		}

		return charObj;
	}

	void saebomLookChange(string faceName)
	{
		int hairNo = -1;
		string dress = null;
		string accessory = null;

		int clothesNo = -1;
		int accessoryNo = -1;

		// Each of the three worn item slots is read; a later slot overwrites a value of the same
		// kind set by an earlier one. Values 1, 4, 7 pick hair 0 to 2; 2, 5, 8 clothes 1 to 3; 3,
		// 6, 9 accessory 0 to 2; 21 to 23 the fourth tier of each.
		for(int i=0; i<3; i++)
		{
			string key = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString ();
			
			int value = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
			
			switch(value)
			{
				case 1:
				case 4:
				case 7:
				if(value == 1)
				{
					hairNo = 0;
				}
				else if(value == 4)
				{
					hairNo = 1;
				}
				else if(value == 7)
				{
					hairNo = 2;
				}
				break;

				
				case 2:
				case 5:
				case 8:
				if(value == 2)
				{
					clothesNo = 1;
				}
				else if(value == 5)
				{
					clothesNo = 2;
				}
				else if(value == 8)
				{
					clothesNo = 3;
				}
				break;

				case 3:
				case 6:
				case 9:
				if(value == 3)
				{
					accessoryNo = 0;
				}
				else if(value == 6)
				{
					accessoryNo = 1;
				}
				else if(value == 9)
				{
					accessoryNo = 2;
				}
				break;

				
				case 21:
				case 22:
				case 23:
				if (value.Equals (21))
				{
					hairNo = 3;
				} 
				else if (value.Equals (22))
				{
					clothesNo = 4;
				}
				else if (value.Equals (23))
				{
					accessoryNo = 3;
				}
				break;
			}
		}
		
		// Clothes numbers 1 to 4 and accessory numbers 0 to 3 index the image tables directly. -1
		// means that slot held nothing of that kind, and null is passed.
		if(clothesNo >= 0)
		{
			dress = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[clothesNo];
		}
		else
		{
			dress = null;
		}

		if(accessoryNo >= 0)
		{
			accessory = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessoryNo];
		}
		else
		{
			accessory = null;
		}

		gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hairNo, dress, accessory);
		
		
	}

	public void saebomMagicLookChange()
	{
		// Redraws the current row's character, position and face with the current items.
		setCharacter(mStory_data);
	}

	void taroLookChange(string faceName)
	{
		int item_on = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		
		string clothImgName = null;
		
		// 0 means no clothes. A value n uses TARO_CLOTHES[n - 1].
		if(item_on > 0)
		{
			clothImgName = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[item_on - 1];
		}
		
		gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(faceName, clothImgName);
	}

	GameObject findMenObject(string characterName)
	{
		// Returns null for any other name. findCharacter only calls this for the five listed
		// names.
		if(Localization.Get("HATAERIM").Equals(characterName))
		{
			return gObjMens[0];
		}
		else if(Localization.Get("SEOYEONGJO").Equals(characterName))
		{
			return gObjMens[1];
		}
		else if(Localization.Get("LEEUHA").Equals(characterName))
		{
			return gObjMens[2];
		}
		else if(Localization.Get("LEEJAEMIN").Equals(characterName)
		        ||Localization.Get("LEEJAEHA").Equals(characterName))
		{
			return gObjMens[3];
		}
		return null;
	}

	Vector3 setChrPos(DialogTable story_data)
	{
		// A chrPos outside 0 to 2, or an empty character, leaves the local origin.
		Vector3 newVec = new Vector3(0, 0, 0);
		
		if(!string.Empty.Equals(story_data.character))
		{
			if(Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character)
			   ||Localization.Get("TARO").Equals(story_data.character)
			   ||Localization.Get("HATAERIM").Equals(story_data.character)
			   ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
			   ||Localization.Get("LEEUHA").Equals(story_data.character)
			   ||Localization.Get("LEEJAEMIN").Equals(story_data.character)
			   ||Localization.Get("LEEJAEHA").Equals(story_data.character))
			{
				if(story_data.chrPos == 0)
				{
					newVec = mVecLeft;
				}
				else if(story_data.chrPos == 1)
				{
					newVec = mVecCenter;
				}
				else if(story_data.chrPos == 2)
				{
					newVec = mVecRight;
				}
			}
			else if(Localization.Get("NARI").Equals(story_data.character)
			        ||Localization.Get("TEACHER").Equals(story_data.character))
			{
				if(story_data.chrPos == 0)
				{
					newVec = mOtherGirlVecLeft;
				}
				else if(story_data.chrPos == 1)
				{
					newVec = mOtherGirlVecCenter;
				}
				else if(story_data.chrPos == 2)
				{
					newVec = mOtherGirlVecRight;
				}
			}
			else
			{
				if(story_data.chrPos == 0)
				{
					newVec = mOtherVecLeft;
				}
				else if(story_data.chrPos == 1)
				{
					newVec = mOtherVecCenter;
				}
				else if(story_data.chrPos == 2)
				{
					newVec = mOtherVecRight;
				}
			}
		}
		
		return newVec;
	}

	public void playNext()
	{
		// Releases clicks and restores the next button that a magic prompt may have hidden, hides
		// the pending magic box, and plays the next list position.
		Main.mBtnClickOff = false;
		
		gObjBtnNext.SetActive(true);
		

		if(gObjMagicBox.transform.FindChild("right").gameObject.activeSelf)
		{
			gObjMagicBox.transform.FindChild("right").gameObject.SetActive(false);
		}
		
		mIndex++;
	
		playData();
	}

	public void soundPlay(DialogTable story_data)
	{
		// 효과음 땅이 있는 경우
		if(!string.Empty.Equals(story_data.sound_effect))
		{
			MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect, false, 0f, 0f);
		}
		
		// 배경음이 있는 경우
		if(!string.Empty.Equals(story_data.bgm))
		{
			MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
		}
	}
	
	//story end
	public void storyEnd()
	{
		// Empties both saved choices, so the next launch of a story starts fresh instead of
		// resuming.
		for (int i = 1; i <= 2; i++)
		{
			string choice = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.STORY_CHOICE, i).ToString ();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsString (choice, string.Empty);
		}
		
		// The first recorded character gets mCharmPoint1 and the second gets mCharmPoint2. With
		// characters [2, 0] and points 5 and 3, CHARM_SCORE_2 gains 5 and CHARM_SCORE_0 gains 3. A
		// third entry is written back unchanged.
		for(int i=0; i<mChoiceMenNoArr.Count; i++)
		{
			string charm_key = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, mChoiceMenNoArr[i]).ToString ();
			
			int new_score = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(charm_key);
			
			if(i == 0)
			{
				new_score += mCharmPoint1;
			}
			else if(i == 1)
			{
				new_score += mCharmPoint2;
			}
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(charm_key, new_score);
		}

		checkGetCard();
	}
	
	void checkGetCard()
	{
		int card_no = 0;
		
		int play_count = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_PLAY_COUNT);
		
		// On a first play, episodes 4 and 5 give fixed cards 6 and 2. Episodes 1 to 3 draw from
		// group 1 and every other episode from group 2. Any later play draws from group 3.
		if(play_count == 0)
		{
			switch(mEpisodeNo)
			{
			case 1:
			case 2:
			case 3:
				card_no = findCardNo(mCardGroup1);
				break;
			case 4:
				card_no = 6;
				break;
			case 5:
				card_no = 2;
				break;
			default:
				card_no = findCardNo(mCardGroup2);
				break;
			}

		}
		else
		{
			card_no = findCardNo(mCardGroup3);
		}
		
		string card_key = MonoSingleton<Strings>.Instance.sbBuilder ().
			AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, card_no).ToString ();

		// Card counts accumulate, so a duplicate card raises the count rather than being dropped.
		int cardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(card_key);
		cardCount++;
		
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(card_key, cardCount);
		
		// The play count rises only after episode 18 or later, which sends every later play to
		// group 3.
		if(mEpisodeNo >= 18)
		{
			play_count ++;
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_PLAY_COUNT, play_count);
		}
		string episode = 
			MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("에피소드{0}", mEpisodeNo).ToString ();
		
		// Advances the saved episode before the card popup, so the next OnEnable loads the
		// following episode.
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO, mEpisodeNo+1);
		
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("card", null, new Popup.CALLBACK(getCardCallBack), card_no, false);
	}
	
	void getCardCallBack(bool bOK, object caller)
	{
		int cardCount = 0;
		
		// Counts how many distinct cards from 1 to 6 are owned, not how many copies.
		for(int i=1; i<=6; i++)
		{
			string card_key = MonoSingleton<Strings>.Instance.sbBuilder ().
				AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, i).ToString ();	
			
			int ownedCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(card_key);

			if(ownedCount > 0)
			{
				cardCount++;
			}
		}
		
         if(cardCount >= 6)
        {
            // Collecting all six opens the hidden story once: it sets the flag, unlocks ending
            // illustration 3, and shows the popup. If the flag is already set, this goes straight
            // home.
            if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(
                    MonoSingleton<PlayerPrefsManager>.Instance.HIDDEN_STORY_OPEN))
            {
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.HIDDEN_STORY_OPEN
                    , true);
         
                string ending_key = MonoSingleton<Strings>.Instance.sbBuilder ().
                    AppendFormat ("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, 3).ToString ();
            
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(ending_key, true);
                
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("hiddenStory", null, new Popup.CALLBACK(hiddenStoryCallBack), null, false);
            }
            else
            {
                MonoSingleton<Main>.Instance.onFindScene( Main.SCENELIST.scene_home, true, 0.5f );
            }
        }
        else
        {
            MonoSingleton<Main>.Instance.onFindScene( Main.SCENELIST.scene_home, true, 0.5f );
        }
    }
    void hiddenStoryCallBack(bool bOK, object caller)
    {
		// Home_Event reads this static flag after the home scene loads.
		if(bOK)
		{
			Home_Event.mHiddenStoryFlag = true;
		}
		else
		{
			Home_Event.mHiddenStoryFlag = false;
		}

        MonoSingleton<Main>.Instance.onFindScene( Main.SCENELIST.scene_home, true, 0.5f );
    }
	
	int findCardNo(int[] cardGroup)
	{
		int max_length = cardGroup.Length;
		
		// Next(0, n) excludes n, so every index is equally likely. For group 1, indices 0 to 2
		// give cards 1, 3 or 4.
		int index = Main.random.Next(0, max_length);

		return cardGroup[index];
	}

	public void animationEnd(GameObject obj)
	{
		// Called at the end of both tween passes. The first pass (mBgAni true) runs at full black:
		// it swaps the background, shows or hides prologue animations, and starts the second
		// tween. The second pass releases clicks and hides the panel.
		if("BlackBgPanel".Equals(obj.name))
		{
            if(mBgAni)
            {
                mBgAni = false;

                if(mBackGroundChange)
                {
                    mBackGroundChange = false;

                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground (mStory_data.background);
                }

                if(mPrologueAniFlag)
                {
                    changePrologueAni();
                }
				
				if(mStory_data.tag_type == 12)
				{
					for(int i=0; i<gObjPrologueAnis.Length; i++)
					{
						gObjPrologueAnis[i].SetActive(false);
					}
				}

                TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1, 1, 0);
                EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tweenAlpha.onFinished, ed);
            }
            else
            {
                Main.mBtnClickOff = false;
                
                gObjBlackBg.SetActive(false);
                
                // mFadeInOut from a type 2 fade or an ani 1 row advances with playNext, except
                // after a prologue, which binds the current row. A fade with mFadeInOut unset,
                // used for a background change, binds the current row.
                if(mFadeInOut)
                {
                    mFadeInOut = false;

                    if(mPrologueAniFlag)
                    {
                        mPrologueAniFlag = false;
                        bindCharacterAndMent();
                    }
                    else
                    {
                        playNext();
                    }
                }
                else
                {
                    bindCharacterAndMent();
                }
            }
		}	
	}
}
