// Stand-in for the Android Native plugin (Google Play sign-in and saved games, in-app billing, Instagram sharing): prints what it would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;
        static bool gone;

        static Singleton() { Runtime.OnReset += () => { instance = null; gone = false; }; }

        public static T Instance
        {
            get
            {
                if (gone) return null;
                if (!instance)
                {
                    instance = FindObjectOfType<T>();
                    if (!instance) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        protected virtual void OnDestroy() { if (ReferenceEquals(this, instance)) gone = true; }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool succeeded, string message) { IsSucceeded = succeeded; Message = message; }
        public bool IsSucceeded { get; }
        public string Message { get; }
    }
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnectionResult { public bool IsSuccess; public string code; }

public class GooglePlayResult : SA.Common.Models.Result
{
    public GooglePlayResult(bool succeeded, string message) : base(succeeded, message) { }
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static GPConnectionState State { get; private set; }
    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    static GooglePlayConnection()
    {
        Runtime.OnReset += () =>
        {
            State = GPConnectionState.STATE_UNCONFIGURED;
            ActionPlayerConnected = null;
            ActionPlayerDisconnected = null;
            ActionConnectionResultReceived = null;
        };
    }

    public void Connect()
    {
        if (State == GPConnectionState.STATE_CONNECTED || State == GPConnectionState.STATE_CONNECTING) return;
        State = GPConnectionState.STATE_CONNECTING;
        Runtime.Later(() =>
        {
            // Sign-in succeeds exactly when Application.Online is true and never asks for an
            // account, while the plugin signs in through Google Play services.
            bool ok = Application.Online;
            State = ok ? GPConnectionState.STATE_CONNECTED : GPConnectionState.STATE_DISCONNECTED;
            Runtime.Print(ok ? "[google] signed in" : "[google] sign-in failed: offline");
            if (ok) ActionPlayerConnected?.Invoke();
            ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = ok, code = ok ? "SUCCESS" : "NETWORK_ERROR" });
        });
    }

    public void Disconnect()
    {
        if (State != GPConnectionState.STATE_CONNECTED) return;
        State = GPConnectionState.STATE_DISCONNECTED;
        Runtime.Print("[google] signed out");
        ActionPlayerDisconnected?.Invoke();
    }
}

public class GP_SnapshotMeta { public string Title; public string Description; public long LastModifiedTimestamp; }

public class GP_Snapshot { public GP_SnapshotMeta meta; public string stringData; }

public class GP_SpanshotLoadResult : SA.Common.Models.Result
{
    public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message) { Snapshot = snapshot; }
    public GP_Snapshot Snapshot { get; }
}

public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot mine, GP_Snapshot stored) { Snapshot = mine; ConflictingSnapshot = stored; }
    public GP_Snapshot Snapshot { get; }
    public GP_Snapshot ConflictingSnapshot { get; }
    public void Resolve(GP_Snapshot snapshot) => GooglePlaySavedGamesManager.Keep(snapshot);
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    /// <summary>
    /// Saved games are kept only in this dictionary during the run and are cleared on Runtime
    /// reset, while the plugin keeps them on Google Play.
    /// </summary>
    public static readonly Dictionary<string, GP_Snapshot> Stored = new Dictionary<string, GP_Snapshot>();
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded, ActionGameSaveResult;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();

    static GooglePlaySavedGamesManager()
    {
        Runtime.OnReset += () =>
        {
            Stored.Clear();
            ActionAvailableGameSavesLoaded = null;
            ActionGameSaveLoaded = null;
            ActionGameSaveResult = null;
            ActionConflict = null;
        };
    }

    static string NotReady => GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED ? "not signed in" : Application.Online ? null : "offline";

    public void LoadAvailableSavedGames()
    {
        Runtime.Later(() =>
        {
            string error = NotReady;
            AvailableGameSaves = error != null ? new List<GP_SnapshotMeta>()
                : Stored.Values.Select(s => s.meta).OrderByDescending(m => m.LastModifiedTimestamp).ToList();
            string message = error ?? AvailableGameSaves.Count + " saved games";
            Runtime.Print("[google] " + message);
            ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(error == null, message));
        });
    }

    public void LoadSpanshotByName(string name)
    {
        Runtime.Later(() =>
        {
            GP_Snapshot snapshot = null;
            string error = NotReady ?? (Stored.TryGetValue(name, out snapshot) ? null : "not found");
            Runtime.Print("[google] load " + name + ": " + (error ?? "loaded"));
            ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(error == null, error ?? "loaded", error == null ? snapshot : null));
        });
    }

    /// <summary>
    /// The icon and playedTime are ignored, while the plugin stores them with the snapshot as its
    /// cover image and played time.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D icon, string data, long playedTime)
    {
        var mine = new GP_Snapshot
        {
            meta = new GP_SnapshotMeta { Title = name, Description = description, LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
            stringData = data
        };
        Runtime.Later(() =>
        {
            string error = NotReady;
            if (error != null)
            {
                Runtime.Print("[google] save " + name + ": " + error);
                ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(false, error, null));
            }
            else if (Stored.TryGetValue(name, out GP_Snapshot stored))
            {
                // Any save under a title that is already stored is reported as a conflict and is
                // kept only once Resolve is called, while Google Play reports a conflict only when
                // copies saved from different devices disagree.
                Runtime.Print("[google] save " + name + ": conflict");
                ActionConflict?.Invoke(new GP_SnapshotConflict(mine, stored));
            }
            else Keep(mine);
        });
    }

    internal static void Keep(GP_Snapshot snapshot)
    {
        Stored[snapshot.meta.Title] = snapshot;
        Runtime.Print("[google] save " + snapshot.meta.Title + ": saved");
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(true, "saved", snapshot));
    }
}

