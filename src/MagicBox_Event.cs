/*
 * Drives the magic box screen, where a held card is spent to raise the clothes or stick level by
 * one. OnEnable rebuilds the screen from saved prefs, and OnClick routes taps by object name,
 * setting the item type (mItemType) and chosen card (mSelectCardNo) that setChangeInfoItmeData
 * previews. A nextClothes tap runs startItemUpgrade. It charges gold and decrements the card
 * count. It then either calls bindMagicItemUpgrade at once or, for the last card, plays that
 * card's Die animation and leaves bindMagicItemUpgrade to CardAni.endDie. Main.mBtnClickOff is the
 * shared lock held while the use and upgrade scenes run.
 */
using UnityEngine;
using System.Collections;

public class MagicBox_Event : EventManagerSingleTone<MagicBox_Event> 
{	
	public GameObject gObjTopClothesInfo;
	public GameObject gObjTopStickInfo;
	public GameObject gObjMiddleClothesInfo;
	public GameObject gObjMiddleStickInfo;
	
	/// <summary>
	/// One star per level slot: indexes 0 up to the saved level are lit, so level 0 already lights
	/// one star.
	/// </summary>
	public UISprite[] gObjClothesStar;
	public UISprite[] gObjStickStar;
	
	public GameObject changeInfo;
	
	/// <summary>
	/// Three tab toggles; openTab only ever selects index 0 or 1 and always turns index 2 off.
	/// </summary>
	public UIToggle[] tabs;

	/// <summary>
	/// Card list slots, indexed by card number minus 1; each slot's parent holds the BoxCollider2D
	/// that setCardUI toggles.
	/// </summary>
	public GameObject[] uiCards;
	/// <summary>
	/// Card prefabs cloned into changeInfo's card holder for the preview, indexed the same way as
	/// uiCards.
	/// </summary>
	public GameObject[] cards;

	/// <summary>
	/// Count labels indexed by card number minus 1, written as a side effect of setCardCount.
	/// </summary>
	public UILabel[] gObjCardCounts;
	
	public GameObject gObjUse;
	public GameObject gObjUpgrade;

	/// <summary>
	/// Picks the action button in checkBtnGroup and the item allowed in the use branch: 2 and 3
	/// show use, 4 shows upgrade, and any other value shows neither. Being static, it keeps its
	/// value between openings.
	/// </summary>
	public static int mBtnOpenNo = 0;
	public static int mItem = 0;
	/// <summary>
	/// 0 means no card picked yet; card numbers start at 1 and come from a card_N object name.
	/// </summary>
	private int mSelectCardNo = 0;
	private int mItemType = 1;  //1:clothes, 2:stick

	void OnEnable()
	{
		MonoSingleton<Main>.Instance.playEffect("e_openmagicbox", false, 0, 0);
		// Reset on every opening, so nextClothes refuses until a card is tapped again.
		mSelectCardNo = 0;
		checkBtnGroup();
		openTab(true);
		changeInfo.SetActive(false);

		// Restore the placeholder card that fadeOut faded and deactivated on the previous visit,
		// and stop any leftover alpha tween so it cannot fade the placeholder again.
		changeInfo.transform.FindChild("defaultCard").gameObject.GetComponent<UISprite>().alpha = 1;
		changeInfo.transform.FindChild("defaultCard").gameObject.SetActive(true);
		if(changeInfo.transform.FindChild("defaultCard").GetComponent<TweenAlpha>())
		{
			changeInfo.transform.FindChild("defaultCard").GetComponent<TweenAlpha>().enabled = false;
		}
		// Item sprites and stars first, then card counts and slot states, then remove any preview
		// clone left from the last visit.
		setDefaultItemData();
		setCardData();
		removeCardChild();
	}
	
