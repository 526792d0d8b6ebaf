/*
 * Runs the scripted tutorial scene. Start clears and reseeds card 1 and the clothes level in
 * PlayerPrefs, shows a banner ad, and sets up the tabs, item info, button group and card slots.
 * Progress is one step counter: each tutorialNext call plays a sound, advances the counter and
 * passes it to bindData, which shows that step's speech line and, at fixed steps, unlocks the
 * button the player must press next. OnClick routes buttons by GameObject name, and most handlers
 * call tutorialNext, so the clicks must follow the script. The run ends at step 25 or on skip, and
 * both paths go through tutorialEnd, which records completion and loads the home scene.
 */
using UnityEngine;
using System.Collections;

// 튜토리얼 이벤트 매니저
public class Tutorial_Event : EventManagerSingleTone<Tutorial_Event>
{

    public GameObject[] tabItems;
    public GameObject gObjFinger;   // 손가락.
    public GameObject gObjMagicBoxBtn;  // 소환 버튼
    public GameObject gObjMagicBox; // 소환 보드
    public GameObject gObjTouch; // 터치버튼
    public GameObject gObjTaroMent; // 타로 말풍선
    public GameObject gObjTopClothesInfo;
    public UISprite[] gObjClothesStar; // 통상복 별
    public GameObject[] gObjItemInfos;
    public GameObject gObjClothesBtn;
    public GameObject gObjStickBtn; // 막대기 탭 버튼
    public GameObject changeInfo;
    public UIToggle[] tabs; // header의 tab
    public GameObject[] uiCards; // 카드 Ui
    public GameObject[] cards; // 카드
    public UILabel[] gObjCardCounts; // 카드 개수
    public GameObject gObjUse;
    public GameObject gObjUpgrade;
    public GameObject gObjNextClothesBtn;
    private int mTutorialStepNo = 0;  // 튜토리얼 스텝 번호.
    private int mSelectMagicItemNo;
    /// <summary>
    /// Public and static so other code can read it; it is set to true in Start and back to false in
    /// tutorialEnd.
    /// </summary>
    public static bool mTutorialStart = false;
    /// <summary>
    /// Stops a second card click from advancing the step again or spawning another card.
    /// </summary>
    private bool mIsCardClick = false;

    void Start()
    {
        ZucksADManager.Instance.BannerShow();  // Zucks Banner 광고 출력
        mTutorialStart = true;
        removeAndGiveItem(); // 카드, 복장삭제 및 공급
        // Repeats the summon sound every 2 seconds until the MagicBox click cancels it by the same
        // method name.
        InvokeRepeating("magicBoxSelectSound", 0, 2f);
        gObjMagicBoxBtn.transform.FindChild("right").gameObject.SetActive(true);
        gObjFinger.SetActive(true);
        openTab(true);
        setTabItemData(1);
        changeItemInfo(1);
        checkBtnGroup(1);
        setCardData();
    }

    private void setItemData()
    {
        // The stored level is one lower than the sprite suffix: level 1 gives
        // "character_clothes_tran_2" and lights stars 0 and 1.
        int nowItemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(PlayerPrefsManager.Instance.MAGIC_CLOTHES);
        gObjTopClothesInfo.transform.FindChild("img").GetComponent<UISprite>().spriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", nowItemLevel + 1).ToString();
        // 별이미지 바꿔줌.
        for (int i = 0; i < gObjClothesStar.Length; i++)
        {
            if (i <= nowItemLevel) // 별이미지가 들어온 값보다 작거나 같을때.
            {
                gObjClothesStar[i].spriteName = "p2_2_img_item_star_o";
            }
            else
            {
                gObjClothesStar[i].spriteName = "p2_2_img_item_star";
            }
        }
    }
    private void removeAndGiveItem()
    {
        // 일단 강제로 카드와 복장을 삭제해준다.
        string cardkey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString();
        PlayerPrefs.DeleteKey(cardkey);
        PlayerPrefs.DeleteKey(PlayerPrefsManager.Instance.MAGIC_CLOTHES);

        // The key was just deleted, so card 1 ends up at one more than whatever getPrefsInt
        // returns for a missing key.
        int countNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(cardkey);
        countNo++;
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(cardkey, countNo);
    }

