using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The home scene, the charm scene, the magic test scene, the magic item panels and the magic box popup as their
/// scene files and prefabs would hold them: the inspector fields and the child names the scripts find.
/// </summary>
public abstract class HomeWorld : World
{
	protected Main main;
	protected MagicTest_Event magicTest;
	protected Charm_Event charm;
	protected TabOnOff charmTab;

	protected static PlayerPrefsManager P { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }
	protected static Home_Event Home { get { return tallaDexSingleTone<Home_Event>.Instance; } }

	protected static GameObject Make(string name, Transform parent, params Type[] types) { return MainScene.Make(name, parent, types); }
	protected static T L<T>(Transform parent, string path) where T : Component { return MainScene.Label<T>(path, parent); }
	protected static GameObject Btn(string name, Transform parent, Component receiver) { return MainScene.Button(name, parent, receiver.gameObject); }

	/// <summary>A tap as NGUI delivers it: the button's ClickEventReceiver sends OnClick with the button to its screen.</summary>
	protected static void Press(GameObject button) { button.SendMessage("OnClick"); }
	protected static void Press(Component screen, string path) { Press(screen.transform.Find(path).gameObject); }

	/// <summary>Main started, with the scene builder that fills the scenes this screens live in.</summary>
	protected void StartWorld()
	{
		main = StartMain();
		// one magic item rig for every screen (a second copy in the next scene would destroy itself in its Awake
		// while the stand-in's unloaded scene lives on to the frame's end)
		MagicItemRig(null).SetActive(true);
		SceneManager.sceneBuilder = root =>
		{
			if (root.name == "scene_home") BuildHome(root.transform);
			else if (root.name == "scene_charm") BuildCharm(root.transform);
			else if (root.name == "scene_magic_test") BuildMagicTest(root.transform);
		};
	}

