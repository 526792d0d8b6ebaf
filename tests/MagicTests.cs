using UnityEngine;
using Xunit;

public class MagicTests : HomeWorld
{
	private string Talk { get { return magicTest.uiLabelTalk.text; } }

	/// <summary>Home at the episode, which sends the player on to its magic test.</summary>
	private void EnterTest(int episode)
	{
		P.setPrefsInt(P.EPISODE_NO, episode);
		main.onNextScene(Main.SCENELIST.scene_home);
		RunUntilScene(Main.SCENELIST.scene_magic_test);
	}

	/// <summary>A tap on the talk box once clicks are open, then a frame.</summary>
	private void Next()
	{
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff));
		Press(magicTest, "talk_box/next");
		PlayerLoop.Run(1);
	}

	private void NextUntil(string line, int taps = 10)
	{
		for (int i = 0; i < taps && Talk != line; i++) Next();
		Assert.Equal(line, Talk);
	}

	private void PressPopup(GameObject popup, string button)
	{
		Press(popup.transform.Find("boxGroup/btnGroup/" + button).gameObject);
	}

	[Theory]
	[InlineData(5, 1, true)]
	[InlineData(9, 2, true)]
	[InlineData(13, 0, false)]
	public void ReadyPlaysTheTestToItsEndAndPaysOnAPass(int episode, int man, bool pass)
	{
		StartWorld();
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsInt(P.TARO_ITEM_ON, 2);
		// an outfit that passed an earlier test fails when it is worn again
		P.setPrefsInt(P.MAGIC_TEST_TARO_ITEM, pass ? 0 : 2);
		EnterTest(episode);

		Assert.Equal("MAGIC_TEST_START_LINES", Talk);
		Assert.True(magicTest.gObjMens[man].activeSelf);
		Next();
		Assert.True(magicTest.gObjReady.activeSelf);
		Assert.False(magicTest.gObjGiveUp.activeSelf);

		Press(magicTest.gObjReady);
		Assert.Equal("Line 1.", Talk);
		Next();
		Assert.Equal("Line 2.", Talk);
		// row 2 has ani 1 and row 3 changes the background through the black fade: row 3's line must show
		Next();
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff && !magicTest.gObjBlackBg.activeSelf));
		Assert.Equal("Line 3.", Talk);
		Assert.Equal(new Vector3(160f, -55f, 0f), magicTest.gObjMens[man].transform.localPosition);

		// row 4: ani 5 slides the man from the right slot to the left one
		Next();
		Assert.Equal("Line 4.", Talk);
		Assert.True(PlayerLoop.RunUntil(() => !Main.mBtnClickOff));
		Assert.Equal(new Vector3(-160f, -55f, 0f), magicTest.gObjMens[man].transform.localPosition);

		// row 5: the magic dress (tag 14), then the story goes on by itself
		Next();
		GameObject dress = tallaDexSingleTone<MagicItem>.Instance.gObjUseMagicItemClothes;
		Assert.True(dress.activeSelf);
		dress.GetComponent<UseMagicItem>().useItem(1); // the effect clip's event
		Assert.True(PlayerLoop.RunUntil(() => Talk == "Line 6."));
		Assert.False(dress.activeSelf);

		Next();
		// each man speaks his own success lines
		Assert.Equal(pass ? "MAGIC_TEST_SUCCESS_" + man + "_1" : "MAGIC_TEST_FAIL_0_1", Talk);
		NextUntil(pass ? "MAGIC_TEST_SUCCESS_" + man + "_4" : "MAGIC_TEST_FAIL_0_4");
		Next();

		if (pass)
		{
			Assert.Equal(500, P.getPrefsGold());
			Assert.Equal(2, P.getPrefsInt(P.MAGIC_TEST_TARO_ITEM));
			Assert.True(main.popup.magicTest.activeSelf);
			PressPopup(main.popup.magicTest, "one/yes");
		}
		RunUntilScene(Main.SCENELIST.scene_home);
		Assert.Equal(pass ? 500 : 0, P.getPrefsGold());
		Assert.True(P.getPrefsBoolean(P.MAGIC_TEST + "_" + episode));
		Assert.False(MagicTest_Event.mMagicTestFlag);
		Assert.True(Home.gObjStory.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void OutfitCheckFailsWithoutACompanionOutfitAndStyleCheckGoesHomeAndBack()
	{
		StartWorld();
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		P.setPrefsGold(2000);
		EnterTest(9);

		Next();
		Assert.Equal("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_1", Talk);
		NextUntil("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_3");
		Next();
		Assert.True(magicTest.gObjGiveUp.activeSelf);
		Assert.False(magicTest.gObjReady.activeSelf);

		Press(magicTest, "btnGroup/style_check");
		RunUntilScene(Main.SCENELIST.scene_home);
		Home_Event home = Home;
		Assert.True(home.gObjMagicTest.activeSelf);
		Assert.False(home.gObjStory.activeSelf);

		Press(home, "contents/taro_item_1/btn/buy");
		Press(home, "contents/MagicTest/ready");
		RunUntilScene(Main.SCENELIST.scene_magic_test);
		Assert.True(magicTest.gObjBtnGroup.activeSelf);
		Assert.True(magicTest.gObjReady.activeSelf);
		NoScriptErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GivingUpMarksTheTestDoneWithoutRewardAndTheNextTestStartsFresh(bool backKey)
	{
		StartWorld();
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		EnterTest(5);
		NextUntil("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_4");
		Next();

		if (backKey)
		{
			Input.PressKey(KeyCode.Escape);
			PlayerLoop.Run(1);
		}
		else
		{
			Press(magicTest.gObjGiveUp);
		}
		PressPopup(main.popup.notice, "two/yes");
		RunUntilScene(Main.SCENELIST.scene_home);

		Assert.True(P.getPrefsBoolean(P.MAGIC_TEST + "_5"));
		Assert.Equal(0, P.getPrefsGold());
		Assert.False(MagicTest_Event.mMagicTestFlag);

		// the next test opens on its intro, not on the outfit buttons
		GoToScene(Main.SCENELIST.scene_story_map);
		EnterTest(9);
		Assert.Equal("MAGIC_TEST_START_LINES", Talk);
		Assert.False(magicTest.gObjBtnGroup.activeSelf);
		NoScriptErrors();
	}

	private MagicBox_Event OpenMagicBox(int btnOpenNo)
	{
		P.setPrefsBoolean(P.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
		MagicBox_Event box = RigMagicBox(main.popup);
		GoToScene(Main.SCENELIST.scene_home);
		MagicBox_Event.mBtnOpenNo = btnOpenNo;
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox");
		PlayerLoop.Run(1);
		return box;
	}

	[Fact]
	public void UsePlaysTheDressOrWandOnItsOwnTab()
	{
		StartWorld();
		P.setPrefsInt(P.MAGIC_CLOTHES, 1);
		P.setPrefsInt(P.MAGIC_STICK, 2);
		MagicBox_Event box = OpenMagicBox(3);
		MagicItem item = tallaDexSingleTone<MagicItem>.Instance;

		// a wand bought on the clothes tab: the notice, the box stays
		Press(box.gObjUse);
		Assert.Equal("MAGIC_STICK_USE_MESSAGE", main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
		Assert.False(item.gObjUseMagicItemStick.activeSelf);
		PressPopup(main.popup.notice, "one/yes");

		Press(box, "boxGroup/stick");
		Press(box.gObjUse);
		Assert.True(item.gObjUseMagicItemStick.activeSelf);
		Assert.False(main.popup.magicBox.activeSelf);
		Assert.True(Main.mBtnClickOff);
		UseMagicItem wand = item.gObjUseMagicItemStick.GetComponent<UseMagicItem>();
		wand.soundPlay(2); // the effect clip's events
		wand.useItem(2);
		Assert.True(PlayerLoop.RunUntil(() => !item.gObjUseMagicItemStick.activeSelf));
		Assert.False(Main.mBtnClickOff);

		MagicBox_Event.mBtnOpenNo = 2;
		tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicBox");
		PlayerLoop.Run(1);
		Press(box, "boxGroup/clothes");
		Press(box.gObjUse);
		Assert.True(item.gObjUseMagicItemClothes.activeSelf);
		Assert.Equal("g1_h_back_1", item.saebom.hairBack.GetComponent<UISprite>().spriteName);
		item.gObjUseMagicItemClothes.GetComponent<UseMagicItem>().useItem(1);
		Assert.True(Saebom.mMagicClothesFlag);
		Assert.True(PlayerLoop.RunUntil(() => !item.gObjUseMagicItemClothes.activeSelf && !Main.mBtnClickOff));
		NoScriptErrors();
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(1, false)]
	[InlineData(2, true)]
	public void UpgradeWithACardSpendsThePriceAndOneCardAndRaisesTheLevel(int cards, bool package)
	{
		StartWorld();
		P.setPrefsGold(5000);
		if (package)
		{
			// the special package, reported paid by the billing stand-in: the upgrade is shown free and costs nothing
			main.popup.package.AddComponent<SpecialPackagePopup>();
			main.popup.OpenPopUP("package");
			BecomeInappManager.RaisePurchaseSucceeded(new BecomeInappManager.Product { product_id = "firstlove.package1", product_give_cash = 0 });
		}
		P.setPrefsInt(P.MAGIC_CLOTHES, 1);
		P.setPrefsInt(P.MAGIC_CARD + "_2", cards);
		MagicBox_Event box = OpenMagicBox(4);
		MagicItem item = tallaDexSingleTone<MagicItem>.Instance;

		// no card picked yet: the notice
		Press(box.gObjUpgrade);
		Assert.True(box.changeInfo.activeSelf);
		Press(box, "boxGroup/changeInfo/nextClothes");
		Assert.Equal("MAGIC_CARD_SELECT_MESSAGE", main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text);
		PressPopup(main.popup.notice, "one/yes");

		Press(box, "boxGroup/card_2");
		PlayerLoop.RunSeconds(0.3f);
		Press(box, "boxGroup/changeInfo/nextClothes");
		if (cards == 1)
		{
			// the last card plays its Die clip first; a second tap meanwhile must not charge again
			Assert.True(box.uiCards[1].GetComponent<Animator>().GetBool("Die"));
			Press(box, "boxGroup/changeInfo/nextClothes");
			box.uiCards[1].GetComponent<CardAni>().endDie(); // the Die clip's event
		}

		Assert.Equal(package ? 5000 : 5000 - 1500, P.getPrefsGold());
		Assert.Equal(cards - 1, P.getPrefsInt(P.MAGIC_CARD + "_2"));
		Assert.Equal(2, P.getPrefsInt(P.MAGIC_CLOTHES));
		Assert.True(item.bObjMagicItemUpgrade.activeSelf);
		Assert.False(main.popup.magicBox.activeSelf);
		item.bObjMagicItemUpgrade.GetComponent<UpgradeMagicItem>().endAni(); // the panel clip's event
		Assert.True(PlayerLoop.RunUntil(() => !item.bObjMagicItemUpgrade.activeSelf && !Main.mBtnClickOff));
		NoScriptErrors();
	}
}
