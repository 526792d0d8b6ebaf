/*
 * Runs the prologue as a click-driven walk through a dialog table. playNext advances mIndex, takes
 * that row and routes it to playDataCoroutine (early rows and outro-panel rows) or playData; these
 * set sound, background, characters, effects and text. Background swaps and timed fades use a
 * two-stage black-panel tween whose two finishes both call animationEnd, with mBgAni,
 * mBackGroundChange, mFadeInOut, mPrologueAniFlag and mOutroAniFlag telling each stage what to do.
 * Intro and outro panels set mAniPanelFlag so Update starts a timed auto-advance, and
 * Main.mBtnClickOff blocks clicks while fades, moves or magic items run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Prologue_Event : EventManagerSingleTone<Prologue_Event> {
    
    public GameObject gObjBackGround, gObjSkip, gObjSaebom, gObjTaro, 
        gObjTalkBox, gObjBlackBg, gObjBtnNext, gObjSkills;
    public GameObject[] gObjMens, gObjPrologueAnis;

    public GameObject gObjAniIntro, gObjAniOutro;
    public UILabel uiLabelName, uiLabelTalk;

    public CameraShake mCameraShake;

    /// <summary>
    /// Dialog rows taken from DataInfo in Start, after OnEnable has requested the prologue table;
    /// indexed by mIndex.
    /// </summary>
    private List<DialogTable> mList_story;
    /// <summary>
    /// Row currently being played; animationEnd and the coroutines read it when they resume, so
    /// they act on whatever row is current at that moment.
    /// </summary>
    private DialogTable mStory_data;
    private List<int> mReTableIdx = new List<int>();

    /// <summary>
    /// Slots for chrPos 0, 1 and 2 (left, centre, right) used for Saebom, who stands lower (y -98)
    /// than the other characters.
    /// </summary>
    private Vector3 mSaebomVecLeft = new Vector3(-160f, -98f, 0f);
    private Vector3 mSaebomVecCenter = new Vector3(0f, -98f, 0f);
    private Vector3 mSaebomVecRight = new Vector3(160f, -98f, 0f);

    /// <summary>
    /// Slots for every other character at y -55; CharacterMove also uses the left and right ones as
    /// targets for every character.
    /// </summary>
    private Vector3 mVecLeft = new Vector3(-160f, -55f, 0f);
    private Vector3 mVecCenter = new Vector3(0f, -55f, 0f);
    private Vector3 mVecRight = new Vector3(160f, -55f, 0f);

    /// <summary>
    /// Starts at 0 and playNext increments before reading, so row 0 of the list is never played;
    /// Update, AniPanel and openSkillCut also branch on it.
    /// </summary>
    private int mIndex = 0;       //대사 인덱스

    /// <summary>
    /// True until the first row carrying a background: that row keeps the scene's current
    /// background, and only later ones fade through black to swap it.
    /// </summary>
    private bool mBasicBackground = true;
    private bool mBgAni = false;   //배경 fade in/out 시작여부

    private bool mBackGroundChange = false; //배경 이미지 바꿈 여부 
    /// <summary>
    /// When set, the next 'next' click fades through black and then calls playNext instead of
    /// advancing at once; set by rows with ani 1 and by playBlackBg(2).
    /// </summary>
    private bool mFadeInOut = false;

    /// <summary>
    /// Asks the fully-black stage of the fade to switch the prologue animation for tags 8 to 11.
    /// </summary>
    private bool mPrologueAniFlag = false;
    /// <summary>
    /// Set by the row with idx 118 so the fully-black stage opens the outro panel.
    /// </summary>
    private bool mOutroAniFlag = false;

    /// <summary>
    /// One-shot signal for Update to start the auto-advance timer; set whenever an intro or outro
    /// panel is shown.
    /// </summary>
    private bool mAniPanelFlag = false;

    /// <summary>
    /// Runs before Start, so the load is requested before Start reads the list.
    /// </summary>
    void OnEnable(){
        
        ZucksADManager.Instance.BannerHide();
        DataPaser.Instance.getPrologueXMLTable();
    }

    void Start () {
        // The skip button appears only once the episode has been played before (count above 0).
        int playCount = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.EPISODE_PLAY_COUNT);
        if(playCount > 0){
            gObjSkip.SetActive(true);
        }
        mList_story = DataInfo.Instance.getDialogTableList();

        // Plays the first row, index 1.
        playNext();
    }

    void Update(){
        // Cleared first so that one flag starts exactly one timer.
        if(mAniPanelFlag){
            mAniPanelFlag = false;

            float time = 0f;
            // Panels near the start (mIndex below 6) or the end (above 117) stay 4 seconds and the
            // rest 7: mIndex 3 waits 4 s, mIndex 50 waits 7 s.
            if(mIndex < 6 || mIndex > 117){
                time = 4f;
            }
            else{
                time = 7f;
            }

            StartCoroutine(DelayPlayData(time));
        }
    }

    public override void OnClick(GameObject gui) {
        // Clicks are ignored while a fade, move or magic-item wait holds the lock.
        if(Main.mBtnClickOff){
            return;
        }

        // The 'next' button plays no button sound.
        if(!"next".Equals(gui.name)){
            Main.Instance.playSingleffect ("e_button");
        }

        if ("back".Equals(gui.name)) {
            Main.Instance.onClickBackBtn ();
        }
        else if ("skip".Equals(gui.name)) {
            storyEnd();
        }
        else if ("next".Equals(gui.name)) {
            // A pending fade takes over the click: playBlackBg(2) keeps mFadeInOut set, and
            // animationEnd calls playNext once the screen clears.
            if(mFadeInOut){
                playBlackBg(2);
                return;
            }
            playNext();
            
        }
    }

    /// <summary>
    /// First stage of the fade: locks input, and mBgAni marks the next animationEnd as the
    /// fully-black stage. Type 1 asks for a background swap and type 2 for playNext at the end; any
    /// other type only fades.
    /// </summary>
    private void playBlackBg(int type){
        Main.mBtnClickOff = true;
        mBgAni = true;

        switch(type){
            case 1 : mBackGroundChange = true; break;
            case 2 : mFadeInOut = true; break;
        }

        gObjBlackBg.SetActive(true);
        // Tween to full black; its finish runs the first stage of animationEnd.
        TweenAlpha tweenAlpha = TweenScript.Instance.setTweenAlpha(gObjBlackBg, 0f, 1f, 0f, 1f);
        EventDelegate finish = TweenScript.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
        EventDelegate.Add(tweenAlpha.onFinished, finish);
    }

    private void changePrologueAni(){
        for(int i = 0; i < gObjPrologueAnis.Length; i++){
            gObjPrologueAnis[i].SetActive(false);    
        }

        // Tags 8 to 11 pick element 0 to 3; any other tag falls back to element 0, so exactly one
        // animation stays on.
        int idx = 0;
        switch(mStory_data.tag_type){
            case 8 : idx = 0; break;
            case 9 : idx = 1; break;
            case 10 : idx = 2; break;
            case 11 : idx = 3; break;
        }

        gObjPrologueAnis[idx].SetActive(true);
    }

    private void playData(){
        if(mStory_data.end == 10){
            storyEnd();
            return;
        }

        soundPlay(mStory_data);
        // Tags 8 to 11 show no text: the fade switches the animation at full black, and because
        // playBlackBg(2) sets mFadeInOut, the story moves to the next row by itself.
        if(mStory_data.tag_type == 8 || mStory_data.tag_type == 9 || mStory_data.tag_type == 10 || mStory_data.tag_type == 11){
            uiLabelName.text = string.Empty;
            uiLabelTalk.text = string.Empty;

            mPrologueAniFlag = true;
            mBackGroundChange = false;
            playBlackBg(2);
        }
        else if(mStory_data.tag_type == 14){
            // Input stays locked until DelayPlayData calls playNext, as in playDataCoroutine.
            Main.mBtnClickOff = true;
            MagicItem.Instance.OpenUseMagicItem(1);
            StartCoroutine(DelayPlayData(6.5f));  
        }
        else{
            // A row with a background normally swaps it through a black fade and returns here;
            // animationEnd calls bindCharacterAndMent once the screen clears.
            if(!string.Empty.Equals(mStory_data.background)){
                // Tag 12 fades even for the first background, and animationEnd also hides all
                // prologue animations for it.
                if(mStory_data.tag_type == 12){
                    mBasicBackground = false;
                    uiLabelName.text = string.Empty;
                    uiLabelTalk.text = string.Empty;

                    defaultCharacterOff();
                    playBlackBg(1);
                    return;
                }
                else{
                    // The first background row binds at once, without a fade.
                    if(mBasicBackground){
                        mBasicBackground = false;
                    }
                    else{
                        uiLabelName.text = string.Empty;
                        uiLabelTalk.text = string.Empty;

                        defaultCharacterOff();
                        playBlackBg(1);
                        return;
                    }
                } 
            }
                  
            bindCharacterAndMent();  
        }
    }

    /// <summary>
    /// Variant of playData for early rows and outro-panel rows. It also toggles the banner ad,
    /// switches prologue animations without a fade, and drives the intro (tag 13) and outro (tag
    /// 15) panels, fading each panel out before an ordinary row is bound.
    /// </summary>
    private IEnumerator playDataCoroutine(){
        if(mStory_data.end == 10){
            storyEnd();
            yield break;
        }

        // The banner stays hidden for idx below 8 or above 117.
        if(mStory_data.idx < 8 || mStory_data.idx > 117){
            ZucksADManager.Instance.BannerHide();
        }
        else{
            ZucksADManager.Instance.BannerShow();
        }

        soundPlay(mStory_data);

        if(mStory_data.tag_type == 8 || mStory_data.tag_type == 9 || mStory_data.tag_type == 10 || mStory_data.tag_type == 11){
            mBackGroundChange = false;
            changePrologueAni();
        }

        if(mStory_data.tag_type == 13){
            // At mIndex 1 the intro panel appears at once and only the timer starts; later tag 13
            // rows cross-fade its text image through AniPanel.
            if(mIndex == 1){
                mAniPanelFlag = true;
                gObjAniIntro.SetActive(true);
            }
            else{
                StartCoroutine(AniPanel(1));
            }
            yield break;
        }
        else if(mStory_data.tag_type != 14){
            // Every row except tag 14 first fades the intro panel out, which holds input locked
            // for one second even when the panel is already hidden.
            yield return StartCoroutine(fadeOut(gObjAniIntro));
            gObjAniIntro.SetActive(false);
        }

        if(mStory_data.tag_type == 15){
            StartCoroutine(AniPanel(2));
            yield break;
        }
        else{
            // The outro panel fades out the same way before the row itself is bound.
            yield return StartCoroutine(fadeOut(gObjAniOutro));
            gObjAniOutro.SetActive(false);

            if(mStory_data.tag_type == 14){
                Main.mBtnClickOff = true;
                MagicItem.Instance.OpenUseMagicItem(1);
                StartCoroutine(DelayPlayData(6.5f));
                yield break;
            }
            else{
                if(!string.Empty.Equals(mStory_data.background)){
                    if(mBasicBackground){
                        mBasicBackground = false;
                    }
                    else{
                        // 초기화해줄 것들
                        uiLabelName.text = string.Empty;
                        uiLabelTalk.text = string.Empty;

                        defaultCharacterOff();
                        playBlackBg(1);
                        yield break;
                    }
                }

                bindCharacterAndMent();  
            }
        }
    }

    /// <summary>
    /// ani 1 defers to the next click, which fades through black before advancing. Other values
    /// start setEffect before setCharacter, so a move runs its first step first; setCharacter then
    /// leaves characters with ani 5 or 6 where the move puts them.
    /// </summary>
    private void bindCharacterAndMent(){
        if(mStory_data.ani == 1){
            mFadeInOut = true;
        }
        else{
            StartCoroutine(setEffect(mStory_data));
        }
        
        setCharacter(mStory_data);
        openSkillCut(mStory_data);
        PlayStoryMent(mStory_data);
    }

    /// <summary>
    /// Sets mAniPanelFlag first so the timer in Update runs alongside the fades. Type 1 sets the
    /// intro's img/txt sprite and type 2 the outro's img sprite from symbol_img. A visible panel
    /// fades only its image out and back in; a hidden one gets its sprite set and fades in whole.
    /// </summary>
    private IEnumerator AniPanel(int type){
        mAniPanelFlag = true;

        if(type == 1){
            GameObject introImg = gObjAniIntro.transform.FindChild("img").gameObject;
            // mIndex 7 also starts the intro background's sprite animation.
            if(mIndex == 7){
                gObjAniIntro.transform.FindChild("bg").GetComponent<UI2DSpriteAnimation>().enabled = true; 
            }

            if(gObjAniIntro.activeSelf){
                yield return StartCoroutine(fadeOut(introImg));
                introImg.transform.FindChild("txt").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                yield return StartCoroutine(fadeIn(introImg));
            }
            else{
                gObjAniIntro.transform.FindChild("img").FindChild("txt").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                yield return StartCoroutine(fadeIn(gObjAniIntro));
                gObjAniIntro.SetActive(true);
            }
        }
        else if(type == 2){
             GameObject outroImg = gObjAniOutro.transform.FindChild("img").gameObject;

            if(gObjAniOutro.activeSelf){
                yield return StartCoroutine(fadeOut(outroImg));
                outroImg.GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                yield return StartCoroutine(fadeIn(outroImg));
            }
            else{
                gObjAniOutro.transform.FindChild("img").GetComponent<UISprite>().spriteName = mStory_data.symbol_img;
                yield return StartCoroutine(fadeIn(gObjAniOutro));
                gObjAniOutro.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Used by the panel timers and magic-item rows; playNext also releases the input lock.
    /// </summary>
    private IEnumerator DelayPlayData(float seconds){
        yield return new WaitForSeconds(seconds);
        playNext();
    }

    /// <summary>
    /// Only rows with skill_no 0 or more touch the skill cut: the first shows it, and later ones
    /// leave it shown, except at mIndex 104, which hides it.
    /// </summary>
    public void openSkillCut(DialogTable story_data){
        if(story_data.skill_no >= 0){
            if(!gObjSkills.activeSelf){
                gObjSkills.SetActive(true);
            }
            else{
                if(mIndex == 104) gObjSkills.SetActive(false);
            }
        }
    }

    public void PlayStoryMent(DialogTable story_data){
        uiLabelName.text = story_data.name;
        uiLabelTalk.text = story_data.line_0;
    }

    private void defaultCharacterOff(){
        gObjSaebom.SetActive(false);
        gObjTaro.SetActive(false);
        for(int i = 0; i < gObjMens.Length; i++){
            gObjMens[i].SetActive(false);
        }
    }

    /// <summary>
    /// Fades obj from transparent to opaque over one second. It holds the input lock meanwhile and
    /// clears Main.mBtnClickOff at the end, whatever set it before.
    /// </summary>
    private IEnumerator fadeIn(GameObject obj){
        Main.mBtnClickOff = true;
        TweenAlpha.Begin(obj, 1f, 1f).from = 0f;
        yield return new WaitForSeconds(1f);
        Main.mBtnClickOff = false;
    }

    /// <summary>
    /// Same as fadeIn, from opaque to transparent.
    /// </summary>
    private IEnumerator fadeOut(GameObject obj){
        Main.mBtnClickOff = true;
        TweenAlpha.Begin(obj, 1f, 0f).from = 1f;
        yield return new WaitForSeconds(1f);
        Main.mBtnClickOff = false;
    }

    /// <summary>
    /// By ani: 2 shakes the camera, 4 fades the character in, and 5 and 6 slide it to the left or
    /// right slot. 0, 1, 3, negative values and values above 6 do nothing here.
    /// </summary>
    private IEnumerator setEffect(DialogTable story_data){
        if(story_data.ani >= 0){
            GameObject character = findCharacter(story_data);

            switch(story_data.ani){
                case 0 : yield break;
                case 1 : yield break;   
                case 2 : mCameraShake.PlayCameraShake(); yield break;
                case 3 : yield break;
                case 4 : //나타남..
                    if(character != null){
                        yield return StartCoroutine(fadeIn(character));
                    }
                    yield break;
                case 5 :
                    if(character != null){
                        yield return StartCoroutine(CharacterMove(character, mVecLeft));     
                    }
                    yield break;

                case 6 :
                    if(character != null){
                        yield return StartCoroutine(CharacterMove(character, mVecRight));     
                    }
                    yield break;
            }
        } 
    }

    /// <summary>
    /// Locks input until the character stands at the target, whichever side it comes from.
    /// </summary>
    private IEnumerator CharacterMove(GameObject charObj, Vector3 moveVec){
        Main.mBtnClickOff = true;

        float lerpFactor = 0f;
        GameObject moveObj = charObj;
        // Taro moves through its child 'Taro', the same child that setCharacter positions.
        if("Taro".Equals(charObj.name)){
            moveObj =  charObj.transform.FindChild("Taro").gameObject;
        }

        // The start is captured once, so the lerp follows a straight line from it to moveVec.
        Vector3 nowVec = moveObj.transform.localPosition;
        while(true){
            // lerpFactor grows by 5 per second, so the move takes about 0.2 s: at 60 fps that is
            // about 0.083 per frame and 12 frames to reach 1. Vector3.Lerp clamps at 1, leaving
            // the position at moveVec.
            lerpFactor += Time.deltaTime * 5f;

            Vector3 nowChrVec = moveObj.transform.localPosition;
            // Unity's Vector3 equality is approximate: the loop ends on the frame after the lerp
            // reaches its end, or at once if the character already stands at the target.
            if(nowChrVec == moveVec){
                if(moveObj.transform.localPosition.y >= moveVec.y){
                    lerpFactor = 0f;
                    Main.mBtnClickOff = false;
                    yield break;
                }
            }

            moveObj.transform.localPosition = Vector3.Lerp(nowVec, moveVec, lerpFactor);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides every character, then positions and shows the one the row names. chrPos gives 0 left,
    /// 1 centre, 2 right and anything else the origin; positioning is skipped for ani 5 and 6 so
    /// CharacterMove keeps its path.
    /// </summary>
    public void setCharacter(DialogTable story_data) {
        defaultCharacterOff();
        GameObject character = findCharacter(story_data);

        if(character != null){
            if(story_data.ani != 5 && story_data.ani != 6){
                if(Localization.Get("SAEBOM_CHILD").Equals(story_data.character)){
                    Vector3 vec = new Vector3(0f, 0f, 0f);
                    vec = setSaebomChrPos(story_data.chrPos);
                    
                    character.transform.localPosition = vec;
                }
                else{
                    Vector3 vec = new Vector3(0f, 0f, 0f);
                    vec = setChrPos(story_data.chrPos);

                    if("Taro".Equals(character.name)){
                        character.transform.FindChild("Taro").localPosition = vec;    
                    }
                    else{
                        character.transform.localPosition = vec;    
                    }  
                }
            }
        }
        
        // For the three men, face_0 must read as name_number or the split or parse throws: a
        // number of 1 turns on the animated face, any other shows face_0 as a static sprite.
        // Taro's face goes through its Taro component; Saebom's sprite is not changed here.
        string spriteName = story_data.face_0;
        if(character != null){
            if(!string.Empty.Equals(story_data.character) && !Localization.Get("SAEBOM_CHILD").Equals(story_data.character)){
                if(Localization.Get("HATAERIM").Equals(story_data.character)
                    || Localization.Get("SEOYEONGJO").Equals(story_data.character)
                    || Localization.Get("LEEUHA").Equals(story_data.character)
                ){
                    string[] spriteNameParts = spriteName.Split(new char[]{'_'});
                    int idx = int.Parse(spriteNameParts[1]);
                    if(idx == 1){
                        character.transform.FindChild("face").gameObject.SetActive(false);
                        character.transform.FindChild("face_ani").gameObject.SetActive(true);
                    }
                    else{
                        character.transform.FindChild("face").gameObject.SetActive(true);
                        character.transform.FindChild("face_ani").gameObject.SetActive(false);
                        character.transform.FindChild("face").GetComponent<UISprite>().spriteName = spriteName;
                    }
                }
                else if(Localization.Get("TARO").Equals(story_data.character)){
                    gObjTaro.transform.FindChild("Taro").GetComponent<Taro>().characterSetting(spriteName, null);
                }
                else{
                    character.GetComponent<UISprite>().spriteName = spriteName;     
                }
            }

            character.SetActive(true);
        }
    }

    /// <summary>
    /// Matches the row's character against localized names; empty or unknown names give null, which
    /// makes setCharacter and setEffect skip the character.
    /// </summary>
    private GameObject findCharacter(DialogTable story_data){
        GameObject character = null;
        if(!string.Empty.Equals(story_data.character)){
            if(Localization.Get("SAEBOM_CHILD").Equals(story_data.character)){
                character = gObjSaebom;
            }
            // 1 : 하태림 2 : 서영조 3 : 이유하
            else if(Localization.Get("HATAERIM").Equals(story_data.character)
                ||Localization.Get("SEOYEONGJO").Equals(story_data.character)
                ||Localization.Get("LEEUHA").Equals(story_data.character)            
            ){
                character = findMenObject(story_data.character);
            }
            else if(Localization.Get("TARO").Equals(story_data.character)){
                character = gObjTaro;
            }
        }
        return character;
    }

    /// <summary>
    /// gObjMens must hold at least three entries, in this order.
    /// </summary>
    private GameObject findMenObject(string characterName){
        if(Localization.Get("HATAERIM").Equals(characterName)){
            return gObjMens[0];
        }
        else if(Localization.Get("SEOYEONGJO").Equals(characterName)){
            return gObjMens[1];
        }
        else if(Localization.Get("LEEUHA").Equals(characterName)){
            return gObjMens[2];
        }

        return null;
    }

    private Vector3 setSaebomChrPos(int chrPos){
        Vector3 vec = new Vector3(0f, 0f, 0f);
        if(chrPos == 0){         //왼쪽
            vec = mSaebomVecLeft;
        }
        else if(chrPos == 1){    //중앙
            vec = mSaebomVecCenter;
        }
        else if(chrPos == 2){    //오른쪽
            vec = mSaebomVecRight;
        }
        return vec;
    }

    private Vector3 setChrPos(int chrPos){
        Vector3 vec = new Vector3(0f, 0f, 0f);
        if(chrPos == 0){         //왼쪽
            vec = mVecLeft;
        }
        else if(chrPos == 1){    //중앙
            vec = mVecCenter;
        }
        else if(chrPos == 2){    //오른쪽
            vec = mVecRight;
        }
        return vec;
    }

    /// <summary>
    /// Releases the lock and shows the next button, then increments mIndex before reading, so the
    /// list must hold a row at the new index. The story ends on a row with end 10, not at the
    /// list's length.
    /// </summary>
    public void playNext(){
        Main.mBtnClickOff = false;        
        gObjBtnNext.SetActive(true);
        mIndex++;

        mStory_data = mList_story[mIndex];

        // Rows with idx below 9 and outro-panel rows (tag 15) use playDataCoroutine; idx 118 fades
        // to black and opens the outro panel in animationEnd; all others use playData.
        if(mStory_data.idx < 9 || mStory_data.tag_type == 15){
            StartCoroutine(playDataCoroutine());
        }
        else if(mStory_data.idx == 118){
            mOutroAniFlag = true;
            playBlackBg(2);
        }
        else{
            playData();    
        }
    }

    /// <summary>
    /// An empty sound_effect or bgm means no call for that sound.
    /// </summary>
    public void soundPlay(DialogTable story_data){
        if(!string.Empty.Equals(story_data.sound_effect)){
            Main.Instance.playEffect(story_data.sound_effect, false, 0, 0);
        }
        if(!string.Empty.Equals(story_data.bgm)){
            Main.Instance.playBgm(story_data.bgm);
        }
    }

    /// <summary>
    /// Reached by skip or by a row with end 10. It adds one to the saved episode number, clears
    /// Saebom's magic-clothes flag and loads home if the tutorial flag is set, or else the tutorial
    /// scene.
    /// </summary>
    public void storyEnd(){
        int epId = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.EPISODE_NO);
        epId = epId + 1;
        PlayerPrefsManager.Instance.setPrefsInt(PlayerPrefsManager.Instance.EPISODE_NO, epId);

        Saebom.mMagicClothesFlag = false;

        if(PlayerPrefsManager.Instance.getPrefsBoolean(PlayerPrefsManager.Instance.TUTORIAL)){
            Main.Instance.onNextScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
        else{
            Main.Instance.onNextScene(Main.SCENELIST.scene_tutorial, true, 0.5f);
        }
    }

    /// <summary>
    /// Callback for both black-panel tweens, told apart by mBgAni. At full black it applies the
    /// requested changes and starts the reverse tween with the same callback. After that tween it
    /// unlocks input, hides the panel and either plays the next row (mFadeInOut) or binds the
    /// current one.
    /// </summary>
    public void animationEnd(GameObject obj){
        // Only the black panel's finishes are handled; calls for other objects do nothing.
        if("BlackBgPanel".Equals(obj.name)){
            if(mBgAni){
                mBgAni = false;
     
                if(mBackGroundChange){
                    mBackGroundChange = false;
                    gObjBackGround.GetComponent<UI2DSprite>().sprite2D = Main.Instance.findBackground(mStory_data.background);
                }

                if(mPrologueAniFlag){
                    mPrologueAniFlag = false;
                    changePrologueAni();
                }

                if(mStory_data.tag_type == 12){
                    for(int i = 0; i < gObjPrologueAnis.Length; i++){
                        gObjPrologueAnis[i].SetActive(false);    
                    }
                }

                // The outro panel's own timer moves the story on, so the fade's end must not as well.
                if(mOutroAniFlag){
                    mOutroAniFlag = false;
                    mFadeInOut = false;
                    StartCoroutine(AniPanel(2));
                }

                // Reverse tween: the last two arguments are swapped compared with playBlackBg's.
                TweenAlpha tweenAlpha = TweenScript.Instance.setTweenAlpha(gObjBlackBg, 0.1f, 1f, 1f, 0f);
                EventDelegate finish = TweenScript.Instance.setEventDelegate(gObjBlackBg, this, "animationEnd");
                EventDelegate.Add(tweenAlpha.onFinished, finish);
                return;
            }

            Main.mBtnClickOff = false;
            gObjBlackBg.SetActive(false);

            if(mFadeInOut){
                mFadeInOut = false;
                playNext();
            }
            else{
                bindCharacterAndMent();    
            }
        }
    }
}
