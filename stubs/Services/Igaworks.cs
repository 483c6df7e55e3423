// Stand-in for the IGAWorks Unity plugin (Adpopcorn offerwall, LiveOps popups, Adbrix events): shows nothing, prints what it would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public static Action OnClosedOfferwallPage;
        public static Action<string, string, string, string, string> OnGetRewardInfo;
        static bool ready;

        static IgaworksUnityPluginAOS() { Runtime.OnReset += () => { OnClosedOfferwallPage = null; OnGetRewardInfo = null; ready = false; }; }

        public static void InitPlugin() => ready = true;

        public static class Common
        {
            public static string UserId;

            static Common() { Runtime.OnReset += () => UserId = null; }

            public static void startApplication() => Runtime.Print("[offerwall] started");

            public static void startSession() { }

            public static void endSession() { }

            public static void setUserId(string userId) => UserId = userId;
        }

        public static class Adpopcorn
        {
            public static readonly List<(string campaignKey, string campaignName, int quantity, string cv, string rewardKey)> PendingRewards = new List<(string, string, int, string, string)>();
            static bool rewardListener, pageListener;

            static Adpopcorn() { Runtime.OnReset += () => { PendingRewards.Clear(); rewardListener = pageListener = false; }; }

            public static void setSensorLandscapeEnable(bool enable) { }

            public static void setClientRewardEventListener() => rewardListener = true;

            public static void setAdpopcornOfferwallEventListener() => pageListener = true;

            public static void openOfferwall()
            {
                if (!ready || Common.UserId == null)
                {
                    Runtime.Print("[offerwall] not started");
                    return;
                }
                Runtime.Print("[offerwall] opened for " + Common.UserId);
                Runtime.Later(() =>
                {
                    Runtime.Print("[offerwall] closed");
                    if (pageListener) OnClosedOfferwallPage?.Invoke();
                });
            }

            public static void getClientPendingRewardItems()
            {
                if (rewardListener) Runtime.Later(() =>
                {
                    foreach (var r in PendingRewards.ToArray())
                        OnGetRewardInfo?.Invoke(r.campaignKey, r.campaignName, r.quantity.ToString(), r.cv, r.rewardKey);
                });
            }

            public static void didGiveRewardItem(string cv, string rewardKey)
            {
                if (PendingRewards.RemoveAll(r => r.cv == cv && r.rewardKey == rewardKey) > 0) Runtime.Print("[offerwall] reward " + rewardKey + " given");
            }
        }

        public static class LiveOps
        {
            static bool started, popups;

            static LiveOps() { Runtime.OnReset += () => started = popups = false; }

            public static void initialize() => started = true;

            public static void requestPopupResource() => popups = started;

            public static void showPopUp(string popupKey)
            {
                if (popups) Runtime.Print("[offerwall] popup " + popupKey);
            }

            public static void resume() => popups = started;
        }

        public static class Adbrix
        {
            public static readonly List<string> Events = new List<string>();

            static Adbrix() { Runtime.OnReset += () => Events.Clear(); }

            public static void firstTimeExperience(string name, string param = null) => Send("firstTimeExperience", name, param);

            public static void buy(string name, string param = null) => Send("buy", name, param);

            public static void retention(string name, string param = null) => Send("retention", name, param);

            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
                => Send("purchase", productId, string.Join(" ", new object[] { orderId, productName, price, "x" + quantity, currency, category }.Where(x => x != null)));

            static void Send(string kind, string name, string param)
            {
                string e = kind + " " + name + (param == null ? "" : " " + param);
                Events.Add(e);
                Runtime.Print("[offerwall] adbrix " + e);
            }
        }
    }
}
