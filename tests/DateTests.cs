/*
 * Drives the date screens end to end through Main. The constructor hooks
 * SceneManager.sceneBuilder, so each time Main loads a date scene the matching builder makes the
 * screen, hangs it under that scene's root and stores it in a field the tests read. Each test
 * seeds PlayerPrefsManager values, starts Main at home, changes scenes with onNextScene and steps
 * frames with PlayerLoop until a label, popup or loaded scene shows the expected state. Touch
 * tests also attach the purchase popup's parts and a sound bundle to Main before opening date 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Date start, date map, date story with touches and their purchase. Each screen is built the way its scene holds it
/// (the inspector fields, the children the code finds, buttons whose ClickEventReceiver sends OnClick to the screen)
/// when Main loads that scene; buttons are pressed as NGUI does, by sending OnClick to the button.
/// </summary>
public class DateTests : World
{
	/// <summary>
	/// Set by StartAtHome; tests reach its popups and asset tables through it.
	/// </summary>
	private Main m_Main;
	/// <summary>
	/// Set again on each load of the matching scene, so after a scene change it points at the
	/// newest screen.
	/// </summary>
	private DateStart_Event m_Start;
	private DateMap_Event m_Map;
	private DateStory_Event m_Story;

	private PlayerPrefsManager Prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	public DateTests()
	{
		// Runs for each loaded scene root; names not listed leave all three fields as they were,
		// so they can still hold a screen from an earlier load.
		SceneManager.sceneBuilder = root =>
		{
			if (root.name == "scene_date_start") m_Start = BuildDateStart(root);
			else if (root.name == "scene_date_map") m_Map = BuildDateMap(root);
			else if (root.name == "scene_date_story") m_Story = BuildDateStory(root);
		};
	}

	// ---- scenes

	private static GameObject Obj(string name, GameObject parent, params Type[] types)
	{
		// A null parent makes a root object; the listed component types are later read back with
		// GetComponent, as the camera's CameraShake is.
		return MainScene.Make(name, parent == null ? null : parent.transform, types);
	}

	private static GameObject Off(GameObject go)
	{
		// Returns the object so it can be switched off inline while it is assigned to a field;
		// several tests then check that the screen turns it on.
		go.SetActive(false);
		return go;
	}

	private static GameObject Button(string name, GameObject parent, Component screen)
	{
		return MainScene.Button(name, parent.transform, screen.gameObject);
	}

	private static T Open<T>(T screen, GameObject root) where T : Component
	{
		// Hangs the screen under the scene root with its local layout kept, so it loads and goes
		// away with that scene, then activates it.
		screen.transform.SetParent(root.transform, false);
		screen.gameObject.SetActive(true);
		return screen;
	}

	private static GameObject[] Men(GameObject parent)
	{
		// Three man slots, each with a face sprite and a face_ani child; tests index slots 0 and 1
		// and read both children by name.
		GameObject[] men = new GameObject[3];
		for (int i = 0; i < men.Length; i++)
		{
			men[i] = Obj("man_" + i, parent);
			Obj("face", men[i], typeof(UISprite));
			Obj("face_ani", men[i]);
		}
		return men;
	}

	private static DateStart_Event BuildDateStart(GameObject root)
	{
		GameObject go = Obj("DateStart", null);
		DateStart_Event s = go.AddComponent<DateStart_Event>();
		s.gObjBackGround = Obj("background", go, typeof(UI2DSprite));
		s.gObjSaebom = Obj("Saebom", go);
		s.gObjTaro = Obj("Taro", go);
		Obj("Taro", s.gObjTaro);
		s.gObjMens = Men(go);
		s.gObjTalkBox = Obj("talk_box", go);
		s.uiLabelName = Child<UILabel>(s.gObjTalkBox, "name/txt");
		s.uiLabelTalk = Child<UILabel>(s.gObjTalkBox, "talk");
		// Not stored on the screen; tests reach it by the path "next" under the talk box.
		Button("next", s.gObjTalkBox, s);
		s.uiLabelTitle = Child<UILabel>(go, "title/txt");
		s.gObjBlackBg = Off(Obj("BlackBgPanel", go, typeof(UIPanel)));
		s.gObjBtnGroup = Off(Obj("btnGroup", go));
		s.gObjGiveUp = Button("give_up", s.gObjBtnGroup, s);
		s.gObjReady = Button("ready", s.gObjBtnGroup, s);
		s.mCameraShake = Obj("camera", go, typeof(CameraShake)).GetComponent<CameraShake>();
		return Open(s, root);
	}

	private static DateMap_Event BuildDateMap(GameObject root)
	{
		GameObject go = Obj("DateMap", null);
		DateMap_Event s = go.AddComponent<DateMap_Event>();
		// Six places; the map test presses items[4] and the unlock theory checks indexes 0 to 5.
		s.items = new GameObject[6];
		for (int i = 0; i < s.items.Length; i++)
		{
			s.items[i] = Button("item_" + i, go, s);
			GameObject img = Obj("img", s.items[i], typeof(UISprite), typeof(TweenScale));
			// Starts disabled so the unlock theory can tell which places the map enables.
			img.GetComponent<TweenScale>().enabled = false;
			// Starts off; the unlock theory expects it on only when place 5 opens.
			Off(Obj("special", img));
			Obj("lock", s.items[i]);
		}
		s.gObjTaroMent = Off(Obj("taro_ment", go));
		s.gObjDateEnd = Off(Button("date_end", go, s));
		return Open(s, root);
	}

	private static DateStory_Event BuildDateStory(GameObject root)
	{
		GameObject go = Obj("DateStory", null);
		DateStory_Event s = go.AddComponent<DateStory_Event>();
		s.gObjBackGround = Obj("background", go, typeof(UI2DSprite));
		s.gObjSaebom = Obj("Saebom", go);
		s.gObjTaro = Obj("Taro", go);
		Obj("Taro", s.gObjTaro);
		s.gObjMens = Men(go);
		s.gObjOther = Off(Obj("other", go, typeof(UISprite)));
		s.gObjSymbolImg1 = Off(Obj("symbol_1", go, typeof(UISprite)));
		s.gObjSymbolImg2 = Off(Obj("symbol_2", go, typeof(UISprite)));
		Obj("img", s.gObjSymbolImg2, typeof(UISprite));
		s.gObjFocusLine = Off(Obj("focus_line", go));
		s.gObjMinicut = Off(Obj("minicut", go, typeof(UI2DSprite)));
		s.gObjTitleBar = Obj("title_bar", go);
		Child<UILabel>(s.gObjTitleBar, "title/txt");
		Button("back", s.gObjTitleBar, s);
		s.gObjSkinShipCount = Off(Obj("skinship", go));
		Child<UILabel>(s.gObjSkinShipCount, "Skinship_count/txt");
		GameObject buttons = Obj("illust_btn", go);
		s.gObjButtomBtnBackStory = Off(Button("backStory", buttons, s));
		s.gObjButtomBtnSave = Off(Button("save", buttons, s));
		s.gObjButtomBtnTwitter = Off(Button("twitter", buttons, s));
		s.gObjTalkBox = Obj("talk_box", go);
		Child<UILabel>(s.gObjTalkBox, "name/txt");
		Child<UILabel>(s.gObjTalkBox, "talk");
		Button("next", s.gObjTalkBox, s);
		s.gObjTalkBoxSmall = Off(Obj("talk_box_small", go));
		Child<UILabel>(s.gObjTalkBoxSmall, "talk");
		Child<UISprite>(s.gObjTalkBoxSmall, "profile");
		Button("next", s.gObjTalkBoxSmall, s);
		s.gObjBlackBg = Off(Obj("BlackBgPanel", go, typeof(UIPanel)));
		s.gObjIllust = Off(Obj("illust_group", go, typeof(Animation), typeof(DateIllust)));
		// The illustration needs the story screen, and the tests call its objectOnOff directly in
		// place of the clip events.
		s.gObjIllust.GetComponent<DateIllust>().mDateStoryEvent = s;
		Child<UI2DSprite>(s.gObjIllust, "illust");
		s.gObjTouchGroup = Off(Obj("touch_group", go));
		// Buttons touch_1 to touch_5; the touch tests press touch_1, touch_2 and touch_3.
		for (int i = 1; i <= 5; i++) Button("touch_" + i, s.gObjTouchGroup, s);
		s.gObjButtom = Obj("buttom", go);
		s.gObjSkillPanel = Obj("skill_panel", go);
		s.mCameraShake = Obj("camera", go, typeof(CameraShake)).GetComponent<CameraShake>();
		return Open(s, root);
	}

	// ---- moves

	/// <summary>Main starts at scene_intro; the home hub (Home_Event, its own screen) is left empty here.</summary>
	private void StartAtHome()
	{
		m_Main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
	}

	private static void Press(GameObject button)
	{
		button.SendMessage("OnClick");
	}

	private static void Press(GameObject parent, string path)
	{
		Press(parent.transform.Find(path).gameObject);
	}

	private static void PressPopup(GameObject popup, string path)
	{
		// Popup buttons sit under boxGroup/btnGroup; the path adds the group and button, such as
		// "one/yes" or "two/yes".
		Press(popup.transform.Find("boxGroup/btnGroup/" + path).gameObject);
	}

	/// <summary>
	/// Read fresh on each call, so a RunUntil condition sees the label change.
	/// </summary>
	private string Talk { get { return m_Story.gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text; } }

	private void NextUntil(string line)
	{
		// Waits, with a limit of 200, until Main.mBtnClickOff clears before pressing. It then
		// presses next once and waits for the given line, using the line as the failure message.
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 200));
		Press(m_Story.gObjTalkBox, "next");
		Assert.True(PlayerLoop.RunUntil(() => Talk == line, 200), line);
	}

	/// <summary>The date map's "item_N" as the map does it: the story scene with DateStory_Event.mDateNo = N.</summary>
	private void OpenDate(int dateNo)
	{
		// Static and set before the load, so the story screen built for the new scene can read it.
		DateStory_Event.mDateNo = dateNo;
		m_Main.onNextScene(Main.SCENELIST.scene_date_story, true, 0.5f);
		// Waits for the scene, the built screen and its first line together.
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_story) && m_Story != null && Talk == "Line 1."));
	}

	/// <summary>Date 0 up to its touch illustration, opened as the IllustOpen clip's event does.</summary>
	private void OpenTouchIllust()
	{
		StartAtHome();
		// The purchase popup and sound clips must be in place before the date opens, because
		// touches can open one and play the other.
		BuySkinShipPopup();
		// The three clips the touch_1 replies can voice; the touch test picks one by the reply's
		// group number.
		SoundBundle("v_skinship_0_1_1", "v_skinship_0_1_2", "v_skinship_0_1_3");
		OpenDate(0);
		Press(m_Story.gObjTalkBox, "next");
		Assert.True(m_Story.gObjIllust.activeSelf);
		Assert.True(PlayerLoop.RunUntil(() => m_Main.popup.notice.activeSelf, 10), "the touch help");
		PressPopup(m_Main.popup.notice, "one/yes");
		m_Story.gObjIllust.GetComponent<DateIllust>().objectOnOff(1);  // IllustOpen's event
	}

	/// <summary>
	/// Touches stored for date 0; with no count stored, the offerwall branch of the hearts theory
	/// reads 0 here.
	/// </summary>
	private int Touches { get { return Prefs.getPrefsInt("skinship_count_0"); } }

	private string Reply { get { return m_Story.gObjTalkBoxSmall.transform.Find("talk").GetComponent<UILabel>().text; } }

	private string Profile { get { return m_Story.gObjTalkBoxSmall.transform.Find("profile").GetComponent<UISprite>().spriteName; } }

	/// <summary>The touch purchase popup as the main scene holds it: BuySkinShip_Event, its price label and video button.</summary>
	private void BuySkinShipPopup()
	{
		GameObject popup = m_Main.popup.buySkinShip;
		// Added to Main's existing buySkinShip object; hideADObject holds only the single video
		// button.
		BuySkinShip_Event buy = popup.AddComponent<BuySkinShip_Event>();
		buy.uLabelPriceTxt = Child<UILabel>(popup, "boxGroup/price/txt");
		buy.hideADObject = new[] { Button("video", popup.transform.Find("boxGroup").gameObject, buy) };
	}

	/// <summary>The sound bundle Main takes clips from (the asset-loading scene fills it in the game), with the given clips.</summary>
	private void SoundBundle(params string[] clips)
	{
		AssetBundle bundle = new AssetBundle();
		// Keys are the clip name plus ".mp3"; the name table comes from the same bundle so both
		// lists agree. Each call replaces any earlier "sound" bundle.
		foreach (string clip in clips) bundle.assets[clip + ".mp3"] = new AudioClip { name = clip };
		m_Main.mAssetBundleTable["sound"] = bundle;
		m_Main.mAssetBundleNameTable["sound"] = bundle.GetAllAssetNames();
	}

	// ---- jobs

	[Fact]
	public void DateStartPlaysTheInvitationAndItsEndRowRecordsTheDateAndGoesHome()
	{
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 8);
		StartAtHome();
		// Home's "Story" at episode 8 with date_start_8 unset.
		m_Main.onNextScene(Main.SCENELIST.scene_date_start);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_start) && m_Start.uiLabelTalk.text == "Line 1."));
		Assert.Equal("YEONGJO_ASK_OUT", m_Start.uiLabelTitle.text);
		Assert.Equal("SEOYEONGJO", m_Start.uiLabelName.text);
		Assert.True(m_Start.gObjMens[1].activeSelf);
		Assert.Equal("m2_2", m_Start.gObjMens[1].transform.Find("face").GetComponent<UISprite>().spriteName);

		Press(m_Start.gObjTalkBox, "next");
		// Checked right after the press, before any frame runs.
		Assert.True(m_Start.gObjBlackBg.activeSelf, "a second background fades through black");
		Assert.True(PlayerLoop.RunUntil(() => m_Start.uiLabelTalk.text == "Line 2." && !Main.mBtnClickOff, 200));
		Assert.True(m_Start.gObjMens[1].transform.Find("face_ani").gameObject.activeSelf);
		Press(m_Start.gObjTalkBox, "next");

		// Both are set by the last press itself, before the home scene finishes loading.
		Assert.True(Home_Event.mDateStartFlag);
		Assert.True(Prefs.getPrefsBoolean("date_start_8"));
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_home)));
		Assert.Null(GameObject.Find("scene_date_start"));
		NoScriptErrors();
	}

	[Fact]
	public void DateMapOpensTheChosenDateAndDateEndEndsTheSession()
	{
		// Set as if the date start had already run. The third worn slot is left unset, yet place 4
		// opens and place 0 stays locked, as asserted below.
		Home_Event.mDateStartFlag = true;
		Prefs.setPrefsInt("girl_item_on_0", 1);
		Prefs.setPrefsInt("girl_item_on_1", 2);
		StartAtHome();
		m_Main.onNextScene(Main.SCENELIST.scene_date_map);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_map) && m_Map.gObjTaroMent.activeSelf));
		Assert.True(m_Map.gObjDateEnd.activeSelf);
		Assert.False(m_Map.items[4].transform.Find("lock").gameObject.activeSelf);
		Assert.True(m_Map.items[0].transform.Find("lock").gameObject.activeSelf);

		// The press sets mDateNo at once; the scene change follows over later frames.
		Press(m_Map.items[4]);
		Assert.Equal(4, DateStory_Event.mDateNo);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_story)));
		Assert.Equal("TAERIM_WITH_DATE", m_Story.gObjTitleBar.transform.Find("title/txt").GetComponent<UILabel>().text);
		Assert.Equal("Line 1.", Talk);

		Press(m_Story.gObjTitleBar, "back");
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_map) && m_Map.gObjTaroMent.activeSelf));
		// Date end asks through the notice popup, and its yes clears the start flag right away.
		Press(m_Map.gObjDateEnd);
		PressPopup(m_Main.popup.notice, "two/yes");
		Assert.False(Home_Event.mDateStartFlag);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_home)));
		NoScriptErrors();
	}

	[Theory]
	[InlineData(new[] { 4, 5, 6 }, new[] { 2, 5 })]
	[InlineData(new[] { 7, 8, 0 }, new[] { 3 })]
	[InlineData(new[] { 1, 0, 3 }, new int[0])]
	public void APlaceUnlocksOnlyForAFullWornSet(int[] worn, int[] open)
	{
		for (int i = 0; i < 3; i++) Prefs.setPrefsInt("girl_item_on_" + i, worn[i]);
		StartAtHome();
		m_Main.onNextScene(Main.SCENELIST.scene_date_map);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_map)));
		for (int i = 0; i < 6; i++)
		{
			// The lock shows exactly on places not in open, and the tween runs exactly on those in
			// open.
			Assert.Equal(Array.IndexOf(open, i) < 0, m_Map.items[i].transform.Find("lock").gameObject.activeSelf);
			Assert.Equal(Array.IndexOf(open, i) >= 0, m_Map.items[i].transform.Find("img").GetComponent<TweenScale>().enabled);
		}
		Assert.Equal(Array.IndexOf(open, 5) >= 0, m_Map.items[5].transform.Find("img/special").gameObject.activeSelf);
		// The notice appears only when no place opens.
		Assert.Equal(open.Length == 0, m_Main.popup.notice.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void DateStoryPlaysItsRowsUnlocksItsIllustAndItsEndRowGivesTheCharmThenReturnsToTheMap()
	{
		Home_Event.mDateStartFlag = true;
		for (int i = 0; i < 3; i++) Prefs.setPrefsInt("girl_item_on_" + i, i + 1);
		StartAtHome();
		m_Main.onNextScene(Main.SCENELIST.scene_date_map);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_map)));
		Press(m_Map.items[0]);
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_story) && Talk == "Line 1."));
		Assert.Equal("HATAERIM", m_Story.gObjTalkBox.transform.Find("name/txt").GetComponent<UILabel>().text);
		Assert.True(m_Story.gObjMens[0].activeSelf);
		Assert.Equal(new Vector3(0f, -55f, 0f), m_Story.gObjMens[0].transform.localPosition);

		// On this row next opens the illustration instead of a line: the talk box hides,
		// IllustOpen plays and date_illust_0 is stored.
		Press(m_Story.gObjTalkBox, "next");
		Assert.False(m_Story.gObjTalkBox.activeSelf);
		Assert.Equal("IllustOpen", m_Story.gObjIllust.GetComponent<Animation>().lastPlayed);
		Assert.True(Prefs.getPrefsBoolean("date_illust_0"));
		Assert.True(PlayerLoop.RunUntil(() => m_Main.popup.notice.activeSelf, 10), "the touch help");
		PressPopup(m_Main.popup.notice, "one/yes");
		DateIllust clip = m_Story.gObjIllust.GetComponent<DateIllust>();
		clip.objectOnOff(1);  // IllustOpen's event
		Assert.True(m_Story.gObjTouchGroup.activeSelf);
		// No touch count is stored here, so back closes the illustration without asking.
		Press(m_Story.gObjButtomBtnBackStory);
		Assert.False(m_Main.popup.notice.activeSelf, "no touches left: no question");
		Assert.Equal("IllustClose", m_Story.gObjIllust.GetComponent<Animation>().lastPlayed);
		clip.objectOnOff(2);  // IllustClose's event
		Assert.True(m_Story.gObjTalkBox.activeSelf);

		NextUntil("Line 3.");
		Assert.True(m_Story.gObjMens[0].transform.Find("face_ani").gameObject.activeSelf);
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 200));
		// The end row: a single press opens the charm popup, adds 50 to charm_score_0, marks
		// date_men_0 and resets mDateNo to -1, all before the popup is answered.
		Press(m_Story.gObjTalkBox, "next");
		Assert.True(m_Main.popup.charm.activeSelf);
		Assert.Equal(50, Prefs.getPrefsInt("charm_score_0"));
		Assert.True(Prefs.getPrefsBoolean("date_men_0"));
		Assert.Equal(-1, DateStory_Event.mDateNo);
		PressPopup(m_Main.popup.charm, "one/yes");
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_date_map)));
		NoScriptErrors();
	}

	[Fact]
	public void ADateWithoutTouchesSlidesLeftShowsOtherSpeakersAndItsIllustEndsItWithNoSecondCharm()
	{
		// Marked as already given, so this date's end must show no charm popup and leave
		// charm_score_1 at 0.
		Prefs.setPrefsBoolean("date_men_2", true);
		StartAtHome();
		OpenDate(2);
		// Date 2 uses man slot 1.
		GameObject man = m_Story.gObjMens[1];

		NextUntil("Line 2.");
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 20));
		Assert.Equal(new Vector3(-160f, -55f, 0f), man.transform.localPosition);
		NextUntil("Line 3.");
		Assert.False(man.activeSelf);
		Assert.True(m_Story.gObjOther.activeSelf);
		Assert.Equal(new Vector3(160f, -80f, 0f), m_Story.gObjOther.transform.localPosition);
		Assert.Equal("o1_face", m_Story.gObjOther.GetComponent<UISprite>().spriteName);

		Press(m_Story.gObjTalkBox, "next");
		Assert.True(Prefs.getPrefsBoolean("date_illust_1"));
		m_Story.gObjIllust.GetComponent<DateIllust>().objectOnOff(1);  // IllustOpen's event
		Assert.True(m_Story.gObjButtomBtnSave.activeSelf);
		Assert.True(m_Story.gObjButtomBtnTwitter.activeSelf);
		// Here, leaving the illustration ends the date at home rather than at the map.
		Press(m_Story.gObjButtomBtnBackStory);
		Assert.False(m_Main.popup.charm.activeSelf);
		Assert.Equal(0, Prefs.getPrefsInt("charm_score_1"));
		Assert.True(PlayerLoop.RunUntil(() => Loaded(Main.SCENELIST.scene_home)));
		NoScriptErrors();
	}

	[Fact]
	public void ATouchCostsOneAndPlaysAVoicedReplyGroupAndAtZeroFiveMoreCostTwoThousandHearts()
	{
		// One touch left, so the first touch spends the last one.
		Prefs.setPrefsInt("skinship_count_0", 1);
		OpenTouchIllust();
		Assert.Equal(new Vector3(-200f, -40f, 0f), m_Story.gObjTouchGroup.transform.Find("touch_1").localPosition);

		Press(m_Story.gObjTouchGroup, "touch_1");
		Assert.Equal(0, Touches);
		Assert.True(PlayerLoop.RunUntil(() => m_Story.gObjTalkBoxSmall.activeSelf, 10));
		string group = Reply.Substring(0, "Touch 1, group 1".Length);
		Assert.Equal(group + ", line 1.", Reply);
		Assert.Equal("p3_3_img_c1", Profile);
		Press(m_Story.gObjTalkBoxSmall, "next");
		Assert.Equal(group + ", line 2.", Reply);
		Assert.Equal("p3_3_img_c2", Profile);
		Assert.True(AudioController.IsPlaying("v_skinship_0_1_" + group.Substring(group.Length - 1)), "the reply's voice");
		// At zero touches, but the reply is still playing, so the purchase popup stays shut.
		Press(m_Story.gObjTouchGroup, "touch_2");
		Assert.False(m_Main.popup.buySkinShip.activeSelf, "no touch while a reply plays");

		// Once the reply runs out, the small box hides and the purchase popup is open at a price
		// of 2000.
		PlayerLoop.RunSeconds(3f);
		Assert.False(m_Story.gObjTalkBoxSmall.activeSelf);
		Assert.True(m_Main.popup.buySkinShip.activeSelf, "no touches left");
		Assert.Equal("2000", m_Main.popup.buySkinShip.transform.Find("boxGroup/price/txt").GetComponent<UILabel>().text);
		// 2500 hearts minus the 2000 price leaves 500, and the count becomes 5.
		Prefs.setPrefsGold(2500);
		PressPopup(m_Main.popup.buySkinShip, "two/yes");
		Assert.Equal(5, Touches);
		Assert.Equal(500, Prefs.getPrefsGold());

		// With touches left, back asks first, and its yes plays IllustClose.
		Press(m_Story.gObjButtomBtnBackStory);
		Assert.True(m_Main.popup.notice.activeSelf, "touches left: leaving asks first");
		PressPopup(m_Main.popup.notice, "two/yes");
		Assert.Equal("IllustClose", m_Story.gObjIllust.GetComponent<Animation>().lastPlayed);
		NoScriptErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AtZeroTouchesTooFewHeartsGiveTheNoticeAndAVideoGivesFive(bool video)
	{
		OpenTouchIllust();
		// One heart short of the 2000 price.
		Prefs.setPrefsGold(1999);
		Press(m_Story.gObjTouchGroup, "touch_3");
		Assert.True(m_Main.popup.buySkinShip.activeSelf);
		if (video)
		{
			// The video path closes the popup, and one frame later a video counts as shown and 5
			// touches are granted.
			Press(m_Main.popup.buySkinShip, "boxGroup/video");
			Assert.False(m_Main.popup.buySkinShip.activeSelf);
			PlayerLoop.Frame();
			Assert.Equal(1, BecomeVideoAds.VideosShown);
			Assert.Equal(5, Touches);
		}
		else
		{
			// Too few hearts: yes opens the notice, and its yes opens the offerwall once without
			// granting touches.
			PressPopup(m_Main.popup.buySkinShip, "two/yes");
			Assert.True(m_Main.popup.notice.activeSelf);
			Assert.Equal("HEART_WANT_LINES", m_Main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
			PressPopup(m_Main.popup.notice, "one/yes");
			Assert.Equal(1, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.OfferwallOpens);
			Assert.Equal(0, Touches);
		}
		// Hearts are left unchanged on both paths.
		Assert.Equal(1999, Prefs.getPrefsGold());
		// After a video the count goes from 5 to 4; without one, the purchase popup opens again.
		Press(m_Story.gObjTouchGroup, "touch_3");
		Assert.Equal(video ? 4 : 0, Touches);
		Assert.Equal(!video, m_Main.popup.buySkinShip.activeSelf);
		NoScriptErrors();
	}
}
