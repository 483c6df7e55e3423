/*
 * Posts a message and an optional image to Twitter, logging in first if needed. Before login,
 * TwitterPostSend saves the post and either starts a login or reuses the current session.
 * OnLoginSuccess then calls TwitterPostSend again, and this time it composes with the saved
 * session. mIsPostingFlag blocks overlapping posts until a login or compose callback clears it.
 */
using UnityEngine;
using Day7SDK;
using TwitterKit.Unity;
using SA.Common.Models;

public class TwitterManager : Singleton<TwitterManager>
{
    public System.Action<bool> OnTwitterPostSuccess;

    bool mIsTwitterAuthenticated = false;

    /// <summary>
    /// 트위터 포스팅
    /// </summary>
    /// <param name="message">포스팅 메시지</param>
    /// <param name="tex">사진 Texture</param>
    public void TwitterPostSend(string message, Texture2D tex = null)
    {
        // A post requested while another is still in progress is dropped without any callback.
        if (mIsPostingFlag == true)
        {
            return;
        }

        mIsPostingFlag = true;

        if(mIsTwitterAuthenticated == false)
        {
            // The message and texture are stored because the login callback runs later and resends
            // them.
            mIsPosting = true;

            mShareMessage = message;
            mShareTexture = tex;

            TwitterSession session = Twitter.Session;

            if (session == null)
            {
                Twitter.LogIn(OnLoginSuccess, OnLoginFail);
            }
            else
            {
                // An existing session skips the login prompt and goes straight to the resumed
                // post.
                OnLoginSuccess(session);
            }
        }
        else
        {
            if(message == null)
            {
                message = string.Empty;
            }
            
            // The image is sent as a Base64 PNG string, or as an empty string when there is no
            // image.
            string sendTex = string.Empty;
            if (tex != null)
            {
                byte[] encodedTex = tex.EncodeToPNG();
                sendTex = System.Convert.ToBase64String(encodedTex);
            }

            Twitter.Compose(mSession, sendTex, message, null, OnComposeSuccess, OnComposeFail, OnComposeCancle);
        }        
    }

    private void Awake()
    {
        Twitter.AwakeInit();
    }
    
    // Use this for initialization
    void Start () {
        Twitter.Init();
	}

    private string mShareMessage = string.Empty;
    private bool mIsPosting = false;
    private Texture2D mShareTexture = null;
    private bool mIsPostingFlag = false;

    private TwitterSession mSession = null;

    private void OnLoginSuccess(TwitterSession _session)
    {
        Debug.Log("OnLoginSuccess : " + _session.id);

        mSession = _session;

        // Cleared before the re-entry below; otherwise the nested TwitterPostSend call would stop
        // at the guard.
        mIsPostingFlag = false;

        // Stays true for the life of the component, so later posts go directly to Compose.
        mIsTwitterAuthenticated = true;

        if(mIsPosting == true)
        {
            mIsPosting = false;
            TwitterPostSend(mShareMessage, mShareTexture);           
        }
    }

    private void OnLoginFail(TwitterKit.Unity.ApiError _error)
    {
        // Clears the guard so a new post can try logging in again; no result is reported to
        // OnTwitterPostSuccess.
        mIsPostingFlag = false;

        Debug.Log("Twitter Login Fail : " + _error);
    }

    private void OnComposeSuccess(string _detail)
    {
        Debug.Log("OnComposeSuccess : " + _detail);

        mIsPostingFlag = false;

        if (OnTwitterPostSuccess != null)
        {
            OnTwitterPostSuccess(true);
        }
    }

    private void OnComposeFail(ApiError _error)
    {
        Debug.Log("OnComposeFail [" + _error.code + "] message : " + _error.message);

        mIsPostingFlag = false;


        if (OnTwitterPostSuccess != null)
        {
            OnTwitterPostSuccess(false);
        }
    }

    /// <summary>
    /// A cancel only clears the guard; OnTwitterPostSuccess is not invoked.
    /// </summary>
    private void OnComposeCancle()
    {
        Debug.Log("OnComposeCancle");

        mIsPostingFlag = false;
    }
}
