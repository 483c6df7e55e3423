using GoogleMobileAds.Api;
using System;
using System.Collections;
using Day7SDK;
using UnityEngine;

/// <summary>
/// Loads and shows rewarded videos, and raises Day7VideoAdFinished once per rewarded view after the
/// ad closes.
/// </summary>
public class Day7VideoAdManager : Singleton<Day7VideoAdManager>
{
    public event Action Day7VideoAdFinished;

    private RewardBasedVideoAd mRewardBasedVideo;

    private bool rewardFlag;

    private bool mRewardBasedHandlersAdded = false;

    private bool mVideoAdRewardFlag = false;

    // Use this for initialization
    void Start()
    {
        RequestRewardBasedVideo();
    }

    void Update()
    {
        // Reward callbacks only set flags. The coroutine starts from Update, inside Unity's frame
        // loop instead of the ad callback.
        if (rewardFlag == true)
        {
            rewardFlag = false;
            StartCoroutine(DelayVideoAdReward());
        }
    }

    private void RequestRewardBasedVideo()
    {
        mRewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd.Instance is shared, so attaching the handlers again would fire each
        // of them twice.
        if (mRewardBasedHandlersAdded == false)
        {
            // Called when an ad request has successfully loaded.
            this.mRewardBasedVideo.OnAdLoaded += this.OnRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            this.mRewardBasedVideo.OnAdFailedToLoad += this.OnRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            this.mRewardBasedVideo.OnAdOpening += this.OnRewardBasedVideoOpened;
            // Called when the ad starts playing.
            this.mRewardBasedVideo.OnAdStarted += this.OnRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            this.mRewardBasedVideo.OnAdRewarded += this.OnRewardBasedVideoRewarded;
            // Called when the ad is closed.
            this.mRewardBasedVideo.OnAdClosed += this.OnRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            this.mRewardBasedVideo.OnAdLeavingApplication += this.OnRewardBasedVideoLeftApplication;

            mRewardBasedHandlersAdded = true;
        }

        LoadRewardBasedVideo();
    }

    private void LoadRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        this.mRewardBasedVideo.LoadAd(request, Day7SDKSettings.Instance.VideoAdKey);
    }

    public void ShowVideoAd()
    {
        // Restarting the coroutine keeps a single poller, so repeated taps produce one Show. The
        // string form is needed for StopCoroutine to match.
        StopCoroutine("CheckVideoAd");
        StartCoroutine("CheckVideoAd");
    }

    IEnumerator CheckVideoAd()
    {
        // Polls once per frame until an ad is loaded, then shows it once and ends.
        while (true)
        {
            if (mRewardBasedVideo.IsLoaded())
            {
                //광고가 로드됬을 때 광고 재생
                mRewardBasedVideo.Show();
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
 
    public void OnRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.LogError("OnRewardBasedVideoLoaded");
    }

    public void OnRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.LogError("OnRewardBasedVideoFailedToLoad: " + args.Message);
    }

    public void OnRewardBasedVideoOpened(object sender, EventArgs args)
    {
        Debug.LogError("OnrewardBasedVideoOpened");
    }

    public void OnRewardBasedVideoStarted(object sender, EventArgs args)
    {
        Debug.LogError("OnRewardBasedVideoStarted");
    }    

    public void OnRewardBasedVideoClosed(object sender, EventArgs args)
    {
        //광고를 보고 닫으면 보상 지급, 추가 광고 재요청

        LoadRewardBasedVideo();

        // A reward is paid only if OnAdRewarded fired before the close. The flag is reset, so each
        // view pays at most once.
        if(mVideoAdRewardFlag == true)
        {
            mVideoAdRewardFlag = false;

            rewardFlag = true;
        }
    }

    private IEnumerator DelayVideoAdReward()
    {
        // Waits one second after the close before notifying subscribers.
        yield return new WaitForSeconds(1.0f);

        if (Day7VideoAdFinished != null)
        {
            Day7VideoAdFinished();
        }
    }

    public void OnRewardBasedVideoRewarded(object sender, Reward reward)
    {
        // Only marks the reward. Payment waits for OnRewardBasedVideoClosed.
        mVideoAdRewardFlag = true;
    }

    public void OnRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        Debug.LogError("OnRewardBasedVideoLeftApplication");
    }
}
