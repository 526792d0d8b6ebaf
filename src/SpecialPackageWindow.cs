/*
 * Drives the special package window: for each of the three item slots (hair, closet, acc) it shows
 * one of the buy, equip or strip buttons, chosen from saved ownership and equipped state. It also
 * switches between those slot buttons and a single magic-use button. Button state is read from
 * player prefs on every enable and again whenever SpecialPackageMng raises OnBuyProcessFinish, so
 * a finished purchase refreshes the buttons. Clicks are routed by the clicked object's name, and
 * equip and strip find their slot from the name of the button's parent object.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class SpecialPackageWindow : SpecialPackageMng
{
    /// <summary>
    /// Member names must equal the child object names under each slot object, because BtnSetActive
    /// compares them through ToString().
    /// </summary>
    private enum btnName
    {
        buy,
        equip,
        strip
    }
    /// <summary>
    /// Member order gives slot indices 0 to 2, which must agree with GetItemType and with the
    /// columns of GIRL_ITEM_NO[3]. Names must equal the slot objects in btnObjs.
    /// </summary>
    private enum equipType
    {
        hair,
        closet,
        acc
    }

    /// <summary>
    /// Slot container objects, looked up by name through GetEquipTypeBtnObj.
    /// </summary>
    public GameObject[] btnObjs;
    public GameObject magicUseBtn;

    void OnEnable()
    {
        SetBtn();
        MagicBtnSetting();

        // Subscribed here and removed in OnDisable, so a hidden window does not react to purchases
        // and repeated enables add no duplicate handlers.
        SpecialPackageMng.OnBuyProcessFinish += BuyProcessFinish;
    }
    void OnDisable()
    {
        SpecialPackageMng.OnBuyProcessFinish -= BuyProcessFinish;
    }
    void BuyProcessFinish()
    {
        SetBtn();
    }

    public override void OnClick(GameObject gui)
    {
        switch (gui.name)
        {
            case "buy":
                MonoSingleton<Main>.Instance.playSingleffect("e_button");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("package", null, null, null, false);
                break;
            case "equip":
                MonoSingleton<Main>.Instance.playSingleffect("e_button");
                // The slot comes from the parent's name, e.g. a button under "closet" gives 1, and
                // that slot's item number is read from row 3 of GIRL_ITEM_NO.
                int equip = GetItemType(gui.transform.parent.gameObject.name);
                int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[3][equip]);
                EquipItem(equip, itemNo, true);
                break;
            case "strip":
                MonoSingleton<Main>.Instance.playSingleffect("e_button");
                int strip = GetItemType(gui.transform.parent.gameObject.name);
                StripItem(strip);
                break;
            case "use":
                MonoSingleton<Main>.Instance.playSingleffect("e_button");
                UseSpecialMagicItem();
                break;
        }
    }

    void SetBtn()
    {
        // Each slot gets one state: not owned shows buy, owned and currently equipped shows strip,
        // owned but not equipped shows equip.
        for (int i = 0; i < System.Enum.GetValues(typeof(equipType)).Length; i++)
        {
            int itemNo = int.Parse(MonoSingleton<Strings>.Instance.GIRL_ITEM_NO[3][i]);
            // The ownership key is GIRL_ITEM, the slot and the item number joined by underscores,
            // e.g. slot 2 gives "<GIRL_ITEM>_2_<itemNo>".
            string keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM, i, itemNo).ToString();
            if (MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(keyName))
            {
                string onKeyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();
                // The equipped key stores one item number per slot, and the package item counts as
                // equipped only when that number matches.
                if (itemNo == MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(onKeyName))
                {
                    BtnSetActive(btnName.strip, (equipType)i);
                }
                else
                {
                    BtnSetActive(btnName.equip, (equipType)i);
                }
            }
            else
            {
                BtnSetActive(btnName.buy, (equipType)i);
            }
        }
    }
    /// <summary>
    /// Activates the child named after the button and deactivates every other child of the slot
    /// object.
    /// </summary>
    void BtnSetActive(btnName _btnName, equipType _equipType)
    {
        GameObject btnObj = GetEquipTypeBtnObj(_equipType);
        for (int i = 0; i < btnObj.transform.childCount; i++)
        {
            if (string.Equals(btnObj.transform.GetChild(i).name, _btnName.ToString()))
            {
                btnObj.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                btnObj.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Linear search by name. If several objects match, the last one is returned, and null is
    /// returned when none match.
    /// </summary>
    GameObject GetEquipTypeBtnObj(equipType _equipType)
    {
        GameObject btnObj = null;
        for (int i = 0; i < btnObjs.Length; i++)
        {
            if (string.Equals(btnObjs[i].name, _equipType.ToString()))
            {
                btnObj = btnObjs[i];
            }
        }
        return btnObj;
    }

    /// <summary>
    /// Maps a slot name to its equipType index, and any other name gives -1.
    /// </summary>
    int GetItemType(string _typeName)
    {
        int _type = -1;
        switch (_typeName)
        {
            case "hair":
                _type = 0;
                break;
            case "closet":
                _type = 1;
                break;
            case "acc":
                _type = 2;
                break;
        }
        return _type;
    }
    void MagicBtnSetting()
    {
        bool isSpcP = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(MonoSingleton<PlayerPrefsManager>.Instance.SPECIAL_PACKAGE_KEY);
        // Without the package, magicUseBtn is left as it is and only the slot buttons are toggled.
        if (isSpcP)
        {
            // Only values 2 and 3 change the label, and any other value keeps the current text.
            switch (MagicBox_Event.mBtnOpenNo)
            {
                case 2:
                    magicUseBtn.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("TRANS_MAGICGIRL");
                    break;
                case 3:
                    magicUseBtn.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("USE");
                    break;
            }
            // If a Story_Event or Ending_Event instance exists, the slot buttons are hidden and
            // the use button is shown instead; otherwise the reverse.
            if (tallaDexSingleTone<Story_Event>.Instance != null || tallaDexSingleTone<Ending_Event>.Instance != null)
            {
                for (int i = 0; i < btnObjs.Length; i++)
                {
                    btnObjs[i].SetActive(false);
                }
                magicUseBtn.SetActive(true);
            }
            else
            {
                for (int i = 0; i < btnObjs.Length; i++)
                {
                    btnObjs[i].SetActive(true);
                }
                magicUseBtn.SetActive(false);
            }
        }
        else
        {
            if (tallaDexSingleTone<Story_Event>.Instance != null || tallaDexSingleTone<Ending_Event>.Instance != null)
            {
                for (int i = 0; i < btnObjs.Length; i++)
                {
                    btnObjs[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < btnObjs.Length; i++)
                {
                    btnObjs[i].SetActive(true);
                }
            }
        }
    }
}