	//기본 아이템 정보를 그린다.
	private void setDefaultItemData()
	{
		// Levels are 0-based and sprite suffixes use level + 1, e.g. a saved clothes level of 2
		// shows character_clothes_tran_3 and lights stars 0 to 2.
		int clothesLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		int stickLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
		
		string clothesSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", (clothesLv+1)).ToString();
		string stickSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", (stickLv+1)).ToString();
		
		gObjTopClothesInfo.transform.FindChild("img").GetComponent<UISprite>().spriteName = clothesSpriteName;
		gObjTopStickInfo.transform.FindChild("img").GetComponent<UISprite>().spriteName = stickSpriteName;
		
		gObjMiddleClothesInfo.transform.FindChild("img").GetComponent<UISprite>().spriteName = clothesSpriteName;
		gObjMiddleStickInfo.transform.FindChild("img").GetComponent<UISprite>().spriteName = stickSpriteName;
		
		for(int i=0; i<gObjClothesStar.Length; i++)
		{
			if(i <= clothesLv)
			{
				gObjClothesStar[i].spriteName = "p2_2_img_item_star_o";
			}
			else
			{
				gObjClothesStar[i].spriteName = "p2_2_img_item_star";
			}
		}
		
		for(int i=0; i<gObjStickStar.Length; i++)
		{
			if(i <= stickLv)
			{
				gObjStickStar[i].spriteName = "p2_2_img_item_star_o";
			}
			else
			{
				gObjStickStar[i].spriteName = "p2_2_img_item_star";
			}
		}
	}
	
	private void checkBtnGroup()
	{
		// Both buttons start hidden, so a value of mBtnOpenNo outside 2 to 4 leaves the screen
		// with no action button.
		gObjUse.SetActive(false);
		gObjUpgrade.SetActive(false);
		switch(mBtnOpenNo)
		{
			case 2 :  //천 구입
			case 3 :  //막대기 구입
				gObjUse.SetActive(true);
				break;
			case 4 :  //카드 구입
				gObjUpgrade.SetActive(true);
				break;
		}
	}

	private void openTab(bool firstTab)
	{
		// true selects tab 0 and false selects tab 1, the value noCardCallBack passes on from a
		// notice popup.
		if(firstTab)
		{
			tabs[0].Set(true);
			tabs[1].Set(false);
			tabs[2].Set(false);
		}
		else
		{
			tabs[0].Set(false);
			tabs[1].Set(true);
			tabs[2].Set(false);
		}
	}
	
