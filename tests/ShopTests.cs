/*
 * Exercises the shop screens and reward tasks in a started Main. Scripts and missing child buttons
 * are attached as needed, taps are sent as OnClick messages, and purchases complete only when
 * BecomeInappManager.RaisePurchaseSucceeded reports them. Each test reads gold straight from the
 * prefs_gold key and compares it with the labels on the heart shop, title bar or task popup, so
 * both the saved value and the screens are checked. Tasks that open a page are finished by pausing
 * and resuming PlayerLoop.
 */
using UnityEngine;
using Xunit;

/// <summary>Heart shop, special package, title-bar rewards, free-heart tasks, outfit share and sound options.</summary>
public class ShopTests : World
{
	/// <summary>
	/// Reads the raw prefs_gold int; under PlayerPrefsManager security that key holds a string, and
	/// this property would read 0.
	/// </summary>
	private static int Gold { get { return PlayerPrefs.GetInt("prefs_gold"); } }

	/// <summary>A tap on a button that sits in the screen's hierarchy (the code reads its parent's name).</summary>
	private static void Tap(Component screen, GameObject button)
	{
		// The message goes to the screen's own object with the button as its argument, not to the
		// button itself.
		screen.gameObject.SendMessage("OnClick", button);
	}

	private static string Comment(GameObject popup)
	{
		return popup.transform.Find("boxGroup/comment").GetComponent<UILabel>().text;
	}

	/// <summary>A child button named name under parent/slot, as the screen's scene holds it.</summary>
	private static GameObject Slot(Transform parent, string slot, string name)
	{
		// An existing slot is reused and a missing one is made under parent, so two calls for one
		// slot put two buttons under it, as the task test does with lock and take.
		Transform s = parent.Find(slot);
		return MainScene.Make(name, s != null ? s : MainScene.Make(slot, parent).transform);
	}

	[Theory]
	[InlineData(0, "firstlove.heart3300", 3300, 0)]
	[InlineData(3, "firstlove.heart115000", 115000, 1)]
	public void HeartShopGrantsOnlyWhatIsReportedPaid(int item, string product, int cash, int adFree)
	{
		// Gold is set before StartMain so the shop label shows 100 when the popup opens.
		PlayerPrefs.SetInt("prefs_gold", 100);
		Main main = StartMain();
		main.popup.OpenPopUP("heart");
		BuyHeart_Event shop = main.buyHeartEvent;
		Assert.Equal("100", shop.uLabelHeartTxt.text);

		// The buy tap only sends the store request: thirty frames later the product id has been
		// requested and gold is still 100.
		Tap(shop, Slot(main.popup.heart.transform, "item_" + item, "buy"));
		PlayerLoop.Run(30);
		Assert.Equal(new[] { product }, BecomeInappManager.Requests);
		Assert.Equal(100, Gold);

		// Granting adds product_give_cash; for item 3 that is 100 + 115000 = 115100 in prefs and
		// on both labels, and only item 3 sets ad_not_show to 1.
		BecomeInappManager.RaisePurchaseSucceeded(new BecomeInappManager.Product { product_id = product, product_give_cash = cash });
		Assert.Equal(100 + cash, Gold);
		Assert.Equal((100 + cash).ToString(), shop.uLabelHeartTxt.text);
		Assert.Equal((100 + cash).ToString(), main.titleBar.GetComponent<TitleView>().goldTxt.text);
		Assert.Equal(adFree, PlayerPrefs.GetInt("ad_not_show"));
		NoScriptErrors();
	}

