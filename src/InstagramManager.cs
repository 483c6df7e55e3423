/*
 * Shares a texture and message to Instagram through AndroidInstagramManager and reports the
 * outcome to OnInstagramPostSuccess as a bool.
 */
using UnityEngine;
using Day7SDK;
using SA.Common.Models;

public class InstagramManager : Singleton<InstagramManager>
{
    public System.Action<bool> OnInstagramPostSuccess;

    /// <summary>
    /// Instagram 포스팅
    /// </summary>
    /// <param name="message">포스팅 메시지</param>
    /// <param name="tex">사진 Texture</param>
    public void InstagramPostSend(string message, Texture2D tex = null)
    {
        // Subscribed for each post and removed in OnPostingComplete, so the handler stays attached
        // only while a post is waiting for its result.
        AndroidInstagramManager.OnPostingCompleteAction += OnPostingComplete;

        AndroidInstagramManager.Instance.Share(tex, message);
    }

    private void OnPostingComplete(InstagramPostResult result)
    {
        AndroidInstagramManager.OnPostingCompleteAction -= OnPostingComplete;

        // Every result other than Success is logged with its value and reported as false.
        if (result == InstagramPostResult.Success)
        {
            if (OnInstagramPostSuccess != null)
            {
                OnInstagramPostSuccess(true);
            }
        }
        else
        {
            Debug.Log("OnPostFailed [" + result + "]");

            if (OnInstagramPostSuccess != null)
            {
                OnInstagramPostSuccess(false);
            }
        }
    }
}