	/// <summary>Goes to a scene through Main and runs until it is loaded and clicks are open.</summary>
	protected void GoToScene(Main.SCENELIST scene)
	{
		main.onNextScene(scene);
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(scene.ToString()) != null && main.mCur_scene == main.mOld_scene && !Main.mBtnClickOff));
	}

	protected void RunUntilScene(Main.SCENELIST scene)
	{
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find(scene.ToString()) != null && main.mCur_scene == scene && main.mOld_scene == scene && !Main.mBtnClickOff));
	}

	protected static Saebom SaebomRig(Transform parent, string name)
	{
		GameObject go = Make(name, parent);
		Saebom s = go.AddComponent<Saebom>();
		s.hairBack = L<UISprite>(go.transform, "hairBack").gameObject;
		s.body = Make("body", go.transform);
		s.clothes = L<UISprite>(go.transform, "clothes").gameObject;
		s.clothes.AddComponent<UI2DSprite>();
		s.face = L<UISprite>(go.transform, "face").gameObject;
		s.face_ani = Make("face_ani", go.transform);
		s.hairFront = L<UISprite>(go.transform, "hairFront").gameObject;
		s.hairFront.AddComponent<UI2DSprite>();
		s.defaultHairAccessory = Make("defaultHairAccessory", go.transform);
		s.eyebrow = L<UISprite>(go.transform, "eyebrow").gameObject;
		s.accessory = L<UISprite>(go.transform, "accessory").gameObject;
		s.magic_clothes = L<UI2DSprite>(go.transform, "magic_clothes").gameObject;
		s.magic_hairFront = L<UI2DSprite>(go.transform, "magic_hairFront").gameObject;
		s.white_clothes = L<UI2DSprite>(go.transform, "white_clothes").gameObject;
		return s;
	}

	protected static Taro TaroRig(Transform parent, string name)
	{
		Taro t = Make(name, parent).AddComponent<Taro>();
		t.face = L<UISprite>(t.transform, "face").gameObject;
		t.clothes = L<UISprite>(t.transform, "clothes").gameObject;
		return t;
	}

	/// <summary>The magic item effects (dress, wand, upgrade panels) a screen holds; the panels start hidden.</summary>
	internal static GameObject MagicItemRig(Transform parent)
	{
		GameObject go = Make("MagicItem", parent);
		MagicItem item = go.AddComponent<MagicItem>();
		item.gObjUseMagicItemClothes = Make("useClothes", go.transform, typeof(UIPanel), typeof(UseMagicItem));
		item.gObjUseMagicItemClothesSpecial = Make("useClothesSpecial", go.transform, typeof(UIPanel), typeof(UseMagicItem));
		item.gObjUseMagicItemStick = Make("useStick", go.transform, typeof(UIPanel), typeof(UseMagicItem));
		item.saebom = SaebomRig(item.gObjUseMagicItemClothes.transform, "Saebom");
		item.stick = Make("Stick", item.gObjUseMagicItemStick.transform).AddComponent<Stick>();
		item.stick.gObjStick = L<UI2DSprite>(item.stick.transform, "stick").gameObject;
		item.stick.gObjStickWhite = L<UI2DSprite>(item.stick.transform, "white").gameObject;
		GameObject up = Make("upgrade", go.transform, typeof(UIPanel));
		UpgradeMagicItem upgrade = up.AddComponent<UpgradeMagicItem>();
		Make("bg", up.transform, typeof(UISprite), typeof(TweenAlpha));
		upgrade.gObjItemWhite = L<UISprite>(up.transform, "white").gameObject;
		upgrade.gObjCard = L<UISprite>(up.transform, "card").gameObject;
		upgrade.gObjMagicClothes = L<UI2DSprite>(up.transform, "clothes").gameObject;
		upgrade.gObjMagicStick = L<UI2DSprite>(up.transform, "stick").gameObject;
		upgrade.stars = new UISprite[4];
		for (int i = 0; i < 4; i++) upgrade.stars[i] = L<UISprite>(up.transform, "star_" + i);
		item.bObjMagicItemUpgrade = up;
		foreach (GameObject panel in new[] { item.gObjUseMagicItemClothes, item.gObjUseMagicItemClothesSpecial, item.gObjUseMagicItemStick, up }) panel.SetActive(false);
		return go;
	}

	private static GameObject ItemRow(string name, Transform parent, Component home)
	{
		GameObject row = Make(name, parent);
		L<UISprite>(row.transform, "item");
		L<UILabel>(row.transform, "name").text = name;
		L<UILabel>(row.transform, "charm/txt").text = "+30";
		GameObject btn = Make("btn", row.transform);
		L<UILabel>(Btn("buy", btn.transform, home).transform, "txt");
		Btn("put_on", btn.transform, home);
		Btn("strip", btn.transform, home);
		return row;
	}

	protected static Home_Event BuildHome(Transform root)
	{
		GameObject go = Make("Home", null);
		Transform t = go.transform;
		Home_Event h = go.AddComponent<Home_Event>();
		h.background = L<UI2DSprite>(t, "bg");
		h.gObjContentsPanel = Make("contents", t);
		h.gObjEndingPanel = Make("endingPanel", t);
		h.gObjEndingPanel.SetActive(false);
		h.tabs = new[] { L<UIToggle>(t, "tab_1"), L<UIToggle>(t, "tab_2") };
		Transform c = h.gObjContentsPanel.transform;
		h.tabItems = new GameObject[4];
		for (int i = 0; i < 4; i++) h.tabItems[i] = ItemRow("item_" + i, c, h);
		h.tabTaroItems = new GameObject[3];
		for (int i = 0; i < 3; i++) h.tabTaroItems[i] = ItemRow("taro_item_" + (i + 1), c, h);
		h.gObjMagicBox = Btn("MagicBox", c, h);
		h.gObjStory = Btn("Story", c, h);
		h.gObjDate = Btn("Date", c, h);
		h.gObjDiary = Btn("Diary", c, h);
		h.gObjMagicTest = Make("MagicTest", c);
		Btn("ready", h.gObjMagicTest.transform, h);
		h.gObjMagicTest.SetActive(false);
		h.gObjStarBalloon = Btn("StarBalloonBtn", c, h);
		h.gObjTipBalloon = Make("tipBalloon", c);
		h.saebom = SaebomRig(c, "Saebom");
		h.taro = TaroRig(c, "Taro");
		h.uSliderCharm = L<UISlider>(c, "charm");
		h.gObjGirlClothsParticle = Make("girlParticle", c);
		h.gObjTaroClothsParticle = Make("taroParticle", c);
		h.gObjMenSelectTab = new[] { Btn("ManTab_1", c, h), Btn("ManTab_2", c, h), Btn("ManTab_3", c, h) };
		h.gObjTab2 = Make("tab2", c);
		h.gObjDateO = Btn("date_o", c, h);
		Make("lock", h.gObjDateO.transform);
		h.gObjDateX = Btn("date_x", c, h);
		h.gObjDateO.SetActive(false);
		h.gObjDateX.SetActive(false);
		h.spObjBackground = new[] { new Sprite { name = "p1_1_bg1" }, new Sprite { name = "bg_47" } };
		h.packageBtn = Btn("package", c, h);
		GameObject tw = Make("twitterWindow", t);
		tw.SetActive(false);
		Make("window", tw.transform).SetActive(false);
		TwitterToItemBuy share = tw.AddComponent<TwitterToItemBuy>();
		share.buttons = new[] { Btn("back", tw.transform, share), Btn("post", tw.transform, share) };
		share.labelHeart = L<UILabel>(tw.transform, "heart");
		share.hideUI = Make("hideUI", tw.transform);
		h.twitterWindow = tw;
		t.SetParent(root, false);
		go.SetActive(true);
		return h;
	}

	protected Charm_Event BuildCharm(Transform root)
	{
		GameObject go = Make("Charm", null);
		charm = go.AddComponent<Charm_Event>();
		charm.uSliderCharmBars = new UISlider[3];
		charm.uSpriteBallons = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			charm.uSliderCharmBars[i] = L<UISlider>(go.transform, "bar_" + i);
			charm.uSpriteBallons[i] = L<UISprite>(go.transform, "balloon_" + i);
			charm.uSpriteBallons[i].spriteName = "p8_img_x";
		}
		charm.uLabelTitle = L<UILabel>(go.transform, "title");
		Btn("buy_heart", go.transform, charm);
		Btn("buy_cloths", go.transform, charm);
		GameObject tab = Make("tab", go.transform);
		charmTab = tab.AddComponent<TabOnOff>();
		charmTab.bnts = new[] { Make("closed", tab.transform), Make("open", tab.transform) };
		charmTab.colliders = new[] { Btn("off", tab.transform, charmTab).GetComponent<BoxCollider2D>(), Make("item", tab.transform, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>() };
		go.transform.SetParent(root, false);
		go.SetActive(true);
		return charm;
	}

	protected MagicTest_Event BuildMagicTest(Transform root)
	{
		GameObject go = Make("MagicTest", null);
		Transform t = go.transform;
		MagicTest_Event m = go.AddComponent<MagicTest_Event>();
		m.gObjBackGround = L<UI2DSprite>(t, "bg").gameObject;
		m.gObjSaebom = SaebomRig(t, "Saebom").gameObject;
		m.gObjTaro = Make("Taro", t);
		TaroRig(m.gObjTaro.transform, "Taro");
		m.gObjMens = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			m.gObjMens[i] = Make("men_" + i, t, typeof(UISprite));
			L<UISprite>(m.gObjMens[i].transform, "face");
			Make("face_ani", m.gObjMens[i].transform);
			m.gObjMens[i].SetActive(false);
		}
		m.gObjTalkBox = Make("talk_box", t);
		Btn("next", m.gObjTalkBox.transform, m);
		m.uiLabelName = L<UILabel>(m.gObjTalkBox.transform, "name");
		m.uiLabelTalk = L<UILabel>(m.gObjTalkBox.transform, "talk");
		m.gObjBlackBg = Make("BlackBgPanel", t, typeof(UIPanel));
		m.gObjBlackBg.SetActive(false);
		m.gObjBtnGroup = Make("btnGroup", t);
		m.gObjGiveUp = Btn("give_up", m.gObjBtnGroup.transform, m);
		m.gObjReady = Btn("ready", m.gObjBtnGroup.transform, m);
		Btn("style_check", m.gObjBtnGroup.transform, m);
		m.gObjBtnGroup.SetActive(false);
		m.gObjSkillPanel = Make("skill", t);
		t.SetParent(root, false);
		go.SetActive(true);
		magicTest = m;
		return m;
	}

	/// <summary>The magic box popup's contents (the popup object itself is the main scene's).</summary>
	protected static MagicBox_Event RigMagicBox(Popup popup)
	{
		GameObject go = popup.magicBox;
		Transform t = go.transform.Find("boxGroup");
		MagicBox_Event mb = go.AddComponent<MagicBox_Event>();
		mb.gObjTopClothesInfo = Make("topClothes", t);
		mb.gObjTopStickInfo = Make("topStick", t);
		mb.gObjMiddleClothesInfo = Make("middleClothes", t);
		mb.gObjMiddleStickInfo = Make("middleStick", t);
		foreach (GameObject info in new[] { mb.gObjTopClothesInfo, mb.gObjTopStickInfo, mb.gObjMiddleClothesInfo, mb.gObjMiddleStickInfo }) L<UISprite>(info.transform, "img");
		mb.gObjClothesStar = new UISprite[4];
		mb.gObjStickStar = new UISprite[4];
		for (int i = 0; i < 4; i++)
		{
			mb.gObjClothesStar[i] = L<UISprite>(t, "clothesStar_" + i);
			mb.gObjStickStar[i] = L<UISprite>(t, "stickStar_" + i);
		}
		GameObject info2 = Make("changeInfo", t);
		L<UISprite>(info2.transform, "defaultCard");
		L<UISprite>(info2.transform, "clothes/img");
		L<UILabel>(info2.transform, "clothes/name");
		GameObject next = Btn("nextClothes", info2.transform, mb);
		L<UISprite>(next.transform, "img");
		L<UILabel>(next.transform, "price/txt");
		Make("card", info2.transform);
		mb.changeInfo = info2;
		mb.tabs = new[] { Btn("clothes", t, mb).AddComponent<UIToggle>(), Btn("stick", t, mb).AddComponent<UIToggle>(), L<UIToggle>(t, "tab_3") };
		mb.uiCards = new GameObject[6];
		mb.cards = new GameObject[6];
		mb.gObjCardCounts = new UILabel[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject cardBtn = Btn("card_" + (i + 1), t, mb);
			GameObject ui = Make("ui", cardBtn.transform, typeof(Animator));
			ui.AddComponent<CardAni>().mMagicBoxEvent = mb;
			Make("bg", ui.transform);
			Make("icon", ui.transform);
			Make("name", ui.transform);
			mb.uiCards[i] = ui;
			mb.cards[i] = Make("cardPrefab_" + (i + 1), null, typeof(Animator));
			mb.gObjCardCounts[i] = L<UILabel>(cardBtn.transform, "count");
		}
		mb.gObjUse = Btn("use", t, mb);
		mb.gObjUpgrade = Btn("upgrade", t, mb);
		return mb;
	}
}

