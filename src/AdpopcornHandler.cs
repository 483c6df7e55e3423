using UnityEngine;
using System;

public class AdpopcornHandler : MonoBehaviour {

	public void InitOfferwall(string userId)
	{
		#if UNITY_EDITOR
		#elif UNITY_IPHONE || UNITY_ANDROID
		IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(userId);

        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(false);

		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnClosedOfferwallPage = mOnClosedOfferwallPage;
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setClientRewardEventListener();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
		IgaworksUnityAOS.IgaworksUnityPluginAOS.OnGetRewardInfo = mOnGetRewardInfo;
        if (Day7SDKSettings.Instance.OfferwallAdpopcornLiveOps)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.initialize();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
        }
        #endif
	}

	public void ShowPopup(string popupKey)
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.showPopUp(popupKey);
	}

	public void ShowOfferwall ()
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
	}

	public virtual void OnApplicationQuit()
	{
		#if UNITY_EDITOR
		#elif UNITY_IPHONE || UNITY_ANDROID
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		#endif
	}

	void OnApplicationPause(bool pauseStatus)
	{
		#if UNITY_EDITOR
		#elif UNITY_IPHONE || UNITY_ANDROID
		if (pauseStatus == true) {
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		} else {
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
            if (Day7SDKSettings.Instance.OfferwallAdpopcornLiveOps)
            {
                IgaworksUnityAOS.IgaworksUnityPluginAOS.LiveOps.resume();
            }
		}
		#endif
	}

	string oldRewardKey;

	void mOnClosedOfferwallPage()
	{
		#if UNITY_EDITOR
		#elif UNITY_IPHONE || UNITY_ANDROID
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.getClientPendingRewardItems();
		#endif
	}

	void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
	{
		#if UNITY_EDITOR
		#elif UNITY_IPHONE || UNITY_ANDROID
		int point = int.Parse(quantity);

		if(rewardkey.Equals(oldRewardKey)) { return; }

	   if( point > 0 && Day7OfferwallAds.Instance.GivePointForUser(point))
		{
		    oldRewardKey = rewardkey;
			Day7OfferwallAds.Instance.SendRetention ("Adpopcorn");
			IgaworksUnityAOS.IgaworksUnityPluginAOS.Adpopcorn.didGiveRewardItem(cv, rewardkey);
		}
		#endif
	}
}
