/*
 * Plays an ending or hidden story as a sequence of dialog rows. OnEnable picks which rows to load
 * from the static ending number and replay flag, Start reads the list and calls playData, and each
 * "next" click advances mIndex and calls playData again. playData either ends the story, swaps the
 * background through a black fade, opens the magic box prompt, shows an illustration, or binds a
 * character and line through bindCharacterAndMent. Fades run as tweens that call animationEnd when
 * done, and Main.mBtnClickOff plus mFadeInOutClickFlag block input while tweens, slides or fades
 * run. Illustrations can be saved or posted to Twitter, and a first successful post pays a
 * one-time heart reward per ending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene controller whose public static fields are read in OnEnable, so they must be set before the
/// scene object is enabled.
/// </summary>
public class Ending_Event : EventManagerSingleTone<Ending_Event> {
	public GameObject gObjBackGround;
	
	public GameObject gObjSaebom;
	public GameObject gObjTaro;
	public GameObject[] gObjMens;
	public GameObject gObjOther;
	
	public GameObject gObjSymbolImg1;
	public GameObject gObjSymbolImg2;
	public GameObject gObjFocusLine;
	public GameObject gObjTitleBar;
	public GameObject gObjMagicBox;
	public GameObject gObjAlert;
	public GameObject gObjBtnNext;
	public GameObject gObjButtomBtn;
	public GameObject gObjTalkBox;
	public GameObject gObjBlackBg;
	public GameObject gObjSkillPanel;
	public GameObject gObjIllust;
	public GameObject gObjButtom;
	
	/// <summary>
	/// playData stops only at a row whose end is 10, so the list needs such a row before mIndex
	/// passes its last entry.
	/// </summary>
	List<DialogTable> mList_story;
	private DialogTable mStory_data;
	
	/// <summary>
	/// Character anchors in local space: x of -160, 0 and 160 give left, center and right, while y
	/// depends on the speaker's group, -55 for the main cast, -96 for NARI and TEACHER, and -80 for
	/// anyone else (see setChrPos).
	/// </summary>
	private Vector3 mVecLeft = new Vector3(-160.0f, -55.0f, 0.0f);
	private Vector3 mVecCenter = new Vector3(0.0f, -55.0f, 0.0f);
	private Vector3 mVecRight = new Vector3(160.0f, -55.0f, 0.0f);
	
	private Vector3 mOtherVecLeft = new Vector3(-160.0f, -80.0f, 0.0f);
	private Vector3 mOtherVecCenter = new Vector3(0.0f, -80.0f, 0.0f);
	private Vector3 mOtherVecRight = new Vector3(160.0f, -80.0f, 0.0f);
	
	private Vector3 mOtherGirlVecLeft = new Vector3(-160.0f, -96.0f, 0.0f);
	private Vector3 mOtherGirlVecCenter = new Vector3(0.0f, -96.0f, 0.0f);
	private Vector3 mOtherGirlVecRight = new Vector3(160.0f, -96.0f, 0.0f);
	
	/// <summary>
	/// Index of the row playData shows; it starts at 1, so row 0 of the list is never shown.
	/// </summary>
	private int mIndex = 1;
	/// <summary>
	/// True until the first row that has a background; that one is set directly, and every later
	/// one goes through a black fade.
	/// </summary>
	private bool mBasicBackground = true;
	
	public CameraShake mCameraShake;
	/// <summary>
	/// mBgAni is true between the fade to black and the fade back. mBackGroundChange asks
	/// animationEnd to swap the background at full black. mFadeInOut makes the next click fade
	/// through black to the following row.
	/// </summary>
	private bool mBgAni = false;
	private bool mBackGroundChange = false;
	private bool mFadeInOut = false;
	/// <summary>
	/// Set for the one second a fadeIn coroutine runs; OnClick ignores every click while it is set.
	/// </summary>
	private bool mFadeInOutClickFlag = false;
	/// <summary>
	/// mEndingEntry makes OnEnable load the happy ending without a charm check and makes storyEnd
	/// return to the previous screen. mEndingMenNo picks the ending: 3 loads the hidden story and 4
	/// forces the normal ending.
	/// </summary>
	public static bool mEndingEntry = false;
	
	public static int mEndingMenNo = -1;
	
	/// <summary>
	/// Chosen in OnEnable, which Unity runs before Start, so Start can read it to pick the title.
	/// </summary>
	private bool mHappyEndingFlag = false;
	
	/// <summary>
	/// Subscribes the post and save callbacks, then loads the data for this visit. A replay skips
	/// checkCharm, and any other visit with a number other than 3 goes through it.
	/// </summary>
	void OnEnable() {
		//앱 시작할때 호출할 이벤트 핸들러를 등록함.
		TwitterManager.Instance.OnTwitterPostSuccess += OnPostSuccess; 
		ScreenshotManager.OnScreenshotSaved += ScreenshotSaved; 
		ScreenshotManager.OnImageSaved += ImageSaved; 
		
		if(mEndingMenNo == 3) {
			MonoSingleton<DataPaser>.Instance.getDataXMLTable("hidden_story", 0);
		} else {
			if(mEndingEntry) {
				mHappyEndingFlag = true;
				MonoSingleton<DataPaser>.Instance.getEndingData(mEndingMenNo, true);
			} else {
				checkCharm();
			}
		}
		
		//기존에 트위터 공유했는지 체크후 버튼 숨기기
		string pcKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_TWITTER_POST, mEndingMenNo).ToString();
		// The post flag is stored per ending number, so a post for one ending hides the Twitter
		// button only on that ending.
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(pcKey)) {
			SetButtons();
		}
	}
	
	/// <summary>
	/// Unsubscribes the same three handlers OnEnable added, so a disabled scene does not receive
	/// post or save callbacks, and ends a replay however the scene is left.
	/// </summary>
	protected override void OnDisable() {
		mEndingEntry = false;
		//앱이 꺼질때 호출할 핸들러를 해제한다.
		TwitterManager.Instance.OnTwitterPostSuccess -= OnPostSuccess; 
		
		ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved; 
		ScreenshotManager.OnImageSaved -= ImageSaved; 
	}
	
	void Start () {
		// Reads the dialog rows into mList_story; playData indexes them from mIndex.
		mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
		
		string titleGet = string.Empty;
		// Happy titles exist only for numbers 0 to 2. Any other happy number leaves the title
		// empty unless it is 3, which the check below replaces with the hidden-story title.
		if(mHappyEndingFlag) {
			switch(mEndingMenNo) {
			case 0 :
				titleGet = Localization.Get("TAERIM_HAPPY_END");
				break;
			case 1 :
				titleGet = Localization.Get("YEONGJO_HAPPY_END");
				break;
			case 2 :
				titleGet = Localization.Get("UHA_HAPPY_END");
				break;
			default :
				break;
			}
		} else {
			titleGet = Localization.Get("NORMAL_END");
		}
		
		if(mEndingMenNo == 3) {
			titleGet = Localization.Get("HIDDEN_STORY_JAEHA");
		}
		
		gObjTitleBar.transform.FindChild("title").FindChild("txt").GetComponent<UILabel>().text = titleGet;
		// Shows the row at index 1 straight away, before any click.
		playData();
	}
	
	public override void OnClick(GameObject gui) {
		// Two gates in order: the global lock held during fades, slides and skill cuts, then the
		// one-second lock set by fadeIn.
		if (Main.mBtnClickOff) {
			return;
		}
		
		if(mFadeInOutClickFlag) {
			return;
		}
		
		// Every button except next plays the click effect.
		if(!"next".Equals(gui.name)) {
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
		}
		
		if ("next".Equals(gui.name)) {
			// A row with ani 1 set mFadeInOut, so next fades to black first, and animationEnd
			// calls playNext once the fade back finishes.
			if(mFadeInOut) {
				playBlackBg(2);
			} else {
				playNext();
			}
		} else if ("back".Equals(gui.name)) {
			MonoSingleton<Main>.Instance.onClickBackBtn();
		} else if ("MagicBox".Equals(gui.name)) {
			// The right arrow is shown while a row with tag_type 2 or 3 waits for the magic box.
			// Opening the box stops the repeating sound that playData started with
			// InvokeRepeating.
			if(gObjMagicBox.transform.FindChild("right").gameObject.activeSelf) {
				gObjMagicBox.transform.FindChild("right").gameObject.SetActive(false);
				gObjAlert.SetActive(false);
				CancelInvoke("magicBoxSelectSound");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox", null);
			} else {
				string popupStr = Localization.Get("TARO_WARNING_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			}
		} else if ("backStory".Equals(gui.name)) {
			// The hidden story only returns to the previous screen. Other endings run storyEnd,
			// which also resets progress when this is not a replay.
			if(mEndingMenNo == 3) {
				MonoSingleton<Main>.Instance.onClickBackBtn();
			} else {
				storyEnd();
			}
		} else if ("save".Equals(gui.name)) {
			// Save and twitter both take the texture of whichever sprite the illustration
			// currently shows; playData sets that sprite from the row's illust name.
			Texture2D illustTexture = gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D.texture;
			
			ScreenshotManager.SaveImage(illustTexture, illustTexture.name, "png");
			
		} else if ("twitter".Equals(gui.name)) {
			Texture2D illustTexture = gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D.texture;
			TwitterManager.Instance.OnTwitterScreenShotPosting(GetTwitterMent(mEndingMenNo), illustTexture);
		} else if ("illust".Equals(gui.name)) {
			// The illustration stays active here; illustOffByObjectOnOff is what hides it and
			// brings back the talk box.
			gObjIllust.GetComponent<Animation>().Play("IllustClose");
		}
	}
	
	/// <summary>
	/// Decides happy or normal for a visit that is not a replay, then loads that ending's data. The
	/// total is the ending's own charm score plus the shared looks score, compared with that
	/// number's threshold string. For example, 40 + 25 = 65 against "60" is happy and against "70"
	/// is normal. Number 4 is always normal, and -1 skips the check and loads with the current
	/// flag.
	/// </summary>
	private void checkCharm() {
		if(mEndingMenNo > -1) {
			if(mEndingMenNo == 4) {
				mHappyEndingFlag = false;
			} else {
				int looksCharmPoint = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE );
				string mMyCharmPointKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, mEndingMenNo).ToString();
				int mMyCharmPoint = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(mMyCharmPointKey );
				int totalMyCharmPoint = mMyCharmPoint+looksCharmPoint;
				
				if( totalMyCharmPoint >= int.Parse(MonoSingleton<Strings>.Instance.HAPPY_ENDING_POINT[mEndingMenNo]) ) {
					mHappyEndingFlag = true;
				} else {
					mHappyEndingFlag = false;
				}
			}
		}
		
		MonoSingleton<DataPaser>.Instance.getEndingData(mEndingMenNo, mHappyEndingFlag);
	}
	
	/// <summary>
	/// Fades the black panel to full opacity and locks clicks. Type 1 marks a background change and
	/// type 2 a fade into the next row; animationEnd reads these when the tween finishes. Any other
	/// type just fades through black and rebinds the current row.
	/// </summary>
	private void playBlackBg(int type) {
		Main.mBtnClickOff = true;
		
		mBgAni = true;
		switch(type) {
		case 1 :
			mBackGroundChange = true;
			break;
		case 2 :
			mFadeInOut = true;
			break;
		default :
			break;
		}
		gObjBlackBg.SetActive(true);
		
		TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.0f, 1.0f, 0.0f, 1.0f);
		EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
		EventDelegate.Add(tAlpha.onFinished, ed);
	}
	
	/// <summary>
	/// Shows mList_story[mIndex]. The end check comes first, then sound and symbol image, then a
	/// background change, which returns early and lets animationEnd finish the row after the fade.
	/// Otherwise exactly one of the magic box prompt, the illustration or the character line is
	/// shown.
	/// </summary>
	public void playData() {
				
		mStory_data = mList_story[mIndex];
		
		// A row with end 10 finishes the story before any part of it is shown.
		if(mStory_data.end == 10) {
			storyEnd();
			return;
		}
		
		soundPlay(mStory_data);
		
		if(mStory_data.tag_type == 7) {
			Saebom.mMagicClothesFlag = false;
		}
		
		// A row with a symbol image hides both symbol holders first, and a row with ani 7 leaves
		// them hidden.
		if(!string.Empty.Equals(mStory_data.symbol_img)) {
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
			if(mStory_data.ani == 7) {
				
			} else {
				if("2_1_item1".Equals(mStory_data.symbol_img)
					|| "2_1_item2".Equals(mStory_data.symbol_img)
					|| "2_1_item3".Equals(mStory_data.symbol_img)
					|| "2_1_item4".Equals(mStory_data.symbol_img)) {
					gObjSymbolImg1.GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
					gObjSymbolImg1.SetActive(true);
					StartCoroutine(fadeIn(gObjSymbolImg1));
				} else {
					// The number after the second underscore picks a 1-based entry of
					// SYMBOL_IMG_BACKGROUND. A name such as x_y_3 reads entry 2, and that entry
					// picks the frame sprite; 0 or an unlisted value leaves the frame empty.
					int objTextureNumber = int.Parse(mStory_data.symbol_img.Split('_')[2]);
					string spriteName = string.Empty;
					switch(MonoSingleton<Strings>.Instance.SYMBOL_IMG_BACKGROUND[objTextureNumber - 1]) {
					case 0 :
						spriteName = string.Empty;
						break;
					case 1 :
						spriteName = "story_item_0_1";
						break;
					case 2 :
						spriteName = "story_item_0_2";
						break;
					case 3 :
						spriteName = "story_item_0_3";
						break;
					default :
						break;
					}
					gObjSymbolImg2.GetComponent<UISprite>().spriteName = spriteName;
					gObjSymbolImg2.transform.FindChild("img").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
					gObjSymbolImg2.SetActive(true);
					StartCoroutine(fadeIn(gObjSymbolImg2));
				}
			}
		} else {
			gObjSymbolImg1.SetActive(false);
			gObjSymbolImg2.SetActive(false);
		}
		
		if(!string.Empty.Equals(mStory_data.background)) {
			if (mBasicBackground) {
				mBasicBackground = false;
				gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
			} else {
				// A background after the first clears the talk box and hides every character, so
				// the fade shows an empty stage. The rest of the row runs from animationEnd.
				gObjTalkBox.transform.FindChild("name").FindChild("txt").GetComponent<UILabel>().text = string.Empty;
				gObjTalkBox.transform.FindChild("talk").GetComponent<UILabel>().text = string.Empty;
				defaultCharacterOff();
				playBlackBg(1);
				return;
			}
		}
		
		if(mStory_data.tag_type == 2 || mStory_data.tag_type == 3) {
			// Checks equip slots 0, 1 and 2 for items 21, 22 and 23 in turn and stops at the first
			// miss. With all three equipped, the magic item is used at once (3 for tag 2, 2 for
			// tag 3) and no prompt appears. For example, 21 and 22 without 23 falls through to the
			// prompt.
			int itemNo = 21;
			int chkCount = 3;
			for(int i=0;i<3;i++) {
				if(!MonoSingleton<Main>.Instance.EquipItemCotains(i, itemNo)) {
					break;
				} else {
					itemNo++;
					chkCount--;
					if(chkCount <= 0) {
						if(mStory_data.tag_type == 2) {
							tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(3);
						} else if (mStory_data.tag_type == 3) {
							tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
						}
						
						return;
					}
				}
			}
			
			// The prompt hides next, so the row can only continue through the magic box;
			// MagicBox_Event.mBtnOpenNo records which tag type opened it.
			MonoSingleton<Main>.Instance.isPakageTranBtn = false;
			
			MagicBox_Event.mBtnOpenNo = mStory_data.tag_type;
			
			MonoSingleton<Main>.Instance.playSingleffect("e_usemagicbox");
			gObjBtnNext.SetActive(false);
			gObjMagicBox.transform.FindChild("right").gameObject.SetActive(true);
			
			string alertText = string.Empty;
			if(mStory_data.tag_type == 2) {
				alertText = Localization.Get("MAGIC_DRESS_PLEASE");
			} else if(mStory_data.tag_type == 3) { 
				alertText = Localization.Get("MAGIC_STICK_PLEASE");
			}
			
			gObjAlert.transform.FindChild("txt").GetComponent<UILabel>().text = alertText;
			gObjAlert.SetActive(true);
			StartCoroutine(fadeIn(gObjAlert));
			
			// Repeats the magic box sound every two seconds until OnClick cancels it.
			InvokeRepeating("magicBoxSelectSound", 0.0f, 2.0f);
		} else if(!string.Empty.Equals(mStory_data.illust)) {
			// An illustration row hides the talk box and marks this ending's illustration as seen
			// in prefs.
			gObjTalkBox.SetActive(false);
			gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.getIllustSprite(mStory_data.illust);
			gObjIllust.SetActive(true);
			gObjIllust.GetComponent<Animation>().Play("IllustOpen");
			
			string illustKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_ILLUST, mEndingMenNo).ToString();
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(illustKey, true);
		} else {
			bindCharacterAndMent();
		}
	}
	
	/// <summary>
	/// Called by name through InvokeRepeating and CancelInvoke, so renaming it breaks both.
	/// </summary>
	public void magicBoxSelectSound() {
		MonoSingleton<Main>.Instance.playEffect("e_usemagicbox", false, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// ani 1 only arms the fade to the next row and gets no effect; every other value goes to
	/// setEffect. setEffect runs synchronously up to its first yield, so its lookup and any slide
	/// start before setCharacter.
	/// </summary>
	private void bindCharacterAndMent() {
		if(mStory_data.ani == 1) {
			mFadeInOut = true;
		} else {
			StartCoroutine(setEffect(mStory_data));
		}
		
		setCharacter(mStory_data);
		
		openSkillCut(mStory_data);
		
		PlayStoryMent(mStory_data);
	}
	
	/// <summary>
	/// Only line_0 is shown. The label uses the row's name field, while the sprite is chosen from
	/// its character field.
	/// </summary>
	public void PlayStoryMent(DialogTable story_data) {
		gObjTalkBox.transform.FindChild("name").FindChild("txt").GetComponent<UILabel>().text = story_data.name;
		gObjTalkBox.transform.FindChild("talk").GetComponent<UILabel>().text = story_data.line_0;
	}
	
	/// <summary>
	/// A negative skill_no means no skill cut. Skill0 is added once and reused while it stays under
	/// the skill panel, with no animation and no click lock. Any other number adds a new copy every
	/// time, locks clicks and plays its clip, using the _1 clip when the speaker is AB_CAPY.
	/// </summary>
	public void openSkillCut(DialogTable story_data) {
		if (story_data.skill_no >= 0) {
			string skill_name = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
			GameObject ResSkill = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill", skill_name);
			
			if(story_data.skill_no == 0) {
				if(gObjSkillPanel.transform.FindChild(skill_name) == null) {
					GameObject skillObj = Instantiate(ResSkill);
					skillObj.name = skill_name;
					skillObj.transform.parent = gObjSkillPanel.transform;
					skillObj.transform.localPosition = new Vector3(0f, 0f, 0f);
					skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			} else {
				Main.mBtnClickOff = true;
				GameObject skillObj = Instantiate(ResSkill);
				skillObj.name = skill_name;
				skillObj.transform.parent = gObjSkillPanel.transform;
				skillObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
				
				string anievent_name = string.Empty;
				if(Localization.Get("AB_CAPY").Equals(story_data.character)){
					anievent_name = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}_1", story_data.skill_no).ToString();
				} else {
					anievent_name = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
				}
				skillObj.GetComponent<Animation>().Play(anievent_name);
			}
		}
	}
	
	/// <summary>
	/// Shows only the man object that matches the name and hides the others; a name that matches
	/// none hides all of them.
	/// </summary>
	private void openMenObj(string name) {
		int arrayNo = -1;
		if(Localization.Get("TEARIM").Equals(name)) {
			arrayNo = 0;
		} else if(Localization.Get("YEONGJO").Equals(name)) {
			arrayNo = 1;
		} else if(Localization.Get("UHA").Equals(name)) {
			arrayNo = 2;
		} else if(Localization.Get("JAEMIN").Equals(name) || Localization.Get("JAEHA").Equals(name)) {
			arrayNo = 3;
		}
		
		for(int i=0;i<gObjMens.Length;i++) {
			if(arrayNo == i) {
				gObjMens[i].SetActive(true);
			} else {
				gObjMens[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Releases the click lock and shows next again before moving on, since the fade and magic box
	/// paths leave them locked or hidden.
	/// </summary>
	public void playNext() {
		Main.mBtnClickOff = false;
		gObjBtnNext.SetActive(true);
		mIndex++;
		playData();
	}
	
	/// <summary>
	/// Empty fields are skipped, so a row without bgm keeps the current music.
	/// </summary>
	public void soundPlay(DialogTable story_data) {
		if(!string.Empty.Equals(story_data.sound_effect)) {
			MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect, false, 0.0f, 0.0f);
		}
		
		if(!string.Empty.Equals(story_data.bgm)) {
			MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
		}
	}
	
	/// <summary>
	/// Clears the static ending number first. A replay returns to the previous screen. Otherwise
	/// the ending man is reset to -1, JAEHA_INFO is set, dataReset runs and the intro scene is
	/// loaded.
	/// </summary>
	public void storyEnd() {
		mEndingMenNo = -1;
		if(mEndingEntry) {
			mEndingEntry = false;
			MonoSingleton<Main>.Instance.onClickBackBtn();
		} else {
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN, -1);
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.JAEHA_INFO, true);
			MonoSingleton<PlayerPrefsManager>.Instance.dataReset();
			MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_intro_main, true, 5.0f);
		}
	}
	
	/// <summary>
	/// Fades obj from 0 to full alpha over one second and blocks OnClick for that time. Overlapping
	/// calls share the one flag, so the first to finish releases it.
	/// </summary>
	IEnumerator fadeIn(GameObject obj) {
		mFadeInOutClickFlag = true;
		
		TweenAlpha tAlpha = TweenAlpha.Begin(obj, 1.0f, 1.0f);
		tAlpha.from = 0.0f;
		
		yield return new WaitForSeconds(1.0f);
		
		mFadeInOutClickFlag = false;
	}
	
	/// <summary>
	/// Hides the focus line first, so it shows only on rows with ani 3. Value 2 shakes the camera,
	/// 4 fades the character in, and 5 and 6 slide it to the left or right anchor of its group; 0,
	/// 1, 7 and unlisted values do nothing. The coroutine waits for the fade or slide, and a row
	/// without a character skips them.
	/// </summary>
	IEnumerator setEffect(DialogTable story_data) {
		gObjFocusLine.SetActive(false);
		
		if(story_data.ani >= 0) {
			GameObject charObj = findCharacter(story_data);
			switch(story_data.ani) {
			case 0 :
				break;
			case 1 :
				break;
			case 2 :
				mCameraShake.PlayCameraShake();
				break;
			case 3 :
				gObjFocusLine.SetActive(true);
				break;
			case 4 :
				if(charObj != null) {
					yield return StartCoroutine(fadeIn(charObj));
				}
				break;
			case 5 :
				if(charObj != null) {
					Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);
					if(!string.Empty.Equals(story_data.character)){
						if(Localization.Get("SAEBOM").Equals(story_data.character)
						   || Localization.Get("TARO").Equals(story_data.character)
						   || Localization.Get("TEARIM").Equals(story_data.character)
						   || Localization.Get("YEONGJO").Equals(story_data.character)
						   || Localization.Get("UHA").Equals(story_data.character)
						   || Localization.Get("JAEMIN").Equals(story_data.character)
						   || Localization.Get("JAEHA").Equals(story_data.character)) {
							newVec = mVecLeft;
						} else if(Localization.Get("NARI").Equals(story_data.character) 
						          || Localization.Get("TEACHER").Equals(story_data.character)) {
							newVec = mOtherGirlVecLeft;
						} else {
							newVec = mOtherVecLeft;
						}
					}
					
					yield return StartCoroutine(CharacterMove(charObj, newVec));
				}
				break;
			case 6 :
				if(charObj != null) {
					Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);
					if(!string.Empty.Equals(story_data.character)){
						if(Localization.Get("SAEBOM").Equals(story_data.character)
						   || Localization.Get("TARO").Equals(story_data.character)
						   || Localization.Get("TEARIM").Equals(story_data.character)
						   || Localization.Get("YEONGJO").Equals(story_data.character)
						   || Localization.Get("UHA").Equals(story_data.character)
						   || Localization.Get("JAEMIN").Equals(story_data.character)
						   || Localization.Get("JAEHA").Equals(story_data.character)) {
							newVec = mVecRight;
						} else if(Localization.Get("NARI").Equals(story_data.character) 
						          || Localization.Get("TEACHER").Equals(story_data.character)) {
							newVec = mOtherGirlVecRight;
						} else {
							newVec = mOtherVecRight;
						}
					}
					
					yield return StartCoroutine(CharacterMove(charObj, newVec));
				}
				break;
			case 7 :
				break;
			default :
				break;
			}
		}
	}
	
	IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec) {
		Main.mBtnClickOff = true;
		
		float t = 0f;
		
		// The Taro holder moves its child of the same name, matching where setCharacter places it.
		GameObject moveObj = charObj;
		if("Taro".Equals(charObj.name)) {
			moveObj = charObj.transform.FindChild("Taro").gameObject;
		}
		
		Vector3 nowVec = moveObj.transform.localPosition;
		
		// t grows by 5 per second, and Vector3.Lerp clamps it at 1, so the slide reaches the
		// target in about 0.2 seconds. The loop ends only once the position is at the target,
		// and clicks stay blocked until then.
		while (true) {
			t += Time.deltaTime * 5f;

			if(moveObj.transform.localPosition == moveVec) {
				if(moveObj.transform.localPosition.y >= moveVec.y) {
					t = 0f;
					
					Main.mBtnClickOff = false;
					
					yield break;
				}
			}
			
			moveObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, t);
			yield return new WaitForEndOfFrame ();
		}
	}
	
	/** 캐릭터 visible false **/
	private void defaultCharacterOff() {
		gObjSaebom.SetActive(false);
		gObjTaro.SetActive(false);
		for(int i=0;i<gObjMens.Length;i++) {
			gObjMens[i].SetActive(false);
		}
		gObjOther.SetActive(false);
	}
	
	/// <summary>
	/// Hides every holder, then places and shows only this row's character. Rows with ani 5 or 6
	/// keep the old position, so CharacterMove slides from it.
	/// </summary>
	public void setCharacter(DialogTable story_data) {
		defaultCharacterOff();
		
		GameObject charObj = findCharacter(story_data);
		
		/** 캐릭터 위치값 설정 **/
		if(charObj != null) {
			if(story_data.ani == 5 || story_data.ani == 6) {
			} else {
				Vector3 newVec = setChrPos(story_data);
				if("Taro".Equals(charObj.name)) {
					charObj.transform.FindChild("Taro").localPosition = newVec;
				} else {
					charObj.transform.localPosition = newVec;
				}
			}
		}
		
		string spriteName = story_data.face_0;
		if(charObj != null) {
			/** 캐릭터 처리 **/
			if(!string.Empty.Equals(story_data.character)){
				if(Localization.Get("SAEBOM").Equals(story_data.character)) {
					saebomLookChange(spriteName);
					
				} else if(Localization.Get("TEARIM").Equals(story_data.character)
				          || Localization.Get("YEONGJO").Equals(story_data.character)
				          || Localization.Get("UHA").Equals(story_data.character)) {
					// 눈 깜빡이는 동작
					int eyeResourceSearchNumber = int.Parse(spriteName.Split('_')[1]);
					// The number after the first underscore of face_0 picks the face. For a name
					// like x_1 the animated face_ani is shown and the static face is hidden; any
					// other number shows face with that sprite.
					if(eyeResourceSearchNumber == 1) {
						charObj.transform.FindChild("face").gameObject.SetActive(false);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
					} else {
						charObj.transform.FindChild("face").gameObject.SetActive(true);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
						charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = spriteName;
					}
					
				} else if(Localization.Get("JAEMIN").Equals(story_data.character)
				          || Localization.Get("JAEHA").Equals(story_data.character)) {
					// JAEMIN and JAEHA share gObjMens[3], so each sets its own body sprite every
					// time to undo the other's.
					if(Localization.Get("JAEMIN").Equals(story_data.character)){
						charObj.transform.FindChild("face").gameObject.SetActive(true);
						charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
						charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = spriteName;
						
						charObj.transform.FindChild("body").GetComponent<UISprite>().spriteName = "b4_body";
						
					} else if(Localization.Get("JAEHA").Equals(story_data.character)){
						int eyeResourceSearchNumber = int.Parse(spriteName.Split('_')[1]);
						if(eyeResourceSearchNumber == 1) {
							charObj.transform.FindChild("face").gameObject.SetActive(false);
							charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
						} else {
							charObj.transform.FindChild("face").gameObject.SetActive(true);
							charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
							charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = spriteName;
						}
						charObj.transform.FindChild("body").GetComponent<UISprite>().spriteName = "b5_body";
					}
					
				} else if(Localization.Get("TARO").Equals(story_data.character)) {
					taroLookChange(spriteName);
				} else {
					// Any other speaker uses gObjOther, whose own sprite becomes face_0.
					charObj.GetComponent<UISprite>().spriteName = spriteName;
				}
			}
			
			charObj.SetActive(true);
		}
	}
	
	/** 캐릭터 찾기 **/
	private GameObject findCharacter(DialogTable story_data) {
		// An empty name gives null, which leaves every character hidden; any unlisted name falls
		// to gObjOther.
		GameObject returnObj = null;
		if(!string.Empty.Equals(story_data.character)){
			if(Localization.Get("SAEBOM").Equals(story_data.character)) {
				returnObj = gObjSaebom;
			} else if(Localization.Get("TEARIM").Equals(story_data.character)
			          || Localization.Get("YEONGJO").Equals(story_data.character)
			          || Localization.Get("UHA").Equals(story_data.character)
			          || Localization.Get("JAEMIN").Equals(story_data.character)
			          || Localization.Get("JAEHA").Equals(story_data.character)) {
				returnObj = findMenObject(story_data.character);
			} else if(Localization.Get("TARO").Equals(story_data.character)) {
				returnObj = gObjTaro;
			} else {
				returnObj = gObjOther;
			}
		}
		
		return returnObj;
	}
	
	/** 새봄이 스프라이트 변경 메서드 **/
	private void saebomLookChange(string faceName) {
		// -1 or null means nothing of that kind is equipped, and it is passed on that way.
		int hairNo = -1;
		
		string itemClothes = null;
		string itemAccessory = null;
		
		int clothesNo = -1;
		int accessoryNo = -1;
		
		// Each of the three girl item slots stores a look number. 1, 4 and 7 are hair 0 to 2. 2, 5
		// and 8 are clothes 1 to 3. 3, 6 and 9 are accessories 0 to 2. 21, 22 and 23 are hair 3,
		// clothes 4 and accessory 3. A later slot overwrites an earlier one of the same kind.
		for(int i=0;i<3;i++) {
			
			string tmpKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
			int tmpLookNum = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(tmpKey);
			
			switch(tmpLookNum) {
			case 1:
			case 4:
			case 7:
				if(tmpLookNum == 1) {
					hairNo = 0;
				} else if(tmpLookNum == 4) {
					hairNo = 1;
				} else if(tmpLookNum == 7) {
					hairNo = 2;
				}
				break;
			case 2:
			case 5:
			case 8:
				if(tmpLookNum == 2) {
					clothesNo = 1;
				} else if(tmpLookNum == 5) {
					clothesNo = 2;
				} else if(tmpLookNum == 8) {
					clothesNo = 3;
				}
				break;
			case 3:
			case 6:
			case 9:
				if(tmpLookNum == 3) {
					accessoryNo = 0;
				} else if(tmpLookNum == 6) {
					accessoryNo = 1;
				} else if(tmpLookNum == 9) {
					accessoryNo = 2;
				}
				break;
			case 21:
			case 22:
			case 23:
				if(tmpLookNum.Equals(21)) {
					hairNo = 3;
				} else if(tmpLookNum.Equals(22)) {
					clothesNo = 4;
				} else if(tmpLookNum.Equals(23)) {
					accessoryNo = 3;
				}
				break;
			default :
				break;
			}
		}
		
		if(clothesNo >= 0) {
			itemClothes = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[clothesNo];
		} else {
			itemClothes = null;
		}
		
		if(accessoryNo >= 0) {
			itemAccessory = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessoryNo];
		} else {
			itemAccessory = null;
		}
		
		// For example, slots holding 4, 22 and 0 give hair 1, clothes GIRL_CLOTHES[4] and no
		// accessory.
		gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hairNo, itemClothes, itemAccessory);
	}
	
	private void taroLookChange(string faceName) {
		// TARO_ITEM_ON is 1-based: 0 or less means no clothes, and 2 reads TARO_CLOTHES[1].
		int itemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
		
		string clothes = null;
		
		if(itemNo > 0) {
			clothes = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[(itemNo-1)];
		}
		
		gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(faceName, clothes);
	}
	
	/** 남자 캐릭터 선정 **/
	private GameObject findMenObject(string characterName) {
		// Returns null for any other name; findCharacter calls it only for the five names it
		// lists.
		if(Localization.Get("TEARIM").Equals(characterName)) {
			return gObjMens[0];
		} else if(Localization.Get("YEONGJO").Equals(characterName)) {
			return gObjMens[1];
		} else if(Localization.Get("UHA").Equals(characterName)) {
			return gObjMens[2];
		} else if(Localization.Get("JAEMIN").Equals(characterName) || Localization.Get("JAEHA").Equals(characterName)) {
			return gObjMens[3];
		}
		
		return null;
	}
	
	/// <summary>
	/// chrPos 0, 1 and 2 pick left, center and right within the speaker's group; any other chrPos
	/// or an empty character gives the origin.
	/// </summary>
	private Vector3 setChrPos(DialogTable story_data) {
		Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);
		if(!string.Empty.Equals(story_data.character)){
			if(Localization.Get("SAEBOM").Equals(story_data.character)
			   || Localization.Get("TARO").Equals(story_data.character)
			   || Localization.Get("TEARIM").Equals(story_data.character)
			   || Localization.Get("YEONGJO").Equals(story_data.character)
			   || Localization.Get("UHA").Equals(story_data.character)
			   || Localization.Get("JAEMIN").Equals(story_data.character)
			   || Localization.Get("JAEHA").Equals(story_data.character)) {
				if(story_data.chrPos == 0) {
					newVec = mVecLeft;
				} else if(story_data.chrPos == 1) {
					newVec = mVecCenter;
				} else if(story_data.chrPos == 2) {
					newVec = mVecRight;
				}
			} else if(Localization.Get("NARI").Equals(story_data.character) 
			          || Localization.Get("TEACHER").Equals(story_data.character)) {
				if(story_data.chrPos == 0) {
					newVec = mOtherGirlVecLeft;
				} else if(story_data.chrPos == 1) {
					newVec = mOtherGirlVecCenter;
				} else if(story_data.chrPos == 2) {
					newVec = mOtherGirlVecRight;
				}
			} else {
				if(story_data.chrPos == 0) {
					newVec = mOtherVecLeft;
				} else if(story_data.chrPos == 1) {
					newVec = mOtherVecCenter;
				} else if(story_data.chrPos == 2) {
					newVec = mOtherVecRight;
				}
			}
		}
		
		return newVec;
	}
	
	/// <summary>
	/// Enables the tap collider so the illustration can be closed by clicking it. A row with
	/// tag_type 16 keeps the collider off and shows the save and Twitter buttons instead. The ad
	/// banner and bottom bar are hidden while it is open.
	/// </summary>
	public void illustOnByObjectOnOff() {
		gObjIllust.transform.FindChild("illust").GetComponent<BoxCollider2D>().enabled = true;
		
		if(mStory_data.tag_type == 16) {
			gObjIllust.transform.FindChild("illust").GetComponent<BoxCollider2D>().enabled = false;
			
			gObjButtomBtn.SetActive(true);
		}
		
		ZucksADManager.Instance.BannerHide();
		gObjButtom.SetActive(false);
	}
	
	/// <summary>
	/// Undoes illustOnByObjectOnOff: talk box, banner and bottom bar come back, the collider is
	/// turned off and the illustration is hidden.
	/// </summary>
	public void illustOffByObjectOnOff() {
		gObjTalkBox.SetActive(true);
		gObjIllust.transform.FindChild("illust").GetComponent<BoxCollider2D>().enabled = false;
		
		gObjIllust.SetActive(false);
		
		ZucksADManager.Instance.BannerShow();
		gObjButtom.SetActive(true);
	}
	
	/// <summary>
	/// Called by name from each black panel tween, twice per fade, and ignored unless the object is
	/// BlackBgPanel. At full black (mBgAni true) it swaps the background if asked and starts the
	/// tween back. The second call unlocks clicks, hides the panel, and either moves to the next
	/// row or binds the current row's character and line, which the background path skipped.
	/// </summary>
	public void animationEnd(GameObject obj){
		if("BlackBgPanel".Equals(obj.name)) {
			if(mBgAni){
				mBgAni = false;
				if(mBackGroundChange){
					mBackGroundChange = false;
					gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
				}
				// The return tween swaps the last two values of the first and reports back to this
				// same method.
				TweenAlpha tAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1.0f, 1.0f, 0.0f);
				EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
				EventDelegate.Add(tAlpha.onFinished, ed);
			} else {
				Main.mBtnClickOff = false;
				gObjBlackBg.SetActive(false);
				if(mFadeInOut) {
					mFadeInOut = false;
					playNext();
				} else {
					bindCharacterAndMent();
				}
			}
		}
	}
	
	/// <summary>
	/// Numbers 0 to 3 format their localized message with the DOWNLOAD-URL text as argument {0};
	/// any other number gives an empty message.
	/// </summary>
	private string GetTwitterMent(int _num) {
		if(_num.Equals(0)) {
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("HATAERIM_ENDING_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
		} else if(_num.Equals(1)) {
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("SEOYEONGJO_ENDING_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
		} else if(_num.Equals(2)) {
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("LEEUHA_ENDING_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
		} else if(_num.Equals(3)) {
			return MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("LEEJAEHA_ENDING_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
		} else {
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Pays 300 hearts once per ending. The per-ending flag is set right after payment, so a later
	/// post for the same ending only shows a notice. The reward text is wrapped in an NGUI color
	/// tag.
	/// </summary>
	private void OnPostSuccess(){
		int endingMenNo = mEndingMenNo;
		
		//보상 하트 300개 & UI 버튼 없애기
		string twitterPCKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.ENDING_TWITTER_POST, endingMenNo).ToString();
		
		if(!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(twitterPCKey)) {
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
			MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
			
			MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(twitterPCKey, true);
			
			string popupStr = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), 300, Localization.Get("GET_MENT")).ToString();
			
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			
			SetButtons();
		} else {
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", "[1a2e45]既にハートを受けてい[-]");
		}
	}
	
	//트위터 버튼 숨기고 저장 버튼을 그 자리로 옮기기
	private void SetButtons(){
		//저장버튼을 트위터 버튼 자리로, 트위터 버튼은 숨기기
		GameObject twitter = gObjButtomBtn.transform.FindChild("twitter").gameObject;
		GameObject save = gObjButtomBtn.transform.FindChild("save").gameObject;
		
		twitter.SetActive(false);
		// Runs both on enable for an ending already posted and after a first post, so the layout
		// matches either way.
		save.transform.localPosition = twitter.transform.localPosition;
	}
	
	/// <summary>
	/// DENIED and TIMEOUT show the failure notice; any other value, such as a saved path, counts as
	/// success.
	/// </summary>
	void ScreenshotSaved( string path)
	{
		string popupStr = string.Empty;
		switch(path)
		{
		case "DENIED":
			popupStr = Localization.Get("ILLUST_SAVE_FAIL_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		case "TIMEOUT":
			popupStr = Localization.Get("ILLUST_SAVE_FAIL_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		default:
			popupStr = Localization.Get("ILLUST_SAVE_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		}
	}
	
	/// <summary>
	/// Handles the image-saved event exactly as ScreenshotSaved does.
	/// </summary>
	void ImageSaved( string path)
	{
		string popupStr = string.Empty;
		switch(path)
		{
		case "DENIED":
			popupStr = Localization.Get("ILLUST_SAVE_FAIL_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		case "TIMEOUT":
			popupStr = Localization.Get("ILLUST_SAVE_FAIL_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		default:
			popupStr = Localization.Get("ILLUST_SAVE_LINES");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupStr);
			break;
		}
	}
}
