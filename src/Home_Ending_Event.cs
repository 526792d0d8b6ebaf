/*
 * Builds the list of ending choices the player has earned, then lets the player step through them
 * with fades and pick one to start the ending scene. makeChoiceMenGroup fills mChoiceGroupList on
 * each enable. OnClick acts on the clicked object's name, and viewChoice swaps the shown choice
 * (openObj) for the one at mChoiceNo. Main.mBtnClickOff is a shared click lock: the fades set it
 * while they run and clear it at the end, and OnClick ignores clicks while it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Home_Ending_Event : EventManager {

    public Home_Event mHomeEvent;

    public GameObject gObjTaroMent;
    public GameObject gObjTaro;
    public GameObject gObjBtnGroup1;
    public GameObject gObjBtnGroup2;
    public GameObject[] gObjChoiceObjs;

    public UILabel uLabelName;
    public UILabel uLabelTalk;
    public UILabel gObjTaroMentTxt;

    private List<GameObject> mChoiceGroupList;
    private int mChoiceNo;
    private int mChoiceTotalCount;
	
    private GameObject openObj;

	private void OnEnable(){
        
        // 엔딩 배열 생성
        mChoiceGroupList = new List<GameObject>();
        makeChoiceMenGroup();
	}


    private void makeChoiceMenGroup()
    {
        for (int i = 0; i < 4; i++)
        {
                // Index 3 is added without any score check, so the list is never empty as long as
                // gObjChoiceObjs has four entries.
                if (i == 3){
                    mChoiceGroupList.Add(gObjChoiceObjs[i]);
                }else{
                int seenValue = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);
                // The key joins the CHARM_SCORE prefix and the index with an underscore, giving
                // one stored score per index 0–2.
                string keyName = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE,i).ToString();

                int totalValue = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(keyName);
                // The shared LOOK_CHARM_SCORE is added to each per-index score. For example, a
                // stored 30 plus 20 gives 50, which must reach HAPPY_ENDING_POINT[i] to qualify.
                totalValue += seenValue;
                if (totalValue >= int.Parse(MonoSingleton<Strings>.Instance.HAPPY_ENDING_POINT[i]))
                {
                    mChoiceGroupList.Add(gObjChoiceObjs[i]);
                }
            }
         }

        // 엔딩 다중 선택지 인지. 1개인지. 분간지어서 타로의 인삿말을 바꾸어준다.
        mChoiceTotalCount = mChoiceGroupList.Count;
        // With exactly one choice the greeting is help text, and with several it is a selection
        // prompt.
        if (mChoiceTotalCount == 1){
            gObjTaroMentTxt.text = Localization.Get("ENDING_HELP");
        }else if(mChoiceTotalCount>1){
            gObjTaroMentTxt.text = Localization.Get("BOTTOM_TALKBOX_SELECT");
        }
        gObjBtnGroup1.SetActive(true);
    }


	public override void OnClick(GameObject gui){
		if(Main.mBtnClickOff)return;
		MonoSingleton<Main>.Instance.playSingleffect("e_button");
		if("charm".Equals(gui.name)){
            StartCoroutine(mHomeEvent.onOffPanel(0));
		}else if("ending".Equals(gui.name)){

			gObjTaro.SetActive(false);
            gObjBtnGroup1.SetActive(false);
			gObjTaroMent.SetActive(true);
            StartCoroutine(viewChoice(mChoiceNo));
		}else if("next".Equals(gui.name)){
            mChoiceNo++;
            // Wraps past the end. With three choices the index goes 0, 1, 2, then back to 0.
            if (mChoiceNo > mChoiceTotalCount-1)
            {
                mChoiceNo = 0;
            }
            StartCoroutine(viewChoice(mChoiceNo));
		}else if("choice".Equals(gui.name)){
            // openObj is the choice most recently faded in, so the pick is whatever is on screen.
            int menNo = findMenNo(openObj.name);

            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN, menNo);
            Ending_Event.mEndingMenNo = menNo;
            MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true, 0.5f);
        }
	}

    IEnumerator viewChoice(int choiceNo){

        Main.mBtnClickOff = true;
        if (mChoiceGroupList.Count > 0){

            if (openObj != null){
                yield return StartCoroutine(fadeOut(openObj));
            }

            // choiceNo stays in range because "next" wraps it against the list count.
            GameObject choiceObj = mChoiceGroupList[choiceNo];

            int mentIdx = 0;
            // Names that match none of the cases keep line index 0.
            if ("TaeRim".Equals(choiceObj.name)){
                mentIdx = 0;
            }else if ("YeongJo".Equals(choiceObj.name)){
                mentIdx = 1;
            }else if ("WooHa".Equals(choiceObj.name)){
                mentIdx = 2;
            }else if ("Taro".Equals(choiceObj.name)){
                mentIdx = 3;
            }

            yield return StartCoroutine(fadeIn(choiceObj));
            uLabelTalk.text = MonoSingleton<StringDatas>.Instance.ENDING_MENT[mentIdx];
            uLabelName.text = findMenName(choiceObj.name);
            gObjBtnGroup2.SetActive(true);
        }

    }

	IEnumerator fadeIn(GameObject obj) {
		Main.mBtnClickOff = true;

		// An object faded out earlier is inactive; it must be active for the fade to show.
		obj.SetActive(true);
		// Setting from after Begin makes the tween start fully transparent and rise to opaque over
		// 0.5 seconds.
		TweenAlpha.Begin(obj, 0.5f, 1f).from = 0f;
		yield return new WaitForSeconds(0.5f);
		// openObj is recorded only after the fade finishes, so the next fade-out targets this
		// object.
		openObj = obj;
        obj.SetActive(true);

        Main.mBtnClickOff = false;
	}
	
	IEnumerator fadeOut(GameObject obj) {
		Main.mBtnClickOff = true;

		TweenAlpha.Begin(obj, 0.5f, 0f).from = 1f;
		yield return new WaitForSeconds(0.5f);
		// Deactivating after the fade is why fadeIn must reactivate the object before tweening.
		obj.SetActive(false);

        Main.mBtnClickOff = false;
	}


    string findMenName(string objName){

        string menName = string.Empty;

        if ("TaeRim".Equals(objName)){
            menName = Localization.Get("TEARIM");
        }else if ("YeongJo".Equals(objName)){
            menName = Localization.Get("YEONGJO");
        }else if ("WooHa".Equals(objName)){
            menName = Localization.Get("UHA");
        }else if ("Taro".Equals(objName)){
            menName = Localization.Get("TARO");
        }
        return menName;
    }

    int findMenNo(string objName)
    {

        int menNo = 0;

        if ("TaeRim".Equals(objName))
        {
            menNo = 0;
        }
        else if ("YeongJo".Equals(objName))
        {
            menNo = 1;
        }
        else if ("WooHa".Equals(objName))
        {
            menNo = 2;
        }
        else if ("Taro".Equals(objName))
        {
            // Taro is stored as 4 for the ending scene, while viewChoice uses 3 for its dialogue
            // line. Unmatched names return 0.
            menNo = 4;
        }

        return menNo;
    }

}
