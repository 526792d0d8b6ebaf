/*
 * Sells the special package through the in-app manager and grants it on success. OnEnable
 * subscribes to PurchaseSucceedEvent and OnDisable unsubscribes, so only an enabled popup reacts.
 * A success closes the popup, hides the home package button, runs BuyPackage and adds
 * product_give_cash as gold; the check box mirrors and toggles the SPECIAL_PACKAGE_POPUP_KEY
 * preference.
 */
using UnityEngine;

/// <summary>
/// 스페셜 패키지 팝업.. 기존
/// </summary>
public class SpecialPackagePopup : SpecialPackageMng {

    public GameObject checkObj;

    void OnEnable()
    {
        BecomeInappManager.PurchaseSucceedEvent += OnPurchaseSucceed;

        // Restores the box from the saved preference each time the popup opens.
        if (!object.Equals(checkObj, null))
        {
            checkObj.SetActive(PlayerPrefsManager.Instance.getPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_KEY));
        }
    }

    void OnDisable()
    {
        BecomeInappManager.PurchaseSucceedEvent -= OnPurchaseSucceed;
    }

    public override void OnClick(GameObject gui)
    {
        if ("buy".Equals(gui.name))
        {
            Main.Instance.playSingleffect("e_button");
            // Buys entry 4 of INAPP_PRODUCT_NAME; a success comes back through OnPurchaseSucceed.
            SA_Singleton<BecomeInappManager>.Instance.InappPurchase(Strings.Instance.INAPP_PRODUCT_NAME[4]);
        }
        else if ("check".Equals(gui.name))//Check box
        {
            SetCheck();
        }
        else if ("close".Equals(gui.name))//Close btn
        {
            tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
        }
    }

    void OnPurchaseSucceed(BecomeInappManager.Product product)
    {
        tallaDexSingleTone<Popup>.Instance.ClosPopUP(false);
        if (tallaDexSingleTone<Home_Event>.Instance != null)
            tallaDexSingleTone<Home_Event>.Instance.packageBtn.SetActive(false);
        BuyPackage();
        GiveHeart(product.product_give_cash);
    }

    void GiveHeart(int _value)
    {
        PlayerPrefsManager.Instance.setPrefsGold(_value);

        Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
    }

    /// <summary>
    /// Does nothing without a check object; otherwise flips its visibility and saves the new state.
    /// </summary>
    public void SetCheck()
    {
        if (object.Equals(checkObj, null))
        {
            return;
        }

        if (checkObj.activeSelf)
        {
            checkObj.SetActive(false);
            PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_KEY, false);
        }
        else
        {
            checkObj.SetActive(true);
            PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_KEY, true);
        }
    }
}
