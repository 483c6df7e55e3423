/*
 * Redeems a coupon code in three server steps: check the code, use it, then confirm the use. Each
 * step is a coroutine with its own success flag, last reply and retry counter. A check reply of
 * NUC or CTBU builds reward data and starts the use step. A use reply of Y passes the rewards to
 * OnReward and starts confirmation. A failing step is retried from its finally block up to
 * retryTime times; after that OnFailed gets the server's code and desc, or a connection-error pair
 * when no reply was parsed. Package name and user ID come from CouponID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using SA.Common.Pattern;
using Day7SDK;

public class CouponManager : SA.Common.Pattern.Singleton<CouponManager>
{
    /// <summary>
    /// OnReward receives the reward list when the use step succeeds; OnFailed receives a code and
    /// description once a step runs out of retries.
    /// </summary>
    public Action<CouponServerData.Reward[]> OnReward;
    public Action<string, string> OnFailed;

    bool CouponCheckSuccess = false;
    JSONObject CouponCheckJson;
    int CouponCheckRetry = 0;

    bool useCouponSuccess = false;
    JSONObject useCouponJson;
    int useCouponRetry = 0;

    bool confirmCouponSuccess = false;
    JSONObject confirmCouponJson;
    int confirmCouponRetry = 0;

    public int retryTime = 3;

    public void CouponCheck(string code)
    {
        // The code is escaped once here and retries reuse the escaped value. The getUserID
        // callback passes the raw code back, so that path also escapes it only once.
        string escapeCode = WWW.EscapeURL(code);

        if (CouponID.Instance.packageName != string.Empty)
        {
            if (CouponID.Instance.UserID != string.Empty)
            {
                // Resetting the state gives each new code a full retry budget and no stale reply.
                Instance.CouponCheckSuccess = false;
                Instance.CouponCheckJson = null;
                Instance.CouponCheckRetry = 0;

                // Stops every coroutine on this manager, including use or confirm steps still
                // running for an earlier code.
                StopAllCoroutines();
                StartCoroutine(CouponCheck_process(escapeCode));
            }
            else
            {
                // With no stored ID, CouponID fetches one and re-enters CouponCheck on success.
                CouponID.Instance.getUserID(() => CouponCheck(code));
            }
        }
        else
        {
            Debug.LogError(string.Format("CouponManager CouponCheck error. Empty package name."));
        }
    }

    IEnumerator CouponCheck_process(string code) // code: 쿠폰입력코드 출력
    {
        string userId = CouponID.Instance.UserID;
        string packageName = CouponID.Instance.packageName;

        string url = string.Format("http://coupon.example/becomeCoupon/couponUs/excuteChkCoupon.ctv?userId={0}&packageNm={1}&couponNum={2}", userId, packageName, code);
        try
        {
            WWW www = new WWW(url);
            yield return www;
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

            // Kept in a field so the finally block can report the server's code and desc after the
            // last retry.
            Instance.CouponCheckJson = json;

            string result = json["code"].str;
            // NUC and CTBU both go on to the use step. Any other code leaves the flag false, so
            // the finally block retries the check.
            switch(result)
            {
                case "NUC": // 정상적인 쿠폰 = 쿠폰번호 OK
                    Instance.CouponCheckSuccess = true;
                    useCoupon(code, new CouponServerData(json));
                    break;
                case "CTBU": // 해당쿠폰 사용 불가능 = 쿠폰번호 OK
                    Instance.CouponCheckSuccess = true;
                    useCoupon(code, new CouponServerData(json));
                    break;
                default:
                    // 그 밖에 나머지는 실패
                    break;
            }
		}
        finally
        {
            // Runs after every exit, yield breaks included. With retryTime 3, a code that keeps
            // failing is checked four times before OnFailed is called once.
            if (!CouponCheckSuccess)
            {
                if(Instance.CouponCheckRetry < Instance.retryTime)
                {
                    Instance.CouponCheckRetry++;
                    StartCoroutine(Instance.CouponCheck_process(code));
                }
                else
                {
                    Debug.LogError("CouponManager CouponCheck. over retry");

                    if(Instance.OnFailed != null)
                    {
                        if(CouponCheckJson != null)
                        {
                            Instance.OnFailed(CouponCheckJson["code"].str, CouponCheckJson["desc"].str);
                        }
                        else
                        {
                            Instance.OnFailed("ConnectionError", "통신 중 오류가 발생했습니다.");
                        }
                    }
                }
            }
        }
    }

    void useCoupon(string code, CouponServerData rewardData) // 실제 쿠폰 사용 과정 수행
    {
        Instance.useCouponSuccess = false;
        Instance.useCouponJson = null;
        Instance.useCouponRetry = 0;

        // A reply without a data list gives null data; the use step is then skipped and nothing is
        // reported.
        if (rewardData.data != null)
        {
            StartCoroutine(useCoupon_process(code, rewardData));
        }
        else
        {
            Debug.LogError("CouponManager useCoupon. rewardData.data is null");
        }
    }

    IEnumerator useCoupon_process(string code, CouponServerData rewardData)
    {
        string userId = CouponID.Instance.UserID;
        string packageName = CouponID.Instance.packageName;
        
        string url = string.Format("http://coupon.example/becomeCoupon/couponUs/excuteUseCoupon.ctv?userId={0}&packageNm={1}&couponNum={2}&certFlag=Y", userId, packageName, code);
        try
        {
            WWW www = new WWW(url);
            yield return www;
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

            Instance.useCouponJson = json;

            string result = json["code"].str;
            switch(result)
            {
                case "Y": // 정상적으로 사용되었습니다. = 쿠폰 사용확인 OK
                    {
                        // An empty reward list is only logged, but the use still counts as done
                        // and confirmation still starts.
                        if (rewardData.data.Length > 0)
                        {
                            if (Instance.OnReward != null)
                            {
                                Instance.OnReward(rewardData.data);
                            }
                        }
                        else
                        {
                            Debug.LogError("CouponManager useCoupon_process. empty rewardData.data");
                        }

                        // Confirmation runs as its own coroutine with its own retries, so its
                        // outcome does not affect this step.
                        confirmCoupon(code);

                        Instance.useCouponSuccess = true;
                    }
                    break;
                default:
                    // 그 밖에 나머지는 실패
                    break;
            }
		}
        finally
        {
			// Retries pass the same reward data, so the rewards parsed during the check are the
			// ones delivered.
			if (!Instance.useCouponSuccess)
			{
				if (Instance.useCouponRetry < Instance.retryTime)
				{
					Instance.useCouponRetry++;
					StartCoroutine(useCoupon_process(code, rewardData));
				}
				else
				{
                    Debug.LogError("CouponManager useCoupon. over retry");

                    if(Instance.OnFailed != null)
                    {
                        if (useCouponJson != null)
                        {
                            Instance.OnFailed(useCouponJson["code"].str, useCouponJson["desc"].str);
                        }
                        else
                        {
                            Instance.OnFailed("ConnectionError", "통신 중 오류가 발생했습니다.");
                        }
                    }
				}
			}
		}
    }

    void confirmCoupon(string code) // 쿠폰 사용 확정 과정 수행
    {
		// Each confirmation starts with fresh state and a full retry budget.
		Instance.confirmCouponSuccess = false;
		Instance.confirmCouponJson = null;
		Instance.confirmCouponRetry = 0;
        StartCoroutine(confirmCoupon_process(code));
    }

    IEnumerator confirmCoupon_process(string code)
    {
        string userId = CouponID.Instance.UserID;
        string packageName = CouponID.Instance.packageName;

        string url = string.Format("http://coupon.example/becomeCoupon/couponUs/excuteUseCouponConf.ctv?userId={0}&packageNm={1}&couponNum={2}", userId, packageName, code);
        try
        {
            WWW www = new WWW(url);
            yield return www;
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

            Instance.confirmCouponJson = json;

            string result = json["code"].str;
            switch(result)
            {
                // Only Y confirms. Success is only logged, and the caller hears about confirmation
                // only through OnFailed after the retries are used up.
                case "Y": // 정상적으로 사용되었습니다.
                    Debug.Log("CouponManager confirmCoupon. Y : 성공 하였습니다.");
                    Instance.confirmCouponSuccess = true;
                    break;
                default:
                    // 그 밖에 나머지는 실패
                    break;
            }
		}
        finally
        {
			if (!Instance.confirmCouponSuccess)
			{
				if (Instance.confirmCouponRetry < Instance.retryTime)
				{
					Instance.confirmCouponRetry++;
					StartCoroutine(confirmCoupon_process(code));
				}
				else
				{
                    Debug.LogError("CouponManager confirmCoupon. over retry");

                    if(Instance.OnFailed != null)
                    {
                        if (confirmCouponJson != null)
                        {
                            Instance.OnFailed(confirmCouponJson["code"].str, confirmCouponJson["desc"].str);
                        }
                        else
                        {
                            Instance.OnFailed("ConnectionError", "통신 중 오류가 발생했습니다.");
                        }
                    }
				}
			}
		}
    }
}