	[Fact]
	public void SpecialPackageIsGrantedOncePaidAndItsItemsAreWornAndStripped()
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_diary);
		SpecialPackagePopup offer = main.popup.package.AddComponent<SpecialPackagePopup>();
		GameObject windowObj = MainScene.Make("packageWindow", null);
		SpecialPackageWindow window = windowObj.AddComponent<SpecialPackageWindow>();
		window.btnObjs = new GameObject[3];
		// The row names are the parent names a tap reports, so hair, closet and acc select the
		// slot.
		string[] slots = { "hair", "closet", "acc" };
		for (int i = 0; i < 3; i++)
		{
			window.btnObjs[i] = MainScene.Make(slots[i], windowObj.transform);
			foreach (string b in new[] { "buy", "equip", "strip" }) MainScene.Make(b, window.btnObjs[i].transform);
		}
		window.magicUseBtn = Child<UILabel>(windowObj, "use/Label").transform.parent.gameObject;
		windowObj.transform.SetParent(GameObject.Find("scene_diary").transform, false);
		windowObj.SetActive(true);
		Transform hair = window.btnObjs[0].transform;
		Assert.True(hair.Find("buy").gameObject.activeSelf);

		Tap(window, hair.Find("buy").gameObject);
		Assert.True(main.popup.package.activeSelf);
		Click(offer, "buy");
		PlayerLoop.Run(30);
		Assert.Equal(new[] { "firstlove.package1" }, BecomeInappManager.Requests);
		// Requesting the package sets nothing; special_package_key stays 0 until the purchase is
		// reported.
		Assert.Equal(0, PlayerPrefs.GetInt("special_package_key"));

		// The report closes the offer and sets the key. It grants and wears items 21, 22 and 23 in
		// slots 0 to 2 and shows each strip button, and it pays 10000 gold and 300 look charm.
		BecomeInappManager.RaisePurchaseSucceeded(new BecomeInappManager.Product { product_id = "firstlove.package1", product_give_cash = 10000 });
		Assert.False(main.popup.package.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("special_package_key"));
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(1, PlayerPrefs.GetInt("girl_item_" + i + "_" + (21 + i)));
			Assert.Equal(21 + i, PlayerPrefs.GetInt("girl_item_on_" + i));
			Assert.True(window.btnObjs[i].transform.Find("strip").gameObject.activeSelf);
		}
		Assert.Equal(300, PlayerPrefs.GetInt("look_charm_score"));
		Assert.Equal(10000, Gold);

		// Strip sets the hair slot's worn item to 0 and swaps the row to equip, and equip puts
		// item 21 back.
		Tap(window, hair.Find("strip").gameObject);
		Assert.Equal(0, PlayerPrefs.GetInt("girl_item_on_0"));
		Assert.True(hair.Find("equip").gameObject.activeSelf);
		Tap(window, hair.Find("equip").gameObject);
		Assert.Equal(21, PlayerPrefs.GetInt("girl_item_on_0"));
		Assert.True(hair.Find("strip").gameObject.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void TitleBarPaysAWatchedVideoOpensTheShopAndGoesBack()
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
		GoTo(Main.SCENELIST.scene_diary);
		TitleView title = main.titleBar.GetComponent<TitleView>();

		// free2 on the title bar pays 300 within one frame and names the amount in a notice.
		Click(title, "free2");
		PlayerLoop.Frame();
		Assert.Equal(300, Gold);
		Assert.Equal("300", title.goldTxt.text);
		Assert.True(main.popup.notice.activeSelf);
		Assert.Contains("300", Comment(main.popup.notice));
		main.popup.ClosPopUP(true);

		Click(title, "heart");
		Assert.True(main.popup.heart.activeSelf);
		Assert.Equal("300", main.buyHeartEvent.uLabelHeartTxt.text);
		// The first back closes the heart popup; the second leaves scene_diary for scene_home, the
		// scene visited just before it.
		Click(title, "back");
		PlayerLoop.Frame();
		Assert.False(main.popup.heart.activeSelf);
		Click(title, "back");
		Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("scene_home") != null && !Main.mBtnClickOff));
		NoScriptErrors();
	}

	[Theory]
	[InlineData("free1")]
	[InlineData("free2")]
	public void OneVideoPaysOnceWithTheHeartEventOpenOverTheTitleBar(string free)
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
		main.popup.OpenPopUP("heartEvent");
		// With heartEvent open over the title bar, one video tap pays 300 once, both labels agree,
		// and popupStack holds two entries.
		Click(main.heartEventEvent, free);
		PlayerLoop.Run(3);
		Assert.Equal(300, Gold);
		Assert.Equal("300", main.heartEventEvent.uLabelHeartTxt.text);
		Assert.Equal("300", main.titleBar.GetComponent<TitleView>().goldTxt.text);
		Assert.Equal(2, main.popup.popupStack.Count);
		NoScriptErrors();
	}

	[Fact]
	public void FreeHeartTasksPayOnceAndShowTheyAreDone()
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
		HeartEvent_Event tasks = main.heartEventEvent;
		// items holds the row objects, not the buttons, and each row gets a hidden lock and a take
		// button.
		tasks.items = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			Slot(main.popup.heartEvent.transform, "item_" + i, "lock").SetActive(false);
			tasks.items[i] = main.popup.heartEvent.transform.Find("item_" + i).gameObject;
			Slot(main.popup.heartEvent.transform, "item_" + i, "take");
		}
		main.popup.OpenPopUP("heartEvent");

		// The page task pays only on the first return: after two pause and resume cycles gold is
		// still 300, and the row shows its lock.
		Tap(tasks, tasks.items[2].transform.Find("take").gameObject);
		Assert.Contains("Application.OpenURL https://story.kakao.com/ch/7daygame", PlayerLoop.Log);
		for (int visit = 0; visit < 2; visit++)
		{
			PlayerLoop.Pause(true);	// the page opens over the game, then the player comes back
			PlayerLoop.Pause(false);
			PlayerLoop.RunSeconds(0.3f);
			Assert.Equal(300, Gold);
		}
		Assert.True(tasks.items[2].transform.Find("lock").gameObject.activeSelf);

		// The post task pays 300 on its first post, bringing gold to 600; a second tap posts
		// again, making two posts, but gold and the label stay at 600.
		Tap(tasks, tasks.items[1].transform.Find("take").gameObject);
		Assert.True(PlayerLoop.RunUntil(() => Gold == 600, 20));
		Assert.True(tasks.items[1].transform.Find("lock").gameObject.activeSelf);
		Tap(tasks, tasks.items[1].transform.Find("take").gameObject);
		Assert.True(PlayerLoop.RunUntil(() => SPTwitter.Posts.Count == 2, 20));
		PlayerLoop.Run(5);
		Assert.Equal(600, Gold);
		Assert.Equal("600", tasks.uLabelHeartTxt.text);
		NoScriptErrors();
	}

	[Fact]
	public void KakaoTaskOpensItsPageAndPaysOnReturn()
	{
		Main main = StartMain();
		Kakao_Event kakao = main.popup.kakaoYellow.AddComponent<Kakao_Event>();
		// A hidden black cover that must appear once the reward is paid.
		kakao.gObjBlck = MainScene.Make("black", main.popup.kakaoYellow.transform);
		kakao.gObjBlck.SetActive(false);
		main.popup.OpenPopUP("kakaoYellow");

		// yes opens the page, and the return through pause and resume pays 300 and shows the
		// cover.
		Click(kakao, "yes");
		Assert.Contains("Application.OpenURL https://goto.kakao.com/@jaltevio", PlayerLoop.Log);
		PlayerLoop.Pause(true);
		PlayerLoop.Pause(false);
		PlayerLoop.RunSeconds(0.3f);
		Assert.Equal(300, Gold);
		Assert.True(kakao.gObjBlck.activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void OutfitSharePaysEachItemsRewardOnce()
	{
		Main main = StartMain();
		GoTo(Main.SCENELIST.scene_home);
		// The share window and both characters carry Animation components, and the window is
		// placed under scene_home.
		GameObject windowObj = MainScene.Make("twitterWindow", null, typeof(Animation));
		TwitterToItemBuy share = windowObj.AddComponent<TwitterToItemBuy>();
		share.saebomChr = MainScene.Make("saebom", windowObj.transform, typeof(Animation));
		share.taroChr = MainScene.Make("taro", windowObj.transform, typeof(Animation));
		share.basePivot = MainScene.Make("base", windowObj.transform).transform;
		share.twitterPivot = MainScene.Make("pivot", windowObj.transform).transform;
		share.labelHeart = Child<UILabel>(windowObj, "heart");
		share.hideUI = MainScene.Make("ui", windowObj.transform);
		share.buttons = new[] { MainScene.Make("back", windowObj.transform), MainScene.Make("post", windowObj.transform) };
		windowObj.transform.SetParent(GameObject.Find("scene_home").transform, false);

		string[] items = { "Dress A", "Dress A", "Set B" };
		TwitterToItemBuy.EItemType[] types = { TwitterToItemBuy.EItemType.single, TwitterToItemBuy.EItemType.single, TwitterToItemBuy.EItemType.set };
		// Expected gold after each post: a repeated single item pays nothing, so the second Dress
		// A leaves 200, and the set adds 1000 to reach 1200.
		int[] gold = { 200, 200, 1200 };
		for (int i = 0; i < items.Length; i++)
		{
			// As Home_Event does after a purchase: the post data, the window, the character.
			share.SetPostData(items[i], types[i], "+0");
			windowObj.SetActive(true);
			share.showChr = TwitterToItemBuy.EShowChr.Saebom;
			Assert.True(share.buttons[1].activeSelf);
			Click(share, "post");
			Assert.True(PlayerLoop.RunUntil(() => SPTwitter.Posts.Count == i + 1, 20));
			PlayerLoop.Run(5);
			Assert.Equal(gold[i], Gold);
			Assert.True(share.hideUI.activeSelf);
		}
		// labelHeart ends at 1000, the set's own reward rather than the total, and the post button
		// is hidden after the set's share.
		Assert.Equal("1000", share.labelHeart.text);
		Assert.False(share.buttons[1].activeSelf);
		NoScriptErrors();
	}

	[Fact]
	public void SoundSlidersChangeVolumesAtOnceAndSavedOnesApply()
	{
		GameObject go = MainScene.Make("SoundOption", null);
		SoundOption option = go.AddComponent<SoundOption>();
		option.mBgmSlider = Child<UISlider>(go, "bgm");
		option.mEffectSlider = Child<UISlider>(go, "effect");
		// Activating and running one frame lets the option's start-up run before the sliders are
		// moved.
		go.SetActive(true);
		PlayerLoop.Frame();

		// The sliders' On Value Change, set in the inspector, call these with the slider value.
		option.mBgmSlider.value = 0.3f;
		option.bgmVolume(option.mBgmSlider.value);
		option.mEffectSlider.value = 0.6f;
		option.effectVolume(option.mEffectSlider.value);
		Assert.Equal(0.3f, AudioController.GetCategory("Bgm").Volume);
		Assert.Equal(0.6f, AudioController.GetCategory("Effect").Volume);

		// saveVolumeData stores both volumes; after the categories are reset to 1, the static
		// setVolume reads them back as 0.3 and 0.6.
		option.saveVolumeData();
		AudioController.SetCategoryVolume("Bgm", 1f);
		AudioController.SetCategoryVolume("Effect", 1f);
		SoundOption.setVolume();
		Assert.Equal(0.3f, AudioController.GetCategory("Bgm").Volume);
		Assert.Equal(0.6f, AudioController.GetCategory("Effect").Volume);
		NoScriptErrors();
	}
}
