/*
 * Grants a purchased package of three girl items and keeps the dressed look in step. BuyPackage
 * takes one item per type (0 clothes, 1 accessory, 2 shoes) from row 3 of GIRL_ITEM_NO, marks it
 * owned, sets the package flag, adds look charm, refreshes the charm slider and equips it, then
 * opens the home Twitter window. EquipItem and StripItem store the worn item per type, and
 * LookChange rebuilds Saebom's look from those three values before raising OnBuyProcessFinish.
 * Home-screen updates are skipped when no Home_Event instance exists.
 */
using UnityEngine;

/// <summary>
/// 있으면 좋은 특성에 대한 상품. 
/// </summary>
public class SpecialPackageMng : EventManager {

    /// <summary>
    /// 인앱결제 완료 후 이벤트
    /// </summary>
    public static System.Action OnBuyProcessFinish;

    protected void BuyPackage()
    {
        //마법의 옷, 악세서리, 신발 구매
        BuyProcess();
    }

    void BuyProcess()
	{
        for (int i = 0; i < 3; i++)
        {
            int itemNo = int.Parse(Strings.Instance.GIRL_ITEM_NO[3][i]) ;
            // Ownership key is formatted {GIRL_ITEM}_{type}_{itemNo}.
            string goodsKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", PlayerPrefsManager.Instance.GIRL_ITEM, i, itemNo).ToString();

            //옷, 악세서리, 신발 각각 1개씩
            PlayerPrefsManager.Instance.setPrefsBoolean(goodsKey, true);
            //스페셜 팩키지 여부
            PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_KEY, true);

            //외적 매력 증가
            int changeValue = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.LOOK_CHARM_SCORE);
            // Each type adds 100, so the whole package adds 300.
            switch (i)
            {
                case 0:
                    changeValue += 100;
                    break;
                case 1:
                    changeValue += 100;
                    break;
                case 2:
                    changeValue += 100;
                    break;
            }

