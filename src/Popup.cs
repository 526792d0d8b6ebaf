/*
 * Opens and closes popup panels that are picked by name from the public GameObject fields.
 * OpenPopUP finds the panel through checkGameObject and plays a sound. It then fills in content
 * for that kind of panel and replays its background and scale tweens. Last, it pushes a record of
 * the panel, callback and caller onto two parallel stacks and activates the panel. Clicking "yes"
 * or "close" goes through OnClick to ClosPopUP, which pops the newest record, hides that panel and
 * reports the result to its callback. Popups therefore close in the reverse order of opening.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Popup : EventManagerSingleTone<Popup> {

	/// <summary>
	/// Holds the panel chosen by the latest OpenPopUP call. It becomes null when the name is
	/// unknown, and ClosPopUP also sets it to null when popupStack is already empty.
	/// </summary>
	public GameObject checkGameobject;

    public GameObject attend;
    public GameObject notice;
    public GameObject magicBox;
    public GameObject card;
    public GameObject buySkinShip;
    public GameObject charm;
    public GameObject hiddenStory;
    public GameObject heart;
    public GameObject heartEvent;
    public GameObject coupon;
    public GameObject magicTest;
    public GameObject videoAd;
    public GameObject magicItemUpgrade;
    public GameObject couponReward;
    public GameObject kakaoYellow;
    public GameObject package;
    public GameObject timeEvent;

    /// <summary>
    /// Card prefabs are indexed from zero, while card ids start at one, so OpenPopUP reads
    /// gObjCards[id - 1].
    /// </summary>
    public GameObject[] gObjCards;

    /// <summary>
    /// Open panels with the newest on top, pushed and popped together with stack.
    /// </summary>
    public Stack<GameObject> popupStack = new Stack<GameObject>();

	/// <summary>
	/// bOK is true for the "yes" button and false for "close". caller is the object that was passed
	/// to OpenPopUP.
	/// </summary>
	public delegate void CALLBACK (bool bOK, object caller);
	/// <summary>
	/// Each record has the keys "gameObject", "callback" and "caller", with the newest record on
	/// top.
	/// </summary>
	Stack<Hashtable> stack = new Stack<Hashtable> ();

    void Start()
    {
    }

    public override void OnClick(GameObject gui)
    {
        // Only buttons named "yes" or "close" close a popup; clicks on any other object are
        // ignored.
        if (gui.name.Equals("yes")){
            ClosPopUP(true);
        }

        if (gui.name.Equals("close")){
            ClosPopUP(false);
        }
    }

    public void ClosPopUP(bool bOK)
    {
        // When no popup is open, no panel is hidden and no callback runs.
        if (stack.Count > 0){
            Hashtable table = stack.Pop();

            // The panel is hidden and its record popped before the callback runs. A callback that
            // opens another popup therefore pushes it onto a stack that no longer holds this one.
            GameObject popupObj = table["gameObject"] as GameObject;
            popupObj.SetActive(false);

            CALLBACK callback = table["callback"] as CALLBACK;
            if (callback != null)
            {
                object caller = table["caller"];
                callback(bOK, caller);
            }

        }

        if (popupStack.Count > 0){
            popupStack.Pop();
        }else{
            checkGameobject = null;
        }
    }

    public void OpenPopUP(string objName, string text = null, CALLBACK callback = null, object caller = null, bool twoBtn = false)
    {
        // An unknown name gives null, and the method returns before any sound, content, tween or
        // stack change.
        checkGameobject = checkGameObject(objName);
        if(checkGameobject==null){
            return;  
        }

        // Card and magicTest panels play their own effects; every other panel plays the common
        // popup sound.
        if ("card".Equals(checkGameobject.name)){
            MonoSingleton<Main>.Instance.playEffect("e_openmagicbox", false, 0f, 0f);
        }
        else if ("magicTest".Equals(checkGameobject.name)){
            MonoSingleton<Main>.Instance.playEffect("e_changelook", false, 0f, 0f); 
        }
        else{
            MonoSingleton<Main>.Instance.playSingleffect("e_popup");
        }

        if ("notice".Equals(checkGameobject.name)){
            if (text != null){
                // Without text, the comment label keeps whatever it showed before.
                checkGameobject.transform.FindChild("boxGroup").transform.FindChild ("comment").GetComponent<UILabel>().text = text;
            }

            // twoBtn shows the "two" button group and hides "one"; the default shows the single
            // button.
            if (twoBtn)
            {
                checkGameobject.transform.FindChild("boxGroup").FindChild("btnGroup").FindChild("one").gameObject.SetActive(false);
                checkGameobject.transform.FindChild("boxGroup").FindChild("btnGroup").FindChild("two").gameObject.SetActive(true);
            }
            else
            {
                checkGameobject.transform.FindChild("boxGroup").FindChild("btnGroup").FindChild("one").gameObject.SetActive(true);
                checkGameobject.transform.FindChild("boxGroup").FindChild("btnGroup").FindChild("two").gameObject.SetActive(false);
            }
            
        }
        else if ("card".Equals(checkGameobject.name))
        {
            // Clearing the slot first removes the card left from an earlier opening, so only one
            // card shows.
            NGUITools.DestroyChildren(checkGameobject.transform.FindChild("boxGroup").FindChild("card"));

            // caller must be a boxed int card id here; id 1 selects gObjCards[0], and a null or
            // non-int caller throws.
            int id = (int)caller;

            var cardObj = GameObject.Instantiate(gObjCards[id-1]);
            // Setting parent keeps the world transform, so local position and scale are reset
            // afterwards to place the card at the slot's origin at unit scale.
            cardObj.transform.parent = checkGameobject.transform.FindChild("boxGroup").FindChild("card").transform;

            cardObj.transform.localPosition = new Vector3(0, 0, 0);
            cardObj.transform.localScale = new Vector3(1, 1, 1);

            // Rewinding before playing makes the card fade in on every opening, not only the
            // first.
            TweenAlpha tween = checkGameobject.transform.FindChild("boxGroup").GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();

        }
        else if ("heart".Equals(checkGameobject.name) || "heartEvent".Equals(checkGameobject.name) || "buySkinShip".Equals(checkGameobject.name))
        {
            //txt
            int gold = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsGold();
            // These three panels show the player's current gold, read from PlayerPrefsManager.
            checkGameobject.transform.FindChild("boxGroup").FindChild("heart").FindChild("txt").GetComponent<UILabel>().text = gold.ToString();
        }
        else if ("charm".Equals(checkGameobject.name))
        {
            // caller carries the charm amount as a boxed int. With 5, the label reads the
            // localized LOVE_AB text followed by " +5".
            int charm = (int)caller;
            
            string charmText = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("LOVE_AB")+" +{0}", charm).ToString();
            checkGameobject.transform.FindChild("boxGroup").FindChild("charm").FindChild("txt").GetComponent<UILabel>().text = charmText;

            TweenAlpha tween = checkGameobject.transform.FindChild("boxGroup").GetComponent<TweenAlpha> ().GetComponent<TweenAlpha>();
            tween.ResetToBeginning();
            tween.PlayForward();
        }
        else if( "timeEvent".Equals(checkGameobject.name) )
        {
            if (text != null){
                checkGameobject.transform.FindChild("boxGroup").FindChild("reward").FindChild("Label").GetComponent<UILabel>().text = text;
                // text fills the reward label and is also the {0} argument of the localized
                // comment format.
                string comment = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("EVENT_REWARD_COMMENT_LINES"), text).ToString();
                checkGameobject.transform.FindChild("boxGroup").FindChild("comment").GetComponent<UILabel>().text = comment;
            }
        }

        // Both tweens are rewound and replayed on every opening, so a reused panel animates in
        // again.
        TweenAlpha tweenBg = checkGameobject.transform.FindChild("bg").GetComponent<TweenAlpha>();
        tweenBg.ResetToBeginning();
        tweenBg.PlayForward();

        TweenScale tweenScale = checkGameobject.transform.FindChild("boxGroup").GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        

        // The record keeps callback and caller so that ClosPopUP can report the result to the
        // requester of this particular popup.
        Hashtable table = new Hashtable ();
        table.Add ("gameObject", checkGameobject);
        table.Add ("callback", callback);
        table.Add ("caller", caller);
        stack.Push (table);

        popupStack.Push(checkGameobject);

        checkGameobject.SetActive (true);
    }



	GameObject checkGameObject(string objName)
	{
        // Maps each supported name to the field of the same name. Any other name returns null,
        // which OpenPopUP treats as no popup.
        if ("attend".Equals(objName))
            return attend;
        else if ("notice".Equals(objName))
            return notice;
        else if ("magicBox".Equals(objName))
            return magicBox;
        else if ("card".Equals(objName))
            return card;
        else if ("buySkinShip".Equals(objName))
            return buySkinShip;
        else if ("charm".Equals(objName))
            return charm;
        else if ("hiddenStory".Equals(objName))
            return hiddenStory;
        else if ("heart".Equals(objName))
            return heart;
        else if ("heartEvent".Equals(objName))
            return heartEvent;
        else if ("coupon".Equals(objName))
            return coupon;
        else if ("magicTest".Equals(objName))
            return magicTest;
        else if ("videoAd".Equals(objName))
            return videoAd;
        else if ("magicItemUpgrade".Equals(objName))
            return magicItemUpgrade;
        else if ("couponReward".Equals(objName))
            return couponReward;
        else if ("kakaoYellow".Equals(objName))
            return kakaoYellow;
        else if ("package".Equals(objName))
            return package;
        else if ("timeEvent".Equals(objName))
            return timeEvent;
        else
            return null;
	}
}
