/*
 * Plays the date-start dialogue for the current episode. OnEnable reads the episode number, picks
 * the man index and title, and asks DataPaser to load that date's data, which Start then reads as
 * a DialogTable list. playData shows one row at a time from mIndex, and the "next" button advances
 * it. Any background change after the first goes through two black panel tweens with clicks
 * blocked via Main.mBtnClickOff, and animationEnd finishes the row. A row whose end is 10 stores
 * the date-start flag and returns home, while giving up stores the magic test flag instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class DateStart_Event : EventManager
{
    //================================================latest
    public static int mEpisodeNo = 0;
    public GameObject gObjBackGround;
    public GameObject gObjSaebom;
    public GameObject gObjTaro;
    /// <summary>
    /// Order matters: findMenObject maps three localization names to indices 0, 1 and 2.
    /// </summary>
    public GameObject[] gObjMens;
    public GameObject gObjTalkBox;
    public GameObject gObjBlackBg;
    public GameObject gObjBtnGroup;
    public GameObject gObjGiveUp;
    public GameObject gObjReady;
    public UILabel uiLabelTitle;
    public UILabel uiLabelName;
    public UILabel uiLabelTalk;
    public CameraShake mCameraShake;

    private List<int> mReTableIdx = new List<int>();
    private List<DialogTable> mList_story;
    private DialogTable mStory_data;


    /// <summary>
    /// Positions for chrPos 0, 1 and 2 used by setChrPos; all three share y = -55.
    /// </summary>
    private Vector3 mVecLeft = new Vector3(-160f, -55f, 0f);
    private Vector3 mVecCenter = new Vector3(0f, -55f, 0f);
    private Vector3 mVecRight = new Vector3(160f, -55f, 0f);

    /// <summary>
    /// True between the two black panel tweens, so animationEnd can tell whether the first or the
    /// second tween has just finished.
    /// </summary>
    private bool mBgAni = false;
    /// <summary>
    /// Set only by playBlackBg type 1; it tells animationEnd to swap the background sprite after
    /// the first tween.
    /// </summary>
    private bool mBackGroundChange = false;
    private bool mMagicTestSuccessFailFlag = false;
    private int mSuccessFailNo = 0;
    /// <summary>
    /// Row index into mList_story. It starts at 1, so row 0 is never played, and "ready" resets it
    /// to 1.
    /// </summary>
    private int mIndex = 1;
    /// <summary>
    /// True until the first row that has a background: that one is set directly, and later ones go
    /// through the black panel.
    /// </summary>
    private bool mBasicBackground = true;
    private int mListStoryCount;
    /// <summary>
    /// Stays -1 for any episode other than 4, 8 or 14, and is passed to getDateStartData unchanged.
    /// </summary>
    private int mMenNo = -1;


    //================================================latest


    void OnEnable()
    {
        mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);

        string sTitle = string.Empty;

        // Episodes 4, 8 and 14 select man 0, 1 and 2 and their title; any other episode leaves the
        // title empty.
        switch (mEpisodeNo)
        {
            case 4:
                mMenNo = 0;
                sTitle = Localization.Get("TAERIM_ASK_OUT");
                break;
            case 8:
                mMenNo = 1;
                sTitle = Localization.Get("YEONGJO_ASK_OUT");
                break;
            case 14:
                mMenNo = 2;
                sTitle = Localization.Get("UHA_ASK_OUT");
                break;
        }

        uiLabelTitle.text = sTitle;

        // Unity runs OnEnable before Start, so this load happens before Start reads
        // getDialogTableList.
        MonoSingleton<DataPaser>.Instance.getDateStartData(mMenNo);
    }

    // Use this for initialization
    void Start()
    {
        mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();

        playData();
    }

    public override void OnClick(GameObject gui)
    {
        // Clicks are ignored while the black panel tweens run; animationEnd or playNext clears the
        // block.
        if (Main.mBtnClickOff)
            return;
        

        // "next" skips the button sound, so advancing the dialogue is silent unless the row plays
        // its own sound.
        if (!"next".Equals(gui.name))
            MonoSingleton<Main>.Instance.playSingleffect("e_button");

        if ("back".Equals(gui.name))
            MonoSingleton<Main>.Instance.onClickBackBtn();
        else if ("next".Equals(gui.name))
            playNext();

        else if ("style_check".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
        else if ("give_up".Equals(gui.name))
        {
            string strDesc = Localization.Get("GIVE_UP_LINES");
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", strDesc, giveUpCallBack, null, true);
        }
        else if ("ready".Equals(gui.name))
        {
            // Restarts the dialogue from row 1 with a freshly fetched list. mBasicBackground is
            // not reset, so on a replay every background row goes through the black panel.
            mIndex = 1;
            gObjTalkBox.SetActive(true);
            gObjBtnGroup.SetActive(false);
            mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
            playData();
        }
    }

    private void giveUpCallBack(bool bOK, object caller)
    {
        if (bOK)
        {
            // The key <MAGIC_TEST>_<episode> is built before mEpisodeNo is cleared, because it
            // needs the old value.
            string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",
            MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST,
            mEpisodeNo.ToString()).ToString();

            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);
            mEpisodeNo = 0;
            Saebom.mMagicClothesFlag = false;
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
    }

    private void playBlackBg(int type)
    {
        // Clicks stay blocked until the second tween finishes in animationEnd.
        Main.mBtnClickOff = true;
        mBgAni = true;

        switch (type)
        {
            case 1:
                mBackGroundChange = true;
                break;
            case 2: 

                break;
        }

        gObjBlackBg.SetActive(true);

        // The first tween's finish calls animationEnd, which is looked up by the name
        // "animationEnd", so that string must match the method.
        TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);
        EventDelegate tweenAlphaDelegate = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(tweenAlpha.onFinished, tweenAlphaDelegate);
    }

    public void playData()
    {
        // There is no bounds check here: the list must reach a row whose end is 10 before mIndex
        // runs past its last row.
        mStory_data = mList_story[mIndex];
        if (mStory_data.end == 10)
        {
            storyEnd();
        }
        else
        {
            soundPlay(mStory_data);
            // An empty background string keeps the current background.
            if (!string.Empty.Equals(mStory_data.background))
            {
                if (mBasicBackground)
                {
                    mBasicBackground = false;
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }
                else
                {
                    // Characters are hidden, and this row's character and line are bound later in
                    // animationEnd, which is why this branch returns early.
                    defaultCharacterOff();
                    playBlackBg(1);
                    return;
                }
            }
            bindCharacterAndMent();
        }
    }

    private void bindCharacterAndMent()
    {
        setCharacter(mStory_data);
        PlayStoryMent(mStory_data);
    }

    public void PlayStoryMent(DialogTable story_data)
    {
        uiLabelName.text = story_data.name;
        uiLabelTalk.text = story_data.line_0;
    }

    private void defaultCharacterOff()
    {
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);
        for (int i = 0; i < gObjMens.Length; i++)
        {
            gObjMens[i].SetActive(false);
        }
    }

    public void setCharacter(DialogTable story_data)
    {
        // Every row starts by hiding all characters, so only this row's speaker is visible; an
        // empty or unknown character leaves no one on screen.
        defaultCharacterOff();
        GameObject characterObject = findCharacter(story_data);
        if (characterObject != null)
        {
            // Rows with ani 5 or 6 keep the character's current position.
            if (story_data.ani != 5 && story_data.ani != 6)
            {
                Vector3 vecPos = setChrPos(story_data);
                // For Taro the inner child "Taro" is moved, not the outer object.
                if ("Taro".Equals(characterObject.name))
                {
                    characterObject.transform.FindChild("Taro").localPosition = vecPos;
                }
                else
                {
                    characterObject.transform.localPosition = vecPos;
                }
            }
        }
        string faceName = story_data.face_0;
        if (characterObject != null)
        {
            if (!string.Empty.Equals(story_data.character))
            {
                if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
                {
                    saebomLookChange(faceName);
                }
                else if (Localization.Get("HATAERIM").Equals(story_data.character) || Localization.Get("SEOYEONGJO").Equals(story_data.character) || Localization.Get("LEEUHA").Equals(story_data.character))
                {
                    // The face name carries a number after its first underscore: for "face_1" the
                    // animated face is shown, and any other number shows the static sprite named
                    // faceName. A name without an integer in that position makes int.Parse throw.
                    int aniCase = int.Parse(faceName.Split('_')[1]);
                    
                    if (aniCase == 1)
                    {
                        characterObject.transform.FindChild("face").gameObject.SetActive(false);
                        characterObject.transform.FindChild("face_ani").gameObject.SetActive(true);
                    }
                    else
                    {
                        characterObject.transform.FindChild("face").gameObject.SetActive(true);
                        characterObject.transform.FindChild("face_ani").gameObject.SetActive(false);
                        characterObject.transform.FindChild("face").GetComponent<UISprite>().spriteName = faceName;
                    }
                }
                else if (Localization.Get("LEEJAEMIN").Equals(story_data.character) || Localization.Get("LEEJAEHA").Equals(story_data.character))
                {
                    if (Localization.Get("LEEJAEMIN").Equals(story_data.character))
                    {
                        characterObject.transform.FindChild("face").gameObject.SetActive(true);
                        characterObject.transform.FindChild("face_ani").gameObject.SetActive(false);
                        characterObject.transform.FindChild("face").GetComponent<UISprite>().spriteName = faceName;
                    }
                    else if (Localization.Get("LEEJAEHA").Equals(story_data.character))
                    {
                        int aniCase = int.Parse(faceName.Split('_')[1]);
                        
                        if (aniCase == 1)
                        {
                            characterObject.transform.FindChild("face").gameObject.SetActive(false);
                            characterObject.transform.FindChild("face_ani").gameObject.SetActive(true);
                        }
                        else
                        {
                            characterObject.transform.FindChild("face").gameObject.SetActive(true);
                            characterObject.transform.FindChild("face_ani").gameObject.SetActive(false);
                            characterObject.transform.FindChild("face").GetComponent<UISprite>().spriteName = faceName;
                            
                        }
                    }
                }
                else if (Localization.Get("TARO").Equals(story_data.character))
                {
                    taroLookChange(faceName);
                }
                else
                {
                    characterObject.GetComponent<UISprite>().spriteName = faceName;
                }
            }
            // The character is shown only after its position and look have been set.
            characterObject.SetActive(true);
        }
    }

    private GameObject findCharacter(DialogTable story_data)
    {
        // Stays null when the character is empty or unknown, and setCharacter then shows nobody.
        GameObject characterObject = null;

        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character))
            {
                characterObject = gObjSaebom;
            }
            else if (Localization.Get("HATAERIM").Equals(story_data.character) || Localization.Get("SEOYEONGJO").Equals(story_data.character) || Localization.Get("LEEUHA").Equals(story_data.character) || Localization.Get("LEEJAEMIN").Equals(story_data.character) || Localization.Get("LEEJAEHA").Equals(story_data.character))
            {
                characterObject = findMenObject(story_data.character);
            }
            else if (Localization.Get("TARO").Equals(story_data.character))
            {
                characterObject = gObjTaro;
            }
        }

        return characterObject;
    }

    private void saebomLookChange(string faceName)
    {
        // Slot values map to fixed groups. For example, 1/4/7 give hairNo 0/1/2 and 21 gives 3.
        // If several slots hold the same group, the later slot wins.
        int hairNo = -1, clothesNo = -1, accessoryNo = -1;
        string strClothesName = null;
        string strAccessoryName = null;
        // Each group number stays -1 when no slot holds that group. A hairNo of -1 is passed on as
        // is, while -1 clothes or accessory become null names.
        for (int i = 0; i < 3; i++)
        {
            string sPrefsKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",
                                        MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON,
                                        i.ToString()).ToString();

            int value = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(sPrefsKey);
            switch (value)
            {
                case 1:
                case 4:
                case 7:
                    if (value == 1) hairNo = 0;
                    else if (value == 4) hairNo = 1;
                    else if (value == 7) hairNo = 2;
                    break;
                case 2:
                case 5:
                case 8:
                    // Clothes numbers start at 1, so value 2 picks GIRL_CLOTHES[1] and index 0 is
                    // never chosen from these slots.
                    if (value == 2) clothesNo = 1;
                    else if (value == 5) clothesNo = 2;
                    else if (value == 8) clothesNo = 3;
                    break;
                case 3:
                case 6:
                case 9:
                    if (value == 3) accessoryNo = 0;
                    else if (value == 6) accessoryNo = 1;
                    else if (value == 9) accessoryNo = 2;
                    break;
                case 21:
                    if (value.Equals(21)) hairNo = 3;
                    break;
                case 22:
                    if (value.Equals(22)) clothesNo = 4;
                    break;
                case 23:
                    if (value.Equals(23)) accessoryNo = 3;
                    break;
                default:
                    break;

            }
        }
        if (clothesNo >= 0)
        {
            strClothesName = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[clothesNo];
        }
        else
        {
            strClothesName = null;
        }

        if (accessoryNo >= 0)
        {
            strAccessoryName = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessoryNo];
        }
        else
        {
            strAccessoryName = null;
        }

        gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hairNo, strClothesName, strAccessoryName);
    }

    private void taroLookChange(string faceName)
    {
        // A value of 0 or less means no Taro clothes, and n picks TARO_CLOTHES[n - 1], so 1 picks
        // index 0.
        int taroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);
        
        string clothes = null;
        if (taroItemNo > 0)
        {
            clothes = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[taroItemNo - 1];
        }

        gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(faceName, clothes);
    }

    private GameObject findMenObject(string characterName)
    {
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
        // Any other name returns null.
        return null;
    }

    private Vector3 setChrPos(DialogTable story_data)
    {
        // Defaults to the origin when the character is empty or unknown, or when chrPos is not 0,
        // 1 or 2.
        Vector3 vecPos = new Vector3(0f, 0f, 0f);
        if (!string.Empty.Equals(story_data.character))
        {
            if (Localization.Get("SAEBOM_FULLNAME").Equals(story_data.character)
                || Localization.Get("TARO").Equals(story_data.character)
                || Localization.Get("HATAERIM").Equals(story_data.character)
                || Localization.Get("SEOYEONGJO").Equals(story_data.character)
                || Localization.Get("LEEUHA").Equals(story_data.character)
                || Localization.Get("LEEJAEMIN").Equals(story_data.character)
                || Localization.Get("LEEJAEHA").Equals(story_data.character)
                )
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
        }
        return vecPos;
    }

    public void playNext()
    {
        Main.mBtnClickOff = false;
        // mIndex advances before playData runs, so each click moves exactly one row.
        mIndex++;
        playData();
    }

    public void soundPlay(DialogTable story_data)
    {
        // Empty strings mean no sound effect and no music change for this row.
        if (!string.Empty.Equals(story_data.sound_effect))
        {
            MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect, false, 0f, 0f);
        }
        if (!string.Empty.Equals(story_data.bgm))
        {
            MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
        }
    }

    public void storyEnd()
    {
        // DateMap_Event reads this flag to show its date-end button.
        Home_Event.mDateStartFlag = true;

        // Stores true under <DATE_START>_<episode>.
        string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",
            MonoSingleton<PlayerPrefsManager>.Instance.DATE_START,
            mEpisodeNo.ToString()).ToString();
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(key, true);

        MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
    }

    public void animationEnd(GameObject obj)
    {
        // Both black panel tweens end here; a panel with any other name makes the call do nothing.
        if ("BlackBgPanel".Equals(obj.name))
        {
            // First finish: swap the background if requested, then start the second tween, which
            // also returns here.
            if (mBgAni)
            {
                mBgAni = false;
                if (mBackGroundChange)
                {
                    mBackGroundChange = false;
                    // mStory_data is still the row that started the fade, because clicks were
                    // blocked in between.
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }

                TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
                EventDelegate tweenAlphaDelegate = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tweenAlpha.onFinished, tweenAlphaDelegate);
            }
            else
            {
                // Second finish: re-enable clicks, hide the panel and show the row's character and
                // line, which completes the step playData skipped.
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive(false);
                bindCharacterAndMent();
            }
        }
    }
}
