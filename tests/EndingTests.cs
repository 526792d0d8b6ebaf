/*
 * Plays the ending flow through real scene loads: the home screen's ending choice, the happy,
 * normal and hidden-story endings, and the diary that reopens their illustrations and replays
 * endings. Scenes installs a builder that wires each scene's screen by hand when SceneManager
 * loads its root, and Illusts fills Main's bundle tables before a scene shows a picture. State
 * crosses scenes through PlayerPrefsManager keys and the static Ending_Event.mEndingMenNo, which
 * some tests set directly. Waits end when Main.mBtnClickOff drops, because the screens hold that
 * lock while their effects run.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The ending choice on the home screen, the endings (happy, normal, hidden story) and the diary.</summary>
public class EndingTests : World
{
	private static PlayerPrefsManager Prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	private static void RunUntilFree()
	{
		// RunUntil returns whether the condition came true, so a click lock that is never released
		// fails the test here.
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff));
	}

	/// <summary>Builds the screen a scene holds (inactive while built) when the game loads that scene.</summary>
	private static void Scenes()
	{
		// The builder is matched on the loaded root's name; any other scene gets no screen and
		// loads empty.
		SceneManager.sceneBuilder = root =>
		{
			GameObject screen = null;
			if (root.name == "scene_home") screen = BuildHome();
			else if (root.name == "scene_ending") screen = BuildEnding();
			else if (root.name == "scene_diary") screen = BuildDiary();
			if (screen == null) return;
			// Passing false keeps the screen's local positions under the scene root.
			screen.transform.SetParent(root.transform, false);
			// Activation comes last, so the screen's scripts wake with every field above already
			// assigned.
			screen.SetActive(true);
		};
	}

	/// <summary>The illustrations the asset scene loads into Main's bundle tables.</summary>
	private static void Illusts(params string[] names)
	{
		AssetBundle bundle = new AssetBundle();
		// Each sprite and its texture carry the asset name, so a lookup by name finds the matching
		// picture.
		foreach (string n in names) bundle.assets[n] = new Sprite { name = n, texture = new Texture2D(4, 4) { name = n } };
		MonoSingleton<Main>.Instance.mAssetBundleTable["illust"] = bundle;
		// The same names array is both the bundle's contents and its name table under the "illust"
		// key, so the two always agree.
		MonoSingleton<Main>.Instance.mAssetBundleNameTable["illust"] = names;
	}

	private static GameObject Make(string name, GameObject parent, params System.Type[] types)
	{
		// A null parent is passed on as a null Transform, which leaves the object at the top
		// level.
		return MainScene.Make(name, parent == null ? null : parent.transform, types);
	}

	/// <summary>scene_home: Home_Event (kept disabled: its Start and closet belong to the home screen's tests) and the ending panel.</summary>
	private static GameObject BuildHome()
	{
		GameObject go = Make("Home", null);
		Home_Event home = go.AddComponent<Home_Event>();
		home.enabled = false;
		home.gObjContentsPanel = Make("contents", go);
		GameObject panel = Make("EndingPanel", null);
		Home_Ending_Event choice = panel.AddComponent<Home_Ending_Event>();
		// The panel keeps a reference back to the disabled Home_Event it belongs to.
		choice.mHomeEvent = home;
		choice.gObjTaro = Make("TaroBig", panel);
		choice.gObjTaroMent = Make("TaroMent", panel);
		choice.gObjTaroMentTxt = Child<UILabel>(panel, "TaroTalk/txt");
		choice.gObjBtnGroup1 = Make("btnGroup1", panel);
		choice.gObjBtnGroup2 = Make("btnGroup2", panel);
		// Only the first button group shows when the panel opens.
		choice.gObjBtnGroup2.SetActive(false);
		choice.uLabelName = Child<UILabel>(panel, "talk/name");
		choice.uLabelTalk = Child<UILabel>(panel, "talk/txt");
		choice.gObjChoiceObjs = new GameObject[4];
		// Index order matters: man number i opens gObjChoiceObjs[i], so ENDING_MEN 1 is YeongJo,
		// as the choice test expects.
		string[] men = { "TaeRim", "YeongJo", "WooHa", "Taro" };
		for (int i = 0; i < 4; i++)
		{
			choice.gObjChoiceObjs[i] = Make(men[i], panel, typeof(UIPanel));
			choice.gObjChoiceObjs[i].SetActive(false);
		}
		// The panel goes under Home only once fully wired; Home_Event then reaches it through
		// gObjEndingPanel.
		panel.transform.SetParent(go.transform, false);
		home.gObjEndingPanel = panel;
		return go;
	}

	private static GameObject BuildEnding()
	{
		GameObject go = Make("Ending", null);
		Ending_Event e = go.AddComponent<Ending_Event>();
		e.gObjBackGround = Make("bg", go, typeof(UI2DSprite));
		e.gObjSaebom = Make("Saebom", go);
		e.gObjTaro = Make("Taro", go);
		// The companion object holds a child with the same name "Taro".
		Make("Taro", e.gObjTaro);
		e.gObjMens = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			e.gObjMens[i] = Make("men_" + i, go);
			// Every man gets "face" and "body" sprites and a "face_ani" child.
			Child<UISprite>(e.gObjMens[i], "face");
			Child<UISprite>(e.gObjMens[i], "body");
			Make("face_ani", e.gObjMens[i]);
		}
		e.gObjOther = Make("other", go, typeof(UISprite));
		e.gObjSymbolImg1 = Make("symbol1", go, typeof(UISprite));
		e.gObjSymbolImg2 = Make("symbol2", go, typeof(UISprite));
		Child<UISprite>(e.gObjSymbolImg2, "img");
		e.gObjFocusLine = Make("focus", go);
		e.gObjTitleBar = Make("titleBar", go);
		Child<UILabel>(e.gObjTitleBar, "title/txt");
		e.gObjMagicBox = Make("MagicBox", go);
		// The magic box's "right" child starts hidden.
		Make("right", e.gObjMagicBox).SetActive(false);
		e.gObjAlert = Make("alert", go);
		Child<UILabel>(e.gObjAlert, "txt");
		e.gObjAlert.SetActive(false);
		e.gObjBtnNext = Make("next", go);
		e.gObjButtomBtn = Make("buttomBtn", go);
		// The share button sits at x 100.
		Make("twitter", e.gObjButtomBtn).transform.localPosition = new Vector3(100f, 0f, 0f);
		Make("save", e.gObjButtomBtn);
		Make("backStory", e.gObjButtomBtn);
		// The bottom buttons stay hidden until the illustration's open event shows them, as the
		// happy-ending test checks.
		e.gObjButtomBtn.SetActive(false);
		e.gObjTalkBox = Make("talkBox", go);
		Child<UILabel>(e.gObjTalkBox, "name/txt");
		Child<UILabel>(e.gObjTalkBox, "talk");
		e.gObjBlackBg = Make("BlackBgPanel", go, typeof(UIPanel));
		e.gObjBlackBg.SetActive(false);
		e.gObjSkillPanel = Make("skill", go);
		e.gObjIllust = Make("illustGroup", go, typeof(Animation));
		Make("illust", e.gObjIllust, typeof(UI2DSprite), typeof(BoxCollider2D));
		// The illustration component is linked back to this Ending_Event.
		e.gObjIllust.AddComponent<EndingIllust>().mEndingEvent = e;
		e.gObjIllust.SetActive(false);
		e.gObjButtom = Make("buttom", go);
		e.mCameraShake = Make("camera", go, typeof(CameraShake)).GetComponent<CameraShake>();
		return go;
	}

	private static GameObject BuildDiary()
	{
		GameObject go = Make("Diary", null);
		Diary_Event d = go.AddComponent<Diary_Event>();
		d.uLabelPageTxt = Child<UILabel>(go, "page/txt");
		d.items = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			d.items[i] = Make("item_" + i, go);
			// Items 0 to 2 each hold SpecialDate and HappyEnding groups, with illustrations
			// date_illust_0i and ending_illust_0i; item 3 holds HiddenStory (ending_illust_03) and
			// Profile ("info").
			string[] groups = i < 3 ? new[] { "SpecialDate", "HappyEnding" } : new[] { "HiddenStory", "Profile" };
			string[] illusts = i < 3 ? new[] { "date_illust_0" + i, "ending_illust_0" + i } : new[] { "ending_illust_03", "info" };
			for (int g = 0; g < 2; g++)
			{
				GameObject group = Make(groups[g], d.items[i]);
				// Every group starts locked and its illustration hidden; Unlocked reads the lock
				// child's active state.
				Make("lock", group);
				Make(illusts[g], group).SetActive(false);
			}
		}
		d.gObjIllust = Make("illustGroup", go, typeof(Animation));
		Make("illust", d.gObjIllust, typeof(UI2DSprite));
		d.gObjIllust.AddComponent<DiaryIllust>().mDiaryEvent = d;
		d.gObjIllust.SetActive(false);
		d.gObjButtomBtn = Make("buttomBtn", go);
		d.gObjButtomBtn.SetActive(false);
		d.gObjButtom = Make("buttom", go);
		return go;
	}

	/// <summary>
	/// Looked up on every use, because each load of scene_ending builds a new Ending_Event.
	/// </summary>
	private static Ending_Event Ending { get { return Object.FindObjectOfType<Ending_Event>(); } }

	private static string Title(Ending_Event e) { return e.gObjTitleBar.transform.Find("title/txt").GetComponent<UILabel>().text; }

	private static string Talk(Ending_Event e) { return e.gObjTalkBox.transform.Find("talk").GetComponent<UILabel>().text; }

	/// <summary>Taps "next" and lets the row's effects run.</summary>
	private static void Next(Ending_Event e)
	{
		// The fixed 25 frames run before the wait, so the wait does not pass on the tap's own
		// frame, before the row's effects have begun.
		Click(e, "next");
		PlayerLoop.Run(25);
		RunUntilFree();
	}

	/// <summary>
	/// A group counts as unlocked when its "lock" child is inactive; a wrong group name makes Find
	/// return null and the access throw.
	/// </summary>
	private static bool Unlocked(GameObject item, string group) { return !item.transform.Find(group + "/lock").gameObject.activeSelf; }

	[Fact]
	public void EndingChoiceOffersTheMenOverTheirPointAndTaroAndOpensTheChosenEnding()
	{
		StartMain();
		Scenes();
		// A first playthrough at episode 19: no ending chosen yet (ending_men never written), YeongJo over his point.
		Prefs.setPrefsInt(Prefs.CHARM_SCORE + "_1", 200);
		Prefs.setPrefsInt(Prefs.LOOK_CHARM_SCORE, 60);
		GoTo(Main.SCENELIST.scene_home);
		Home_Event home = Object.FindObjectOfType<Home_Event>();
		// Home_Event is kept disabled, so its Start never reads EPISODE_NO; the private field is
		// set by reflection instead.
		typeof(Home_Event).GetField("mEpisodeNo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(home, 19); // as Start reads EPISODE_NO
		Click(home, "Story");
		Assert.True(PlayerLoop.RunUntil(() => home.gObjEndingPanel.activeInHierarchy && !Main.mBtnClickOff));
		Home_Ending_Event choice = home.gObjEndingPanel.GetComponent<Home_Ending_Event>();
		Assert.Equal("BOTTOM_TALKBOX_SELECT", choice.gObjTaroMentTxt.text);

		// With only YeongJo over his point, the offer runs YeongJo, then Taro, then back to
		// YeongJo.
		Click(choice, "ending");
		RunUntilFree();
		Assert.Equal("YEONGJO", choice.uLabelName.text);
		Assert.Equal("ENDING_LINES_2", choice.uLabelTalk.text);
		Click(choice, "next");
		RunUntilFree();
		Assert.Equal("TARO", choice.uLabelName.text);
		Click(choice, "next");
		RunUntilFree();
		Assert.Equal("YEONGJO", choice.uLabelName.text);

		// Choosing writes ENDING_MEN and the static mEndingMenNo to YeongJo's number, 1, and loads
		// scene_ending.
		Click(choice, "choice");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_ending") != null));
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.ENDING_MEN));
		Assert.Equal(1, Ending_Event.mEndingMenNo);
		NoScriptErrors();
	}

	[Fact]
	public void HappyEndingUnlocksItsIllustPaysTheShareOnceAndResetsProgress()
	{
		StartMain();
		Scenes();
		Illusts("illust_ending_1");
		Prefs.setPrefsInt(Prefs.CHARM_SCORE + "_1", 200);
		Prefs.setPrefsInt(Prefs.LOOK_CHARM_SCORE, 60);
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 19);
		// ENDING_MEN 1 marks the ending as already chosen for YeongJo.
		Prefs.setPrefsInt(Prefs.ENDING_MEN, 1);
		// The run goes through the intro and home scenes first, as a real playthrough would before
		// its ending.
		GoTo(Main.SCENELIST.scene_intro_main);
		GoTo(Main.SCENELIST.scene_home);
		Ending_Event.mEndingMenNo = 1; // as the ending choice leaves it
		GoTo(Main.SCENELIST.scene_ending);
		Ending_Event e = Ending;
		Assert.Equal("YEONGJO_HAPPY_END", Title(e));
		Assert.Equal("Line 1.", Talk(e));

		// Two taps reach the illustration row, which hides the talk box and records
		// ENDING_ILLUST_1.
		Next(e);
		Next(e);
		Assert.True(e.gObjIllust.activeSelf);
		Assert.False(e.gObjTalkBox.activeSelf);
		Assert.True(Prefs.getPrefsBoolean(Prefs.ENDING_ILLUST + "_1"));
		// The clip event is called by hand; that call is what shows the bottom buttons.
		e.gObjIllust.GetComponent<EndingIllust>().objectOnOff(1); // the IllustOpen clip's event
		Assert.True(e.gObjButtomBtn.activeSelf);

		// The first share pays until gold reaches 300 and hides the share button; a second share
		// still posts but pays nothing, giving two posts and gold still 300.
		Click(e, "twitter");
		Assert.True(PlayerLoop.RunUntil(() => Prefs.getPrefsGold() == 300));
		Assert.False(e.gObjButtomBtn.transform.Find("twitter").gameObject.activeSelf);
		Click(e, "twitter");
		PlayerLoop.Run(10);
		Assert.Equal(300, Prefs.getPrefsGold());
		Assert.Equal(2, SPTwitter.Posts.Count);

		// Leaving a real ending goes to the intro and resets progress: ENDING_MEN becomes -1,
		// JAEHA_INFO is unlocked, and the charm and episode keys are deleted, not just zeroed.
		Click(e, "backStory");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_intro_main") != null && !Main.mBtnClickOff));
		Assert.Equal(-1, Prefs.getPrefsInt(Prefs.ENDING_MEN));
		Assert.True(Prefs.getPrefsBoolean(Prefs.JAEHA_INFO));
		Assert.False(PlayerPrefs.HasKey(Prefs.CHARM_SCORE + "_1"));
		Assert.False(PlayerPrefs.HasKey(Prefs.EPISODE_NO));
		NoScriptErrors();
	}

	[Theory]
	[InlineData(4, 500)] // Taro's ending is always the normal one
	[InlineData(0, 0)]   // TaeRim under his point
	public void NormalEndingPlaysToItsEndRowAndResets(int menNo, int charm)
	{
		StartMain();
		Scenes();
		// Each case raises only its own man's charm key: Taro's 500 still gives the normal ending,
		// and TaeRim's 0 is under his point.
		Prefs.setPrefsInt(Prefs.CHARM_SCORE + "_" + menNo, charm);
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 19);
		GoTo(Main.SCENELIST.scene_intro_main);
		GoTo(Main.SCENELIST.scene_home);
		Ending_Event.mEndingMenNo = menNo;
		GoTo(Main.SCENELIST.scene_ending);
		Assert.Equal("NORMAL_END", Title(Ending));
		Assert.Equal("Line 1.", Talk(Ending));

		// The normal ending's first tap ends it, returning to the intro with the same reset as the
		// happy ending.
		Click(Ending, "next");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_intro_main") != null && !Main.mBtnClickOff));
		Assert.Equal(-1, Prefs.getPrefsInt(Prefs.ENDING_MEN));
		Assert.False(PlayerPrefs.HasKey(Prefs.EPISODE_NO));
		NoScriptErrors();
	}

	[Fact]
	public void HiddenStoryUnlocksItsIllustAndGoesBackWithoutReset()
	{
		StartMain();
		Scenes();
		Illusts("illust_ending_3");
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 19);
		GoTo(Main.SCENELIST.scene_home);
		// Number 3 selects the hidden story whatever the charm scores, since none are set.
		Ending_Event.mEndingMenNo = 3; // as Home_Event sets it for the hidden story
		GoTo(Main.SCENELIST.scene_ending);
		Ending_Event e = Ending;
		Assert.Equal("HIDDEN_STORY_JAEHA", Title(e));
		// One tap reaches the hidden story's illustration row, which records ENDING_ILLUST_3.
		Next(e);
		Assert.True(Prefs.getPrefsBoolean(Prefs.ENDING_ILLUST + "_3"));

		// The hidden story returns to home and keeps EPISODE_NO at 19, unlike the two endings,
		// which reset.
		Click(e, "backStory");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_home") != null && !Main.mBtnClickOff));
		Assert.Equal(19, Prefs.getPrefsInt(Prefs.EPISODE_NO));
		NoScriptErrors();
	}

	[Fact]
	public void SlideLeftRowMovesTheManToTheLeft()
	{
		StartMain();
		Scenes();
		// 260 alone, with no look charm, is enough for YeongJo's happy ending.
		Prefs.setPrefsInt(Prefs.CHARM_SCORE + "_1", 260);
		Ending_Event.mEndingMenNo = 1;
		GoTo(Main.SCENELIST.scene_ending);
		Ending_Event e = Ending;
		// The man starts at x 160, and the second row slides him to x -160 with y -55.
		Assert.Equal(160f, e.gObjMens[1].transform.localPosition.x);
		Next(e);
		Assert.Equal("Line 2.", Talk(e));
		Assert.Equal(new Vector3(-160f, -55f, 0f), e.gObjMens[1].transform.localPosition);
		NoScriptErrors();
	}

	[Fact]
	public void DiaryShowsWhatIsUnlockedOpensSavesAndClosesAnIllust()
	{
		StartMain();
		Scenes();
		// A fresh temp folder per run keeps this test's saved screenshots apart; it is deleted at
		// the end.
		ScreenshotManager.Folder = Path.Combine(Path.GetTempPath(), "diary-" + System.Guid.NewGuid());
		// Only this one picture is loaded, so opening any other illustration would find no sprite.
		Illusts("date_illust_00");
		Prefs.setPrefsBoolean(Prefs.DATE_ILLUST + "_0", true);
		Prefs.setPrefsBoolean(Prefs.ENDING_ILLUST + "_1", true);
		Prefs.setPrefsBoolean(Prefs.JAEHA_INFO, true);
		GoTo(Main.SCENELIST.scene_diary);
		Diary_Event d = Object.FindObjectOfType<Diary_Event>();
		// From the three flags: item 0's SpecialDate opens through DATE_ILLUST_0, item 1's
		// HappyEnding through ENDING_ILLUST_1, item 3's Profile through JAEHA_INFO, and
		// HiddenStory stays locked without ENDING_ILLUST_3.
		Assert.Equal("CHARACTER 1", d.uLabelPageTxt.text);
		Assert.True(Unlocked(d.items[0], "SpecialDate") && d.items[0].transform.Find("SpecialDate/date_illust_00").gameObject.activeSelf);
		Assert.False(Unlocked(d.items[0], "HappyEnding"));
		Assert.True(Unlocked(d.items[1], "HappyEnding") && !Unlocked(d.items[1], "SpecialDate"));
		Assert.True(Unlocked(d.items[3], "Profile") && !Unlocked(d.items[3], "HiddenStory"));

		// Four taps from page 1 stop at page 4: three reach it and the fourth does not wrap, and
		// only the shown page's item stays active.
		for (int i = 0; i < 4; i++) Click(d, "next");
		Assert.Equal("CHARACTER 4", d.uLabelPageTxt.text);
		Assert.True(d.items[3].activeSelf && !d.items[0].activeSelf);
		Click(d, "prev");
		Assert.Equal("CHARACTER 3", d.uLabelPageTxt.text);

		Click(d, "date_illust_00");
		Assert.True(d.gObjIllust.activeSelf);
		Assert.Equal("date_illust_00", d.gObjIllust.transform.Find("illust").GetComponent<UI2DSprite>().sprite2D.name);
		// The open event swaps the bottom bar for the illustration's buttons.
		d.gObjIllust.GetComponent<DiaryIllust>().objectOnOff(1); // the IllustOpen clip's event
		Assert.True(d.gObjButtomBtn.activeSelf && !d.gObjButtom.activeSelf);
		// Saving writes exactly one file, which must exist on disk.
		Click(d, "save");
		Assert.Single(ScreenshotManager.SavedFiles);
		Assert.True(File.Exists(ScreenshotManager.SavedFiles[0]));

		// Closing first plays IllustClose; the clip's end event then hides the illustration and
		// restores the bottom bar.
		Click(d, "backDiary");
		Assert.Equal("IllustClose", d.gObjIllust.GetComponent<Animation>().lastPlayed);
		d.gObjIllust.GetComponent<DiaryIllust>().objectOnOff(2); // the IllustClose clip's event
		Assert.False(d.gObjIllust.activeSelf);
		Assert.True(d.gObjButtom.activeSelf);
		Directory.Delete(ScreenshotManager.Folder, true);
		NoScriptErrors();
	}

	[Theory]
	[InlineData("backStory")] // the replay played to its end
	[InlineData("back")]      // the replay left by the title bar's back
	public void DiaryReplaysAnEndingAndTheNextRealEndingIsNotAReplay(string leave)
	{
		StartMain();
		Scenes();
		Illusts("illust_ending_1");
		Prefs.setPrefsBoolean(Prefs.ENDING_ILLUST + "_1", true);
		// Man 0's charm is set to 10 only to check below that a replay leaves scores untouched.
		Prefs.setPrefsInt(Prefs.CHARM_SCORE + "_0", 10);
		GoTo(Main.SCENELIST.scene_diary);
		Click(Object.FindObjectOfType<Diary_Event>(), "ending_illust_01");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_ending") != null && !Main.mBtnClickOff));
		// Man 1 has no charm set, yet the diary replays his happy ending.
		Assert.Equal("YEONGJO_HAPPY_END", Title(Ending)); // replayed whatever the charm

		// Both ways out of a replay return to the diary, not the intro, and no reset runs.
		Click(Ending, leave);
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_diary") != null && !Main.mBtnClickOff));
		Assert.Equal(10, Prefs.getPrefsInt(Prefs.CHARM_SCORE + "_0"));

		// A real Taro ending afterwards shows NORMAL_END, so the replay state has not carried
		// over.
		Ending_Event.mEndingMenNo = 4; // the next real ending: Taro's
		GoTo(Main.SCENELIST.scene_ending);
		Assert.Equal("NORMAL_END", Title(Ending));
		NoScriptErrors();
	}
}
