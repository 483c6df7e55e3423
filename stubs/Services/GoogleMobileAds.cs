// Stand-in for the Google Mobile Ads SDK (banner, interstitial, rewarded video): shows nothing, prints what it would show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class AdSize { public static readonly AdSize Banner = new AdSize(); }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class BannerView
    {
        public static BannerView Last;
        bool loaded, visible = true;
        public bool IsShowing => loaded && visible;

        static BannerView() { Runtime.OnReset += () => Last = null; }

        public BannerView(string unitId, AdSize size, AdPosition position) { Last = this; }

        public void LoadAd(AdRequest request)
        {
            // Offline, the banner stays unloaded with no callback; the real BannerView reports the
            // failure through OnAdFailedToLoad, which this stub does not declare.
            if (Application.Online) Runtime.Later(() => Set(() => loaded = true));
        }

        public void Show() => Set(() => visible = true);

        public void Hide() => Set(() => visible = false);

        public void Destroy() => Set(() => loaded = false);

        void Set(Action change)
        {
            bool was = IsShowing;
            change();
            if (was != IsShowing) Runtime.Print(IsShowing ? "[ads] banner shown" : "[ads] banner hidden");
        }
    }

    public class InterstitialAd
    {
        public static int ShownCount;
        bool loaded, destroyed;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;

        static InterstitialAd() { Runtime.OnReset += () => ShownCount = 0; }

        public InterstitialAd(string unitId) { }

        public void LoadAd(AdRequest request)
        {
            // Offline, this stub returns with no callback; the real SDK reports a failed load
            // through an OnAdFailedToLoad event, which this class lacks.
            if (!Application.Online) return;
            Runtime.Later(() =>
            {
                if (destroyed) return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            Runtime.Print("[ads] interstitial shown");
            Runtime.Later(() =>
            {
                Runtime.Print("[ads] interstitial closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        static RewardBasedVideoAd() { Runtime.OnReset += () => Instance = new RewardBasedVideoAd(); }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            bool online = Application.Online;
            Runtime.Later(() =>
            {
                loaded = online;
                if (online) OnAdLoaded?.Invoke(this, EventArgs.Empty);
                else OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "offline" });
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Runtime.Print("[ads] video shown");
            Runtime.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                Runtime.Later(() =>
                {
                    Runtime.Print("[ads] video rewarded");
                    OnAdRewarded?.Invoke(this, new Reward());
                    Runtime.Later(() =>
                    {
                        Runtime.Print("[ads] video closed");
                        OnAdClosed?.Invoke(this, EventArgs.Empty);
                    });
                });
            });
        }
    }
}