    public override void OnClick(GameObject gui)
    {
        // A global lock; once "use" or the upgrade sets it, every button here is ignored until
        // other code clears it.
        if (Main.mBtnClickOff)
        {
            return;
        }
        if ("MagicBox".Equals(gui.name)) // 소환 버튼.
        {
            CancelInvoke("magicBoxSelectSound");
            // Both tweens are reset before they play so the board animates from the start on every
            // press.
            TweenAlpha ta = gObjMagicBox.transform.FindChild("bg").GetComponent<TweenAlpha>();
            ta.ResetToBeginning();
            ta.PlayForward();
            TweenScale ts = gObjMagicBox.transform.FindChild("boxGroup").GetComponent<TweenScale>();
            ts.ResetToBeginning();
            ts.PlayForward();
            MagicBox_Event.mBtnOpenNo = 4; // 튜토리얼일때는 무료로 뽑게해준다.
            gObjFinger.SetActive(false);
            gObjMagicBox.SetActive(true);
            // Shows step 0 directly without advancing the counter, so the first tutorialNext after
            // this moves to step 1.
            bindData(0);
        }
        else if ("use".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playSingleffect("e_button");
            tutorialNext();
            // 사용 버튼을 눌렀을경우 select를 없애줌.
            if (mSelectMagicItemNo == 1)
            {
                gObjUpgrade.transform.FindChild("select").gameObject.SetActive(false);
            }else if (mSelectMagicItemNo == 2)
            {
                gObjUse.transform.FindChild("select").gameObject.SetActive(false);
                checkBtnGroup(2);
            }
            // Sets the lock before opening the use screen, which keeps further clicks out while it
            // is shown.
            Main.mBtnClickOff = true;
            tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(mSelectMagicItemNo);
        }
        else if("upgrade".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playSingleffect("e_button");
            tutorialNext();
            gObjUpgrade.transform.FindChild("select").gameObject.SetActive(false);
            changeInfo.SetActive(true);
        }
        else if("clothes".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playEffect("e_button", false, 0, 0);
            tutorialNext();
            changeItemInfo(1);
            gObjClothesBtn.GetComponent<BoxCollider2D>().enabled = false;
            gObjClothesBtn.transform.FindChild("select").gameObject.SetActive(false);

            gObjUpgrade.GetComponent<BoxCollider2D>().enabled = true;
            gObjUpgrade.transform.FindChild("select").gameObject.SetActive(true);
        }
        else if("stick".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playEffect("e_button", false, 0, 0);
            tutorialNext();
            changeItemInfo(2);
            gObjStickBtn.GetComponent<BoxCollider2D>().enabled = false;
            gObjStickBtn.transform.FindChild("select").gameObject.SetActive(false);

            gObjUse.GetComponent<BoxCollider2D>().enabled = true;
            gObjUse.transform.FindChild("select").gameObject.SetActive(true);
        }
        else if ("touch".Equals(gui.name))
        {
            tutorialNext();
        }
        else if(gui.name.IndexOf("card_")>=0)
        {
            // Without this guard a second tap would advance the script again and spawn another
            // card.
            if(mIsCardClick)
            {
                return;
            }
            MonoSingleton<Main>.Instance.playEffect("e_card", false, 0, 0);
            tutorialNext();
            // The number after the underscore picks the card: "card_3" gives 3, and
            // setChangeInfoItmeData instantiates cards[2]. int.Parse throws if that part is not a
            // number.
            int gnameIndex = int.Parse(gui.name.Split('_')[1]);
            StartCoroutine(setChangeInfoItmeData(1, gnameIndex));
            mIsCardClick = true;
        }
        else if("nextClothes".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.playEffect("e_button", false, 0, 0);
            gObjNextClothesBtn.GetComponent<BoxCollider2D>().enabled = false;
            gObjNextClothesBtn.transform.FindChild("img").GetComponent<TweenScale>().enabled = false;
            startItemUpgrade();
        }
        else if("skip".Equals(gui.name))
        {
            tutorialEnd(true);
        }
    }