public class HomeTests : HomeWorld
{
	[Theory]
	[InlineData(1, false, Main.SCENELIST.scene_home, "package")]
	[InlineData(5, false, Main.SCENELIST.scene_magic_test, null)]
	[InlineData(5, true, Main.SCENELIST.scene_home, "package")]
	[InlineData(6, false, Main.SCENELIST.scene_home, null)]
	[InlineData(9, false, Main.SCENELIST.scene_magic_test, null)]
	[InlineData(13, false, Main.SCENELIST.scene_magic_test, null)]
	[InlineData(8, false, Main.SCENELIST.scene_charm, null)]
	[InlineData(8, true, Main.SCENELIST.scene_home, null)]
	[InlineData(4, false, Main.SCENELIST.scene_home, "notice")]
	[InlineData(4, true, Main.SCENELIST.scene_home, null)]
	public void EntryRoutesByEpisodeAndFlags(int episode, bool done, Main.SCENELIST expected, string popupOnTop)
	{
		StartWorld();
		P.setPrefsInt(P.EPISODE_NO, episode);
		// the daily package offer is left to episode 1; the others show only their episode's offers
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, episode != 1);
		if (done)
		{
			P.setPrefsBoolean(P.MAGIC_TEST + "_" + episode, true);
			P.setPrefsBoolean(P.CHARM_CHECK + "_" + episode, true);
			P.setPrefsBoolean(P.REVIEW_KEY, true);
		}

