/*
 * Runs web requests to a billing server and a coupon server as coroutines and passes each reply to
 * a callback supplied by the caller. Each request builds its URL and, for coupon calls, a form
 * with the package name plus any user and coupon values. It waits for the WWW to finish, unescapes
 * the reply text and hands it on. On a transport error the coroutine stops without calling the
 * callback. GetJsonField then reads a single field from the first entry of a reply's Item array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WWWNetwork : MonoSingleton<WWWNetwork> {

    public static bool networkFlag = true;


    /// <summary>
    /// Server result codes. successed, 10000, is the value TimeEventManager checks as a literal.
    /// </summary>
    public enum MSGCODE {
        successed = 10000,          //처리 완료
	    exception_api = 20000,	    //API 예외 발생
        disconnect_db = 30001,      // DB 연결 실패

        overlap_nickname = 10001,   // 닉네임 중복
	    non_user = 10002, 			// 유저 없음
        overlap_udid = 10003, 	    //UDID 중복
        non_user_no = 10004,        // 유저 번호 없음

	    non_rank_plan = 10005,	  	// 랭킹 판정 정보 없음
        non_rank_data = 10006      // 랭킹 정보 없음
    }


    private string ServerURL = "http://billing-api.example/";

    private string CouponServerURL = "http://coupon-api.example/";
    
    public int MsgCode;
    public string Msg;

    private string mPakageNm
    {
        get
        {
            return "com.alsavio.magicgirl.jp";
        }
    }


    public delegate void ServerTimeCallBack(string packet);
    public IEnumerator getServerTime(ServerTimeCallBack callback)
    {
        WWW www = new WWW(ServerURL + "GetServerTimer");
        yield return www;
        // On error the coroutine ends quietly: nothing is logged and callback is not called.
        if (www.error != null)
            yield break;

        string unescape = System.Text.RegularExpressions.Regex.Unescape(www.text);
        callback(unescape);
    }

    public delegate void PacketCallBack(string packet);

    #region [ 쿠폰
    public IEnumerator getCouponUser(PacketCallBack callback)    {
        WWWForm form = new WWWForm();
        // Every coupon request carries packageNm taken from mPakageNm.
        form.AddField("packageNm", mPakageNm);

        // Passing a form makes WWW send a POST instead of a GET.
        WWW www = new WWW(CouponServerURL + "becomeCoupon/init/excuteGenerateUser.ctv", form);
        yield return www;
        if (www.error != null) {
            Debug.Log (www.error);
            yield break;
        }
        string unescape = System.Text.RegularExpressions.Regex.Unescape(www.text);
        callback(unescape);
    }

    public IEnumerator getCheckCoupon(PacketCallBack callback, string userId, string couponStr)    {
        WWWForm form = new WWWForm();
        form.AddField("packageNm", mPakageNm);
        form.AddField("userId", userId);
        form.AddField("couponNum", couponStr);

        WWW www = new WWW(CouponServerURL + "becomeCoupon/couponUs/excuteChkCoupon.ctv", form);
        yield return www;
        if (www.error != null) {
            Debug.Log (www.error);
            yield break;
        }
        string unescape = System.Text.RegularExpressions.Regex.Unescape(www.text);
        callback(unescape);
    }


    public IEnumerator getCouponUse(PacketCallBack callback, string userId, string couponStr)    {
        WWWForm form = new WWWForm();
        form.AddField("packageNm", mPakageNm);
        form.AddField("userId", userId);
        form.AddField("couponNum", couponStr);
        // Differs from getCheckCoupon only in this certFlag field and in the endpoint.
        form.AddField("certFlag", "Y");

        WWW www = new WWW(CouponServerURL + "becomeCoupon/couponUs/excuteUseCoupon.ctv", form);
        yield return www;
        if (www.error != null) {
            Debug.Log (www.error);
            yield break;
        }
        string unescape = System.Text.RegularExpressions.Regex.Unescape(www.text);
        callback(unescape);
    }


    public IEnumerator getCouponConf(PacketCallBack callback, string userId, string couponStr)    {
        WWWForm form = new WWWForm();
        form.AddField("packageNm", mPakageNm);
        form.AddField("userId", userId);
        form.AddField("couponNum", couponStr);

        // Sends the same fields as the check request, to the confirmation endpoint.
        WWW www = new WWW(CouponServerURL + "becomeCoupon/couponUs/excuteUseCouponConf.ctv", form);
        yield return www;
        if (www.error != null) {
            Debug.Log (www.error);
            yield break;
        }
        string unescape = System.Text.RegularExpressions.Regex.Unescape(www.text);
        callback(unescape);
    }


    #endregion

    public delegate void CheckNicknameCallBack(string packet, string nickname);

    /// <summary>
    /// Reads from json["Item"][0] rather than from the top level, which is where
    /// TimeEventManager.getJsonField reads.
    /// </summary>
    public string GetJsonField (JSONObject json,string field)
    {
        string result = string.Empty;
        // A missing reply or Item array returns an empty string, while a missing or empty field
        // returns "0". Callers can therefore tell a malformed reply from an absent field.
        if (json == null || json["Item"] == null) {
            Debug.LogError ("Faild Format Json:" + field);
            return string.Empty;
        }
        JSONObject item = json ["Item"][0];
        if (item != null) {
            JSONObject obj = item.GetField(field);
            if (obj != null)
                result = obj.str;
        }
        if(string.IsNullOrEmpty(result)){
            result = "0";
        }
        return result;
    }

    public delegate void CALLBACK(string packet, string stageType, int stageNo, int totalCount);
}