	public override void OnClick(GameObject gui) 
	{
		// Taps are matched by object name, and the first matching branch wins.
		if("clothes".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playEffect("e_button", false, 0, 0);
			mItemType = 1;
			int clothesLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			// Level 3 is the cap, so a maxed item hides the preview instead of showing a next
			// level beyond it.
			if(clothesLv >= 3)
			{
				changeInfo.SetActive(false);
			}
			else
			{
				// Re-preview with the card already chosen, so switching item type keeps that card
				// on show.
				StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
			}
		}
		else if("stick".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playEffect("e_button", false, 0, 0);
			mItemType = 2;
			int stickLv = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			if(stickLv >= 3)
			{
				changeInfo.SetActive(false);
			}
			else
			{
				StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
			}
		}
		else if("use".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			// Use is allowed only for the item this box was opened for; picking the other item
			// shows a notice and keeps the box open.
			switch(mBtnOpenNo)
			{
			 	case 2 :  //천 구입
			 		if(mItemType == 2)
			 		{
						string failMessage = Localization.Get("MAGIC_DRESS_USE_MESSAGE");
						tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage);
						return;
					}
			 		
					// Lock clicks before handing over to the use scene; the shown code clears the
					// lock in CardAni.endAni and UpgradeMagicItem.fadeOut.
					Main.mBtnClickOff = true;
					tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
			 		break;
			 	case 3 :  //막대기 구입
					if(mItemType == 1)
			 		{
						string failMessage = Localization.Get("MAGIC_STICK_USE_MESSAGE");
						tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage);
						return;
					}

					Main.mBtnClickOff = true;
					tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
			 		break;
			}
			// Reached after a valid use, and also when mBtnOpenNo is neither 2 nor 3, so the box
			// closes in both cases.
			tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
		}
		else if("upgrade".Equals(gui.name))
		{
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			int itemLevel = 0;
			if(mItemType == 1)
			{
				itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			}
			else if(mItemType == 2)
			{
				itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			}
			
			// Stops at the cap before setChangeInfoItmeData looks up the cost and sprites for a
			// level past it.
			if(itemLevel >= 3)
			{
				string failMessage = Localization.Get("MAX_LEVEL_WARNING_LINES");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage);
				return;
			}
			
			StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
			// Showing changeInfo is what lets the card branch below accept taps.
			changeInfo.SetActive(true);
		}
		else if(gui.name.IndexOf("card_") >= 0)  // 카드
		{
			MonoSingleton<Main>.Instance.playEffect("e_card", false, 0, 0);
			// Cards respond only once an item preview is open; here the notice returns the player
			// to tab 0.
			if(!changeInfo.activeSelf)
			{
				string failMessage = Localization.Get("UPGRADE_ITEM_SELECT_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage, new Popup.CALLBACK(noCardCallBack), true);
				return;
			}
			// For example, card_3 gives 3; the text after the first underscore must parse as an
			// int, or int.Parse throws.
			mSelectCardNo = int.Parse(gui.name.Split('_')[1]);
			StartCoroutine(setChangeInfoItmeData(mItemType, mSelectCardNo));
		}
		else if("nextClothes".Equals(gui.name))  // 강화하기
		{
			// A tap while the last card's Die clip plays (clicks off) must not charge again.
			if(Main.mBtnClickOff)
			{
				return;
			}
			MonoSingleton<Main>.Instance.playSingleffect("e_button");
			// Without a tapped card mSelectCardNo is still 0, so nothing is charged; this notice
			// returns the player to tab 1.
			if(mSelectCardNo > 0)
			{
				startItemUpgrade();
			}
			else
			{
				string failMessage = Localization.Get("MAGIC_CARD_SELECT_MESSAGE");
				tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage, new Popup.CALLBACK(noCardCallBack), false);
				return;
			}
		}
	}
	
	private void setCardData()  //카드 이미지 데이터 설정
	{
		// Slot i shows card number i + 1; a negative saved count matches neither branch and leaves
		// the slot as it was.
		for(int i=0; i<uiCards.Length; i++)
		{
			int cardCount = setCardCount(i+1);
			if(cardCount == 0)
			{
				setCardUI(uiCards[i], false);
			}
			else if(cardCount > 0)
			{
				setCardUI(uiCards[i], true);
			}
		}
	}
	
	//카드 착용상태 출력
	private void setCardUI(GameObject uiCard, bool owned)
	{
		// The collider sits on the slot's parent, so an unowned card both disappears and stops
		// receiving taps.
		uiCard.transform.parent.GetComponent<BoxCollider2D>().enabled = owned;
		uiCard.transform.FindChild("bg").gameObject.SetActive(owned);
		uiCard.transform.FindChild("icon").gameObject.SetActive(owned);
		uiCard.transform.FindChild("name").gameObject.SetActive(owned);
	}
	
	//카드 보유 수증을 체크한다.
	private int setCardCount(int cardNo)
	{
		// Reads the count saved under MAGIC_CARD, an underscore and the card number, writes it to
		// that card's label and returns it; cardNo must be at least 1.
		string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, cardNo).ToString();
		int cardCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
		gObjCardCounts[cardNo-1].text = cardCount.ToString();
		
		return cardCount;
	}
	
	//강화기능시작
	public void startItemUpgrade()
	{
		//막대기,옷 레벨
		int itemLevel = 0;
		// OnClick calls this only after a card is chosen, and the level-3 cap is checked earlier,
		// when the preview opens.
		if(mItemType == 1)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
		}
		else if(mItemType == 2)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
		}
		
		//강화비용
		int upgradeCost = int.Parse(MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[itemLevel + 1]);
		
		// The special package makes the upgrade free, as setChangeInfoItmeData shows it.
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			upgradeCost = 0;
		}
		
		// The gold check comes after the package override, so a free upgrade passes even with no
		// gold at all.
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold() < upgradeCost)
		{
			string failMessage = Localization.Get("HEART_LACK_MESSAGE");
			tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", failMessage, new Popup.CALLBACK(MonoSingleton<Main>.Instance.goldFailOpenOfferwall));
			return;
		}

		//하트차감
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(-upgradeCost);
		Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
		
		// Stays locked until UpgradeMagicItem.fadeOut clears it once the upgrade panel has faded.
		Main.mBtnClickOff = true;
		// The saved count is read again rather than taken from the label, and it is clamped at 0
		// so a missing or zero count never saves a negative.
		int cardCount = setCardCount(mSelectCardNo);
		cardCount--;
		if(cardCount <= 0)
		{
			cardCount = 0;
		}
		
		//카드 카운트
		string cardKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, mSelectCardNo).ToString();
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(cardKey, cardCount);
		// The last card plays its Die animation and the popup waits for CardAni.endDie; with cards
		// left, the upgrade popup opens at once.
		if(cardCount <= 0)
		{
			Animator cardAnimator = uiCards[mSelectCardNo - 1].GetComponent<Animator>();
			cardAnimator.SetBool("Die", true);
		}
		else
		{
			bindMagicItemUpgrade();
		}
	}
	
	public void bindMagicItemUpgrade()
	{	//강화 팝업 실행
		// Reads mSelectCardNo and mItemType as they are when called, which may be later than
		// startItemUpgrade when it comes through CardAni.endDie.
		tallaDexSingleTone<MagicItem>.Instance.OpenUpgradeMagicItem(mSelectCardNo, mItemType);
	}
	
	private void noCardCallBack(bool bOK, object caller)
	{
		// caller carries the bool given to OpenPopUP: true returns to tab 0, false to tab 1.
		openTab((bool)caller);
	}
	
	//강화정보 이미지 세팅
	public IEnumerator setChangeInfoItmeData(int itemType, int cardNo)
	{
		// Fills the preview with the current and next sprites (level + 1 and level + 2, e.g. level
		// 1 shows _2 then _3), the name and the cost. If a card is chosen, it then replaces the
		// placeholder with a clone of that card.
		string nowItemSpriteName = string.Empty;
		string nextItemSpriteName = string.Empty;
		int itemLevel = 0;
		string itemName = string.Empty;
		string upgradeCost = string.Empty;
		if(itemType == 1)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CLOTHES);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", (itemLevel+1)).ToString();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", (itemLevel+2)).ToString();
			itemName = Localization.Get("MAGICAL_DRESS");
			upgradeCost = MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[itemLevel + 1];
		}
		else if(itemType == 2)
		{
			itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_STICK);
			nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", (itemLevel+1)).ToString();
			nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", (itemLevel+2)).ToString();
			itemName = Localization.Get("MAGICAL_STICK");
			upgradeCost = MonoSingleton<Strings>.Instance.MAGIC_ITEM_UPGRADE_GOLD[itemLevel + 1];
		}
		
		//強化キャンペーン無効処理
		if(MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY))
		{
			// Same free-package rule as in startItemUpgrade, so the shown price matches the amount
			// charged.
			upgradeCost = "0";
		}
		
		changeInfo.transform.FindChild("clothes").FindChild("img").GetComponent<UISprite>().spriteName = nowItemSpriteName;
		changeInfo.transform.FindChild("clothes").FindChild("name").GetComponent<UILabel>().text = itemName;
		
		changeInfo.transform.FindChild("nextClothes").FindChild("img").GetComponent<UISprite>().spriteName = nextItemSpriteName;
		changeInfo.transform.FindChild("nextClothes").FindChild("price").FindChild("txt").GetComponent<UILabel>().text = upgradeCost;
		// A free upgrade hides the whole price group rather than showing 0.
		if(int.Parse(upgradeCost) == 0)
		{
			changeInfo.transform.FindChild("nextClothes").FindChild("price").gameObject.SetActive(false);			
		}
		else
		{
			changeInfo.transform.FindChild("nextClothes").FindChild("price").gameObject.SetActive(true);
		}
		
		if(cardNo > 0)  // 카드
		{
			// Clear the old preview card before the fade starts.
			removeCardChild();
			// Waits the full 0.2 s; the placeholder then stays inactive until OnEnable restores
			// it.
			yield return StartCoroutine(fadeOut(changeInfo.transform.FindChild("defaultCard").gameObject));
			// A second tap during the fade started its own wait; only the last card stays.
			removeCardChild();
			
			// For example, card 2 clones cards[1]; the clone is parented to the card holder and
			// reset to the local origin at unit scale.
			GameObject cardObj = Instantiate(cards[cardNo-1]);
			cardObj.transform.parent = changeInfo.transform.FindChild("card").transform;
			cardObj.transform.localPosition = new Vector3(0,0,0);
			cardObj.transform.localScale = new Vector3(1,1,1);
			Animator cardAni = cardObj.GetComponent<Animator>();
			cardAni.SetBool("Use", true);
		}
	}
	
	public IEnumerator fadeOut(GameObject obj)
	{
		// Tweens alpha from 1 to 0 over 0.2 s, then deactivates the object after the same time.
		TweenAlpha ta = TweenAlpha.Begin(obj, 0.2f, 0f);
		ta.from = 1f;
		yield return new WaitForSeconds(0.2f);
		obj.SetActive(false);
	}
	
	//강화정보 카드 삭제
	private void removeCardChild()
	{
		// Destroys every preview clone under changeInfo's card holder; called on enable and around
		// each card swap.
		NGUITools.DestroyChildren(changeInfo.transform.FindChild("card"));
	}
}