    private void startItemUpgrade()
    {
        Main.mBtnClickOff = true;
        // Zeroes card 1 on screen and in PlayerPrefs together, then sets the card animator's "Die"
        // flag so the card's consumption plays.
        gObjCardCounts[0].text = "0";
        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString();
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, 0);
        Animator anim= uiCards[0].GetComponent<Animator>();
        anim.SetBool("Die", true);
    }

    public void bindMagicItemUpgrade()
    {
        // The tab switch waits in a coroutine while the upgrade screen opens at once.
        StartCoroutine(DelayChangeTab());
        tallaDexSingleTone<MagicItem>.Instance.OpenUpgradeMagicItem(1, 1);
    }
    public IEnumerator DelayChangeTab()
    {
        // After 2.4 seconds it returns to the first tab and redraws the clothes sprite and stars
        // at the new stored level.
        yield return new WaitForSeconds(2.4f);
        openTab(true);
        setItemData();
    }
    public void magicBoxSelectSound()
    {
        MonoSingleton<Main>.Instance.playEffect("e_usemagicbox",false, 0, 0);
    }
    private void changeItemInfo(int tabNo)
    {
        // Remembered so the "use" handler knows whether item 1 (clothes) or item 2 (stick) is
        // selected; only 1 and 2 switch the info panels.
        mSelectMagicItemNo = tabNo;
        if(tabNo==1)
        {
            gObjItemInfos[0].SetActive(true);
            gObjItemInfos[1].SetActive(false);
        }else if(tabNo == 2)
        {
            gObjItemInfos[0].SetActive(false);
            gObjItemInfos[1].SetActive(true);
        }
    }
    private void checkBtnGroup(int btnOpenNo)
    {
        // Both buttons are hidden first, so at most one shows: 1 shows use, 2 shows upgrade, and
        // any other value hides both.
        gObjUse.SetActive(false);
        gObjUpgrade.SetActive(false);
        switch (btnOpenNo)
        {
            case 1:
                gObjUse.SetActive(true);
                break;
            case 2:
                gObjUpgrade.SetActive(true);
                break;
            default:
                break;
        }
    }
    private void openTab(bool firstTab)
    {
        if(firstTab)
        {
            tabs[0].Set(true);
            tabs[1].Set(false);
        }else
        {
            tabs[0].Set(false);
            tabs[1].Set(true);
        }
    }
    private void setCardData() // 카드의 정보를 따로 넣어줌.
    {
        // Slot i shows card number i+1. A count of 0 hides the slot and disables its click, and a
        // positive count shows it; a negative count leaves the slot as it is.
        for(int i=0; i<uiCards.Length;i++)
        {
            int setCount= setCardCount(i + 1);
            if (setCount == 0)
            {
                setCardUI(uiCards[i], false);
            }
            else if (setCount > 0)
            {
                setCardUI(uiCards[i], true) ;
            }
        }
    }
    private void setCardUI(GameObject uiCard, bool owned)
    {
        // The collider sits on the slot's parent, so an unowned card cannot be clicked at all.
        uiCard.transform.parent.GetComponent<BoxCollider2D>().enabled = owned;
        uiCard.transform.FindChild("bg").gameObject.SetActive(owned);
        uiCard.transform.FindChild("icon").gameObject.SetActive(owned);
        uiCard.transform.FindChild("name").gameObject.SetActive(owned);
    }
    private int setCardCount(int cardNo)
    {
        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, cardNo).ToString();
        int setCount = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
        // Also writes the count label, so gObjCardCounts needs at least as many entries as
        // uiCards.
        gObjCardCounts[cardNo-1].text = setCount.ToString();
        return setCount;
    }
    private void removeCardChild()
    {
        NGUITools.DestroyChildren(changeInfo.transform.FindChild("card"));
    }
    public void tutorialNext()
    {
        MonoSingleton<Main>.Instance.playEffect("e_notice", false, 0, 0);
        mTutorialStepNo++;
        bindData(mTutorialStepNo);
    }
    private void bindData(int idxNo)
    {

        // Step 25 ends the tutorial before TUTORIAL_TARO_MENT is read, so the table needs entries
        // 0 to 24.
        if (idxNo >= 25) // 튜토리얼 끝났을때
        {
            tutorialEnd(false);
            return;
        }
        gObjTaroMent.transform.FindChild("Label").GetComponent<UILabel>().text = MonoSingleton<StringDatas>.Instance.TUTORIAL_TARO_MENT[idxNo]; // 타로 말풍선 텍스트 바인딩.
        // An empty line hides both the balloon and the touch button, so the only way forward is
        // the button unlocked for that step.
        if (string.Empty.Equals(MonoSingleton<StringDatas>.Instance.TUTORIAL_TARO_MENT[idxNo]))
        {
            gObjTouch.SetActive(false);
            gObjTaroMent.SetActive(false);
        }
        else
        {
            gObjTouch.SetActive(true);
            gObjTaroMent.SetActive(true);
            MonoSingleton<Main>.Instance.playSingleffect("e_notice");
        }
        // 튜토리얼 클릭 직전 이벤트
        if(idxNo == 5) // 다음이 막대기 버튼 클릭.
        {
            gObjStickBtn.GetComponent<BoxCollider2D>().enabled = true;
            gObjStickBtn.transform.FindChild("select").gameObject.SetActive(true); // 잠깐 select 보여주기.
        }
        else if(idxNo == 14) // 다음이 통상복 버튼 클릭.
        {
            gObjClothesBtn.GetComponent<BoxCollider2D>().enabled = true;
            gObjClothesBtn.transform.FindChild("select").gameObject.SetActive(true); // 잠깐 select 보여주기.
        }
        else if(idxNo == 18) // 역강화 아이템에서 다음이 인벤토리 버튼 클릭
        {
            openTab(false);
        }
        else if(idxNo == 22) // 최종으로 업그레이드된 복장을 보여주고 다음버튼 활성화.
        {
            gObjNextClothesBtn.GetComponent<BoxCollider2D>().enabled = true;
            gObjNextClothesBtn.transform.FindChild("img").GetComponent<TweenScale>().enabled = true;
        }
    }
    public IEnumerator setChangeInfoItmeData(int itemType, int cardNo) // 역강화에서 정보를 바꾸기.
    {
        // If itemType is neither 1 nor 2, the names stay empty and the panel gets blank sprites
        // and text.
        string nowItemSpriteName = string.Empty;
        string nextItemSpriteName = string.Empty;
        int itemLevel = 0;
        string itemName = string.Empty;
        if (itemType == 1)// 통상복
        {
            itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(PlayerPrefsManager.Instance.MAGIC_CLOTHES);
            // Current and next sprites are the stored level plus 1 and plus 2: level 0 shows
            // tran_1 becoming tran_2.
            nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", itemLevel+1).ToString();
            nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_clothes_tran_{0}", itemLevel +2).ToString();
            itemName = Localization.Get("MAGICAL_DRESS");
        }
        else if(itemType == 2) // 막대기.
        {
            itemLevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(PlayerPrefsManager.Instance.MAGIC_STICK);
            nowItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", itemLevel +1).ToString();
            nextItemSpriteName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("character_tran_st{0}", itemLevel+2).ToString();
            itemName = Localization.Get("MAGICAL_STICK");
        }
        // 복장이미지 및 이름 바꿔주기.
        changeInfo.transform.FindChild("clothes").FindChild("img").GetComponent<UISprite>().spriteName = nowItemSpriteName;
        changeInfo.transform.FindChild("clothes").FindChild("name").GetComponent<UILabel>().text = itemName;
        changeInfo.transform.FindChild("nextClothes").FindChild("img").FindChild("Sprite").GetComponent<UISprite>().spriteName = nextItemSpriteName;
        // With cardNo 0 only the item images and name are refreshed and no card is shown.
        if (cardNo > 0)
        {
            // Old cards are cleared and the default card fades out fully before the chosen card is
            // instantiated in its place.
            removeCardChild();
            yield return StartCoroutine(fadeOut(changeInfo.transform.FindChild("defaultCard").gameObject));
            GameObject cardObj = Instantiate(cards[cardNo - 1]);
            // Setting the parent this way keeps the prefab's world transform, so local position
            // and scale are reset afterwards to centre it in the holder at its own size.
            cardObj.transform.parent = changeInfo.transform.FindChild("card").transform;
            cardObj.transform.localPosition = new Vector3(0, 0, 0);
            cardObj.transform.localScale = new Vector3(1, 1, 1);
            Animator anim = cardObj.GetComponent<Animator>();
            anim.SetBool("Use", true);
        }
    }
    public IEnumerator fadeOut(GameObject obj)
    {
        // Tweens alpha from 1 to 0 over 0.2 seconds, waits the same time, then deactivates the
        // object so it no longer shows or takes input.
        TweenAlpha.Begin(obj, 0.2f, 0.0f).from = 1.0f;
        yield return new WaitForSeconds(0.2f);
        obj.SetActive(false);
    }
    /// <summary>
    /// Skipping before the real upgrade (step 23) hands out the upgrade the walkthrough would have
    /// given: it uses up card 1 and raises the clothes level by one. Finishing normally, or
    /// skipping after the upgrade, changes neither.
    /// </summary>
    private void tutorialEnd(bool skipFlag) // 튜토리얼 종료
    {
        if(skipFlag && mTutorialStepNo < 23)
        {
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_CARD, 1).ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(key, 0);
            int nowlevel = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(PlayerPrefsManager.Instance.MAGIC_CLOTHES);
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(PlayerPrefsManager.Instance.MAGIC_CLOTHES, ++nowlevel); // 마법복장 1강화해주기.
        }
        // The completion flag is written on every exit, skipped or finished, and then the static
        // start flag is cleared before the home scene loads.
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.TUTORIAL, true);
        mTutorialStart = false;
        MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_home, true, 0.5f);
    }
    private void setTabItemData(int selectNo) // 탭의 아이템 정보 바꿔주기.
    {
        string hairName = "character_hair";
        string clothesName = "character_clothes";
        string accName = "character_acc";
        string packName = "character_pack";
        // Slots 0 to 3 are hair, clothes, pin and bag; selectNo 1 gives "character_hair_1". Any
        // slot past 3 gets an empty sprite name.
        for(int i=0; i<tabItems.Length;i++)
        {
            string keyName = string.Empty;
            switch(i)
            {
                case 0: // 머리카락.
                    keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", hairName, selectNo).ToString();
                    break;
                case 1: // 복장.
                    keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", clothesName, selectNo).ToString();
                    break;
                case 2: // 머리핀.
                    keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", accName, selectNo).ToString();
                    break;
                case 3: // 가방.
                    keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", packName, selectNo).ToString();
                    break;
            }
            tabItems[i].transform.FindChild("item").GetComponent<UISprite>().spriteName = keyName;
            // Names and prices come from tables indexed by selectNo minus one and then by slot, so
            // selectNo must be at least 1.
            tabItems[i].transform.FindChild("name").GetComponent<UILabel>().text = MonoSingleton<StringDatas>.Instance.GIRL_ITEM_NAME[selectNo - 1][i];
            tabItems[i].transform.FindChild("btn").FindChild("buy").FindChild("txt").GetComponent<UILabel>().text = MonoSingleton<Strings>.Instance.GIRL_ITEM_GOLD[selectNo - 1][i];
        }
    }
}
