/*
 * Loads a bottom banner and an interstitial ad through the Google Mobile Ads API when the
 * component starts, and lets other code show or hide them. The interstitial is destroyed and
 * requested again after every close, and also when a show is attempted before it has loaded, so
 * one request is always pending. MiddleAd counts calls and shows an interstitial once the count
 * reaches the threshold in mMid picked by the shared BaseScene.MID_COUNT, then advances that
 * counter. A string-to-bool map holds flags that scenes set and read, with false for unknown keys.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

public class AdMobManager : Day7SDK.Singleton<AdMobManager>
{
    public string android_banner_id;
    public string android_interstitial_id;

    public string ios_bannerAdUnitId;
    public string ios_interstitialAdUnitId;

    BannerView bannerView;
    InterstitialAd interstitialAd;

    public Dictionary<string, bool> mMoveData = new Dictionary<string, bool>();

    /// <summary>
    /// Call thresholds indexed by BaseScene.MID_COUNT; with MID_COUNT 0 the third MiddleAd call
    /// since the last reset triggers an ad.
    /// </summary>
    int[] mMid = new int[] { 3, 6, 10, 15, 20, 30, 40, 50 };
    int mMiddleIndex;



    public void Start()
    {
        RequestBannerAd();
        RequestInterstitialAd();
    }


    //배너광고 설정 부분
    public void RequestBannerAd()
    {

        // Only the Android IDs are read in this class; the iOS fields are unused here.
        string adUnitId = android_banner_id;

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);

        //초깃값 
        bannerView.Hide();
    }

    //출력형 광고 설정 부분
    void RequestInterstitialAd()
    { 
        string adUnitId = android_interstitial_id;

        interstitialAd = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        interstitialAd.LoadAd(request);

        // The close handler is attached to each new instance, since the old one is destroyed.
        interstitialAd.OnAdClosed += HandleOnInterstitialAdClosed;
    }

    public void HandleOnInterstitialAdClosed(object sender, EventArgs args)
    {
        interstitialAd.Destroy();
        RequestInterstitialAd();
    }

    public void ShowBannerAd()
    {
        bannerView.Show();
    }

    public void HideBannerAd()
    {
        bannerView.Hide();
    }

    public void ShowInterstitialAd()
    {
        // If the ad is not ready, nothing is shown on this call; the instance is replaced with a
        // fresh request instead.
        if (interstitialAd.IsLoaded() == false)
        {
            interstitialAd.Destroy();
            RequestInterstitialAd();
            return;
        }

        interstitialAd.Show();
    }

    public void MiddleAd()
    {
        if (mMid.Length <= BaseScene.MID_COUNT)
        {
            return;
        }

        mMiddleIndex++;

        //조건식 : 숫자 맞추고, 제한 8번
        if (mMiddleIndex >= mMid[BaseScene.MID_COUNT] && BaseScene.MID_COUNT < 8)
        {
            // The counter resets and MID_COUNT still advances when Day7ADLib reports ads unused,
            // so the thresholds move on either way.
            mMiddleIndex = 0;

            //진짜 광고 사용하는지?
            if (Day7ADLib.Instance.isUseDay7Ad())
            {
                ShowInterstitialAd();
            }


            BaseScene.MID_COUNT++;
        }
    }


    //데이터 설정
    public void SetData(string key, bool choice)
    {
        // Adds the key or overwrites its value.
        if (mMoveData.ContainsKey(key))
        {
            mMoveData[key] = choice;
        }
        else
        {
            mMoveData.Add(key, choice);
        }
    }

    public bool GetData(string key)
    {
        if (mMoveData.ContainsKey(key))
        {
            return mMoveData[key];
        }
        return false;
    }
}
