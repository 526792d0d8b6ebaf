/*
 * Drives the prologue, tutorial, story map and episode story screens through Main and checks the
 * lines they show, the stored prefs and the scene each one hands over to. Each screen is built by
 * a Build method that creates the objects and components the event script reads, leaves them
 * inactive while wiring, and only then activates them. GoTo installs that builder as
 * SceneManager.sceneBuilder, loads the scene and runs frames until the fade is over and clicks are
 * open again. From then on the tests tap named buttons, fire animation-clip events by hand and
 * read PlayerPrefsManager values to follow progress.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Prologue, tutorial, story map and episode story, each screen built in its scene as the scene file would hold it.</summary>
public class StoryTests : World
{
	/// <summary>
	/// Every read goes through the PlayerPrefsManager singleton instance, so values set before a
	/// scene loads are the ones the scene sees.
	/// </summary>
	private static PlayerPrefsManager Prefs { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	/// <summary>Loads the scene through Main (building the screen into its root when build is given) and runs until it has faded in.</summary>
	private static T GoTo<T>(Main.SCENELIST scene, Func<GameObject, T> build = null) where T : class
	{
		T screen = null;
		// The builder runs for every scene root, but it acts only on the root whose name equals
		// the enum name, and it stores the built screen in the closure. With no build given, the
		// result stays null, as for GoTo<object>.
		SceneManager.sceneBuilder = root => { if (build != null && root.name == scene.ToString()) screen = build(root); };
		Main.Instance.onNextScene(scene, true, 0.5f);
		// All three conditions must hold before a test taps: the root exists, the black fade
		// object is hidden, and Main has clicks enabled again.
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(scene) && !Main.Instance.gObjBlack.activeSelf && !Main.mBtnClickOff));
		return screen;
	}

	private static bool RootLoaded(Main.SCENELIST scene)
	{
		// Scene roots are found by their "SCENE" tag together with a name equal to the enum
		// value's name.
		return GameObject.FindGameObjectsWithTag("SCENE").Any(g => g.name == scene.ToString());
	}

	/// <summary>An inactive screen object under the scene root, to be filled and then activated.</summary>
	private static GameObject Screen(GameObject root, string name)
	{
		GameObject go = new GameObject(name);
		// The screen stays inactive while fields are assigned. Unity wakes components on an
		// inactive object only when it is activated, so the event script first runs with every
		// reference already set.
		go.SetActive(false);
		// Passing false keeps the new object's local transform as it is under the root.
		go.transform.SetParent(root.transform, false);
		return go;
	}

	private static GameObject Obj(GameObject parent, string path, bool active = true)
	{
		// Resolves the path through Child and then sets the object's active state, which is true
		// unless given otherwise.
		GameObject go = Child<Transform>(parent, path).gameObject;
		go.SetActive(active);
		return go;
	}

	private static GameObject[] Objs(GameObject parent, string prefix, int count, bool active = true)
	{
		// Names run from prefix plus 0 up to count minus 1; "man" with 3 gives man0, man1 and
		// man2.
		return Enumerable.Range(0, count).Select(i => Obj(parent, prefix + i, active)).ToArray();
	}

	// ---------------------------------------------------------------- prologue

	private static Prologue_Event BuildPrologue(GameObject root)
	{
		GameObject go = Screen(root, "Prologue");
		Prologue_Event p = go.AddComponent<Prologue_Event>();
		p.gObjBackGround = Child<UI2DSprite>(go, "bg").gameObject;
		p.gObjSkip = Obj(go, "skip", false);
		p.gObjSaebom = Obj(go, "Saebom", false);
		p.gObjTaro = Obj(go, "Taro", false);
		p.gObjMens = Objs(go, "man", 3, false);
		// Each man has a face sprite and a face_ani child that starts hidden.
		foreach (GameObject man in p.gObjMens)
		{
			Child<UISprite>(man, "face");
			Obj(man, "face_ani", false);
		}
		p.gObjTalkBox = Obj(go, "talk");
		p.gObjBlackBg = Child<UIPanel>(go, "BlackBgPanel").gameObject;
		// The black background starts hidden; the outro row shows it for the fade.
		p.gObjBlackBg.SetActive(false);
		p.gObjBtnNext = Obj(go, "next");
		p.gObjSkills = Obj(go, "skills", false);
		p.gObjPrologueAnis = Objs(go, "ani", 4, false);
		p.gObjAniIntro = Child<UIPanel>(go, "intro").gameObject;
		Child<UISprite>(p.gObjAniIntro, "img/txt");
		// The intro's background animation starts disabled; the prologue test expects it to be
		// switched on at row 7.
		Child<UI2DSpriteAnimation>(p.gObjAniIntro, "bg").enabled = false;
		p.gObjAniIntro.SetActive(false);
		p.gObjAniOutro = Child<UIPanel>(go, "outro").gameObject;
		Child<UISprite>(p.gObjAniOutro, "img");
		p.gObjAniOutro.SetActive(false);
		p.uiLabelName = Child<UILabel>(go, "talk/name");
		p.uiLabelTalk = Child<UILabel>(go, "talk/txt");
		p.mCameraShake = Child<CameraShake>(go, "camera");
		// The magic-dress row reaches the rig through tallaDexSingleTone<MagicItem>, so the rig
		// goes under the same root before the screen is activated.
		HomeWorld.MagicItemRig(root.transform);
		go.SetActive(true);
		return p;
	}

	/// <summary>Taps "next", each time waiting for the next line and open clicks, until the talk shows line.</summary>
	private static void NextTo(Prologue_Event p, string line)
	{
		for (int i = 0; i < 130 && p.uiLabelTalk.text != line; i++)
		{
			string shown = p.uiLabelTalk.text;
			Click(p, "next");
			Assert.True(PlayerLoop.RunUntil(() => p.uiLabelTalk.text != shown && !Main.mBtnClickOff, 400));
		}
		Assert.Equal(line, p.uiLabelTalk.text);
	}

	[Fact]
	public void ProloguePlaysIntroLinesAndOutroThenGoesToTutorialOnEpisodeOne()
	{
		StartMain();
		Prologue_Event p = GoTo(Main.SCENELIST.scene_prologue, BuildPrologue);
		Assert.True(p.gObjAniIntro.activeSelf);             // row 1: the intro panel, held 4 seconds

		Assert.True(PlayerLoop.RunUntil(() => p.uiLabelTalk.text == "Line 2.", 200));
		Assert.False(p.gObjAniIntro.activeSelf);
		// Clicks stay blocked for a while after the intro; tapping before they open would be
		// ignored.
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 200));
		NextTo(p, "Line 6.");
		Click(p, "next");                                    // row 7: the intro panel again, with its background animation
		Assert.True(PlayerLoop.RunUntil(() => p.gObjAniIntro.activeSelf));
		Assert.True(p.gObjAniIntro.transform.Find("bg").GetComponent<UI2DSpriteAnimation>().enabled);
		Assert.True(PlayerLoop.RunUntil(() => p.uiLabelTalk.text == "Line 8.", 400));

		NextTo(p, "Line 9.");
		Assert.Equal("Name 9", p.uiLabelName.text);
		// Man 0 stands at x 0 before the slide and at x -160 after it, with y fixed at -55.
		Assert.Equal(new Vector3(0, -55, 0), p.gObjMens[0].transform.localPosition);
		Click(p, "next");                                    // ani 5: slides left from the centre
		Assert.Equal("Line 10.", p.uiLabelTalk.text);
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 20));
		Assert.Equal(new Vector3(-160, -55, 0), p.gObjMens[0].transform.localPosition);

		// The dress object is fetched before row 11 so its active state and useItem can be used
		// right after the tap.
		GameObject dress = tallaDexSingleTone<MagicItem>.Instance.gObjUseMagicItemClothes;
		Click(p, "next");                                    // row 11: the magic dress (tag 14), then the story goes on by itself
		Assert.True(dress.activeSelf);
		Click(p, "next");                                    // a tap meanwhile is not taken
		Assert.Equal("Line 10.", p.uiLabelTalk.text);
		dress.GetComponent<UseMagicItem>().useItem(1);       // the effect clip's event
		Assert.True(PlayerLoop.RunUntil(() => p.uiLabelTalk.text == "Line 12.", 400));

		NextTo(p, "Line 103.");                              // rows 103 and 104 show and hide the skill cutout
		Assert.True(p.gObjSkills.activeSelf);
		NextTo(p, "Line 104.");
		Assert.False(p.gObjSkills.activeSelf);

		NextTo(p, "Line 117.");
		Click(p, "next");                                    // row 118: the outro behind a black fade, then two timed panels
		UISprite outro = p.gObjAniOutro.transform.Find("img").GetComponent<UISprite>();
		// The outro sprite swapping to outro_2 is the reference point for timing row 119.
		Assert.True(PlayerLoop.RunUntil(() => outro.spriteName == "outro_2", 400));
		float shown = Time.time;
		Assert.True(PlayerLoop.RunUntil(() => p.uiLabelTalk.text == "Line 120.", 400));
		Assert.InRange(Time.time - shown, 2.5f, 3.5f);       // row 119 is held 4 seconds; its sprite swaps after the first
		PlayerLoop.RunSeconds(6f);                           // a line row waits for "next"
		// Six idle seconds change nothing, and the episode number is still 0 until the last tap.
		Assert.False(RootLoaded(Main.SCENELIST.scene_tutorial));
		Assert.Equal(0, Prefs.getPrefsInt(Prefs.EPISODE_NO));

		Click(p, "next");                                    // the last row
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_tutorial)));
		// The last row moves the stored episode from 0 to 1 and loads the tutorial.
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.EPISODE_NO));
		NoScriptErrors();
	}

	[Theory]
	[InlineData(false, Main.SCENELIST.scene_tutorial)]
	[InlineData(true, Main.SCENELIST.scene_home)]
	public void PrologueSkipMovesTheEpisodeOnAndGoesToTutorialUnlessDone(bool tutorialDone, Main.SCENELIST next)
	{
		StartMain();
		// Both prefs are set before the scene loads, so the prologue reads them when it starts;
		// with a play count of 1 the skip button is expected visible at once.
		Prefs.setPrefsBoolean(Prefs.TUTORIAL, tutorialDone);
		Prefs.setPrefsInt(Prefs.EPISODE_PLAY_COUNT, 1);
		Prologue_Event p = GoTo(Main.SCENELIST.scene_prologue, BuildPrologue);
		Assert.True(p.gObjSkip.activeSelf);

		Click(p, "skip");
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(next)));
		// Skipping raises the episode to 1 in both cases; only the scene that follows depends on
		// the tutorial flag.
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.EPISODE_NO));
		NoScriptErrors();
	}

	// ---------------------------------------------------------------- tutorial

	private class TutorialScene
	{
		/// <summary>
		/// Holds the Tutorial_Event that the tests tap through.
		/// </summary>
		public Tutorial_Event tutorial;
		/// <summary>
		/// Holds the stick-use panel, whose useItem the tests call in place of its clip event.
		/// </summary>
		public GameObject useStick;
		/// <summary>
		/// Holds the upgrade panel, whose endAni the tests call when its clip would end.
		/// </summary>
		public UpgradeMagicItem upgrade;
		/// <summary>
		/// Holds the first card's CardAni, whose endDie the tests call in place of its clip event.
		/// </summary>
		public CardAni card;
	}

	private static TutorialScene BuildTutorial(GameObject root)
	{
		TutorialScene s = new TutorialScene();
		// The MagicItem screen is built and activated before the Tutorial screen exists, so its
		// components are awake by the time Tutorial_Event starts.
		GameObject items = Screen(root, "MagicItem");
		MagicItem mi = items.AddComponent<MagicItem>();
		mi.gObjUseMagicItemStick = Child<UIPanel>(items, "useStick").gameObject;
		mi.gObjUseMagicItemStick.AddComponent<UseMagicItem>();
		mi.gObjUseMagicItemStick.SetActive(false);
		mi.stick = Child<Stick>(mi.gObjUseMagicItemStick, "stick");
		mi.stick.gObjStick = Child<UI2DSprite>(mi.stick.gameObject, "img").gameObject;
		mi.stick.gObjStickWhite = Child<UI2DSprite>(mi.stick.gameObject, "white").gameObject;
		mi.bObjMagicItemUpgrade = Child<UIPanel>(items, "upgrade").gameObject;
		Child<TweenAlpha>(mi.bObjMagicItemUpgrade, "bg");
		s.upgrade = mi.bObjMagicItemUpgrade.AddComponent<UpgradeMagicItem>();
		s.upgrade.gObjItemWhite = Child<UISprite>(mi.bObjMagicItemUpgrade, "white").gameObject;
		s.upgrade.gObjCard = Child<UISprite>(mi.bObjMagicItemUpgrade, "card").gameObject;
		s.upgrade.gObjMagicClothes = Child<UI2DSprite>(mi.bObjMagicItemUpgrade, "clothes").gameObject;
		s.upgrade.gObjMagicStick = Child<UI2DSprite>(mi.bObjMagicItemUpgrade, "stick").gameObject;
		// Four upgrade stars, named star0 to star3.
		s.upgrade.stars = Enumerable.Range(0, 4).Select(i => Child<UISprite>(mi.bObjMagicItemUpgrade, "star" + i)).ToArray();
		mi.bObjMagicItemUpgrade.SetActive(false);
		s.useStick = mi.gObjUseMagicItemStick;
		items.SetActive(true);

		GameObject go = Screen(root, "Tutorial");
		Tutorial_Event t = s.tutorial = go.AddComponent<Tutorial_Event>();
		t.tabItems = Enumerable.Range(0, 4).Select(i => Obj(go, "tabItem" + i)).ToArray();
		foreach (GameObject item in t.tabItems)
		{
			Child<UISprite>(item, "item");
			Child<UILabel>(item, "name");
			Child<UILabel>(item, "btn/buy/txt");
		}
		t.gObjFinger = Obj(go, "finger", false);
		t.gObjMagicBoxBtn = Obj(go, "MagicBox");
		Obj(t.gObjMagicBoxBtn, "right", false);
		t.gObjMagicBox = Obj(go, "board", false);
		Child<TweenAlpha>(t.gObjMagicBox, "bg");
		Child<TweenScale>(t.gObjMagicBox, "boxGroup");
		t.gObjTouch = Obj(go, "touch", false);
		t.gObjTaroMent = Obj(go, "taroMent", false);
		Child<UILabel>(t.gObjTaroMent, "Label");
		t.gObjTopClothesInfo = Obj(go, "topClothes");
		Child<UISprite>(t.gObjTopClothesInfo, "img");
		t.gObjClothesStar = Enumerable.Range(0, 4).Select(i => Child<UISprite>(go, "topClothes/star" + i)).ToArray();
		t.gObjItemInfos = Objs(go, "info", 2);
		t.tabs = new[] { Child<UIToggle>(go, "tab0"), Child<UIToggle>(go, "tab1") };
		// Each of the four buttons gets a disabled collider and a hidden select child; the Obj
		// calls below then make the buttons themselves active.
		foreach (string b in new[] { "clothes", "stick", "use", "upgrade" })
		{
			Child<BoxCollider2D>(go, b).enabled = false;
			Obj(go, b + "/select", false);
		}
		t.gObjClothesBtn = Obj(go, "clothes");
		t.gObjStickBtn = Obj(go, "stick");
		t.gObjUse = Obj(go, "use");
		t.gObjUpgrade = Obj(go, "upgrade");
		t.changeInfo = Obj(go, "changeInfo", false);
		Child<UISprite>(t.changeInfo, "clothes/img");
		Child<UILabel>(t.changeInfo, "clothes/name");
		Child<UISprite>(t.changeInfo, "nextClothes/img/Sprite");
		Obj(t.changeInfo, "card");
		Child<UISprite>(t.changeInfo, "defaultCard");
		// nextClothes is looked up with Find, so it depends on the nextClothes/img/Sprite path
		// already being built under changeInfo.
		t.gObjNextClothesBtn = t.changeInfo.transform.Find("nextClothes").gameObject;
		t.gObjNextClothesBtn.AddComponent<BoxCollider2D>().enabled = false;
		Child<TweenScale>(t.gObjNextClothesBtn, "img").enabled = false;
		t.uiCards = new GameObject[6];
		t.cards = new GameObject[6];
		t.gObjCardCounts = new UILabel[6];
		// Names are 1-based while the arrays are 0-based: index 0 uses card_1 and prefabs/card1.
		for (int i = 0; i < 6; i++)
		{
			Child<BoxCollider2D>(go, "card_" + (i + 1));
			t.uiCards[i] = Child<Animator>(go, "card_" + (i + 1) + "/ui").gameObject;
			foreach (string part in new[] { "bg", "icon", "name" }) Obj(t.uiCards[i], part);
			t.gObjCardCounts[i] = Child<UILabel>(t.uiCards[i], "count");
			t.cards[i] = Child<Animator>(go, "prefabs/card" + (i + 1)).gameObject;
		}
		// CardAni is linked back to the tutorial so that endDie can report the card's death to it.
		s.card = t.uiCards[0].AddComponent<CardAni>();
		s.card.mTutorialEvent = t;
		go.SetActive(true);
		return s;
	}

	private static void Touch(Tutorial_Event t, int times)
	{
		for (int i = 0; i < times; i++)
		{
			// The touch layer must be showing before each tap, so an extra or early Touch fails at
			// once.
			Assert.True(t.gObjTouch.activeSelf);
			Click(t, "touch");
		}
	}

	/// <summary>The scripted run up to step 23, right after the real outfit upgrade.</summary>
	private static TutorialScene TutorialToStep23()
	{
		StartMain();
		// Starting at outfit level 2 shows that the tutorial resets it to 0 when it opens.
		Prefs.setPrefsInt(Prefs.MAGIC_CLOTHES, 2);
		TutorialScene s = GoTo(Main.SCENELIST.scene_tutorial, BuildTutorial);
		Tutorial_Event t = s.tutorial;
		Assert.Equal("1", t.gObjCardCounts[0].text);         // card 1 handed out, outfit reset to level 0
		Assert.Equal(0, Prefs.getPrefsInt(Prefs.MAGIC_CLOTHES));

		Click(t, "MagicBox");                                // step 0
		Assert.True(t.gObjMagicBox.activeSelf);
		Touch(t, 5);                                         // steps 1 to 5
		Assert.False(t.gObjTouch.activeSelf);
		Click(t, "stick");                                   // step 6
		Click(t, "use");                                     // step 7: the stick is used
		Assert.True(s.useStick.activeSelf);
		s.useStick.GetComponent<UseMagicItem>().useItem(2);  // the use clip's event
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 100));
		Touch(t, 7);                                         // steps 8 to 14
		Click(t, "clothes");                                 // step 15
		Click(t, "upgrade");                                 // step 16
		Assert.True(t.changeInfo.activeSelf);
		Touch(t, 4);                                         // steps 17 to 20
		Click(t, "card_1");                                  // step 21
		// Half a second lets the chosen card move into changeInfo, which must then hold exactly
		// one child.
		PlayerLoop.RunSeconds(0.5f);
		Assert.Equal(1, t.changeInfo.transform.Find("card").childCount);
		Touch(t, 1);                                         // step 22
		Click(t, "nextClothes");
		// Upgrading spends the card: its count drops to 0 and its Animator gets the Die flag.
		Assert.Equal("0", t.gObjCardCounts[0].text);
		Assert.True(t.uiCards[0].GetComponent<Animator>().GetBool("Die"));
		s.card.endDie();                                     // the card's death clip ends
		// The level becomes 1 only after endDie, before the upgrade clip ends.
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.MAGIC_CLOTHES));
		s.upgrade.endAni();                                  // the upgrade clip ends: step 23
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 100));
		return s;
	}

	[Fact]
	public void TutorialWalksTheMagicBoxStepsToHomeWithTutorialSaved()
	{
		TutorialScene s = TutorialToStep23();
		Touch(s.tutorial, 2);                                // steps 24 and 25: the end
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_home)));
		// The tutorial flag is saved, the outfit stays at level 1 and the card count stays at 0.
		Assert.True(Prefs.getPrefsBoolean(Prefs.TUTORIAL));
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.MAGIC_CLOTHES));
		Assert.Equal(0, Prefs.getPrefsInt("magic_card_1"));
		NoScriptErrors();
	}

	[Fact]
	public void TutorialSkipAfterTheRealUpgradeDoesNotUpgradeAgain()
	{
		TutorialScene s = TutorialToStep23();
		Click(s.tutorial, "skip");
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_home)));
		Assert.True(Prefs.getPrefsBoolean(Prefs.TUTORIAL));
		// Skipping after the real upgrade leaves the level at 1 rather than raising it to 2.
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.MAGIC_CLOTHES));
	}

	[Fact]
	public void TutorialSkipAtTheStartHandsOutTheUpgrade()
	{
		StartMain();
		Tutorial_Event t = GoTo(Main.SCENELIST.scene_tutorial, BuildTutorial).tutorial;
		Click(t, "skip");
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_home)));
		// Skipping at once still ends at level 1, and the card handed out at the start is gone.
		Assert.Equal(1, Prefs.getPrefsInt(Prefs.MAGIC_CLOTHES));
		Assert.Equal(0, Prefs.getPrefsInt("magic_card_1"));
	}

	// ---------------------------------------------------------------- story map

	[Fact]
	public void StoryMapMarksTheEpisodePlaceAndItsItemOpensTheStory()
	{
		StartMain();
		Prefs.setPrefsInt(Prefs.EPISODE_NO, 5);              // episode 5 sits at place 1
		StoryMap_Event map = GoTo(Main.SCENELIST.scene_story_map, root =>
		{
			GameObject go = Screen(root, "StoryMap");
			StoryMap_Event m = go.AddComponent<StoryMap_Event>();
			// Eight places, each with a select marker that starts hidden.
			m.items = Enumerable.Range(0, 8).Select(i => Obj(go, "item_" + i)).ToArray();
			foreach (GameObject item in m.items) Obj(item, "select", false);
			// Each balloon is the parent of its txt label and starts hidden.
			m.balloons = Enumerable.Range(0, 8).Select(i => Child<UILabel>(go, "balloon" + i + "/txt").transform.parent.gameObject).ToArray();
			foreach (GameObject b in m.balloons) b.SetActive(false);
			m.gObjBack = Obj(go, "back", false);
			m.taroMent = Child<UISprite>(go, "taroMent").gameObject;
			m.taroMent.AddComponent<TweenAlpha>();
			m.taroMent.SetActive(false);
			go.SetActive(true);
			return m;
		});
		new GameObject("camera").AddComponent<CameraMoveEvent>().openPlace();   // the camera clip's event

		Assert.True(map.items[1].transform.Find("select").gameObject.activeSelf);
		Assert.True(map.balloons[1].activeSelf);
		Assert.Equal("EP5.\nEPISODE_TITLE_5", map.balloons[1].transform.Find("txt").GetComponent<UILabel>().text);
		Assert.True(map.gObjBack.activeSelf);

		// taroMent is hidden first, so turning active proves that the item_0 tap showed it.
		map.taroMent.SetActive(false);
		Click(map, "item_0");                                // another place: only the notice
		Assert.True(map.taroMent.activeSelf);
		PlayerLoop.Run(3);
		// Three frames later the map is still the current scene, so a wrong place does not open
		// the story.
		Assert.Equal(Main.SCENELIST.scene_story_map, Main.Instance.mCur_scene);

		Click(map, "item_1");
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_story)));
		NoScriptErrors();
	}

	// ---------------------------------------------------------------- episode story

	private static Story_Event BuildStory(GameObject root)
	{
		GameObject go = Screen(root, "Story");
		Story_Event s = go.AddComponent<Story_Event>();
		s.gObjBackGround = Child<UI2DSprite>(go, "bg").gameObject;
		s.gObjSaebom = Obj(go, "Saebom", false);
		s.gObjTaro = Obj(go, "Taro", false);
		// Four men, each with face, body and a face_ani child that starts hidden.
		s.gObjMens = Objs(go, "man", 4, false);
		foreach (GameObject man in s.gObjMens)
		{
			Child<UISprite>(man, "face");
			Obj(man, "face_ani", false);
			Child<UISprite>(man, "body");
		}
		s.gObjOther = Child<UISprite>(go, "other").gameObject;
		s.gObjOtherGirl = Child<UISprite>(go, "otherGirl").gameObject;
		Child<UISprite>(s.gObjOtherGirl, "body");
		s.gObjSymbolImg1 = Child<UISprite>(go, "symbol1").gameObject;
		s.gObjSymbolImg2 = Child<UISprite>(go, "symbol2").gameObject;
		Child<UISprite>(s.gObjSymbolImg2, "img");
		s.gObjFocusLine = Obj(go, "focus", false);
		s.gObjMinicut = Child<UI2DSprite>(go, "minicut").gameObject;
		s.gObjSelectGroup = Obj(go, "select", false);
		// Choice items item_1 to item_3, each with a txt and a point label.
		for (int i = 1; i <= 3; i++)
		{
			Child<UISprite>(s.gObjSelectGroup, "item_" + i);
			Child<UILabel>(s.gObjSelectGroup, "item_" + i + "/txt");
			Child<UILabel>(s.gObjSelectGroup, "item_" + i + "/point");
		}
		s.gObjTalkBox = Obj(go, "talk");
		s.gObjMirrorBox = Obj(go, "mirror", false);
		Child<UILabel>(s.gObjMirrorBox, "magic_mirror/txt");
		Child<UILabel>(s.gObjMirrorBox, "magic_mirror/price/Label");
		// The mirror button under the select group is linked to the story so its events reach it.
		Child<MagicMirrorBtn>(s.gObjSelectGroup, "mirrorAni").mStoryEvent = s;
		s.gObjBlackBg = Child<UIPanel>(go, "BlackBgPanel").gameObject;
		s.gObjBlackBg.SetActive(false);
		s.gObjBtnNext = Obj(go, "next");
		s.gObjSkillPanel = Obj(go, "skills");
		s.gObjMagicBox = Obj(go, "MagicBox");
		Obj(s.gObjMagicBox, "right", false);
		// The alert is the txt label's parent; it gets a UIPanel and then starts hidden.
		s.gObjAlert = Child<UILabel>(go, "alert/txt").transform.parent.gameObject;
		s.gObjAlert.AddComponent<UIPanel>();
		s.gObjAlert.SetActive(false);
		s.gObjPrologueAnis = Objs(go, "ani", 4, false);
		s.uiLabelTitle = Child<UILabel>(go, "title");
		s.uiLabelName = Child<UILabel>(go, "talk/name");
		s.uiLabelTalk = Child<UILabel>(go, "talk/txt");
		s.mCameraShake = Child<CameraShake>(go, "camera");
		go.SetActive(true);
		return s;
	}

	/// <summary>Home first (the history story's end returns to), then the story of the episode.</summary>
	private static Story_Event OpenStory(int episode)
	{
		StartMain();
		Prefs.setPrefsInt(Prefs.EPISODE_NO, episode);
		// Home is loaded with no builder, so the story's end has a scene to return to.
		GoTo<object>(Main.SCENELIST.scene_home);
		Story_Event s = GoTo(Main.SCENELIST.scene_story, BuildStory);
		// One more frame after the fade, so the first line is shown before the test reads it.
		PlayerLoop.Run(1);
		return s;
	}

	private static void Next(Story_Event s)
	{
		// Waits, up to the 100 limit, for clicks to reopen, because a tap while they are blocked
		// would be ignored.
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff, 100));
		Click(s, "next");
	}

	private static Popup Popups { get { return Main.Instance.popup; } }

	private static void EndsWithCardAndGoesHome(Story_Event s, int nextEpisode)
	{
		Assert.True(Popups.card.activeSelf);
		Assert.Equal(nextEpisode, Prefs.getPrefsInt(Prefs.EPISODE_NO));
		// Across cards 1 to 6 exactly one card in total is stored, whichever one it is.
		Assert.Equal(1, Enumerable.Range(1, 6).Sum(i => Prefs.getPrefsInt("magic_card_" + i)));
		Click(Popups, "yes");
		// Both checks are needed: home must be loaded and the story root unloaded.
		Assert.True(PlayerLoop.RunUntil(() => RootLoaded(Main.SCENELIST.scene_home) && !RootLoaded(Main.SCENELIST.scene_story)));
		NoScriptErrors();
	}

	[Fact]
	public void EpisodeStoryPlaysLinesAndChoiceThenEndsWithCharmCardAndNextEpisode()
	{
		Story_Event s = OpenStory(1);
		Assert.Equal("Episode1. EPISODE_TITLE_1", s.uiLabelTitle.text);
		Assert.Equal("HATAERIM", s.uiLabelName.text);
		Assert.Equal("Line 1.", s.uiLabelTalk.text);
		Assert.True(s.gObjMens[0].activeSelf);

		Next(s);                                             // the choice row
		Assert.True(s.gObjSelectGroup.activeSelf);
		Assert.False(s.gObjTalkBox.activeSelf);
		s.gObjSelectGroup.GetComponentInChildren<MagicMirrorBtn>().openMagicMirrorBtn();   // the select group clip's event
		Assert.True(s.gObjMirrorBox.activeSelf);
		s.SendMessage("OnClick", s.gObjSelectGroup.transform.Find("item_2").gameObject);   // the answer button itself
		// The chosen answer is saved under story_choice_1 while the episode is running.
		Assert.Equal("2_2_0_10", Prefs.getPrefsString("story_choice_1"));
		Assert.Equal("Answer 2.", s.uiLabelTalk.text);

		Next(s);
		Assert.Equal("Reply 2.", s.uiLabelTalk.text);
		Assert.Equal("m1_3", s.gObjMens[0].transform.Find("face").GetComponent<UISprite>().spriteName);

		Next(s);                                             // ani 5: slides left from the centre
		PlayerLoop.Run(10);
		Assert.Equal(new Vector3(-160, -55, 0), s.gObjMens[0].transform.localPosition);

		Next(s);                                             // the end row
		Assert.Equal(10, Prefs.getPrefsInt("charm_score_0"));
		// At the end row the charm score is stored and the saved choice is cleared to an empty
		// string.
		Assert.Equal(string.Empty, Prefs.getPrefsString("story_choice_1"));
		EndsWithCardAndGoesHome(s, 2);
	}

	[Fact]
	public void RestartedEpisodeResumesAfterTheSavedChoice()
	{
		// The saved choice is set before the story opens; the episode then starts at the reply
		// that follows it.
		Prefs.setPrefsString("story_choice_1", "2_3_0_5");
		Story_Event s = OpenStory(1);
		Assert.Equal("Reply 3.", s.uiLabelTalk.text);
		Next(s);
		Next(s);
		Assert.Equal(5, Prefs.getPrefsInt("charm_score_0"));
		EndsWithCardAndGoesHome(s, 2);
	}

	[Theory]
	[InlineData(10000, true)]
	[InlineData(9999, false)]
	public void MagicMirrorCostsTenThousandHeartsOncePerMan(int hearts, bool bought)
	{
		// Hearts are set before the story opens: 10000 is just enough and 9999 is one short.
		Prefs.setPrefsGold(hearts);
		Story_Event s = OpenStory(1);
		Next(s);
		s.gObjSelectGroup.GetComponentInChildren<MagicMirrorBtn>().openMagicMirrorBtn();
		GameObject price = s.gObjMirrorBox.transform.Find("magic_mirror/price").gameObject;
		Assert.True(price.activeSelf);

		Click(s, "magic_mirror");
		Assert.True(Popups.notice.activeSelf);
		Click(Popups, "yes");
		// A purchase takes all 10000 hearts, leaving 0; when there are too few, the total is
		// unchanged.
		Assert.Equal(bought ? 0 : hearts, Prefs.getPrefsGold());
		Assert.Equal(bought, Prefs.getPrefsBoolean("magic_mirror_0"));
		Assert.Equal(bought, !price.activeSelf);
		Assert.Equal(!bought, Popups.notice.activeSelf);     // too few hearts: the notice
		// Only the bought case goes on to check a second tap.
		if (!bought) return;

		Click(s, "magic_mirror");                            // bought: only the hint, no charge
		Assert.False(Popups.notice.activeSelf);
		Assert.Equal("p2_1_btn_talk_hint", s.gObjSelectGroup.transform.Find("item_2").GetComponent<UISprite>().spriteName);
		Assert.Equal(0, Prefs.getPrefsGold());
	}

	[Fact]
	public void MagicBoxRowsSwitchTheOutfitRewindUntilLevelAndWaitForTheBox()
	{
		Story_Event s = OpenStory(2);
		Assert.True(Saebom.mMagicClothesFlag);               // tag 17
		Next(s);                                             // tag 6: the rewind point
		Assert.Equal("Line 2.", s.uiLabelTalk.text);
		Next(s);                                             // tag 4 needs outfit and stick at level 1
		Assert.True(s.gObjAlert.activeSelf);
		Assert.True(s.gObjMagicBox.transform.Find("right").gameObject.activeSelf);
		Assert.Equal("Line 2.", s.uiLabelTalk.text);
		// The 1.1-second wait lets the alert from the failed check run its course; after it, the
		// alert is hidden.
		PlayerLoop.RunSeconds(1.1f);
		Next(s);                                             // still too low: back to the tag 6 row
		Assert.Equal("Line 2.", s.uiLabelTalk.text);
		Assert.False(s.gObjAlert.activeSelf);

		// With both levels raised to 1, the same row now lets the story go on.
		Prefs.setPrefsInt(Prefs.MAGIC_CLOTHES, 1);
		Prefs.setPrefsInt(Prefs.MAGIC_STICK, 1);
		Next(s);
		Assert.Equal("Line 3.", s.uiLabelTalk.text);
		Next(s);                                             // tag 7
		Assert.False(Saebom.mMagicClothesFlag);
		Next(s);                                             // tag 2: the dress from the magic box
		Assert.False(s.gObjBtnNext.activeSelf);
		Assert.Equal("MAGIC_DRESS_PLEASE", s.gObjAlert.transform.Find("txt").GetComponent<UILabel>().text);
		// While the story waits for the box, the next button is hidden and the box records 2.
		Assert.Equal(2, MagicBox_Event.mBtnOpenNo);
		PlayerLoop.RunSeconds(1.1f);
		Click(s, "MagicBox");
		Assert.True(Popups.magicBox.activeSelf);
		// The popup is closed with false, and then the item use is fired.
		Popups.ClosPopUP(false);

		new GameObject("use").AddComponent<UseMagicItem>().useItem(2);   // the item-use clip's event
		Assert.True(PlayerLoop.RunUntil(() => Popups.card.activeSelf, 100));
		EndsWithCardAndGoesHome(s, 3);
	}
}