		main.onNextScene(Main.SCENELIST.scene_home);
		RunUntilScene(expected);
		PlayerLoop.Run(5);

		Assert.Equal(expected, main.mCur_scene);
		if (popupOnTop != null) Assert.Equal(popupOnTop, main.popup.popupStack.Peek().name);
		else Assert.Empty(main.popup.popupStack);
		if (episode == 8) Assert.True(P.getPrefsBoolean(P.CHARM_CHECK + "_8"));
		if (episode == 6) Assert.True(P.getPrefsBoolean(P.MIDDLEAD_KEY + "_6"));
		if (episode == 4 && !done)
		{
			// the review popup: its yes opens the review page, and the reward comes when the game resumes
			Press(main.popup.notice.transform.Find("boxGroup/btnGroup/two/yes").gameObject);
			PlayerLoop.Pause(true);
			PlayerLoop.Pause(false);
			PlayerLoop.RunSeconds(1.2f);
			Assert.Equal(500, P.getPrefsGold());
			Assert.True(P.getPrefsBoolean(P.REVIEW_KEY));
		}
		NoScriptErrors();
	}

	[Theory]
	[InlineData(3, false, "Story", Main.SCENELIST.scene_story_map)]
	[InlineData(4, false, "Story", Main.SCENELIST.scene_date_start)]
	[InlineData(4, true, "Story", Main.SCENELIST.scene_story_map)]
	[InlineData(19, false, "Story", Main.SCENELIST.scene_ending)]
	[InlineData(3, false, "Date", Main.SCENELIST.scene_date_map)]
	[InlineData(3, false, "Diary", Main.SCENELIST.scene_diary)]
	public void MenuButtonsLeadToTheirScenes(int episode, bool dateStarted, string button, Main.SCENELIST expected)
	{
		StartWorld();
		P.setPrefsInt(P.EPISODE_NO, episode);
		P.setPrefsBoolean(P.REVIEW_KEY, true);
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsBoolean(P.DATE_START + "_" + episode, dateStarted);
		P.setPrefsInt(P.ENDING_MEN, 1);
		GoToScene(Main.SCENELIST.scene_home);

		Press(Home, "contents/" + button);
		RunUntilScene(expected);

		if (expected == Main.SCENELIST.scene_ending) Assert.Equal(1, Ending_Event.mEndingMenNo);
		NoScriptErrors();
	}

	[Fact]
	public void MagicBoxButtonOpensTheMagicBox()
	{
		StartWorld();
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		RigMagicBox(main.popup);
		GoToScene(Main.SCENELIST.scene_home);

		Press(Home, "contents/MagicBox");
		PlayerLoop.Run(2);

		Assert.True(main.popup.magicBox.activeSelf);
		Assert.Equal(4, MagicBox_Event.mBtnOpenNo);
		Assert.True(tallaDexSingleTone<MagicBox_Event>.Instance.gObjUpgrade.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void ClosetBuysWearsAndStripsItems()
	{
		StartWorld();
		P.setPrefsInt(P.EPISODE_NO, 2);
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsGold(12500);
		GoToScene(Main.SCENELIST.scene_home);
		Home_Event home = Home;

		// heroine clothes of the first man's tab: 10000 hearts, +50 charm, worn at once
		Press(home, "contents/item_1/btn/buy");
		Assert.Equal(2500, P.getPrefsGold());
		Assert.Equal(50, P.getPrefsInt(P.LOOK_CHARM_SCORE));
		Assert.True(P.getPrefsBoolean(P.GIRL_ITEM + "_1_2"));
		Assert.Equal(2, P.getPrefsInt(P.GIRL_ITEM_ON + "_1"));
		Assert.Equal("g1_c_2", home.saebom.clothes.GetComponent<UISprite>().spriteName);
		Assert.Equal(50f / 300f, home.uSliderCharm.value, 3);
		Assert.True(home.tabItems[1].transform.Find("btn/strip").gameObject.activeSelf);

		// companion outfit 1: 2000 hearts
		Press(home, "contents/taro_item_1/btn/buy");
		Assert.Equal(500, P.getPrefsGold());
		Assert.Equal(1, P.getPrefsInt(P.TARO_ITEM_ON));
		Assert.Equal("p_b_1", home.taro.clothes.GetComponent<UISprite>().spriteName);

		// too few hearts: the notice, nothing spent
		Press(home, "contents/item_0/btn/buy");
		Assert.Equal(500, P.getPrefsGold());
		Assert.False(P.getPrefsBoolean(P.GIRL_ITEM + "_0_1"));
		Assert.Equal("notice", main.popup.popupStack.Peek().name);
		Assert.Equal("HEART_WANT_LINES", main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);

		// strip and put on again
		Press(home, "contents/item_1/btn/strip");
		Assert.Equal(0, P.getPrefsInt(P.GIRL_ITEM_ON + "_1"));
		Assert.Equal("g1_c_1", home.saebom.clothes.GetComponent<UISprite>().spriteName);
		Press(home, "contents/taro_item_1/btn/strip");
		Assert.False(home.taro.clothes.activeSelf);
		Press(home, "contents/item_1/btn/put_on");
		Assert.Equal(2, P.getPrefsInt(P.GIRL_ITEM_ON + "_1"));
		NoScriptErrors();
	}

	[Fact]
	public void SetIsRefusedWhenOnePieceIsOwned()
	{
		StartWorld();
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsBoolean(P.GIRL_ITEM + "_0_1", true);
		P.setPrefsGold(30000);
		GoToScene(Main.SCENELIST.scene_home);

		Press(Home, "contents/item_3/btn/buy");

		Assert.Equal(30000, P.getPrefsGold());
		Assert.Equal("PAKAGE_BUY_FAIL", main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
		NoScriptErrors();
	}

	[Fact]
	public void DateStartOkUnlocksWithTwoDateItemsWorn()
	{
		StartWorld();
		P.setPrefsInt(P.EPISODE_NO, 8);
		P.setPrefsBoolean(P.CHARM_CHECK + "_8", true);
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsBoolean(P.GIRL_ITEM + "_0_4", true);
		P.setPrefsBoolean(P.GIRL_ITEM + "_1_5", true);
		P.setPrefsInt(P.GIRL_ITEM_ON + "_0", 4);
		Home_Event.mDateStartFlag = true;
		GoToScene(Main.SCENELIST.scene_home);
		Home_Event home = Home;
		GameObject lockObj = home.gObjDateO.transform.Find("lock").gameObject;

		// episode 8: the second man's tab alone, DATE_ITEM_NO row 2 (items 4 and 5)
		Assert.True(home.gObjDateO.activeSelf);
		Assert.False(home.gObjMenSelectTab[0].activeSelf);
		Assert.True(home.gObjMenSelectTab[1].activeSelf);
		Assert.True(lockObj.activeSelf);

		Press(home, "contents/item_1/btn/put_on");
		Assert.False(lockObj.activeSelf);
		Press(home, "contents/item_0/btn/strip");
		Assert.True(lockObj.activeSelf);
		Press(home, "contents/item_0/btn/put_on");

		Press(home.gObjDateO);
		RunUntilScene(Main.SCENELIST.scene_date_map);
		NoScriptErrors();
	}

	[Fact]
	public void CharmBarsShowScoresAgainstTheHappyEndingPoints()
	{
		StartWorld();
		P.setPrefsInt(P.EPISODE_NO, 14);
		P.setPrefsInt(P.LOOK_CHARM_SCORE, 60);
		P.setPrefsInt(P.CHARM_SCORE + "_0", 155);
		P.setPrefsInt(P.CHARM_SCORE + "_1", 200);

		main.onNextScene(Main.SCENELIST.scene_home);
		RunUntilScene(Main.SCENELIST.scene_charm);

		Assert.Equal(215f / 430f, charm.uSliderCharmBars[0].value, 3);
		Assert.Equal(1f, charm.uSliderCharmBars[1].value);
		Assert.Equal(60f / 380f, charm.uSliderCharmBars[2].value, 3);
		Assert.Equal("p8_img_x", charm.uSpriteBallons[0].spriteName);
		Assert.Equal("p8_img_o", charm.uSpriteBallons[1].spriteName);
		Assert.Equal("REMAIN_EPISODE - 5", charm.uLabelTitle.text);

		// the tab's "off" turns its colliders off; the clip's tabOpen turns them back on
		Press(charmTab, "off");
		Assert.False(charmTab.colliders[1].enabled);
		charmTab.tabOpen();
		Assert.True(charmTab.colliders[1].enabled);
		Assert.True(charmTab.bnts[1].activeSelf);

		Press(charm, "buy_cloths");
		RunUntilScene(Main.SCENELIST.scene_home);
		NoScriptErrors();
	}
}