            PlayerPrefsManager.Instance.setPrefsInt(PlayerPrefsManager.Instance.LOOK_CHARM_SCORE, changeValue);
            SliderCharmRenew();
            // EquipItem runs LookChange for every item, so OnBuyProcessFinish is raised three
            // times per purchase.
            EquipItem(i, itemNo);
        }

        if(tallaDexSingleTone<Home_Event>.Instance != null)
        {
            string twitterMessage = Localization.Get("FREE_PASS_PACKAGE");
            tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().SetPostData(twitterMessage, TwitterToItemBuy.EItemType.package, "+100");
            tallaDexSingleTone<Home_Event>.Instance.twitterWindow.SetActive(true);
            tallaDexSingleTone<Home_Event>.Instance.twitterWindow.GetComponent<TwitterToItemBuy>().showChr = TwitterToItemBuy.EShowChr.Saebom;
        }
	}

    /// <summary>
    /// 아이템 장착
    /// </summary>
    /// <param name="_itemType">옷 : 0, 액세사리 : 1, 신발 : 2</param>
    /// <param name="_itemNo">아이템 번호</param>
    protected void EquipItem(int _itemType, int _itemNo, bool _isLookChange = true)
    {
        // Worn-item key is {GIRL_ITEM_ON}_{type}; StripItem stores 0 there, which LookChange
        // treats as nothing worn.
        string goodsKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, _itemType).ToString();
        PlayerPrefsManager.Instance.setPrefsInt(goodsKey, _itemNo);
        Main.Instance.playSingleffect("e_changelook");

        if (_isLookChange)
        {
            LookChange();
        }
    }
    /// <summary>
    /// 탈의
    /// </summary>
    protected void StripItem(int _itemType)
    {
        string goodsKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, _itemType).ToString();
        PlayerPrefsManager.Instance.setPrefsInt(goodsKey, 0);
        LookChange();
    }

    /// <summary>
    /// change clothes // View Renewal
    /// </summary>
    void LookChange()
    {
        // Each stored number fills one slot, with -1 or null meaning none. 1, 4, 7, 21 give body 0
        // to 3; 2, 5, 8, 22 give hand clothes 1 to 4; 3, 6, 9, 23 give accessory 0 to 3. Stored 4,
        // 5, 0 gives body 1, GIRL_CLOTHES[2] and no accessory; a later type overrides an earlier
        // one.
        int _idx = -1; string _clothesHand = null;
        int _cIdx = -1; int _aIdx = -1; string _clothesAcc = null;

        for (int i = 0; i < 3; i++)
        {
            string onKeyName = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, i).ToString();
            int itemNo = PlayerPrefsManager.Instance.getPrefsInt(onKeyName);
            switch (itemNo)
            {
                case 1:
                case 4:
                case 7:
                    if (itemNo == 1) {
                        _idx = 0;
                    } else if (itemNo == 4) {
                        _idx = 1;
                    } else if (itemNo == 7) {
                        _idx = 2;
                    }
                    break;

                case 2:
                case 5:
                case 8:
                    if (itemNo == 2) {
                        _cIdx = 1;
                    } else if (itemNo == 5) {
                        _cIdx = 2;
                    } else if (itemNo == 8) {
                        _cIdx = 3;
                    }
                    break;

                case 3:
                case 6:
                case 9:
                    if (itemNo == 3) {
                        _aIdx = 0;
                    } else if (itemNo == 6) {
                        _aIdx = 1;
                    } else if (itemNo == 9) {
                        _aIdx = 2;
                    }
                    break;

                case 21:
                    _idx = 3;
                    break;

                case 22:
                    _cIdx = 4;
                    break;

                case 23:
                    _aIdx = 3;
                    break;
            }
        }

        if (_cIdx >= 0) {
            _clothesHand = ImgDatas.Instance.GIRL_CLOTHES[_cIdx];
        }
        else {
            _clothesHand = null;
        }

        if (_aIdx >= 0) {
            _clothesAcc = ImgDatas.Instance.GIRL_ACCESSORY[_aIdx];
        }
        else {
            _clothesAcc = null;
        }

        if(tallaDexSingleTone<Home_Event>.Instance != null)
        {
            tallaDexSingleTone<Home_Event>.Instance.saebom.characterSetting(null, _idx, _clothesHand, _clothesAcc);
            tallaDexSingleTone<Home_Event>.Instance.gObjGirlClothsParticle.SetActive(true);
        }

        if (OnBuyProcessFinish != null) {
            OnBuyProcessFinish();
        }
    }

    void GiveHeart(int _value)
    {
        PlayerPrefsManager.Instance.setPrefsGold(_value);

        // Refreshes the gold shown in the title bar after setPrefsGold is called with the amount.
        Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
    }

    void SliderCharmRenew()
    {
        if (tallaDexSingleTone<Home_Event>.Instance == null)
        {
            return;
        }

        int charmValue = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.LOOK_CHARM_SCORE);
        // Maps a charm of 0 to 300 onto 0 to 1, e.g. 150 gives 0.5; the * 100f / 100.0f cancels
        // out.
        tallaDexSingleTone<Home_Event>.Instance.uSliderCharm.value = (float)charmValue / 300f * 100f / 100.0f;
    }

    /// <summary>
    /// 스페셜패킷 '구매' 직후.. 매직박스 툴 사용
    /// </summary>
    protected void UseSpecialMagicItem()
    {
        // Locks input and flags the package transition on Main before the magic item opens.
        Main.mBtnClickOff = true;
        Main.Instance.isPakageTranBtn = true;
        // Box button 2 opens magic item 3 and button 3 opens item 2; other buttons open none, but
        // the popup closes in every case.
        switch (MagicBox_Event.mBtnOpenNo)
        {
            case 2 :
                tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(3);
                break;
            case 3:
                tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(2);
                break;
        }

        tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
    }
}
