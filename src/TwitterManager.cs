/*
 * Posts text or screenshots to Twitter through the SPTwitter singleton, signing the user in first
 * when needed. A post request records its message, texture and kind. It also sets mIsPostingFlag,
 * so further requests are ignored until the plugin reports back. If the user is not yet
 * authenticated, the request asks for authentication instead, and OnTwitterAuth then replays the
 * stored request. OnTwitterPost raises OnTwitterPostSuccess on success; on failure it opens the
 * notice popup with a localized failure text.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Twitter Manager.
/// </summary>
public class TwitterManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake to the instance that woke most recently.
    /// </summary>
    public static TwitterManager Instance;

    /// <summary>
    /// Twitter Post Success
    /// </summary>
    public Action OnTwitterPostSuccess = null;
    /// <summary>
    /// Twitter Screen Shot Posting ~ Lock UI base
    /// </summary>
    public Action<bool> OnActiveObj = null;

    /// <summary>
    /// Flag IsTwitter Authenticated
    /// </summary>
    static bool IsTwitterAuntifivated = false;

    /// <summary>
    /// Set when a post is waiting for authentication; OnTwitterAuth clears it and replays that
    /// post.
    /// </summary>
    bool mIsPosting = false;
    /// <summary>
    /// Tells OnTwitterAuth whether the stored request is a screenshot post or a text post.
    /// </summary>
    bool mIsScreenPosting = false;
    /// <summary>
    /// Busy guard. Both posting entry points set it, and the init, authentication and posting
    /// callbacks clear it.
    /// </summary>
    bool mIsPostingFlag = false;

    /// <summary>
    /// Texture kept so it can be replayed after authentication; it is cleared once a screenshot
    /// post is sent.
    /// </summary>
    Texture2D mIllustTex = null;
    /// <summary>
    /// The last non-empty message, reused when a later call passes an empty one.
    /// </summary>
    string mMessage = string.Empty;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable() {
        // Handlers are added here and removed in OnDisable, so callbacks arrive only while this
        // component is enabled.
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction+= OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction   += OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnTwitterPost;
    }

    void OnTwitterInit(TWResult res) {
        mIsPostingFlag = false;
        if(res.IsSucceeded){
            Debug.Log("Twitter Init");
        }else{
            Debug.Log("Twitter Init Fail");
        }
    }

    void OnDisable() {
        if(object.Equals(SA_Singleton<SPTwitter>.Instance, null)) return;
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction -= OnTwitterInit;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction -= OnTwitterAuth;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction -= OnTwitterPost;
    }

	// Use this for initialization
    void Start() {
        SA_Singleton<SPTwitter>.Instance.Init();
	}

    void OnTwitterAuth(TWResult res) {
        Debug.Log ("OnTwitterAuth : "+ res.IsSucceeded);
        // The flag is cleared before the replay below; otherwise the posting method would hit the
        // busy guard and drop the stored request. If authentication fails, the flag is still
        // cleared but nothing is posted.
        mIsPostingFlag = false;

        if(res.IsSucceeded){
            // Twitter Authentication was Actived.
            IsTwitterAuntifivated = true;

            // Impact to Post behavior.
            if(mIsPosting){
                mIsPosting = false;
                if(mIsScreenPosting){
                    OnTwitterScreenShotPosting(mMessage, mIllustTex);
                }else{
                    OnTwitterTextPosting(mMessage);
                }
            }
        }
    }

    void OnTwitterPost(TWResult res) {
        Debug.Log("OnTwitterPost : "+ res.IsSucceeded);
        if(res.IsSucceeded){
            // Twitter Post Success and Actived OnTwitterPostSuccess
            if(!object.Equals(OnTwitterPostSuccess, null)){
                OnTwitterPostSuccess();
            }
        }else{
            //FAIL
            tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", Localization.Get("TWITTER_POST_FAIL"), null, null, false);
        }
        // Cleared after either outcome so that a new post can start.
        mIsPostingFlag = false;
    }

    /// <summary>
    /// On Twitter Text Posting. Twitter Post can be available when Authentication was Success.
    /// </summary>
    /// <param name="_message">Message text</param>
	public void OnTwitterTextPosting(string _message = ""){
        // If it is not posting ..
        if(mIsPostingFlag) return;
        mIsPostingFlag = true;
        mIsScreenPosting = false;

        string tweetMessage = string.Empty;
        
        // A null or empty argument falls back to the stored mMessage; a non-empty one replaces it.
        if (string.IsNullOrEmpty(_message)) {
            tweetMessage = mMessage;
        }else{
            tweetMessage = _message;
            mMessage = _message;
        }
        TwitterTextSend(tweetMessage);
    }

    /// <summary>
    /// On Twitter Screen Shot Posting. Twitter Post can be available when Authentication was Success.
    /// </summary>
    /// <param name="_message">Message text</param>
    /// <param name="_tex">Screen Shot Texture</param>
	public void OnTwitterScreenShotPosting(string _message = "", Texture2D _tex = null){
        // If it is not posting ..
        if(mIsPostingFlag) return;
        mIsPostingFlag = true;
        mIsScreenPosting = true;

        string tweetMessage = string.Empty;
        
        if (string.IsNullOrEmpty(_message)) {
            tweetMessage = mMessage;
        }else{
            tweetMessage = _message;
            mMessage = _message;
        }
        // The texture is stored even when null, so a replay after authentication captures a fresh
        // screenshot.
        mIllustTex = _tex;
        StartCoroutine(TwitterScreenShotSend(tweetMessage, _tex));
    }

    void TwitterTextSend(string message){
        // Impact for activate authentication
        if(!IsTwitterAuntifivated){
            // The busy flag stays set while authentication runs; OnTwitterAuth clears it.
            mIsPosting = true;
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
            return;
        }

        SA_Singleton<SPTwitter>.Instance.Post(message);
    }

    IEnumerator TwitterScreenShotSend(string _message, Texture2D _tex){
        Debug.Log ("IsTwitterAuntifivated : "+IsTwitterAuntifivated);
        // When the user is not authenticated, nothing is captured now. The stored message and
        // texture are replayed after OnTwitterAuth.
        if(!IsTwitterAuntifivated){
            mIsPosting = true;
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
        }else{
            // ReadPixels needs the frame to have finished rendering, so the capture waits for the
            // end of the frame.
            yield return new WaitForEndOfFrame();
            if(object.Equals(_tex, null)){
                if(!object.Equals(OnActiveObj, null))
                {
                    // OnActiveObj(false) lets listeners hide UI, and the extra frame lets that
                    // change render before the capture.
                    OnActiveObj(false);
                    yield return new WaitForEndOfFrame();
                }
                int width 	= Screen.width;
                int height	= Screen.height;

                // The bottom 8% of the screen is left out. On a 1080x1920 screen, _yPos is
                // (int)153.6 = 153, so a 1080x1767 region starting 153 rows up is read.
                int _yPos   = (int)(height * 0.08f);
                Texture2D tex = new Texture2D(width, height - _yPos, TextureFormat.RGB24, false);             
                tex.ReadPixels(new Rect(0, _yPos, width, height-_yPos), 0, 0);
                tex.Apply();

                SA_Singleton<SPTwitter>.Instance.Post(_message, tex);
                Destroy(tex);
                if(!object.Equals(OnActiveObj, null))
                {
                    yield return new WaitForEndOfFrame();
                    OnActiveObj(true);
                }
            }else{
                SA_Singleton<SPTwitter>.Instance.Post(_message, _tex);
            }
            mIllustTex = null;
        }
    }

}
