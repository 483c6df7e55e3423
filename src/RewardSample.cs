/*
 * Shows a caller of the coupon flow. While enabled it listens to CouponManager's reward and
 * failure callbacks. It starts a check only when online with a stored user ID, and maps reward
 * indexes to gold or item grants, which here only log.
 */
using UnityEngine;

public class RewardSample : MonoBehaviour
{
	void OnEnable()
	{
		CouponManager.Instance.OnReward += this.getReward;
		CouponManager.Instance.OnFailed += Onfailed;
	}

	void OnDisable()
	{
		if(CouponManager.Instance != null)
		{
			CouponManager.Instance.OnReward -= this.getReward;
			CouponManager.Instance.OnFailed -= Onfailed;
		}
	}

	public void checkCoupon(string code)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// This refuses to continue without an ID instead of fetching one, unlike CouponCheck.
			if (CouponID.Instance.UserID == string.Empty)
			{
				Debug.Log("통신이 실패 하였습니다. 잠시 후 다시 시도해 주세요.");
			}
			else
			{
				CouponManager.Instance.CouponCheck(code);
			}
		}
		else
		{
			Debug.Log("네트워크 환경이 원활하지 않습니다.");
		}
	}

	private void getReward(CouponServerData.Reward[] rewards)
	{
		for (int i = 0; i < rewards.Length; i++)
		{
			getReward(rewards[i]);
		}

		// The popup closes once, after all rewards are granted.
		closePopup();
	}

	private void getReward(CouponServerData.Reward reward)
	{
		int idx = reward.compIdx;
		string item = string.Empty;
		int gold = 0;

		switch (idx)
		{
			// Index 0 grants compCnt gold; index 1 grants a fixed item and 2000 gold whatever
			// compCnt is; other indexes grant nothing.
			case 0:
				gold = reward.compCnt;
				getGold(gold);
				Debug.Log(string.Format("{0} 엽전을 획득했습니다.", gold));
				break;
			case 1:
				item = "100024";
				gold = 2000;
				getItem(item);
				getGold(gold);

				Debug.Log(string.Format("축하합니다!\n보상이 지급되었습니다.\ngold : {0} item : {1}", gold, item));
				break;
		}
	}

	private void Onfailed(string code, string des)
	{
		string msg = string.Format("{0}\n({1})", des, code);
		Debug.Log(msg);

		// Failure also closes the popup, so both outcomes end the same way.
		closePopup();
	}

	private void getGold(int gold)
	{
		Debug.Log("골드 지급 : " + gold);
	}

	private void getItem(string itemID)
	{
		Debug.Log("아이템 지급 : " + itemID);
	}

	private void closePopup()
	{
		Debug.Log("close");
	}
}