public class GooglePurchaseTemplate { public string SKU; public string OriginalJson; }

public class AndroidInventory { public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>(); }

public class BillingResult
{
    public BillingResult(bool success, GooglePurchaseTemplate purchase) { IsSuccess = success; Purchase = purchase; }
    public bool IsSuccess { get; }
    public GooglePurchaseTemplate Purchase { get; }
}

public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager Client { get; private set; } = new AndroidInAppPurchaseManager();
    public static event Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
    public AndroidInventory Inventory { get; } = new AndroidInventory();
    readonly List<string> products = new List<string>();
    bool connected;

    static AndroidInAppPurchaseManager()
    {
        Runtime.OnReset += () =>
        {
            Client = new AndroidInAppPurchaseManager();
            ActionProductPurchased = null;
            ActionProductConsumed = null;
            ActionBillingSetupFinished = null;
            ActionRetrieveProducsFinished = null;
        };
    }

    public void AddProduct(string sku) { if (!products.Contains(sku)) products.Add(sku); }

    /// <summary>
    /// The key is ignored, and setup succeeds exactly when Application.Online is true, while the
    /// plugin uses the key to verify purchases.
    /// </summary>
    public void Connect(string key)
    {
        Runtime.Later(() =>
        {
            connected = Application.Online;
            Runtime.Print(connected ? "[billing] store connected" : "[billing] store setup failed: offline");
            ActionBillingSetupFinished?.Invoke(new BillingResult(connected, null));
        });
    }

    public void RetrieveProducDetails()
    {
        Runtime.Later(() =>
        {
            // Only prints the product count and fetches no details or owned purchases, so
            // Inventory is never filled here, while the plugin loads both from Google Play.
            Runtime.Print(connected ? "[billing] " + products.Count + " products" : "[billing] products: store not connected");
            ActionRetrieveProducsFinished?.Invoke(new BillingResult(connected, null));
        });
    }

    public void Purchase(string sku)
    {
        // Every purchase fails, while the plugin opens Google Play's purchase flow.
        string why = !connected ? "store not connected" : products.Contains(sku) ? "not paid" : "unknown product";
        Runtime.Later(() =>
        {
            Runtime.Print("[billing] purchase " + sku + ": " + why);
            ActionProductPurchased?.Invoke(new BillingResult(false, new GooglePurchaseTemplate { SKU = sku }));
        });
    }

    public void Consume(string sku)
    {
        Runtime.Later(() =>
        {
            GooglePurchaseTemplate owned = Inventory.Purchases.Find(p => p.SKU == sku);
            if (owned != null) Inventory.Purchases.Remove(owned);
            Runtime.Print("[billing] consume " + sku + ": " + (owned != null ? "done" : "not owned"));
            ActionProductConsumed?.Invoke(new BillingResult(owned != null, owned ?? new GooglePurchaseTemplate { SKU = sku }));
        });
    }
}

public enum InstagramPostResult { Success, NoMediaFound }

public class AndroidInstagramManager : SA.Common.Pattern.Singleton<AndroidInstagramManager>
{
    public static event Action<InstagramPostResult> OnPostingCompleteAction;

    static AndroidInstagramManager() { Runtime.OnReset += () => OnPostingCompleteAction = null; }

    public void Share(Texture2D image, string message)
    {
        // Success depends only on the image not being null, and no app is opened, while the plugin
        // hands the image to Instagram.
        InstagramPostResult result = image != null ? InstagramPostResult.Success : InstagramPostResult.NoMediaFound;
        Runtime.Later(() =>
        {
            Runtime.Print(result == InstagramPostResult.Success ? "[instagram] posted " + message : "[instagram] failed: " + result);
            OnPostingCompleteAction?.Invoke(result);
        });
    }
}
