/*
 * Runs one date story scene as a click-driven dialog player. Start loads the dialog rows and calls
 * playData, which shows one row at a time: its sound, symbol image, background, illustration or
 * character and line. Clicks on "next" call playNext, which moves mIndex forward and calls
 * playData again. Background changes and some row effects go through the black overlay:
 * playBlackBg fades it in, and animationEnd swaps the background, fades it out and resumes the
 * story. A skinship side mode on illustration rows spends a per-character count stored in
 * PlayerPrefs, and storyEnd awards charm once per date before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene event handler built on the singleton event manager. OnClick dispatches every button by its
/// GameObject name, so renaming a button in the scene silently disconnects it.
/// </summary>
public class DateStory_Event : EventManagerSingleTone<DateStory_Event>
{
    /// <summary>
    /// Selected date, set before this scene opens. It chooses the data table, the title, the
    /// character index (findMenNo) and whether skinship data loads (dates 0, 1 and 5). storyEnd
    /// resets it to -1, after which findMenNo returns -1.
    /// </summary>
    public static int mDateNo = -1;
    //==============================================================
    //  オブジェクト
    //==============================================================
    public GameObject gObjBackGround;                   //背景
    public GameObject gObjSaebom;                       //セボム
    public GameObject gObjTaro;                        //たろ
    /// <summary>
    /// Male character objects. Index 0, 1 and 2 match findMenObject and findMenNo: HATAERIM,
    /// SEOYEONGJO and LEEUHA.
    /// </summary>
    public GameObject[] gObjMens;                       //メン
    /// <summary>
    /// One shared object for every speaker not matched by name. setCharacter sets its sprite
    /// straight to the row's face name.
    /// </summary>
    public GameObject gObjOther;                        //その他
    /// <summary>
    /// gObjSymbolImg1, gObjSymbolImg2 and gObjMinicut are the three targets for a row's symbol_img.
    /// playData hides all three and shows at most one of them.
    /// </summary>
    public GameObject gObjSymbolImg1;
    public GameObject gObjSymbolImg2;
    public GameObject gObjFocusLine;
    public GameObject gObjMinicut;
    public GameObject gObjTitleBar;
    /// <summary>
    /// Holds the "Skinship_count" label. It is refreshed whenever the stored count changes.
    /// </summary>
    public GameObject gObjSkinShipCount;
    public GameObject gObjButtomBtnBackStory;
    public GameObject gObjButtomBtnSave;
    public GameObject gObjButtomBtnTwitter;
    public GameObject gObjTalkBox;
    public GameObject gObjTalkBoxSmall;
    /// <summary>
    /// Fade overlay. It must be named "BlackBgPanel", because animationEnd ignores tween callbacks
    /// from any other object.
    /// </summary>
    public GameObject gObjBlackBg;
    public GameObject gObjIllust;
    /// <summary>
    /// Parent of the skinship touch buttons, named touch_1, touch_2 and so on.
    /// illustOnByObjectOnOff places them from the button data.
    /// </summary>
    public GameObject gObjTouchGroup;
    public GameObject gObjButtom;
    public GameObject gObjSkillPanel;
    //--------------------------------------------------------------
    private List<DialogTable> mList_story;
    /// <summary>
    /// Row being played. animationEnd and SkinShipEnd read it after asynchronous fades and popups,
    /// so it must still be the row that started them.
    /// </summary>
    private DialogTable mStory_data;
    public CameraShake mCameraShake;
    //==============================================================
    //  SKIP関連
    //==============================================================
    //  SkinShip情報
    private List<SkinShipData>[] mSkinShipData = new List<SkinShipData>[5];
    /// <summary>
    /// Lines chosen for the current touch: one touch point's entries filtered to a single random
    /// select_group. They are played in list order through mSkinDataIndex.
    /// </summary>
    private List<SkinShipData> mSelectSkinShipDataList = new List<SkinShipData>();
    /// <summary>
    /// Position in mSkinSelectSkinShipDataList. Each touch resets it to 0 and each click on the
    /// small talk box adds 1.
    /// </summary>
    private int mSkinDataIndex;
    //--------------------------------------------------------------
    //  フラグ
    //--------------------------------------------------------------
    private bool mBgAni;                                    //背景アニメーション
    /// <summary>
    /// Set by playBlackBg(1). animationEnd reads and clears it once the screen is fully black, then
    /// loads the new background sprite.
    /// </summary>
    private bool mBackGroundChange;                         //背景入れ替えフラグ
    /// <summary>
    /// When true, the next fade-out advances to the next row instead of binding the current one. It
    /// is set by ani 1 rows in bindCharacterAndMent and by playBlackBg(2).
    /// </summary>
    private bool mFadeInOut;                                //フェードインアウトするか判断フラグ
    /// <summary>
    /// True only while an illustration row with tag_type 5 is shown. It chooses the skinship
    /// buttons over save and share, and it decides whether the back button asks for confirmation.
    /// </summary>
    private bool mSkinShipFlag;                             //イラスト終了ボタンすきんしっぷフラグ
    /// <summary>
    /// Held from a touch until its voice line ends or the buy popup answers. While held, it blocks
    /// further touches and the backStory button.
    /// </summary>
    private bool mSkinShipTouchFlag;                        //すきんしっぷボタンのおさえちゃったフラグ
    /// <summary>
    /// Blocks every click while a fadeIn or a skinship voice is running. Both coroutines set it and
    /// clear it themselves.
    /// </summary>
    private bool mFadeInOutClickFlag;                       //フェードイン終了待ちするクリックフラグ
    //--------------------------------------------------------------
    private Vector3 mVecLeft = new Vector3(-160f, -55f, 0f);        //主人公系を左から表示するPosition
    private Vector3 mVecCenter = new Vector3(0, -55f, 0f);          //主人公系を中央から表示するPosition
    private Vector3 mVecRight = new Vector3(160f, -55f, 0f);        //主人公系を右から表示するPosition
    private Vector3 mOtherVecLeft = new Vector3(-160f, -80f, 0f);   //その他人物系を左から表示するPosition
    private Vector3 mOtherVecCenter = new Vector3(0f, -80f, 0f);    //その他人物系を中央から表示するPosition
    private Vector3 mOtherVecRight = new Vector3(160f, -80f, 0f);   //その他人物系を右から表示するPosition
    private Vector3 mOtherGirlVecLeft = new Vector3(-160f, -96f, 0f);   //その他女人物系を左から表示するPosition
    private Vector3 mOtherGirlVecCenter = new Vector3(0f, -96f, 0f);    //その他女人物系を中央から表示するPosition
    private Vector3 mOtherGirlVecRight = new Vector3(160f, -96f, 0f);   //その他女人物系を右から表示するPosition
    /// <summary>
    /// Reading starts at row 1 of the dialog list. playNext adds 1 before each playData call.
    /// </summary>
    private int mIndex = 1;
    /// <summary>
    /// The first row that has a background sets the sprite directly with no fade. Every later
    /// background row goes through the black overlay.
    /// </summary>
    private bool mBasicBackground = true;
    // =================================================================
    private void OnEnable()
    {
        // These four subscriptions are paired with the removals in OnDisable, so handlers do not
        // fire after the scene is disabled.
        TwitterManager.Instance.OnTwitterPostSuccess += OnPostSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished += VideoAdsComplate;
        ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
        ScreenshotManager.OnImageSaved += ImageSaved;
        // Key format is SKINSHIP_COUNT + "_" + findMenNo(). For example, mDateNo 2 gives men 1 and
        // key "<SKINSHIP_COUNT>_1". OnClick, chargeSkinShipCount and PlaySkinShipVoice build the
        // same key, so all of them share one count.
        string countKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
        int skinShipCount = PlayerPrefsManager.Instance.getPrefsInt(countKey);
        gObjSkinShipCount.transform.FindChild("Skinship_count").FindChild("txt").GetComponent<UILabel>().text =
              Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), skinShipCount).ToString();
        // With no date selected (-1), no table is loaded. Start then reads whatever dialog list
        // DataInfo already holds.
        if (mDateNo > -1)
        {
            DataPaser.Instance.getDataXMLTable("date", mDateNo);
            // Only dates 0, 1 and 5 load skinship lines and button positions. Start uses the same
            // test before calling makeSkinShipData.
            if (mDateNo == 0 || mDateNo == 1 || mDateNo == 5)
            {
                DataPaser.Instance.getSkinShipData(mDateNo);
                // This number goes only to getSkinShipBtnData and uses its own mapping: date 0
                // gives 1, date 1 gives 3 and date 5 gives 2. It differs from findMenNo, so the
                // two must not be swapped.
                int menNo = 0;
                if (mDateNo == 0)
                {
                    menNo = 1;
                }
                else if (mDateNo == 1)
                {
                    menNo = 3;
                }
                else if (mDateNo == 5)
                {
                    menNo = 2;
                }
                DataPaser.Instance.getSkinShipBtnData(menNo);
            }
        }
    }

    /// <summary>
    /// Removes exactly the handlers that OnEnable added, so they are not called after the scene
    /// closes.
    /// </summary>
    protected override void OnDisable()
    {
        TwitterManager.Instance.OnTwitterPostSuccess -= OnPostSuccess;
        BecomeVideoAds.BecomeVideoAdsFinished -= VideoAdsComplate;
        ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved;
        ScreenshotManager.OnImageSaved -= ImageSaved;
    }

    /// <summary>
    /// Sorts the loaded skinship lines into five buckets by touch_point. Bucket i holds the entries
    /// whose touch_point is i+1. For example, touch_point 3 goes to mSkinShipData[2]. Values
    /// outside 1 to 5 are dropped. Each call replaces all five lists, so entries never pile up
    /// across calls.
    /// </summary>
    private void makeSkinShipData()
    {
        List<SkinShipData> m_GetList = DataInfo.Instance.getSkinShipDataList();
        List<SkinShipData> m_TempList = null;

        for (int i = 0; i < mSkinShipData.Length; i++)
        {
            m_TempList = new List<SkinShipData>();
            for (int j = 0; j < m_GetList.Count; j++)
            {
                if ((i + 1) == m_GetList[j].touch_point)
                {
                    m_TempList.Add(m_GetList[j]);
                }
            }
            mSkinShipData[i] = m_TempList;
        }
    }
    //==============================================================
    // Use this for initialization
    void Start()
    {
        //xmlRead
        mList_story = DataInfo.Instance.getDialogTableList();
        // Buckets are built only for the dates whose skinship data OnEnable loaded.
        if (mDateNo == 0 || mDateNo == 1 || mDateNo == 5)
        {
            makeSkinShipData();
        }
        string gsTextTitle = string.Empty;
        // Dates 0 and 4 show TAERIM's title, 2 and 5 YEONGJO's, and 1 and 3 UHA's. Any other
        // value, including -1, leaves the title empty.
        switch (mDateNo)
        {
            case 0:
            case 4:
                gsTextTitle = Localization.Get("TAERIM_WITH_DATE");
                break;
            case 2:
            case 5:
                gsTextTitle = Localization.Get("YEONGJO_WITH_DATE");
                break;
            case 1:
            case 3:
                gsTextTitle = Localization.Get("UHA_WITH_DATE");
                break;
        }
        gObjTitleBar.transform.FindChild("title").FindChild("txt").GetComponent<UILabel>().text = gsTextTitle;
        // Plays row mIndex (1). Every later row follows from clicks or fade callbacks.
        playData();
    }
    //==============================================================
    public override void OnClick(GameObject gui)
    {
        // Global lock, set during fades, character moves and special skill cuts. While it is on,
        // every button here is ignored.
        if (Main.mBtnClickOff)
            return;

        // Second lock for fadeIn and the skinship voice wait. It also blocks back, save and share.
        if (mFadeInOutClickFlag)
            return;

        // Every button except "next" plays the button sound, so paging through dialog stays
        // silent.
        if (gui.name.Equals("next") == false)
        {
            Main.Instance.playSingleffect("e_button");
        }

        if (gui.name.Equals("next"))
        {
            // Both talk boxes have a child named "next". The parent's name decides whether the
            // main story moves forward or the skinship lines do.
            if ("talk_box".Equals(gui.transform.parent.name))
            {
                // With mFadeInOut set, the click fades to black first. animationEnd then clears
                // the flag and calls playNext, so the row changes behind the overlay.
                if (mFadeInOut)
                {
                    playBlackBg(2);
                }
                else
                {
                    playNext();
                }
            }
            else if ("talk_box_small".Equals(gui.transform.parent.name))
            {
                if (mFadeInOutClickFlag)
                    return;

                playNextSkinShip();
            }
        }
        else if (gui.name.Equals("back"))
        {
            Main.Instance.onClickBackBtn();
        }
        else if (gui.name.Equals("backStory"))
        {
            // The illustration cannot be left while a skinship line is playing or the buy popup is
            // pending.
            if (mSkinShipTouchFlag)
                return;

            string countKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
            int m_GetSkinCount = PlayerPrefsManager.Instance.getPrefsInt(countKey);

            // A confirmation popup appears only in skinship mode with touches left. The popup
            // hands its answer to SkinShipEnd. Otherwise SkinShipEnd runs at once with true.
            if (m_GetSkinCount > 0 && mSkinShipFlag)
            {
                string m_PopupMent = Localization.Get("SKINSHIP_END_POPUP_MENT");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", m_PopupMent, SkinShipEnd, null, true);
            }
            else
            {
                SkinShipEnd(true, null);
            }
        }
        else if (gui.name.Equals("save"))
        {
            // Saves the shown illustration texture as png, named after the texture. The result
            // arrives through ImageSaved or ScreenshotSaved.
            Texture2D pImage = gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D.texture;
            ScreenshotManager.SaveImage(pImage, pImage.name, "png");
        }
        else if (gui.name.Equals("twitter"))
        {
            Texture2D pImage = gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D.texture;
            // Posts the illustration with a message chosen by date. A successful post reaches
            // OnPostSuccess through the event subscribed in OnEnable.
            TwitterManager.Instance.OnTwitterScreenShotPosting(GetTwitterMent(mDateNo), pImage);
        }
        else if (gui.name.IndexOf("touch_") >= 0)
        {
            if (mSkinShipTouchFlag)
                return;

            // The lock is taken before the count check. On a zero count it stays on until
            // buySkinShipCallBack clears it.
            mSkinShipTouchFlag =true;

            string countKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
            int skinShipCount = PlayerPrefsManager.Instance.getPrefsInt(countKey);

            // With no touches left, the purchase popup opens and nothing plays. Buying refills the
            // count to 5 rather than spending a touch.
            if (skinShipCount <= 0)
            {
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("buySkinShip", null, buySkinShipCallBack, null);
                return;
            }
            // The touch is spent and saved before the lines play. For example, a count of 5
            // becomes 4 in PlayerPrefs and on the label.
            skinShipCount -= 1;
            PlayerPrefsManager.Instance.setPrefsInt(countKey, skinShipCount);
            gObjSkinShipCount.transform.FindChild("Skinship_count").FindChild("txt").GetComponent<UILabel>().text =
               Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), skinShipCount).ToString();
            // "touch_3" gives 3, which makePlaySkinShipData turns into bucket mSkinShipData[2].
            int button_idx = int.Parse(gui.name.Split('_')[1]);
            mSkinDataIndex = 0;
            // The lines start after a short delay inside the coroutine, and mSkinDataIndex was
            // reset above.
            StartCoroutine(makePlaySkinShipData(button_idx));
        }
    }

    /// <summary>
    /// Answer from the purchase popup. Both locks are cleared whatever the answer, so touches work
    /// again even after a refusal.
    /// </summary>
    public void buySkinShipCallBack(bool bOK, object caller)
    {
        mFadeInOutClickFlag = false;
        mSkinShipTouchFlag = false;
        if (bOK)
        {
            // The price is stored as a string and parsed on each purchase. A value that is not a
            // number makes int.Parse throw.
            int m_SkinShipCost = int.Parse(Strings.Instance.PLUS_SKINSHIP_COUNT_GOLD);
            //heart가 부족할경우
            if (PlayerPrefsManager.Instance.getPrefsGold() < m_SkinShipCost)
            {
                string m_noticeText = Localization.Get("HEART_WANT_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", m_noticeText, Main.Instance.goldFailOpenOfferwall, null);
            }
            else
            {
                // setPrefsGold is called with the negated cost. OnPostSuccess calls it with +300,
                // so it takes the change in gold, not a new total.
                PlayerPrefsManager.Instance.setPrefsGold(-m_SkinShipCost);
                chargeSkinShipCount();
            }
        }
    }

    /// <summary>
    /// Sets the current character's count to exactly 5, whatever was left before. It is used after
    /// a purchase and after a finished video ad.
    /// </summary>
    public void chargeSkinShipCount()
    {
        int m_menNo = findMenNo();
        string countKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, m_menNo).ToString();
        // The key uses findMenNo, so this writes under "_-1" if it runs after storyEnd has reset
        // mDateNo.
        PlayerPrefsManager.Instance.setPrefsInt(countKey, 5);
        string m_Name = string.Empty;
        switch (m_menNo)
        {
            case 0:
                m_Name = Localization.Get("TEARIM");
                break;
            case 1:
                m_Name = Localization.Get("YEONGJO");
                break;
            case 2:
                m_Name = Localization.Get("UHA");
                break;
        }
        // The label shows the fixed value 5, matching what was just stored.
        gObjSkinShipCount.transform.FindChild("Skinship_count").FindChild("txt").GetComponent<UILabel>().text = Strings.Instance.sbBuilder().AppendFormat(Localization.Get("H_COUNT"), 5).ToString();
    }

    /// <summary>
    /// Starts the fade-to-black phase. Type 1 marks a background swap and type 2 marks an advance
    /// once the fade ends; any other type only fades. mBgAni marks this first half, so animationEnd
    /// knows the next callback is the fade to black finishing.
    /// </summary>
    private void playBlackBg(int type)
    {
        // Clicks stay locked until animationEnd's second phase clears this.
        Main.mBtnClickOff = true;
        mBgAni = true;
        switch (type)
        {
            case 1:
                mBackGroundChange = true;
                break;
            case 2:
                mFadeInOut = true;
                break;
        }
        gObjBlackBg.SetActive(true);
        TweenAlpha ta =
            TweenScript.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);
        // The finish callback is resolved by the method name "animationEnd" on this object.
        // Renaming animationEnd breaks both fade phases.
        EventDelegate ed = TweenScript.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(ta.onFinished, ed);
    }
    //----------------------------------------------------------------
    public void playData()
    {
        // No bounds check: the dialog data must end with a row whose end is 10 before mIndex runs
        // past the list.
        mStory_data = mList_story[mIndex];
        // End marker. storyEnd runs instead of showing anything, so that row's other fields are
        // ignored.
        if (mStory_data.end == 10)
        {
            storyEnd();
            return;
        }
        // Sound plays first, so it also plays on background rows that return early to wait for the
        // fade.
        soundPlay(mStory_data);

        // symbol image
        if(!string.Empty.Equals(mStory_data.symbol_img))
        {
            // symbol_img reset
            gObjSymbolImg1.SetActive(false);
            gObjSymbolImg2.SetActive(false);
            gObjMinicut.SetActive(false);
            
            // symbol_img play
            if(7 == mStory_data.ani)
            {
                gObjMinicut.GetComponent<UI2DSprite>().sprite2D = Main.Instance.findMinicut(mStory_data.symbol_img);
                gObjMinicut.GetComponent<UI2DSprite>().color = new Color(255.0f, 255.0f, 255.0f, 0.0f);
                gObjMinicut.SetActive(true);
                StartCoroutine(fadeIn(gObjMinicut));
            }
            else if("2_1_item1" == mStory_data.symbol_img || "2_1_item2" == mStory_data.symbol_img
                || "2_1_item3" == mStory_data.symbol_img || "2_1_item4" == mStory_data.symbol_img)
            {
                gObjSymbolImg1.GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                gObjSymbolImg1.SetActive(true);
                StartCoroutine(fadeIn(gObjSymbolImg1));
            }
            else
            {
                // Any other name must have at least three underscore-separated parts, with a
                // 1-based number in the third. For example, "a_b_4" reads
                // SYMBOL_IMG_BACKGROUND[3]. Its value, 0 to 3, picks no frame or one of three
                // frame sprites drawn behind the image.
                int backgroundIdx = int.Parse(mStory_data.symbol_img.Split('_')[2]);
                string backgroundSpriteName = string.Empty;
                switch(Strings.Instance.SYMBOL_IMG_BACKGROUND[backgroundIdx-1])
                {
                    case 0 : backgroundSpriteName = string.Empty; break;
                    case 1 : backgroundSpriteName = "story_item_0_1"; break;
                    case 2 : backgroundSpriteName = "story_item_0_2"; break;
                    case 3 : backgroundSpriteName = "story_item_0_3"; break;
                }

                // Without a matching case, the frame name stays empty and the frame sprite is
                // blank.
                gObjSymbolImg2.GetComponent<UISprite>().spriteName = backgroundSpriteName;
                gObjSymbolImg2.transform.FindChild("img").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                gObjSymbolImg2.SetActive(true);
                StartCoroutine(fadeIn(gObjSymbolImg2));
            }
        }
        else
        {
            gObjSymbolImg1.SetActive(false);
            gObjSymbolImg2.SetActive(false);
            gObjMinicut.SetActive(false);
        }

        if (!string.Empty.Equals(mStory_data.background))
        {
            // The first background is set directly because there is nothing on screen to fade from
            // yet.
            if (mBasicBackground)
            {
                mBasicBackground = false;
                gObjBackGround.GetComponent<UI2DSprite>().sprite2D =
                    Main.Instance.findBackground(mStory_data.background);
            }
            else
            {
                // A later background clears the talk box and hides every character, then fades
                // through black. The return leaves this row unfinished; animationEnd swaps the
                // sprite and calls bindCharacterAndMent to show its character and line.
                gObjTalkBox.transform.FindChild("name").FindChild("txt").GetComponent<UILabel>().text = string.Empty;
                gObjTalkBox.transform.FindChild("talk").GetComponent<UILabel>().text = string.Empty;
                defaultCharacterOff();
                playBlackBg(1);
                return;
            }
        }

        // Illustration rows replace the talk box. No character or line is bound, and the row's ani
        // effects do not run.
        if (!string.Empty.Equals(mStory_data.illust))
        {
            // Reset on every illustration row, so skinship mode never carries over to an
            // illustration without tag_type 5.
            mSkinShipFlag = false;
            if (mStory_data.tag_type == 5)
            {
                mSkinShipFlag = true;
            }
            gObjTalkBox.SetActive(false);
            gObjIllust.transform.FindChild("illust").GetComponent<UI2DSprite>().sprite2D = Main.Instance.getIllustSprite(mStory_data.illust);
            gObjIllust.SetActive(true);
            gObjIllust.GetComponent<Animation>().Play("IllustOpen");
            // The help popup waits for "IllustOpen" to finish, in SkinshipPopUpWaitOpen.
            if (mSkinShipFlag)
            {
                StartCoroutine(SkinshipPopUpWaitOpen());
            }
            //일러스트 보기
            string m_DateIllust = Strings.Instance.sbBuilder()
                        .AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_ILLUST, findMenNo())
                        .ToString();
            // Marks that this character's date illustration has been seen, keyed by DATE_ILLUST
            // and findMenNo.
            PlayerPrefsManager.Instance.setPrefsBoolean(m_DateIllust, true);
        }
        else
        {
            // Plain rows hide the illustration buttons in case the previous row was an
            // illustration.
            gObjButtomBtnBackStory.SetActive(false);
            gObjButtomBtnSave.SetActive(false);
            gObjButtomBtnTwitter.SetActive(false);
            bindCharacterAndMent();
        }
    }
    //----------------------------------------------------------------
    private IEnumerator makePlaySkinShipData(int selectNo)
    {

        // selectNo is the 1-based touch point. Main.random.Next(1, 4) draws a group, and only that
        // bucket's lines with a matching select_group are played for this touch.
        List<SkinShipData> m_TempList = mSkinShipData[selectNo - 1];
        int selectGroup = Main.random.Next(1,4);
        mSelectSkinShipDataList.Clear();
        for (int i = 0; i < m_TempList.Count; i++)
        {
            if (m_TempList[i].select_group == selectGroup)
            {
                mSelectSkinShipDataList.Add(m_TempList[i]);
            }
        }
        // Waits 0.2 seconds before showing the small talk box and the first line.
        yield return new WaitForSeconds(0.2f);
        gObjTalkBoxSmall.SetActive(true);
        playSkinShipData();
    }

    public void playSkinShipData()
    {
        // The index comes from mSkinDataIndex. It starts at 0 for each touch and goes up once for
        // each "next" click on the small box.
        SkinShipData m_SkinShipData = mSelectSkinShipDataList[mSkinDataIndex];
        PlaySkinShipMent(m_SkinShipData);
    }
    //----------------------------------------------------------------
    private void bindCharacterAndMent()
    {
        // ani 1 rows get no effect now. They only set mFadeInOut, so the player's next click fades
        // to black before advancing. Other values start setEffect, which runs up to its first
        // yield before setCharacter positions and shows the character.
        if (mStory_data.ani == 1)
        {
            mFadeInOut = true;
        }
        else
        {
            StartCoroutine(setEffect(mStory_data));
        }

        setCharacter(mStory_data);
        // The skill cut, if any, and the line appear in the same frame as the character.
        openSkillCut(mStory_data);
        PlayStoryMent(mStory_data);
    }
    //--------------------------------------------------------------------------------
    public void openSkillCut(DialogTable story_data)
    {
        // A negative skill_no means the row has no skill cut. The prefab is loaded by the name
        // "Skill<no>" from the "Skill" group.
        if (story_data.skill_no >= 0)
        {
            string m_FileName = Strings.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();

            GameObject m_GetEffect = ResourceManager.Instance.GetPrefabRes("Skill", m_FileName);
            // Skill 0 is instantiated only once. While a child named "Skill0" exists under the
            // skill panel, later rows reuse it and create no copy.
            if (story_data.skill_no == 0)
            {
                //기본스킬캇드
                if (gObjSkillPanel.transform.FindChild(m_FileName) == null)
                {
                    GameObject m_eff = Instantiate(m_GetEffect);
                    m_eff.name = m_FileName;
                    m_eff.transform.parent = gObjSkillPanel.transform;
                    m_eff.transform.localPosition = new Vector3(0, 0, 0);
                    m_eff.transform.localScale = new Vector3(1, 1, 1);
                }


            }
            else
            {
                //특별스킬컷드


                Main.mBtnClickOff = true;
                GameObject m_eff = Instantiate(m_GetEffect);
                m_eff.name = m_FileName;
                m_eff.transform.parent = gObjSkillPanel.transform;
                m_eff.transform.localPosition = new Vector3(0, 0, 0);
                m_eff.transform.localScale = new Vector3(1, 1, 1);
                string m_PlayStr = string.Empty;
                // When the speaker matches the AB_CAPY text, the clip name gets a "_1" suffix. For
                // example, skill 3 plays "Skill3_1" for that speaker and "Skill3" for anyone else.
                if (Localization.Get("AB_CAPY").Equals(story_data.character))
                {
                    m_PlayStr = Strings.Instance.sbBuilder().AppendFormat("Skill{0}_1", story_data.skill_no).ToString();
                }
                else
                {
                    m_PlayStr = Strings.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
                }
                m_eff.GetComponent<Animation>().Play(m_PlayStr);
            }
        }
    }
    //--------------------------------------------------------------------------------
    public void PlayStoryMent(DialogTable story_data)
    {
        // Only line_0 is shown. The name label is set even when the row's name is empty, which
        // clears the previous speaker.
        gObjTalkBox.transform.FindChild("name").FindChild("txt").GetComponent<UILabel>().text = story_data.name;
        gObjTalkBox.transform.FindChild("talk").GetComponent<UILabel>().text = story_data.line_0;
    }
    //--------------------------------------------------------------------------------
    public void PlaySkinShipMent(SkinShipData story_data)
    {
        // Text and profile change at once. The voice coroutine then holds the click locks for its
        // 3 seconds.
        gObjTalkBoxSmall.transform.FindChild("talk").GetComponent<UILabel>().text = story_data.ment;
        setProfileImage(story_data);
        if (!string.Empty.Equals(story_data.voice))
        {
            StartCoroutine(PlaySkinShipVoice(story_data.voice));
        }
    }

    /// <summary>
    /// Plays the voice and blocks clicks for 3 seconds. Then it hides the small box and releases
    /// both locks. If the count has just reached 0, the purchase popup opens right away.
    /// </summary>
    private IEnumerator PlaySkinShipVoice(string voiceName)
    {
        Main.Instance.playEffect(voiceName);
        mFadeInOutClickFlag = true;
        yield return new WaitForSeconds(3.0f);
        
        gObjTalkBoxSmall.SetActive(false);
        mFadeInOutClickFlag = false;
        mSkinShipTouchFlag = false;

        string countKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.SKINSHIP_COUNT, findMenNo()).ToString();
        int count = PlayerPrefsManager.Instance.getPrefsInt(countKey);

        if (count <= 0)
        {
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("buySkinShip", null, buySkinShipCallBack, null);
        }
    }

    /// <summary>
    /// Picks the profile sprite by comparing the name with the four localized full names. An
    /// unmatched name sets an empty sprite name.
    /// </summary>
    private void setProfileImage(SkinShipData story_data)
    {
        string m_SpriteName = string.Empty;
        if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.name))
        {
            m_SpriteName = "p3_3_img_c1";
        }
        else if (Localization.Get("HATAERIM").Equals(story_data.name))
        {
            m_SpriteName = "p3_3_img_c2";
        }
        else if (Localization.Get("SEOYEONGJO").Equals(story_data.name))
        {
            m_SpriteName = "p3_3_img_c3";
        }
        else if (Localization.Get("LEEUHA").Equals(story_data.name))
        {
            m_SpriteName = "p3_3_img_c4";
        }
        gObjTalkBoxSmall.transform.FindChild("profile").GetComponent<UISprite>().spriteName = m_SpriteName;
    }
    //--------------------------------------------------------------
    private void openMenObj(string name)
    {
        int menNo = -1;
        if (Localization.Get("HATAERIM").Equals(name))
        {
            menNo = 0;
        }
        else if (Localization.Get("SEOYEONGJO").Equals(name))
        {
            menNo = 1;
        }
        else if (Localization.Get("LEEUHA").Equals(name))
        {
            menNo = 2;
        }

        for (int i = 0; i < gObjMens.Length; i++)
        {
            if (menNo == i)
            {
                gObjMens[i].SetActive(true);
            }
            else
            {
                gObjMens[i].SetActive(false);
            }
        }
    }
    //----------------------------------------------------------------
    //  次
    //----------------------------------------------------------------
    public void playNext()
    {
        // The lock is cleared before the index advances, because this is also the last step of a
        // fade in animationEnd.
        Main.mBtnClickOff = false;
        mIndex++;
        playData();
    }
    //--------------------------------------------------------------
    //  サウンド
    //--------------------------------------------------------------
    public void soundPlay(DialogTable story_data)
    {
        // Empty fields are skipped, so the current BGM keeps playing until a row names a new one.
        if (!string.Empty.Equals(story_data.sound_effect))
        {
            Main.Instance.playEffect(story_data.sound_effect);
        }
        if (!string.Empty.Equals(story_data.bgm))
        {
            Main.Instance.playBgm(story_data.bgm);
        }
    }
    //--------------------------------------------------------------
    //  次へSkinShip
    //--------------------------------------------------------------
    public void playNextSkinShip()
    {
        // Shares the global click lock with the main story flow.
        Main.mBtnClickOff = false;
        mSkinDataIndex++;
        playSkinShipData();
    }
    //--------------------------------------------------------------
    //  エンド
    //--------------------------------------------------------------
    public void storyEnd()
    {
        // dateNo and menNo are read before mDateNo is reset, because findMenNo depends on mDateNo
        // and would return -1 afterwards.
        Main.Instance.playEffect("e_changelook");
        int dateNo = mDateNo;
        int menNo = findMenNo();
        mDateNo = -1;
        string m_SetMen = Strings.Instance.sbBuilder()
                            .AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_MEN, dateNo)
                            .ToString();

        // The DATE_MEN flag, keyed by date, makes the charm reward pay only once per date. Later
        // plays skip straight to the scene change.
        bool m_ChackMen = PlayerPrefsManager.Instance.getPrefsBoolean(m_SetMen);
        if (!m_ChackMen)
        {
            string m_SaveCharm = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.CHARM_SCORE, menNo)
                                .ToString();

            
            int m_GetCharm = PlayerPrefsManager.Instance.getPrefsInt(m_SaveCharm);
            int m_PlusCharm = 0;
            // Dates with skinship pay 50 charm and all others pay 30. For example, a first finish
            // of date 4 adds 30 to CHARM_SCORE_0.
            if (dateNo == 0 || dateNo == 1 || dateNo == 5)
            {
                m_PlusCharm = 50;
            }
            else
            {
                m_PlusCharm = 30;
            }
            m_GetCharm += m_PlusCharm;
            PlayerPrefsManager.Instance.setPrefsInt(m_SaveCharm, m_GetCharm);
            PlayerPrefsManager.Instance.setPrefsBoolean(m_SetMen, true);

            // The amount is passed as the caller object for the charm popup to show. The scene
            // changes only in charmCallBack.
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("charm", null, charmCallBack, m_PlusCharm);
        }
        else if (Home_Event.mDateStartFlag)
        {
            // Returns to the date map when the date was started from it, and to home otherwise.
            // Both calls pass the same fade argument, 0.5f.
            Main.Instance.onFindScene(Main.SCENELIST.scene_date_map, true, 0.5f);
        }
        else
        {
            Main.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
    }

    /// <summary>
    /// Runs on any popup answer; bOK is not checked. It uses the same routing rule as storyEnd.
    /// </summary>
    private void charmCallBack(bool bOK, object caller)
    {
        if (Home_Event.mDateStartFlag)
        {
            Main.Instance.onFindScene(Main.SCENELIST.scene_date_map, true, 0.5f);
        }
        else
        {
            Main.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
    }
    //--------------------------------------------------------------
    //  FADEIN
    //--------------------------------------------------------------
    private IEnumerator fadeIn(GameObject obj)
    {
        mFadeInOutClickFlag = true;
        TweenAlpha.Begin(obj, 1f, 1f).from = 0f;
        yield return new WaitForSeconds(1f);
        mFadeInOutClickFlag = false;
    }
    //--------------------------------------------------------------
    //  演出制御
    //--------------------------------------------------------------
    private IEnumerator setEffect(DialogTable story_data)
    {
        // The focus line is hidden on every row and shown again only by ani 3. Negative ani values
        // run no effect.
        gObjFocusLine.SetActive(false);
        if (story_data.ani >= 0)
        {
            GameObject charObj = findCharacter(story_data);
            switch (story_data.ani)
            {
                case 0:
                    {
                        // ani 0 starts a type 2 fade while the row is being bound. When the
                        // fade-out ends, animationEnd calls playNext, so the row advances by
                        // itself.
                        playBlackBg(2);
                    }
                    break;
                // Unreachable from bindCharacterAndMent, which handles ani 1 before starting this
                // coroutine.
                case 1:
                    break;
                case 2:
                    mCameraShake.PlayCameraShake();
                    break;
                case 3:
                    {
                        gObjFocusLine.SetActive(true);
                    }
                    break;
                case 4:
                    if (charObj != null)
                    {
                        yield return StartCoroutine(fadeIn(charObj));
                    }
                    break;
                // ani 5 and 6 slide the character from where the previous row left it into the
                // left or right slot of its speaker group. setCharacter skips positioning for
                // these values so the move starts from that spot.
                case 5:
                    if (charObj != null)
                    {
                        Vector3 newVec = new Vector3(0, 0, 0);
                        // With an empty character name the target stays (0,0,0), but findCharacter
                        // already returned null for that case.
                        if (!string.Empty.Equals(story_data.character))
                        {
                            if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character) ||
                                    Localization.Get("TARO").Equals(story_data.character) ||
                                    Localization.Get("HATAERIM").Equals(story_data.character) ||
                                    Localization.Get("SEOYEONGJO").Equals(story_data.character) ||
                                    Localization.Get("LEEUHA").Equals(story_data.character) ||
                                    Localization.Get("LEEJAEHA").Equals(story_data.character))
                            {
                                newVec = mVecLeft;
                            }
                            else if (Localization.Get("NARI").Equals(story_data.character) ||
                                    Localization.Get("TEACHER").Equals(story_data.character))
                            {
                                newVec = mOtherGirlVecLeft;
                            }
                            else
                            {
                                newVec = mOtherVecLeft;
                            }
                        }
                        yield return StartCoroutine(CharacterMove(charObj, newVec));
                    }
                    break;
                case 6:
                    {
                        if (charObj != null)
                        {
                            Vector3 newVec = new Vector3(0, 0, 0);
                            if (!string.Empty.Equals(story_data.character))
                            {
                                if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character) ||
                                        Localization.Get("TARO").Equals(story_data.character) ||
                                        Localization.Get("HATAERIM").Equals(story_data.character) ||
                                        Localization.Get("SEOYEONGJO").Equals(story_data.character) ||
                                        Localization.Get("LEEUHA").Equals(story_data.character) ||
                                        Localization.Get("LEEJAEHA").Equals(story_data.character))
                                {
                                    newVec = mVecRight;
                                }
                                else if (Localization.Get("NARI").Equals(story_data.character) ||
                                        Localization.Get("TEACHER").Equals(story_data.character))
                                {
                                    newVec = mOtherGirlVecRight;
                                }
                                else
                                {
                                    newVec = mOtherVecRight;
                                }
                            }
                            yield return StartCoroutine(CharacterMove(charObj, newVec));
                        }
                    }
                    break;
            }
        }
    }
    //------------------------------------------------------------------------------------------------------------------
    //  移動
    //------------------------------------------------------------------------------------------------------------------
    private IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
    {
        // Clicks stay locked for the whole move. Each frame adds 5 × deltaTime to the lerp factor,
        // so the move takes about 0.2 seconds at any frame rate.
        Main.mBtnClickOff = true;
        float lerpFactor = 0;
        GameObject moveObj = charObj;

        // Taro's visible part is a child also named "Taro". The same child is positioned in
        // setCharacter and styled in taroLookChange.
        if ("Taro".Equals(charObj.name))
        {
            moveObj = charObj.transform.FindChild("Taro").gameObject;
        }

        Vector3 nowVec = moveObj.transform.localPosition;

        // The loop ends only once the position is at the target, and mBtnClickOff stays on until
        // then.
        while (true)
        {
            lerpFactor += Time.deltaTime * 5;
            if (moveObj.transform.localPosition == moveVec)
            {
                if (moveObj.transform.localPosition.y >= moveVec.y)
                {
                    lerpFactor = 0;
                    Main.mBtnClickOff = false;
                    break;
                }
            }
            moveObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, lerpFactor);
            yield return new WaitForEndOfFrame();
        }
    }
    //------------------------------------------------------------------------------------------------------------------
    //  クラス Default OFF
    //------------------------------------------------------------------------------------------------------------------
    private void defaultCharacterOff()
    {
        // Hides every character object, so at most one character is visible after setCharacter.
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);

        for (int i = 0; i < gObjMens.Length; i++)
        {
            gObjMens[i].SetActive(false);
        }

        gObjOther.SetActive(false);
    }
    //------------------------------------------------------------------------------------------------------------------
    //  クラス上げ
    //------------------------------------------------------------------------------------------------------------------
    public void setCharacter(DialogTable story_data)
    {
        // Every row starts from a clean stage. Rows with an empty or unmatched character show
        // nobody.
        defaultCharacterOff();

        GameObject charObj = findCharacter(story_data);

        Vector3 newVec;

        if (charObj != null)         //空捨てる
        {
            // ani 5 and 6 keep the previous position because setEffect's CharacterMove slides the
            // character from there.
            if (story_data.ani != 5 && story_data.ani != 6)            //退場は消す処理に任せる
            {
                newVec = setChrPos(story_data);
                if ("Taro".Equals(charObj.name))
                {
                    charObj.transform.FindChild("Taro").localPosition = newVec;
                }
                else
                {
                    charObj.transform.localPosition = newVec;
                }
            }
        }
        string faceName = story_data.face_0;

        if (charObj != null)         //空捨てる
        {
            if (!string.Empty.Equals(story_data.character))
            {
                if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
                {
                    saebomLookChange(faceName);
                }
                else if (Localization.Get("HATAERIM").Equals(story_data.character) ||
                            Localization.Get("SEOYEONGJO").Equals(story_data.character) ||
                            Localization.Get("LEEUHA").Equals(story_data.character))
                {
                    // Men face names must contain an underscore followed by a number. A number of
                    // 1 switches to the animated "face_ani" child; any other number shows the
                    // static "face" sprite named after the full face name.
                    int faceNumber = int.Parse(faceName.Split('_')[1]);
                    if (faceNumber == 1)
                    {
                        charObj.transform.FindChild("face").gameObject.SetActive(false);
                        charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
                    }
                    else
                    {
                        charObj.transform.FindChild("face").gameObject.SetActive(true);
                        charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
                        charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = faceName;
                    }
                }
                //박재하 업데이트
                else if (Localization.Get("LEEJAEHA").Equals(story_data.character))
                {

                }
                //타로 업데이트
                else if (Localization.Get("TARO").Equals(story_data.character))
                {
                    taroLookChange(faceName);
                }
                else
                {
                    // Unmatched speakers share gObjOther, and the face name is used directly as
                    // its sprite.
                    charObj.GetComponent<UISprite>().spriteName = faceName;
                }

            }
            // The object is activated after its look is set, so the old appearance is never shown
            // for a frame.
            charObj.SetActive(true);
        }
    }
    //------------------------------------------------------------------------------------------------------------------
    //  キャラ探し
    //------------------------------------------------------------------------------------------------------------------
    private GameObject findCharacter(DialogTable story_data)
    {
        // Maps a row's speaker to one scene object: Saebom, a men object, Taro, or gObjOther for
        // anyone else. An empty name returns null, as do names that findMenObject does not map.
        GameObject charObj = null;
        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
            {
                charObj = gObjSaebom;
            }
            else if (Localization.Get("HATAERIM").Equals(story_data.character) ||
                        Localization.Get("SEOYEONGJO").Equals(story_data.character) ||
                        Localization.Get("LEEUHA").Equals(story_data.character) ||
                        Localization.Get("LEEJAEHA").Equals(story_data.character))
            {
                //char name : Localization key
                charObj = findMenObject(story_data.character);
            }
            else if (Localization.Get("TARO").Equals(story_data.character))
            {
                charObj = gObjTaro;
            }
            else
            {
                charObj = gObjOther;
            }
        }
        return charObj;
    }

    /// <summary>
    /// Character index for the current date. Dates 0 and 4 give 0, dates 2 and 5 give 1, and dates
    /// 1 and 3 give 2, matching gObjMens and the title choice in Start. Any other value, including
    /// -1 after storyEnd, gives -1.
    /// </summary>
    private int findMenNo()
    {
        int menNo = -1;

        switch (mDateNo)
        {
            case 0:
                menNo = 0;
                break;
            case 4:
                menNo = 0;
                break;
            case 1:
                menNo = 2;
                break;
            case 3:
                menNo = 2;
                break;
            case 2:
                menNo = 1;
                break;
            case 5:
                menNo = 1;
                break;
        }
        return menNo;
    }

    /// <summary>
    /// Builds Saebom's look from the three equipped item slots stored in PlayerPrefs, then hands
    /// the face, hair index and clothes and accessory names to the Saebom component. Categories
    /// with no item are passed as -1 or null.
    /// </summary>
    private void saebomLookChange(string faceName)
    {
        int hairNo = -1;
        string clothesName = null;
        int clothesNo = -1;
        int accessoryNo = -1;
        string accessoryName = null;
        // Three equipped item slots are read. Each value picks one category and its variant, and a
        // later slot overrides an earlier one in the same category. For example, items 5 and 8 in
        // two slots give clothesNo 3.
        for (int i = 0; i < 3; i++)
        {
            string itemKey = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, i)
                                .ToString();
            int itemNo = PlayerPrefsManager.Instance.getPrefsInt(itemKey);
            switch (itemNo)
            {
                // Hair items 1, 4 and 7 give hair 0, 1 and 2. Item 21 gives hair 3.
                case 1: case 4: case 7:
                    if (itemNo == 1)
                    {
                        hairNo = 0;
                    }
                    else if (itemNo == 4)
                    {
                        hairNo = 1;
                    }
                    else if (itemNo == 7)
                    {
                        hairNo = 2;
                    }
                    break;
                case 2: case 5: case 8:
                    if (itemNo == 2)
                    {
                        clothesNo = 1;
                    }
                    else if (itemNo == 5)
                    {
                        clothesNo = 2;
                    }
                    else if (itemNo == 8)
                    {
                        clothesNo = 3;
                    }
                    break;
                // Accessory items 3, 6 and 9 give accessory 0, 1 and 2. Item 23 gives accessory 3.
                case 3: case 6: case 9:
                    if (itemNo == 3)
                    {
                        accessoryNo = 0;
                    }
                    else if (itemNo == 6)
                    {
                        accessoryNo = 1;
                    }
                    else if (itemNo == 9)
                    {
                        accessoryNo = 2;
                    }
                    break;
                // Items 21, 22 and 23 fill one category each: hair 3, clothes 4 and accessory 3.
                case 21:
                    hairNo = 3;
                    break;
                case 22:
                    clothesNo = 4;
                    break;
                case 23:
                    accessoryNo = 3;
                    break;

            }
        }

        if (clothesNo >= 0)
        {
            // clothesNo starts at 1 for normal items, so GIRL_CLOTHES[0] is never chosen here.
            clothesName = ImgDatas.Instance.GIRL_CLOTHES[clothesNo];
        }
        else
        {
            clothesName = null;
        }
        // Accessory indexes 0 to 3 select GIRL_ACCESSORY entries directly.
        if (accessoryNo >= 0)
        {
            accessoryName = ImgDatas.Instance.GIRL_ACCESSORY[accessoryNo];
        }
        else
        {
            accessoryName = null;
        }
        gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hairNo, clothesName, accessoryName);
    }


    private void taroLookChange(string faceName)
    {
        // The stored Taro item is 1-based, and 0 means none. For example, 2 selects
        // TARO_CLOTHES[1], and 0 passes a null look.
        int lookNo = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.TARO_ITEM_ON);

        string look = null;
        if (lookNo > 0)
        {
            look = ImgDatas.Instance.TARO_CLOTHES[lookNo - 1];
        }
        gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(faceName, look);
    }
    //------------------------------------------------------------------------------------------------------------------
    //  男キャラオブジェ探し
    //------------------------------------------------------------------------------------------------------------------
    private GameObject findMenObject(string characterName)
    {
        // Only the first three men names map to objects. Any other name, including LEEJAEHA,
        // returns null.
        if (Localization.Get("HATAERIM").Equals(characterName))
        {
            return gObjMens[0];
        }
        else if (Localization.Get("SEOYEONGJO").Equals(characterName))
        {
            return gObjMens[1];
        }
        else if (Localization.Get("LEEUHA").Equals(characterName))
        {
            return gObjMens[2];
        }
        return null;
    }
    //------------------------------------------------------------------------------------------------------------------
    //  クラス位置
    //------------------------------------------------------------------------------------------------------------------
    private Vector3 setChrPos(DialogTable story_data)
    {
        // Picks the slot from the speaker group and chrPos. For example, NARI with chrPos 2 gives
        // (160, -96, 0). An empty name or a chrPos other than 0, 1 or 2 gives (0, 0, 0).
        Vector3 vecPos = new Vector3(0, 0, 0);

        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character) ||
                    Localization.Get("TARO").Equals(story_data.character) ||
                    Localization.Get("HATAERIM").Equals(story_data.character) ||
                    Localization.Get("SEOYEONGJO").Equals(story_data.character) ||
                    Localization.Get("LEEUHA").Equals(story_data.character) ||
                    Localization.Get("LEEJAEHA").Equals(story_data.character))
            {
                if (story_data.chrPos == 0)
                {
                    vecPos = mVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    vecPos = mVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    vecPos = mVecRight;
                }
            }
            else if (Localization.Get("NARI").Equals(story_data.character) ||
                        Localization.Get("TEACHER").Equals(story_data.character))
            {
                if (story_data.chrPos == 0)
                {
                    vecPos = mOtherGirlVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    vecPos = mOtherGirlVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    vecPos = mOtherGirlVecRight;
                }
            }
            else
            {
                if (story_data.chrPos == 0)
                {
                    vecPos = mOtherVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    vecPos = mOtherVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    vecPos = mOtherVecRight;
                }
            }
        }
        return vecPos;
    }

    /// <summary>
    /// Sets up the controls over a shown illustration and hides the ad banner and the bottom bar.
    /// Skinship mode shows the count, the touch buttons and only the back button. Other
    /// illustrations show back, save and share.
    /// </summary>
    public void illustOnByObjectOnOff()
    {
        if (mSkinShipFlag)
        {
            gObjSkinShipCount.SetActive(true);
            gObjTouchGroup.SetActive(true);
            List<SkinShipBtnData> m_SkinShipBtnData = DataInfo.Instance.getSkinShipBtnDataList();
            // Button data entry i positions touch_(i+1). For example, entry 0 moves touch_1 to its
            // x and y. The touch group needs one child per data entry.
            for (int i = 0; i < m_SkinShipBtnData.Count; i++)
            {
                string m_TouchName = Strings.Instance.sbBuilder().AppendFormat("touch_{0}", (i + 1)).ToString();
                gObjTouchGroup.transform.FindChild(m_TouchName).transform.localPosition = new Vector3(m_SkinShipBtnData[i].x, m_SkinShipBtnData[i].y, 0);
            }
            gObjButtomBtnBackStory.SetActive(true);
        }
        else
        {
            gObjButtomBtnBackStory.SetActive(true);
            gObjButtomBtnSave.SetActive(true);
            gObjButtomBtnTwitter.SetActive(true);
            //트위터 공유 체크
            string twitterPostKey = Strings.Instance.sbBuilder()
                                   .AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_TWITTER_POST, mDateNo)
                                   .ToString();
            // When this date's share reward has already been claimed, SetButtons hides share and
            // moves save into its place.
            if (PlayerPrefsManager.Instance.getPrefsBoolean(twitterPostKey))
            {
                SetButtons();
            }
        }
        ZucksADManager.Instance.BannerHide();
        gObjButtom.SetActive(false);
    }
    //--------------------------------------------------------------
    public void illustOffByObjectOnOff()
    {
        // Reverses illustOnByObjectOnOff: the talk box, banner and bottom bar return and the
        // illustration hides.
        gObjTalkBox.SetActive(true);
        gObjIllust.SetActive(false);
        ZucksADManager.Instance.BannerShow();
        gObjButtom.SetActive(true);
    }
    /// <summary>
    /// Completion callback for both halves of the black fade. The first call, with mBgAni set,
    /// happens when the screen is fully black: it swaps the background if requested and starts the
    /// fade back, with this same callback. The second call releases the click lock and hides the
    /// overlay. It then advances with playNext if mFadeInOut was set, or finishes the waiting row
    /// with bindCharacterAndMent.
    /// </summary>
    public void animationEnd(GameObject obj)
    {
        if ("BlackBgPanel".Equals(obj.name))
        {
            if (mBgAni)
            {
                mBgAni = false;
                if (mBackGroundChange)
                {
                    mBackGroundChange = false;
                    // The sprite comes from mStory_data, the row that started the fade.
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D =
                                        Main.Instance.findBackground(mStory_data.background);
                }

                TweenAlpha ta =
                    TweenScript.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
                EventDelegate ed = TweenScript.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(ta.onFinished, ed);
            }
            else
            {
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive(false);
                if (mFadeInOut)
                {
                    mFadeInOut = false;
                    playNext();
                }
                else
                {
                    bindCharacterAndMent();
                }
            }

        }
    }

    /// <summary>
    /// Share message for the date, using the same date groups as the title. The localized download
    /// link fills the template. Dates outside 0 to 5 give an empty string.
    /// </summary>
    private string GetTwitterMent(int dateNo)
    {
        if (dateNo.Equals(0) || dateNo.Equals(4))
        {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("HATAERIM_DATE_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
        }
        else if (dateNo.Equals(2) || dateNo.Equals(5))
        {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("SEOYEONGJO_DATE_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
        }
        else if (dateNo.Equals(1) || dateNo.Equals(3))
        {
            return Strings.Instance.sbBuilder().AppendFormat(Localization.Get("LEEUHA_DATE_TWITTER_MENT"), Localization.Get("DOWNLOAD-URL")).ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs after the back button, directly or through the confirmation popup. A refusal does
    /// nothing. On a skinship illustration (tag_type 5) it hides the skinship controls and plays
    /// "IllustClose". Any other illustration ends the date through storyEnd.
    /// </summary>
    private void SkinShipEnd(bool bOK, System.Object caller)
    {
        if(!bOK) return;

        if (mStory_data.tag_type == 5)
        {
            gObjButtomBtnBackStory.SetActive(false);
            gObjButtomBtnSave.SetActive(false);
            gObjButtomBtnTwitter.SetActive(false);
            gObjTouchGroup.SetActive(false);
            gObjSkinShipCount.SetActive(false);
            gObjIllust.GetComponent<Animation>().Play("IllustClose");
        }
        else
        {
            storyEnd();
        }
    }

    /// <summary>
    /// Polls once per frame until the illustration's animation stops, so the help popup opens only
    /// after "IllustOpen" has finished.
    /// </summary>
    private IEnumerator SkinshipPopUpWaitOpen()
    {
        while (gObjIllust.GetComponent<Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        string popupTxt = Localization.Get("SKINSHIP_HELP_POPUP_MENT");
        tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", popupTxt);
    }
    #region Twitter Post Success

    /// <summary>
    /// A finished video ad refills the current character's count to 5, the same as a purchase.
    /// </summary>
    private void VideoAdsComplate()
    {
        chargeSkinShipCount();
    }

    /// <summary>
    /// Gives 300 gold once per date for a successful share, tracked by a DATE_TWITTER_POST flag
    /// keyed by mDateNo. It refreshes the gold shown in the title bar and hides the share button. A
    /// repeat share only opens a notice.
    /// </summary>
    private void OnPostSuccess()
    {
        int dateNo = mDateNo;
        string m_PlayerPrefsDate = Strings.Instance.sbBuilder()
                                   .AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.DATE_TWITTER_POST, dateNo)
                                   .ToString();
        if (!PlayerPrefsManager.Instance.getPrefsBoolean(m_PlayerPrefsDate))
        {
            PlayerPrefsManager.Instance.setPrefsGold(300);
            Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
            PlayerPrefsManager.Instance.setPrefsBoolean(m_PlayerPrefsDate, true);
            string m_PopupMent = Strings.Instance.sbBuilder().AppendFormat("[1a2e45]{0}{1}{2}[-]", Localization.Get("HEART"), 300, Localization.Get("GET_MENT")).ToString();
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", m_PopupMent);
            SetButtons();
        }
        else
        {
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", "[1a2e45]既にハートを受けてい[-]");
        }
    }
    #endregion
    #region Screenshot Save
    /// <summary>
    /// Hides share and moves save to share's old position, so no gap is left where share was.
    /// </summary>
    private void SetButtons()
    {
        gObjButtomBtnTwitter.SetActive(false);
        gObjButtomBtnSave.transform.localPosition = gObjButtomBtnTwitter.transform.localPosition;
    }

    /// <summary>
    /// "DENIED" and "TIMEOUT" open the failure notice. Any other value is treated as a saved path
    /// and opens the success notice.
    /// </summary>
    private void ScreenshotSaved(string path)
    {
        string messageText = string.Empty;

        switch (path)
        {
            case "DENIED":
                messageText = Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;
            case "TIMEOUT":
                messageText = Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;
            default:
                messageText = Localization.Get("ILLUST_SAVE_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;
        }
    }

    /// <summary>
    /// Handles the image-save event with the same rule as ScreenshotSaved: the two fixed strings
    /// mean failure and anything else means success.
    /// </summary>
    private void ImageSaved(string path)
    {
        string messageText = string.Empty;
        switch (path)
        {
            case "DENIED":
                messageText = Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;
            case "TIMEOUT":
                messageText = Localization.Get("ILLUST_SAVE_FAIL_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;
            default:
                messageText = Localization.Get("ILLUST_SAVE_LINES");
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", messageText);
                break;

        }
    }
    #endregion
}
