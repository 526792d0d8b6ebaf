/*
 * Runs a screen for sharing an item through TwitterManager and rewarding hearts, which are stored
 * as gold. A caller sets SetPostData with the item name and tier, then sets showChr. That moves
 * the chosen character under twitterPivot, resets the buttons and plays the enter animation,
 * fading out the title bar and the magic box if it is open. A post tap asks TwitterManager for a
 * screenshot post, and its success event pays hearts once per item name, tracked in prefs.
 * Handlers are attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class TwitterToItemBuy : EventManager
{
    public enum EItemType
    {
        single,
        set,
        package
    }

    //キャラ種類
    public enum EShowChr
    {
        Saebom,
        Taro
    }
    
    public GameObject saebomChr;
    public GameObject taroChr;
    public Transform basePivot;
    public Transform twitterPivot;
    public UILabel labelHeart;
    public GameObject hideUI;
    public GameObject[] buttons;  //0=>backButton, 1=>postButton
    /// <summary>
    /// アイテム名
    /// </summary>
    private string mItemName = string.Empty;
    /// <summary>
    /// 魅力ポイント
    /// </summary>
    private string mCharmPoint = string.Empty;
    /// <summary>
    /// 元のbackButton座標(table標時に戻る)
    /// </summary>
    private Vector3 mInitBackBtnPos;
    
    /// <summary>
    /// Records whether AnimPlay faded the magic box out, so the exit fades in only what it hid.
    /// </summary>
    private bool mIsMagicBoxOpen;
    private EItemType mItemType;
    public string itemName { get { return mItemName; } } 
    public string charmPoint { get { return mCharmPoint; } }
    
    //Getter Setter
    private EShowChr mShowChr;
    public EShowChr showChr
    {
        get
        {
            return mShowChr;
        }
        set
        {
            // Without twitterPivot the assignment is dropped entirely, including the stored value.
            if (twitterPivot == null)
            {
                return;
            }

            mShowChr = value;
            switch (value)
            {
                case EShowChr.Saebom:
                    ChrInit(saebomChr);
                    break;
                case EShowChr.Taro:
                    ChrInit(taroChr);
                    break;
            }
            // Every assignment, even of the same value, restores the post button and back-button
            // position and replays the enter animation.
            SetButtons();
            AnimPlay(true);
        }
    }
    
    void Awake()
    {
        // Saved once, so SetButtons can return the back button here after a successful post moved
        // it.
        if (!object.Equals(buttons[0], null))
        {
            mInitBackBtnPos = buttons[0].transform.localPosition;
        }
    }

    void OnEnable()
    {
        // Subscribed only while enabled; OnDisable removes the same handlers, so a disabled screen
        // gets no post callbacks.
        TwitterManager.Instance.OnTwitterPostSuccess += OnPostSuccess;
        TwitterManager.Instance.OnActiveObj += ActiveUI;
    }

    void OnDisable()
    {
        TwitterManager.Instance.OnTwitterPostSuccess -= OnPostSuccess;
        TwitterManager.Instance.OnActiveObj -= ActiveUI;
    }
    

    public override void OnClick(GameObject gui)
    {
        if("back".Equals(gui.name))
        {
            HidePostWindow();
        }
        else if ("post".Equals(gui.name))
        {
            // The localized item-get template receives the localized download link as its {0}.
            TwitterManager.Instance.OnTwitterScreenShotPosting(string.Format(Localization.Get("TWITTER_ITEM_GET_LINES"),Localization.Get("DOWNLOAD-URL")), null);
        }
    }

    /// <summary>
    /// Moves the current character back under basePivot and restarts it a frame later.
    /// </summary>
    public void SendByBasePivot()
    {
        switch (showChr)
        {
            case EShowChr.Saebom:
                saebomChr.transform.parent = basePivot;
                StartCoroutine(ObjRenew(saebomChr));
                break;
            case EShowChr.Taro:
                taroChr.transform.parent = basePivot;
                StartCoroutine(ObjRenew(taroChr));
                break;
        }
    }

    public void HidePostWindow()
    {
        AnimPlay(false);
    }

    private IEnumerator ObjRenew(GameObject obj)
    {
        obj.SetActive(false);
        // Deactivate, wait to the end of the frame, then reactivate and play the default clip so
        // it restarts after the reparent.
        yield return new WaitForEndOfFrame();
        obj.SetActive(true);
        obj.GetComponent<Animation>().Play();
    }

    private void AnimPlay(bool _isForward)
    {
        if (_isForward)
        {
            StartCoroutine(Main.Instance.onFadeOut(Main.Instance.titleBar));
            GetComponent<Animation>().Play("Twitter_Anim");

            // The box is faded only if it is active on entry, and the flag makes the exit branch
            // fade it back in.
            if (Popup.Instance.magicBox.activeSelf)
            {
                StartCoroutine(Main.Instance.onFadeOut(Popup.Instance.magicBox));
                mIsMagicBoxOpen = true;
            }
        }
        else
        {
            StartCoroutine(Main.Instance.onFadeIn(Main.Instance.titleBar));
            GetComponent<Animation>().Play("Twitter_Exit_Anim");

            if (mIsMagicBoxOpen)
            {
                StartCoroutine(Main.Instance.onFadeIn(Popup.Instance.magicBox));
                mIsMagicBoxOpen = false;
            }
        }
    }

    private void ChrInit(GameObject _obj)
    {
        // The pivot returns to the origin for each character; only Taro gets the (-100, -220)
        // offset.
        twitterPivot.localPosition = Vector3.zero;
        _obj.transform.parent = twitterPivot;
        
        if (object.Equals(_obj,taroChr))
        {
            twitterPivot.localPosition = new Vector3(-100f, -220f);
        }

        if (_obj.GetComponent<AnimatedAlpha>() != null)
        {
            _obj.GetComponent<AnimatedAlpha>().alpha = 1;
        }
    }

    /// <summary>
    /// ポスト用データ登録
    /// </summary>
    /// <param name="_itemName">アイテム名</param>
    /// <param name="_itemType">アイテム種類</param>
    public void SetPostData(string _itemName, EItemType _itemType ,string _charmPoint = "+0")
    {
        mItemName = _itemName;
        mItemType = _itemType;
        mCharmPoint = _charmPoint;
        // The label shows the reward that OnPostSuccess will grant for this type, e.g. set shows
        // 1000; the name must be set before a post succeeds, as it forms the once-only key.
        labelHeart.text = GetHeartByType(mItemType).ToString();
    }

    private void OnPostSuccess()
    {
        // The key joins DRESS_TWITTER_POST and the item name, so each item name pays out at most
        // once.
        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.DRESS_TWITTER_POST, mItemName).ToString();

        if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(key))
        {
            int addHeart = GetHeartByType(mItemType);
            // Grant the hearts, redraw the title bar and mark the key, then move back into post's
            // place and hide post.
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(addHeart);
            Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
            string message = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), addHeart, Localization.Get("GET_MENT")).ToString();
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", message, null, null, false);
            SetButtons(false);
        }
        else
        {
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", "[1a2e45]既にハートを受けてい[-]", null, null, false);
        }
    }
    
    private void ActiveUI(bool _isActive)
    {
        hideUI.SetActive(_isActive);
    }

    private int GetHeartByType(EItemType _type)
    {
        // single gives 200, set and package give 1000 each, and any other value gives 0.
        int returnHeart = 0;
        switch (_type)
        {
            case EItemType.single:
                returnHeart = 200;
                break;
            case EItemType.set:
                returnHeart = 1000;
                break;
            case EItemType.package:
                returnHeart = 1000;
                break;
        }

        return returnHeart;
    }

    private void SetButtons(bool _isInit = true)
    {
        // The default restores the saved back position and shows post; false moves back into
        // post's spot and hides post.
        if (_isInit)
        {
            buttons[0].transform.localPosition = mInitBackBtnPos;
            buttons[1].SetActive(true);
        }
        else
        {
            buttons[0].transform.localPosition = buttons[1].transform.localPosition;
            buttons[1].SetActive(false);
        }
    }
}
