/*
 * Runs a magic-test dialog scene for one episode and scores the outcome. OnEnable maps the saved
 * episode number to a character index, requests that index's data and builds the look-check-fail
 * dialog. Start then shows either the intro or the choice buttons. Each "next" click goes through
 * OnClick, which uses mStartFlag, mLookFailFlag and mMagicTestSuccessFailFlag to pick the phase,
 * then advances rows through playNext and playData. Background swaps and fades pause the flow
 * through an alpha tween on the black panel, which calls back into animationEnd to finish the row.
 * storyEnd compares the saved Taro item with the one worn now to choose the success or fail
 * dialog, and on its second call saves completion and leaves.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 매직 테스트로 끌리아  설정
/// </summary>
public class MagicTest_Event : EventManager
{
    //------------------------------------------------------------------------//

    public GameObject gObjBackGround;

    public GameObject gObjSaebom;
    public GameObject gObjTaro;

    /// <summary>
    /// Indexed by mMenNo in startUI and by findMenObject: 0, 1 and 2 each hold one tested
    /// character, and 3 is shared by JAEMIN and JAEHA.
    /// </summary>
    public GameObject[] gObjMens;

    public GameObject gObjTalkBox;
    public GameObject gObjBlackBg;
    public GameObject gObjBtnGroup;
    public GameObject gObjGiveUp;
    public GameObject gObjReady;
    public GameObject gObjSkillPanel;

    public UILabel uiLabelName;
    public UILabel uiLabelTalk;

    public CameraShake mCameraShake;
    //------------------------------------------------------------------------//

    private List<DialogTable> mList_story;
    /// <summary>
    /// The row playData is showing now; animationEnd reads its background after a fade, and
    /// saebomMagicLookChange redraws it.
    /// </summary>
    private DialogTable mStory_data;

    /// <summary>
    /// Row position in mList_story; playNext increments before calling playData, so after row n the
    /// next click shows row n+1.
    /// </summary>
    private int mIndex;

    private List<int> mReTableIdx = new List<int>();
    //------------------------------------------------------------------------//

    private Vector3 mVecLeft = new Vector3(-160.0f, -55.0f, 0.0f);
    /// <summary>
    /// setChrPos maps chrPos 0, 1 and 2 to left, center and right; all three share the same y of
    /// -55.
    /// </summary>
    private Vector3 mVecCenter = new Vector3(0.0f, -55.0f, 0.0f);
    private Vector3 mVecRight = new Vector3(160.0f, -55.0f, 0.0f);

    /// <summary>
    /// The first row with a background sets it directly; every later background goes through the
    /// black fade in playBlackBg(1).
    /// </summary>
    private bool mBasicBackground = true;

	/// <summary>
	/// True while the panel is fading to black; animationEnd uses it to tell the first half of the
	/// fade from the second.
	/// </summary>
	private bool mBgAni;
	/// <summary>
	/// Set by playBlackBg(1); makes animationEnd swap the background while the screen is covered.
	/// </summary>
	private bool mBackGroundChange;
	/// <summary>
	/// Set for rows with ani 1; the next "next" click then fades to black, and animationEnd calls
	/// playNext afterwards.
	/// </summary>
	private bool mFadeInOut;
    //------------------------------------------------------------------------//

	private bool mStartFlag;
    /// <summary>
    /// Static, so its value outlives this instance; set before leaving for the home scene so a
    /// later startUI takes the button branch.
    /// </summary>
    public static bool mLookFailFlag;

    /// <summary>
    /// Set once the success or fail dialog is loaded; from then on "next" counts rows down, and
    /// storyEnd takes its finishing branch.
    /// </summary>
    private bool mMagicTestSuccessFailFlag;
    /// <summary>
    /// 1 after magicTestSuccess and 2 after magicTestFail; storyEnd pays gold only for 1.
    /// </summary>
    private int mSuccessFailNo;

    /// <summary>
    /// Stays -1 for any episode other than 5, 9 or 13.
    /// </summary>
    private int mMenNo = -1;
    public static int mEpisodeNo;

    public static bool mMagicTestFlag;

    //------------------------------------------------------------------------//

    /// <summary>
    /// 스토리 전체 데이터 수
    /// </summary>
    private int mListStoryCount;
    //------------------------------------------------------------------------//

    private void OnEnable()
    {
        // OnEnable runs before Start, so mMenNo and the look-fail list are ready when startUI
        // reads them.
        MonoSingleton<Main>.Instance.playBgm("bgm_contest");
        mMagicTestFlag = true;

        mEpisodeNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.EPISODE_NO);

        // Episode 5 maps to index 1, 9 to 2 and 13 to 0; the index picks the dialog tables, the
        // intro character and the name label.
        switch(mEpisodeNo)
        {
            case 5:
                mMenNo = 1;
                break;

            case 9:
                mMenNo = 2;
                break;

            case 13:
                mMenNo = 0;
                break;
        }

        MonoSingleton<DataPaser>.Instance.getMagicTestData(mMenNo);
        // Built up front so checkTaroLook can play it at once if Taro wears no item.
        makeLookCheckFailDialogTable(mMenNo);
    }

    /// <summary>
    /// Converts a string table into DialogTable rows: column 0 fills both character and name, 1 the
    /// face, 2 the position parsed as an int, and 3 the spoken line. int.Parse throws if column 2
    /// is not numeric.
    /// </summary>
    private void makeLookCheckFailDialogTable(int menNo)
    {
        string[][] tableList = null;

        switch (menNo)
        {
            case 0:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_0;
                break;

            case 1:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_1;
                break;

            case 2:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_LOOK_CHECK_FAIL_2;
                break;
        }

        // Replaces any earlier list; the count is reset below so the countdown in OnClick matches
        // this list.
        mList_story = new List<DialogTable>();

        for (int i = 0; i < tableList.Length; i++)
        {
            DialogTable data = new DialogTable();

            data.character = tableList[i][0];
            data.name = tableList[i][0];
            data.face_0 = tableList[i][1];
            data.chrPos = int.Parse(tableList[i][2]);
            data.line_0 = tableList[i][3];

            mList_story.Add(data);
        }

        mListStoryCount = mList_story.Count;
    }

    /// <summary>
    /// Same row layout as makeLookCheckFailDialogTable, filled from the success table for the given
    /// index.
    /// </summary>
    private void magicTestSuccessDialogTable(int menNo)
    {
        string[][] tableList = null;

        switch (menNo)
        {
            case 0:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_0;
                break;

            case 1:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_1;
                break;

            case 2:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_SUCCESS_2;
                break;
        }

        mList_story = new List<DialogTable>();

        for (int i = 0; i < tableList.Length; i++)
        {
            DialogTable data = new DialogTable();

            data.character = tableList[i][0];
            data.name = tableList[i][0];
            data.face_0 = tableList[i][1];
            data.chrPos = int.Parse(tableList[i][2]);
            data.line_0 = tableList[i][3];

            mList_story.Add(data);
        }

        mListStoryCount = mList_story.Count;
    }

    /// <summary>
    /// Same row layout, filled from a fail table; replaces mList_story and resets the countdown.
    /// </summary>
    private void magicTestFailDialogTable(int menNo)
    {
        string[][] tableList = null;

        switch (menNo)
        {
            case 0:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
                break;

            case 1:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
                break;

            case 2:
                tableList = MonoSingleton<StringDatas>.Instance.MAGIC_TEST_FAIL_0;
                break;
        }

        mList_story = new List<DialogTable>();

        for (int i = 0; i < tableList.Length; i++)
        {
            DialogTable data = new DialogTable();

            data.character = tableList[i][0];
            data.name = tableList[i][0];
            data.face_0 = tableList[i][1];
            data.chrPos = int.Parse(tableList[i][2]);
            data.line_0 = tableList[i][3];

            mList_story.Add(data);
        }

        mListStoryCount = mList_story.Count;
    }

    private void Start()
    {
        startUI();
    }

    /// <summary>
    /// Routes every button by its GameObject name.
    /// </summary>
    public override void OnClick(GameObject gui)
    {
        // The flag is raised during fades, moves and skill cuts, so clicks are dropped until those
        // finish.
        if (Main.mBtnClickOff == true)
        {
            return;
        }

        // Only "next" skips the button sound.
        if ("next".Equals(gui.name) == false)
        {
            MonoSingleton<Main>.Instance.playSingleffect("e_button");
        }

        if ("back".Equals(gui.name))
        {
            MonoSingleton<Main>.Instance.onClickBackBtn();
        }

        else if ("next".Equals(gui.name))
        {
			// Phases are checked in this order: main story after "ready", the look-fail dialog,
			// the result dialog, and otherwise the first click after the intro, which runs the
			// Taro check.
			if (mStartFlag == true)
			{
				if (mFadeInOut == true)
				{
					playBlackBg(2);
				}
				else
				{
					playNext();
				}
			}
            else if (mLookFailFlag == true)
            {
                // Countdown shows every row once. Example with 3 rows: row 0 is already shown;
                // clicks leave 2 (row 1), then 1 (row 2), then 0, which brings up the buttons.
                mListStoryCount--;

                if (mListStoryCount > 0)
                {
                    playNext();
                }
                else
                {
                    // 코디 버튼 보여줌
                    defaultCharacterOff();
                    saebomAndTaro();

                    gObjTalkBox.SetActive(false);
                    gObjBtnGroup.SetActive(true);

                    // After a failed look check, only giving up is offered; "ready" stays hidden
                    // until startUI finds Taro wearing an item.
                    gObjGiveUp.SetActive(true);
                    gObjReady.SetActive(false);
                }
            }
            else if (mMagicTestSuccessFailFlag == true)
            {
                // Same countdown as the look-fail phase; when it reaches 0, storyEnd sees
                // mMagicTestSuccessFailFlag and finishes the test.
                mListStoryCount--;

                if (mListStoryCount > 0)
                {
                    playNext();
                }
                else
                {
                    storyEnd();
                }
            }
            else
            {
                checkTaroLook();
            }
        }

        else if ("style_check".Equals(gui.name))
        {
            // Raised before the scene change so that startUI, when this scene starts again, shows
            // the buttons instead of the intro.
            mLookFailFlag = true;
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
        else if ("give_up".Equals(gui.name))
        {
            string giveLines = Localization.Get("GIVE_UP_LINES");

            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", giveLines, 
                new Popup.CALLBACK(giveUpCallBack), 
                null, true);
        }
        else if ("ready".Equals(gui.name))
        {
            // The main story starts at index 1 of the DataInfo list, so row 0 is not shown. It
            // ends through a row with end 10, because mListStoryCount is not reset here.
            mStartFlag = true;
            mLookFailFlag = false;
            mIndex = 1;

            gObjTalkBox.SetActive(true);
            gObjBtnGroup.SetActive(false);
            mList_story = MonoSingleton<DataInfo>.Instance.getDialogTableList();
            playData();
        }
    }

    /// <summary>
    /// Only on OK: marks the episode's test as done under the key
    /// "&lt;MAGIC_TEST&gt;_&lt;episode&gt;", clears the static flags, and goes back. This is the
    /// same saving that storyEnd does.
    /// </summary>
    private void giveUpCallBack(bool bOK, object caller)
    {
        if (bOK == true)
        {
            string prefsKey = MonoSingleton<Strings>.Instance.sbBuilder()
                .AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST, mEpisodeNo).ToString();

            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(prefsKey, true);

            mLookFailFlag = false;
            mMagicTestFlag = false;
            mEpisodeNo = 0;

            Saebom.mMagicClothesFlag = false;

            MonoSingleton<Main>.Instance.onClickBackBtn();
        }
    }

    /// <summary>
    /// A TARO_ITEM_ON value of 0 means Taro wears no item, which taroLookChange also treats as no
    /// clothes. The look-fail dialog then plays from mIndex, which is 0 on the first run.
    /// </summary>
    private void checkTaroLook()
    {
        int tmpTaroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);

        if (tmpTaroItemNo == 0)
        {
            mLookFailFlag = true;
            playData();
        }
        else
        {
            mLookFailFlag = false;

            // 코디 버튼 보여줌
            defaultCharacterOff();
            saebomAndTaro();

            gObjTalkBox.SetActive(false);
            gObjBtnGroup.SetActive(true);
            gObjGiveUp.SetActive(false);
            gObjReady.SetActive(true);
        }
    }

    /// <summary>
    /// Taro is placed through its child "Taro", as setCharacter and CharacterMove do; the null
    /// faces keep each character's default expression.
    /// </summary>
    private void saebomAndTaro()
    {
        gObjSaebom.transform.localPosition = mVecLeft;
        gObjSaebom.SetActive(true);

        gObjTaro.transform.FindChild("Taro").localPosition = mVecRight;
        gObjTaro.SetActive(true);

        saebomLookChange(null);
        taroLookChange(null);
    }

    /// <summary>
    /// One branch is for arrival with mLookFailFlag set, which shows the buttons by the current
    /// Taro item; the other is the intro, showing the tested character on the right.
    /// </summary>
    private void startUI()
    {
        if (mLookFailFlag == true)
        {
            saebomAndTaro();

            gObjTalkBox.SetActive(false);
            gObjBtnGroup.SetActive(true);

            int tmpTaroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);

            if (tmpTaroItemNo == 0)
            {
                gObjGiveUp.SetActive(true);
                gObjReady.SetActive(false);
            }
            else
            {
                gObjGiveUp.SetActive(false);
                gObjReady.SetActive(true);
            }
        }
        else
        {
            // 끌리아 나오는 곳
            GameObject menObject = gObjMens[mMenNo];

            // Uses mMenNo from OnEnable, so the intro needs episode 5, 9 or 13.
            menObject.transform.localPosition = mVecRight;
            menObject.SetActive(true);

            string menName = string.Empty;

            switch (mMenNo)
            {
                case 0:
                    menName = Localization.Get("HATAERIM");
                    break;

                case 1:
                    menName = Localization.Get("SEOYEONGJO");
                    break;

                case 2:
                    menName = Localization.Get("LEEUHA");
                    break;
            }

            uiLabelName.text = menName;
            uiLabelTalk.text = Localization.Get("MAGIC_TEST_START_LINES");
        }
    }

    /// <summary>
    /// Type 1 marks a background swap and type 2 a fade before advancing. The tween's finish calls
    /// animationEnd by name, which runs the rest of the sequence; clicks stay blocked until it
    /// does.
    /// </summary>
    private void playBlackBg(int type)
	{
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
		TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.0f, 1.0f, 0.0f, 1.0f);
        EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(tweenAlpha.onFinished, ed);
	}

    public void playData()
    {
        // Throws if mIndex has run past the list, so lists used with playNext need an end row or a
        // countdown that stops first.
        mStory_data = mList_story[mIndex];

        // A row with end 10 closes the current dialog through storyEnd rather than being shown.
        if (mStory_data.end == 10)
        {
            storyEnd();
        }
        else
        {
            // STEP 01 : 사운드 이팩트 재생
            soundPlay(mStory_data);

            // STEP 01 - 1 : STORY 연출이 마법반지 라면....
            if (mStory_data.tag_type == 14)
            {
                // tag_type 14 opens the magic item overlay. No further step runs for this row;
                // DelayPlayData advances after 6.5 seconds.
                tallaDexSingleTone<MagicItem>.Instance.OpenUseMagicItem(1);
                Saebom.mMagicClothesFlag = true;

                StartCoroutine(DelayPlayData(6.5f));
            }
            else
            {
                // STEP 02 : 배경화면 변경
                if (string.Empty.Equals(mStory_data.background) == false)
                {
                    if (mBasicBackground == true)
                    {
                        mBasicBackground = false;
                        gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                    }
                    else
                    {
                        // Characters are hidden and the fade takes over. The early return matters:
                        // animationEnd calls bindCharacterAndMent once the new background is in
                        // place.
                        defaultCharacterOff();
                        playBlackBg(1);
                        return;
                    }
                }

                bindCharacterAndMent();
            }
        }
    }

    private IEnumerator DelayPlayData(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // Resets Saebom's face, hair, clothes and accessory to null, 0, null and null before
        // moving on.
        gObjSaebom.GetComponent<Saebom>().characterSetting(null, 0, null, null);

        playNext();
    }

    private void bindCharacterAndMent()
    {
        // STEP 04 : 캐릭터 이미지 이펙트 설정
        if (mStory_data.ani == 1)
        {
            mFadeInOut = true;
        }
        else
        {
            StartCoroutine(setEffect(mStory_data));
        }

        // STEP 05 : 캐릭터 & 표정 변경
        setCharacter(mStory_data);

        // STEP 06 : 스킬 컷 넣기
        openSkillCut(mStory_data);

        // STEP 07 : 멘트
        PlayStoryMent(mStory_data);
    }

    public void PlayStoryMent(DialogTable story_data)
    {
        uiLabelName.text = story_data.name;
        uiLabelTalk.text = story_data.line_0;
    }

    public void openSkillCut(DialogTable story_data)
    {
		// A negative skill_no means no skill cut.
		if (story_data.skill_no >= 0)
		{
            string skillName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();

            GameObject skillPrefab = MonoSingleton<ResourceManager>.Instance.GetPrefabRes("Skill", skillName);

			// Skill 0 is added once (the child-name check prevents duplicates), plays no animation
			// and does not block clicks. Any other number adds a new instance each time and blocks
			// clicks.
			if (story_data.skill_no == 0)
			{
				if (gObjSkillPanel.transform.FindChild(skillName) == null)
				{
                    GameObject skillObj = Instantiate(skillPrefab);
					skillObj.name = skillName;
					skillObj.transform.parent = gObjSkillPanel.transform;
					skillObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
					skillObj.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			else
			{
				Main.mBtnClickOff = true;
				GameObject skillObj = Instantiate(skillPrefab);
				skillObj.name = skillName;
				skillObj.transform.parent = gObjSkillPanel.transform;
				skillObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
				skillObj.transform.localScale = new Vector3(1f, 1f, 1f);

                string skillAniName = string.Empty;

                // 온리 보감 엔딩에서 캐피가 4번째 스킬 추가
                if (Localization.Get("AB_CAPY").Equals(story_data.character))
                {
                    // Example: skill_no 3 plays "Skill3", or "Skill3_1" when the speaker matches
                    // AB_CAPY.
                    skillAniName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}_1", story_data.skill_no).ToString();
                }
                else
                {
                    skillAniName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("Skill{0}", story_data.skill_no).ToString();
                }

                skillObj.GetComponent<Animation>().Play(skillAniName);
			}
		}
    }

    private void defaultCharacterOff()
    {
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);

        for(int i = 0; i < gObjMens.Length; i++)
        {
            gObjMens[i].SetActive(false);
        }
    }

	/// <summary>
	/// Fades the object in over one second and blocks clicks for that second.
	/// </summary>
	private IEnumerator fadeIn(GameObject obj)
	{
		Main.mBtnClickOff = true;

		TweenAlpha alpha = TweenAlpha.Begin(obj, 1.0f, 1.0f);
        alpha.from = 0.0f;

		yield return new WaitForSeconds(1.0f);

		Main.mBtnClickOff = false;
	}

	private IEnumerator setEffect(DialogTable story_data)
	{
		// ani 2 shakes the camera, 4 fades the character in, and 5 and 6 slide it left or right;
		// 0, 1 and 3 do nothing here.
		if (story_data.ani >= 0)
		{
			GameObject charObj = findCharacter(story_data);

			switch (story_data.ani)
			{
				case 0:
					break;
				case 1:
					break;
                case 2:
                    mCameraShake.PlayCameraShake();
					break;
                case 3:
                    break;
				case 4:
					if (charObj != null)
					{
						yield return StartCoroutine(fadeIn(charObj));
					}
					break;
				case 5:
					if (charObj != null)
					{
						Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);

						if (string.Empty.Equals(story_data.character) == false){
							if (Localization.Get("SAEBOM").Equals(story_data.character) ||
                                    Localization.Get("TARO").Equals(story_data.character) ||
                                    Localization.Get("TEARIM").Equals(story_data.character) ||
                                    Localization.Get("YEONGJO").Equals(story_data.character) ||
                                    Localization.Get("UHA").Equals(story_data.character) ||
                                    Localization.Get("JAEMIN").Equals(story_data.character) ||
                                    Localization.Get("JAEHA").Equals(story_data.character))
							{
								// Listed characters slide to the left slot; anyone else slides to
								// the origin.
								newVec = mVecLeft;                            
							}
						}
						yield return StartCoroutine(CharacterMove(charObj, newVec));
					}
					break;
				case 6:
					if (charObj != null)
					{
						Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);

						if (string.Empty.Equals(story_data.character) == false){
							if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) ||
								Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) ||
								Localization.Get("UHA").Equals(story_data.character) ||
								Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
							{
								newVec = mVecRight;                            
							}
						}
						yield return StartCoroutine(CharacterMove(charObj, newVec));
					}
					break;
			}
		}
	}

    /// <summary>
    /// The motion ends only once the position is at the target, whichever way the character moves.
    /// </summary>
    private IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec)
	{
		Main.mBtnClickOff = true;
		// lerpFactor always interpolates from the starting position, not the current one, so the
		// path is a straight line covered in equal steps.
		float lerpFactor = 0;

        GameObject moveObj = charObj;

        if ("Taro".Equals(charObj.name))
        {
            moveObj = charObj.transform.FindChild("Taro").gameObject;
        }

        Vector3 nowVec = moveObj.transform.localPosition;

		while (true)
		{
			// Grows by 5 per second, so the move takes about 0.2 s. At 60 fps it gains about 0.083
			// per frame, about 12 frames. Vector3.Lerp clamps the factor at 1, so the target is
			// reached exactly.
			lerpFactor += Time.deltaTime * 5;
            Vector3 cVec = moveObj.transform.localPosition;
            if (cVec == moveVec)
            {
                if (moveObj.transform.localPosition.y >= moveVec.y)
                {
                    lerpFactor = 0.0f;
                    // Clicks were blocked at the start of the move and are released only on
                    // arrival.
                    Main.mBtnClickOff = false;

                    yield break;
                }
            }
            moveObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, lerpFactor);
            yield return new WaitForEndOfFrame();
        }
	}

    public void setCharacter(DialogTable story_data)
    {
        // 시작하면 캐릭터 다 꺼져있음 설정
        defaultCharacterOff();

        GameObject charObj = findCharacter(story_data);

        if (charObj != null)
        {
            // ani 5 and 6 are skipped because CharacterMove, started earlier in
            // bindCharacterAndMent, owns the position.
            if (story_data.ani != 5 && story_data.ani != 6)
            {
                // 위치변경 필요한 캐릭터인지 확인후 위치 설정
                Vector3 newVec = setChrPos(story_data);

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

        string tempFaceName = story_data.face_0;

        if (charObj != null)
        {
            if (string.Empty.Equals(story_data.character) == false)
            {
                if (Localization.Get("SAEBOM").Equals(story_data.character))
                {
                    saebomLookChange(tempFaceName);
                }
                else if (Localization.Get("TEARIM").Equals(story_data.character) ||
                            Localization.Get("YEONGJO").Equals(story_data.character) ||
                            Localization.Get("UHA").Equals(story_data.character))
                {
                    // 애니가 있을때는 분리해서 처리해야함
                    int animaIndex = int.Parse(tempFaceName.Split('_')[1]);

                    if (animaIndex == 1)
                    {
                        charObj.transform.FindChild("face").gameObject.SetActive(false);
                        charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
                    }
                    else
                    {
                        charObj.transform.FindChild("face").gameObject.SetActive(true);
                        charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
                        charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = tempFaceName;
                    }
                }
                else if (Localization.Get("JAEMIN").Equals(story_data.character) ||
                            Localization.Get("JAEHA").Equals(story_data.character))
                {
                    // JAEMIN always uses the static face sprite; only JAEHA checks for an animated
                    // face.
                    if (Localization.Get("JAEMIN").Equals(story_data.character))
                    {
                        charObj.transform.FindChild("face").gameObject.SetActive(true);
                        charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
                        charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = tempFaceName;
                    }
                    else if (Localization.Get("JAEHA").Equals(story_data.character))
                    {
                        // 애니가 있을때는 분리해서 처리해야함
                        int animaIndex = int.Parse(tempFaceName.Split('_')[1]);

                        if (animaIndex == 1)
                        {
                            charObj.transform.FindChild("face").gameObject.SetActive(false);
                            charObj.transform.FindChild("face_ani").gameObject.SetActive(true);
                        }
                        else
                        {
                            charObj.transform.FindChild("face").gameObject.SetActive(true);
                            charObj.transform.FindChild("face_ani").gameObject.SetActive(false);
                            charObj.transform.FindChild("face").GetComponent<UISprite>().spriteName = tempFaceName;
                        }
                    }
                }
                else if (Localization.Get("TARO").Equals(story_data.character))
                {
                    taroLookChange(tempFaceName);
                }
                else
                {
                    charObj.GetComponent<UISprite>().spriteName = tempFaceName;
                }
            }

            // Activated last, after position and face are set.
            charObj.SetActive(true);
        }
    }

    private GameObject findCharacter(DialogTable story_data)
    {
        GameObject charObj = null;

        // Returns null for an empty or unrecognised name; setCharacter then shows no character for
        // that row.
        if (string.Empty.Equals(story_data.character) == false)
        {
            if (Localization.Get("SAEBOM").Equals(story_data.character))
            {
                charObj = gObjSaebom;
            }
            else if (Localization.Get("TEARIM").Equals(story_data.character) ||
                            Localization.Get("YEONGJO").Equals(story_data.character) ||
                            Localization.Get("UHA").Equals(story_data.character) ||
                            Localization.Get("JAEMIN").Equals(story_data.character) ||
                            Localization.Get("JAEHA").Equals(story_data.character))
            {
                charObj = findMenObject(story_data.character);
            }
            else if (Localization.Get("TARO").Equals(story_data.character))
            {
                charObj = gObjTaro;
            }
        }

        return charObj;
    }

    // 보감 치장
    private void saebomLookChange(string faceName)
    {
        // -1 means no part chosen. Hair and accessory stay as -1 and clothes become null when no
        // slot sets them.
        int hairNo = -1;

        string clothName = null;
        string accessoryName = null;

        int clothesNo = -1;
        int accessoryNo = -1;

        // Slots GIRL_ITEM_ON_0 to _2. Example: slot values 4, 8 and 0 give hair 1, clothes 3
        // (GIRL_CLOTHES[3]) and no accessory.
        for (int i = 0; i < 3; i++)
        {
            string prefsKey = MonoSingleton<Strings>.Instance.sbBuilder()
                .AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON, i).ToString();

            int itemType = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(prefsKey);

            switch (itemType)
            {
                case 1:
                case 4:
                case 7:
                    // Each of the three saved slots may set the hair, clothes or accessory; a
                    // later slot with the same part overwrites an earlier one.
                    if (itemType == 1)
                    {
                        hairNo = 0;
                    }
                    else if (itemType == 4)
                    {
                        hairNo = 1;
                    }
                    else if (itemType == 7)
                    {
                        hairNo = 2;
                    }

                    break;

                case 2:
                case 5:
                case 8:
                    if (itemType == 2)
                    {
                        clothesNo = 1;
                    }
                    else if (itemType == 5)
                    {
                        clothesNo = 2;
                    }
                    else if (itemType == 8)
                    {
                        clothesNo = 3;
                    }

                    break;

                case 3:
                case 6:
                case 9:
                    if (itemType == 3)
                    {
                        accessoryNo = 0;
                    }
                    else if (itemType == 6)
                    {
                        accessoryNo = 1;
                    }
                    else if (itemType == 9)
                    {
                        accessoryNo = 2;
                    }

                    break;

                case 21:
                case 22:
                case 23:
                    if (itemType.Equals(21))
                    {
                        hairNo = 3;
                    }
                    else if (itemType.Equals(22))
                    {
                        clothesNo = 4;
                    }
                    else if (itemType.Equals(23))
                    {
                        accessoryNo = 3;
                    }

                    break;
            }
        }

        if (clothesNo >= 0)
        {
            clothName = MonoSingleton<ImgDatas>.Instance.GIRL_CLOTHES[clothesNo];
        }
        else
        {
            clothName = null;
        }

        if (accessoryNo >= 0)
        {
            accessoryName = MonoSingleton<ImgDatas>.Instance.GIRL_ACCESSORY[accessoryNo];
        }
        else
        {
            accessoryName = null;
        }

        gObjSaebom.GetComponent<Saebom>().characterSetting(faceName, hairNo, clothName, accessoryName);
    }

    public void saebomMagicLookChange()
    {
		setCharacter(mStory_data);
    }

    // 타로 치장
    private void taroLookChange(string faceName)
    {
        // 0 means no clothes; any n above 0 uses TARO_CLOTHES[n-1], so item 2 uses index 1.
        int itemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);

        string clothName = null;

        if (itemNo > 0)
        {
            clothName = MonoSingleton<ImgDatas>.Instance.TARO_CLOTHES[itemNo - 1];
        }

        gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(faceName, clothName);
    }

    // 교수 찾기
    private GameObject findMenObject(string characterName)
    {
        // JAEMIN and JAEHA share index 3; any other name returns null.
        if (Localization.Get("TEARIM").Equals(characterName))
        {
            return gObjMens[0];
        }
        else if (Localization.Get("YEONGJO").Equals(characterName))
        {
            return gObjMens[1];
        }
        else if (Localization.Get("UHA").Equals(characterName))
        {
            return gObjMens[2];
        }
        else if (Localization.Get("JAEMIN").Equals(characterName)
                    || Localization.Get("JAEHA").Equals(characterName))
        {
            return gObjMens[3];
        }

        return null;
    }

    private Vector3 setChrPos(DialogTable story_data)
    {
        // Positions other than 0, 1 and 2, and characters not in the list, fall back to the
        // origin.
        Vector3 newVec = new Vector3(0.0f, 0.0f, 0.0f);

        if (string.Empty.Equals(story_data.character) == false)
        {
            if (Localization.Get("SAEBOM").Equals(story_data.character) || Localization.Get("TARO").Equals(story_data.character) ||
                Localization.Get("TEARIM").Equals(story_data.character) || Localization.Get("YEONGJO").Equals(story_data.character) ||
                Localization.Get("UHA").Equals(story_data.character) ||
                Localization.Get("JAEMIN").Equals(story_data.character) || Localization.Get("JAEHA").Equals(story_data.character))
            {
                if (story_data.chrPos == 0)
                {
                    newVec = mVecLeft;
                }
                else if (story_data.chrPos == 1)
                {
                    newVec = mVecCenter;
                }
                else if (story_data.chrPos == 2)
                {
                    newVec = mVecRight;
                }
            }
        }

        return newVec;
    }

    // 대화창내 버튼 터치시 대화 진행
    public void playNext()
    {
        // Clicks are released before the next row, so a row that blocks them again, such as a
        // skill cut or fade, starts from a clean state.
        Main.mBtnClickOff = false;
        mIndex++;
        playData();
    }

    public void soundPlay(DialogTable story_data)
    {
        // Empty fields mean keep the current sound and BGM.
        if (string.Empty.Equals(story_data.sound_effect) == false)
        {
            MonoSingleton<Main>.Instance.playEffect(story_data.sound_effect, false, 0.0f, 0.0f);
        }

        if (string.Empty.Equals(story_data.bgm) == false)
        {
            MonoSingleton<Main>.Instance.playBgm(story_data.bgm);
        }
    }

    // 스토리가 끝나면 보상 이미지 및 잠금해제 처리
    public void storyEnd()
    {
        // The first call scores the test; the second, after the result dialog, records it.
        if (mMagicTestSuccessFailFlag == false)
        {
            mStartFlag = false;

            int taroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.
                getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST_TARO_ITEM);

            // MAGIC_TEST_TARO_ITEM is written after a success below. 0 means no earlier success,
            // so the test passes. Example: stored 2 and wearing 2 fails; wearing 3 passes.
            if (taroItemNo == 0)
            {
                magicTestSuccess();
            }
            else
            {
                int tmpTaroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);

                if (taroItemNo == tmpTaroItemNo)
                {
                    magicTestFail();
                }
                else
                {
                    magicTestSuccess();
                }
            }
        }
        else
        {
            string prefsKey = MonoSingleton<Strings>.Instance.sbBuilder()
                .AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST, mEpisodeNo).ToString();

            // Same completion key as giveUpCallBack: "<MAGIC_TEST>_<episode>" set to true.
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(prefsKey, true);

            mLookFailFlag = false;
            mMagicTestFlag = false;
            mEpisodeNo = 0;

            Saebom.mMagicClothesFlag = false;

            if (mSuccessFailNo == 1)
            {
                // 팝업 - 확인 버튼 누르면 골드 지급
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(500);

                MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();

                // 타로 아이템 번호 설정
                int tmpTaroItemNo = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.TARO_ITEM_ON);

                // Stores the item worn for this success, so a later test with the same item fails
                // at the comparison above.
                MonoSingleton<PlayerPrefsManager>.Instance.
                    setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.MAGIC_TEST_TARO_ITEM, tmpTaroItemNo);

                tallaDexSingleTone<Popup>.Instance.OpenPopUP("magicTest", null,
                    new Popup.CALLBACK(magicTestPopupCallBack), null, false);
            }
            else
            {
                // A fail goes home without a reward or popup.
                MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
            }
        }
    }

    private void magicTestSuccess()
    {
        // Result dialogs start at row 0, unlike the main story.
        mIndex = 0;
        mSuccessFailNo = 1;
        mMagicTestSuccessFailFlag = true;
        magicTestSuccessDialogTable(mMenNo);
        playData();
    }

    private void magicTestFail()
    {
        mIndex = 0;
        mSuccessFailNo = 2;
        mMagicTestSuccessFailFlag = true;
        magicTestFailDialogTable(mMenNo);
        playData();
    }

    private void magicTestPopupCallBack(bool bOK, object caller)
    {
        // Runs whichever popup button was pressed, since bOK is ignored.
        Saebom.mMagicClothesFlag = false;
        MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
    }

    /// <summary>
    /// TS Tween Animation End
    /// </summary>
    /// <param name="obj">TS Tween Animation End</param>
    public void animationEnd(GameObject obj)
    {
        if ("BlackBgPanel".Equals(obj.name))
        {
            // First half done with the screen covered: swap the background if requested, then
            // start the reverse tween, which calls back here with mBgAni false.
            if (mBgAni)
            {
                mBgAni = false;

                if (mBackGroundChange == true)
                {
                    mBackGroundChange = false;

                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = MonoSingleton<Main>.Instance.findBackground(mStory_data.background);
                }

                TweenAlpha tweenAlpha = MonoSingleton<TweenScript>.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1.0f, 1.0f, 0.0f);
                EventDelegate ed = MonoSingleton<TweenScript>.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tweenAlpha.onFinished, ed);
            }
            else
            {
                // Second half done: release clicks and hide the panel. Type 2 advances, and type 1
                // finishes the row that playData left early.
                Main.mBtnClickOff = false;
                gObjBlackBg.SetActive(false);

                if (mFadeInOut == true)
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
}
