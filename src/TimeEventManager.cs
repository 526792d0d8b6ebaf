/*
 * Gets a user ID for the timed-event server, asks that server which events apply to the ID and
 * packageName, reports each event to OnHasEvent and confirms it back to the server. The ID comes
 * from PlayerPrefs when one is stored. Otherwise getBecomeID_Process fetches it, stores it and
 * then calls CheckEvent. Each request coroutine wraps its work in try/finally, so a failed
 * request, an unsuccessful reply or a parse exception leads to a retry. After retryTime extra
 * attempts, OnConnectionFailed is raised instead. isEventCheck turns true once the event check
 * finishes, with or without events, or gives up.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class TimeEventManager : Singleton<TimeEventManager>{

    /// <summary>
    /// The number of extra attempts after a first failure, per request. With 3, a request is sent
    /// at most four times.
    /// </summary>
    public int retryTime = 3;

    private const string BecomeUserIDKey = "BecomeUserID";
    public string userID = string.Empty;

    public Action<DataServerEvent> OnHasEvent;

    /// <summary>
    /// Maps each pending confirm URL to its retry count. A URL stays here until its confirm
    /// succeeds or runs out of retries, and while it is here, duplicate confirms are blocked.
    /// </summary>
    private Dictionary<string, int> confirmTryDict = new Dictionary<string, int>();
    public bool isEventCheck = false;
    public bool isEvent = false;

    private bool getIdSuccess = false;
    private int getIdRetry = 0;

    private bool checkSuccess = false;
    private int checkRetry = 0;

    public event UnityAction OnConnectionFailed;

    public string packageName {
        get {
            return "com.alsavio.magicgirl.jp";
        }
    }
    public IEnumerator getBecomeUserID(){
        // A stored ID is used as is, and CheckEvent is not started here; only a freshly fetched ID
        // starts the check.
        if(PlayerPrefs.HasKey (BecomeUserIDKey)){
            Singleton<TimeEventManager>.Instance.userID = PlayerPrefs.GetString (BecomeUserIDKey);
        }else{
            yield return StartCoroutine( getBecomeID_Process() );
        }
    }

    public void DeleteBecomeUserID(){
        PlayerPrefs.DeleteKey (BecomeUserIDKey);
    }

    private IEnumerator getBecomeID_Process() {
        try{
            WWW www = new WWW("http://event-api.example/becomeEventNew/evt/createUserInfo.ctv");
            // The yield sits inside try, so the finally below runs after every outcome, including
            // an exception from Unescape, the JSON parse or int.Parse.
            yield return www;

            //오류여부
            string unescape = System.Text.RegularExpressions.Regex.Unescape( www.text );
            JSONObject json = new JSONObject(unescape);
            string msgCode = getJsonField(json, "msgCode");
            // Success needs an item entry and msgCode 10000. getJsonField turns a missing code
            // into "0", which fails this test.
            if(json != null && json["item"] != null && int.Parse(msgCode) == 10000){
                string getId = getJsonField(json, "userId");
                Singleton<TimeEventManager>.Instance.userID =  getId;
                PlayerPrefs.SetString(BecomeUserIDKey,  getId);
                Singleton<TimeEventManager>.Instance.getIdSuccess = true;
                Debug.Log( "TimeEventManager GetID DONE "+getId );

                CheckEvent();
            }
        }finally{
            // getIdRetry is only ever incremented, so the count spans the session. Failures at
            // counts 0, 1 and 2 each start another attempt, and the failure at count 3 raises
            // OnConnectionFailed.
            if(!Singleton<TimeEventManager>.Instance.getIdSuccess){
                if(getIdRetry < retryTime){
                    getIdRetry ++;
                    StartCoroutine(getBecomeID_Process());
                }else{
                    Debug.LogError("TimeEventManager getBecomeID_Process. over retry");
                    if(OnConnectionFailed != null) 
                        OnConnectionFailed();
                }
            }
        }
    }

    public void CheckEvent(){
        if(userID != string.Empty){
            string serverURL = string.Format("http://event-api.example/becomeEventNew/evt/excuteGetEvt.ctv?userId={0}&appPackage={1}",Singleton<TimeEventManager>.Instance.userID,Singleton<TimeEventManager>.Instance.packageName);
            
            // Both are reset before starting, so each CheckEvent call gets the full set of retries
            // regardless of earlier runs.
            Singleton<TimeEventManager>.Instance.checkSuccess = false;
            Singleton<TimeEventManager>.Instance.checkRetry = 0;
            StartCoroutine( Singleton<TimeEventManager>.Instance.CheckEvent_Process(serverURL) );
        }
    }

    private IEnumerator CheckEvent_Process(string url) {
        try{
            WWW www = new WWW(url);
            yield return www;

            //오류여부
            string unescape = System.Text.RegularExpressions.Regex.Unescape( www.text );
            JSONObject json = new JSONObject(unescape);
            string msgCode = getJsonField(json, "msgCode");
            
            // Unlike the ID request, a reply without an item list still counts as success; it just
            // yields no rewards.
            if(json != null && int.Parse(msgCode) == 10000){
                Singleton<TimeEventManager>.Instance.checkSuccess = true;

                string eventTotalCnt = getJsonField(json, "eventTotalCnt");
                
                List<JSONObject> rewardList = new List<JSONObject>();

                if(json["item"] != null){
                    for(int i = 0; i< json["item"].Count; i++){
                        JSONObject item = json["item"][i];
                        if(item != null){
                            rewardList.Add(item);
                        }
                    }
                }

                if(rewardList.Count > 0){
                    Debug.Log("TimeEvent Reward");
                    List<DataServerEvent> eventList = new List<DataServerEvent>();
                    // Each item becomes a DataServerEvent built from its ids, name and date
                    // fields; missing fields read as "0".
                    foreach(JSONObject item in rewardList){
                        string appId = getJsonField(item, "appId");
                        string evtId = getJsonField(item, "evtId");
                        string evtNm = getJsonField(item, "evtNm");
                        string useFromYmd = getJsonField(item, "useFromYmd");
                        string useToYmd = getJsonField(item, "useToYmd");

                        DataServerEvent dse = new DataServerEvent(appId, evtId, evtNm, useFromYmd, useToYmd);
                        eventList.Add( dse );
                    }
                    // Rewards run in a separate coroutine, so the finally below sets isEventCheck
                    // before all of them are delivered.
                    StartCoroutine( Reward_Process(eventList) );
                }else{
                    Debug.Log("TimeEvent NoReward");
                    isEventCheck = true;
                }
                Debug.Log( "TimeEventManager CheckEvent DONE "+eventTotalCnt );
            }
        }finally{
            if(!Singleton<TimeEventManager>.Instance.checkSuccess){
                if(checkRetry < retryTime){
                    checkRetry ++;
                    StartCoroutine(CheckEvent_Process(url));
                }else{
                    Debug.LogError("TimeEventManager CheckEvent_Process. over retry");
                    if(OnConnectionFailed != null) 
                        OnConnectionFailed();
                    isEventCheck = true;
                }
            }else{
                // Set after a successful check, whether or not any rewards were found.
                isEventCheck = true;
            }
        }
    }
    /// <summary>
    /// A direct field of json as text (numbers as written); "0" when it is absent or empty, as
    /// WWWNetwork.GetJsonField answers.
    /// </summary>
    private string getJsonField(JSONObject json, string field){
        string result = string.Empty;
        if(json != null){
            JSONObject obj = json.GetField(field);
            if(obj != null)
                result = obj.str;
        }
        if(string.IsNullOrEmpty(result)){
            result = "0";
        }
        return result;
    }

    private IEnumerator Reward_Process(List<DataServerEvent> eventList){
        // Waiting for the end of the frame before each event spreads listener work and confirm
        // requests out, one event per frame.
        yield return new WaitForEndOfFrame();
        for(int i=0; i<eventList.Count; i++){
            if(Singleton<TimeEventManager>.Instance.OnHasEvent != null)
                Singleton<TimeEventManager>.Instance.OnHasEvent(eventList[i]);

            //confirm
            string url = string.Format("http://event-api.example/becomeEventNew/evt/excuteConfEvtOne.ctv?userId={0}&appPackage={1}&appId={2}&evtId={3}"
                ,Singleton<TimeEventManager>.Instance.userID
                ,Singleton<TimeEventManager>.Instance.packageName
                ,eventList[i].appId
                ,eventList[i].evtId
                );
            Singleton<TimeEventManager>.Instance.ConfirmEvent(url);
            yield return new WaitForEndOfFrame();
        }
    }

    private void ConfirmEvent(string url){
        // A URL that is already pending is skipped, so an event is not confirmed twice while its
        // confirm is in flight.
        if(Singleton<TimeEventManager>.Instance.confirmTryDict.ContainsKey(url)) return;
        Singleton<TimeEventManager>.Instance.confirmTryDict.Add (url, 0);
        StartCoroutine( Singleton<TimeEventManager>.Instance.ConfirmEvent_Process(url) );
    }

    private IEnumerator ConfirmEvent_Process(string url){
        try{
            WWW www = new WWW(url);
            yield return www;

            //오류여부
            string unescape = System.Text.RegularExpressions.Regex.Unescape( www.text );
            JSONObject json = new JSONObject(unescape);
            string msgCode = getJsonField(json, "msgCode");

            if(json != null && int.Parse(msgCode) == 10000){
                // Removing the URL is what stops the finally from retrying. A URL that is still
                // present marks this attempt as failed.
                Singleton<TimeEventManager>.Instance.confirmTryDict.Remove(url);
            }
        }finally{
            if(Singleton<TimeEventManager>.Instance.confirmTryDict.ContainsKey( url )){
                // The count starts at 0 in ConfirmEvent. With retryTime 3, the URL is sent at most
                // four times before it is dropped and OnConnectionFailed fires.
                if(Singleton<TimeEventManager>.Instance.confirmTryDict[url] < retryTime){
                    Singleton<TimeEventManager>.Instance.confirmTryDict[url] ++;
                    StartCoroutine(ConfirmEvent_Process(url));
                }else{
                    Singleton<TimeEventManager>.Instance.confirmTryDict.Remove(url);
                    Debug.LogError("TimeEventManager ConfirmEvent_Process. over retry");
                    if(OnConnectionFailed != null) 
                        OnConnectionFailed();
                }
            }
        }
    }
}
