/*
 * Obtains a coupon user ID from the coupon server for the configured package name and keeps it in
 * PlayerPrefs. Awake fetches one automatically when AutoGetID is set, the device is online and no
 * ID is stored. getUserID fetches on demand and runs a callback on success. Any attempt that does
 * not end with code "Y" schedules another from its finally block, up to retryTime extra attempts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Day7SDK;
using UnityEngine;
using UnityEngine.Events;

public class CouponID : Singleton<CouponID>
{
    public bool AutoGetID = true;

    const string CouponUserIDKey = "CouponUserIDKey";

    /// <summary>
    /// All attempts share this flag; the finally block reads it to decide whether to retry.
    /// </summary>
    bool getUserIDSuccess = false;
    int getUserIDRetry = 0;

    public int retryTime = 3;

    public string packageName = string.Empty;

    /// <summary>
    /// An empty string means no ID is stored yet, and callers test for exactly that.
    /// </summary>
    public string UserID
    {
        get
        {
            if(PlayerPrefs.HasKey(CouponUserIDKey))
            {
                return PlayerPrefs.GetString(CouponUserIDKey);
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            PlayerPrefs.SetString(CouponUserIDKey, value);
        }
    }
    
    public void DeleteUserID()
    {
        PlayerPrefs.DeleteKey(CouponUserIDKey);
    }

    private void Awake()
    {
        if(AutoGetID)
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.LogError("CouponID Offline");
            }
            else
            {
                // A stored ID is kept, so the request is made only when the device has none.
                if (!PlayerPrefs.HasKey(CouponUserIDKey))
                {
                    StartCoroutine(getUserID_process());
                }
            }
        }
    }

    public void getUserID(UnityAction callback)
    {
        // Stops any running fetch, including one started by Awake, so only this request and its
        // callback go on.
        StopAllCoroutines();
        StartCoroutine(getUserID_process(callback));
    }

    IEnumerator getUserID_process(UnityAction SuccessCallback = null)
    {
        string url = "http://coupon.example/becomeCoupon/init/excuteGenerateUser.ctv?packageNm=" + packageName;

        try
        {
            WWW www = new WWW(url);
            yield return www;
            // Each early exit below still runs the finally block, so network errors and empty text
            // are retried just like a refused request.
            if (www.error != null)
            {
                Debug.Log("www error:" + www.error);
                yield break;
            }

            if (www.text == null)
            {
                Debug.Log("null text");
                yield break;
            }

            string json_unstr = System.Text.RegularExpressions.Regex.Unescape(www.text);

            JSONObject json = new JSONObject(json_unstr);
            if (json == null)
            {
                Debug.Log("Failed Result:" + json_unstr);
                yield break;
            }
            
            string success = json["code"].str;
            // Only a code of "Y" counts as success, and the ID itself is taken from desc.
            getUserIDSuccess = (success == "Y") ? true : false;
            if (getUserIDSuccess)
            {
                string desc = json["desc"].str;

                PlayerPrefs.SetString(CouponUserIDKey, desc);

                if (SuccessCallback != null)
                {
                    SuccessCallback();
                }
            }
        }
        finally
        {
            if (!getUserIDSuccess)
            {
                // With retryTime 3, failures raise the counter to 1, 2 and 3, each starting a new
                // attempt, and the fourth failure logs over retry. The counter is only ever
                // increased, so later calls share whatever is left.
                if(getUserIDRetry < retryTime)
                {
                    getUserIDRetry++;
                    StartCoroutine(getUserID_process(SuccessCallback));
                }
                else
                {
                    Debug.LogError("CouponID getUserID. over retry");
                }
            }
        }
    }
}
