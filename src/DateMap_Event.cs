/*
 * Runs the date map screen. On start it plays the map music and shows the date-end button only
 * while Home_Event.mDateStartFlag is set. It then unlocks the places whose item requirements match
 * the items stored in three girl item slots, and shows the Taro message half a second later.
 * Clicking a place passes its number to DateStory_Event and loads the story scene, while
 * confirming the date-end popup clears the flag and returns home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DateMap_Event : EventManager
{
    //============================latest
    public GameObject[] items;
    public GameObject gObjTaroMent;
    public GameObject gObjDateEnd;
    

    //============================latest

	// Use this for initialization
	void Start ()
    {
        MonoSingleton<Main>.Instance.playBgm("bgm_datemap");

        if (Home_Event.mDateStartFlag)          gObjDateEnd.SetActive(true);
        else                                    gObjDateEnd.SetActive(false);

        checkOpenDatePlace();
        // The Taro message is not shown here but by the coroutine, after a 0.5 second wait and
        // with its notice sound.
        StartCoroutine(DelayTaroMentOpen());    
    }
    
    public override void OnClick(GameObject gui)
    {
        MonoSingleton<Main>.Instance.playSingleffect("e_button");

        // Place buttons are named item_<number>; the part after the first underscore is parsed, so
        // "item_3" sets mDateNo to 3. A name containing item_ without an integer in that position
        // makes int.Parse throw.
        if (gui.name.IndexOf("item_") >= 0)
        {
            int dateNo = int.Parse(gui.name.Split('_')[1]);
            DateStory_Event.mDateNo = dateNo;
            MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_date_story, true, 0.5f);
        }

        else if ("date_end".Equals(gui.name))
        {
            string strDesc = Localization.Get("DATE_END_MENT");
            // dateEndCallBack runs when the popup closes, and only a confirm ends the date.
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", strDesc, dateEndCallBack, null, true);
        }
        else if ("back".Equals(gui.name))       
            MonoSingleton<Main>.Instance.onClickBackBtn();
        
    }

    private void dateEndCallBack(bool bOK, object caller)
    {
        if (bOK)
        {
            // Clearing the flag means the date-end button stays hidden the next time this map
            // starts.
            Home_Event.mDateStartFlag = false;
            MonoSingleton<Main>.Instance.onFindScene(Main.SCENELIST.scene_home, true, 0.5f);
        }
    }

    IEnumerator DelayTaroMentOpen()
    {
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<Main>.Instance.playEffect("e_notice", false, 0f, 0f);
        gObjTaroMent.SetActive(true);
    }

    //아이템 체크해서 잠금 플레이스 체크. 잠금해제만해줌. 잠금은 없음.
    public void checkOpenDatePlace()
    {
        // Slot values come from prefs keys built as <GIRL_ITEM_ON>_<slot> for slots 0 to 2.
        int[] girlItems = new int[3] { 0, 0, 0 };
        for (int i = 0; i < 3; i++ )
        {
            string sPrefsKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",
                                        MonoSingleton<PlayerPrefsManager>.Instance.GIRL_ITEM_ON,
                                        i.ToString()).ToString();

            girlItems[i] = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(sPrefsKey);
        }

        List<int> lstUnlockNo = new List<int>();
        for (int i = 0; i < MonoSingleton<Strings>.Instance.DATE_ITEM_NO.Length; i++ )
        {
            // openCount counts every matching slot/item pair, and a group is met when that count
            // equals its length: group {2,5} with slots {2,5,0} gives 2 and unlocks. An empty
            // group gives 0 == 0 and always counts as met.
            int openCount = 0;
            int[] checkItemNums = MonoSingleton<Strings>.Instance.DATE_ITEM_NO[i];
            for (int k = 0; k < girlItems.Length; k++ )
            {
                for (int j = 0; j < checkItemNums.Length; j++ )
                {
                    if (girlItems[k] == checkItemNums[j])
                        openCount++;
                }
            }

            if (checkItemNums.Length == openCount)
            {
                // The group index selects which places open; some places belong to several groups,
                // so lstUnlockNo can hold duplicates, which only repeat the same unlock steps.
                // Groups beyond index 5 unlock nothing.
                switch(i)
                {
                    case 0:         //카드&회원권 > 분수대/ 대관람차
                        
                        lstUnlockNo.Add(4);
                        
                        break;
                    case 1:         //무료회원권 > 분수대/ 대관람차 / 범퍼카

                        lstUnlockNo.Add(4);
                        lstUnlockNo.Add(0);

                        break;
                    case 2:         //티셔츠(SP) > 신데렐라성
                        
                        lstUnlockNo.Add(2);
                        
                        break;
                    case 3:         //티셔츠(커비), 치마, 둥둥이 > 신데렐라성. 숲속의공주님궁전
                        
                        lstUnlockNo.Add(2);
                        lstUnlockNo.Add(5);

                        break;
                    case 4:         //+원피스 > 무지개폭포
                        
                        lstUnlockNo.Add(3);
                        
                        break;
                    case 5:         //토끼모자 > 무지개폭포. 회전목마
                        
                        lstUnlockNo.Add(3);
                        lstUnlockNo.Add(1);

                        break;
                    default:
                        break;
                }
            }
        }

        for (int i = 0; i < lstUnlockNo.Count; i++ )
        {
            // Places 0, 1 and 5 also show their "special" marker.
            if (lstUnlockNo[i] == 0 || lstUnlockNo[i] == 1 || lstUnlockNo[i] == 5)
            {
                GameObject GoObjSpecial = items[lstUnlockNo[i]].transform.FindChild("img").FindChild("special").gameObject;
                GoObjSpecial.SetActive(true);
            }

            // Enabling the TweenScale starts the image animation, and hiding "lock" is the actual
            // unlock.
            TweenScale tweenScale = items[lstUnlockNo[i]].transform.FindChild("img").GetComponent<TweenScale>();
            tweenScale.enabled = true;
            items[lstUnlockNo[i]].transform.FindChild("lock").gameObject.SetActive(false);
        }

        // When nothing is unlocked, a notice popup with no callback is shown instead.
        if (lstUnlockNo.Count == 0)
        {
            string strDesc = Localization.Get("SHOP_POPUP_LINES");
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", strDesc, null, null, false);
        }
    }
}
