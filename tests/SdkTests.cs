using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static IgaworksUnityAOS.IgaworksUnityPluginAOS;

public class SdkTests : GameTest
{
	/// <summary>
	/// Splitting on part gives one more piece than there are matches, so "a,b,a" split on "a" gives
	/// three pieces and a count of 2.
	/// </summary>
	static int Count(string text, string part) => text.Split(part).Length - 1;

	[Fact]
	public void AdsFollowScenesAndMidAdCadence()
	{
		// ToDressing has already clicked btn_decorateStart once, so the two clicks below are the
		// second and third.
		ToDressing("card2");
		Assert.True(BannerView.Last.IsShowing);
		Do("click btn_decorateStart", "wait 2");
		Assert.Equal(0, InterstitialAd.ShownCount);
		Do("click btn_decorateStart", "wait 2");
		Assert.Equal(1, InterstitialAd.ShownCount);
		var shownAt = new List<int>();
		// MiddleAd is called 180 times, 0.1 s apart, and n is read first so that each step records
		// only a show caused by its own call.
		for (int i = 1; i <= 180; i++)
		{
			int n = InterstitialAd.ShownCount;
			AdMobManager.Instance.MiddleAd();
			Do("wait 0.1");
			if (InterstitialAd.ShownCount > n) shownAt.Add(i);
		}
		// The gaps between shows grow as 10, 15, 20, 30, 40, 50 calls.
		Assert.Equal(new[] { 6, 16, 31, 51, 81, 121, 171 }, shownAt);
		Do("click btn_home", "wait 2");
		Assert.True(Loaded("MainScene"));
		Assert.False(BannerView.Last.IsShowing);
		// One show before the loop plus seven in it make 8, so going home adds one more.
		Assert.Equal(9, InterstitialAd.ShownCount);
		AdMobManager.Instance.SetData("CharChoice", true);
		Assert.True(AdMobManager.Instance.GetData("CharChoice"));
		// A key that was never set reads as false.
		Assert.False(AdMobManager.Instance.GetData("Story"));
	}

	[Fact]
	public void RewardedVideoPaysOnceASecondAfterClosing()
	{
		int paid = 0;
		Start(offline: true);
		Do("wait 1");
		Day7VideoAdManager.Instance.Day7VideoAdFinished += () => paid++;
		// Offline, ShowVideoAd logs no show.
		Day7VideoAdManager.Instance.ShowVideoAd();
		Do("wait 3");
		Assert.DoesNotContain("[ads] video shown", Printed);
		Start();
		Do("wait 1");
		Day7VideoAdManager.Instance.Day7VideoAdFinished += () => paid++;
		Day7VideoAdManager.Instance.ShowVideoAd();
		Do("wait 0.5");
		Assert.Contains("[ads] video closed", Printed);
		// The video closes within half a second, but the reward is held back.
		Assert.Equal(0, paid);
		Do("wait 1");
		Assert.Equal(1, paid);
		Do("wait 3");
		// The count stays at one after three more seconds, and the log holds a single show.
		Assert.Equal(1, paid);
		Assert.Equal(1, Count(Printed, "[ads] video shown"));
	}

	[Fact]
	public void OfferwallKeepsItsUserAndPaysEachRewardOnce()
	{
		Start();
		Do("wait 2");
		string id = PlayerPrefs.GetString("SYSTEM_GUID");
		Assert.NotEmpty(id);
		Start();
		Do("wait 2");
		// SYSTEM_GUID survives a restart and is the id that Common.UserId reports.
		Assert.Equal(id, PlayerPrefs.GetString("SYSTEM_GUID"));
		Assert.Equal(id, Common.UserId);
		var points = new List<int>();
		System.Action<int> give = points.Add;
		Day7OfferwallAds.Event_OfferwallSuccess += give;
		try
		{
			var ads = Day7OfferwallAds.Instance;
			ads.ShowPopup();
			for (int i = 0; i < 2; i++)
			{
				// The same reward key is queued on each pass; it pays 50 only once, and one entry
				// is left pending.
				Adpopcorn.PendingRewards.Add(("c1", "camp", 50, "cv1", "rk1"));
				ads.ShowOfferwall3();
				Do("wait 1");
			}
			Assert.Equal(new[] { 50 }, points);
			Assert.Single(Adpopcorn.PendingRewards);
			Assert.Equal(new[] { "retention Adpopcorn" }, Adbrix.Events);
			Assert.Contains("[offerwall] popup notice", Printed);
			Assert.Contains("[offerwall] opened for " + id, Printed);
		}
		finally { Day7OfferwallAds.Event_OfferwallSuccess -= give; }
	}

	[Fact]
	public void BillingListsProductsAndGrantsNothingUnpaidOrRefused()
	{
		Start();
		Do("wait 3");
		var shop = Day7InappManager.Instance;
		Assert.Equal(new[] { "gold_100", "gold_500", "gold_1000" }, shop.ProductList.Select(p => p.product_id));
		// The tuple reads as cost, cash given and bonus for gold_500.
		Assert.Equal((5900, 500, 50), (shop.ProductList[1].product_cost, shop.ProductList[1].product_give_cash, shop.ProductList[1].product_bonus));
		Assert.Contains("[billing] 3 products", Printed);
		var granted = new List<string>();
		System.Action<Day7InappManager.Product> grant = p => granted.Add(p.product_id);
		var history = new List<string[]>();
		shop.GetPurchasesListSuccess = history.Add;
		Day7InappManager.PurchaseSucceedEvent += grant;
		try
		{
			shop.InappPurchase("gold_500");
			Do("wait 1");
			// Without a store answer, the purchase is logged as unpaid.
			Assert.Contains("[billing] purchase gold_500: not paid", Printed);
			// Test code only: the store answers paid; the billing server refuses the receipt.
			var paid = new GooglePurchaseTemplate { SKU = "gold_500", OriginalJson = "{\"orderId\":\"o1\"}" };
			AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add(paid);
			// The private static purchase callback is invoked directly with a successful result.
			var answer = (System.Action<BillingResult>)typeof(AndroidInAppPurchaseManager)
				.GetField("ActionProductPurchased", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			answer(new BillingResult(true, paid));
			Do("wait 5");
			// The server's refusal code is logged three times, and the refused purchase stays in
			// the inventory.
			Assert.Equal(3, Count(Printed, "msgCode :20000"));
			Assert.Contains(paid, AndroidInAppPurchaseManager.Client.Inventory.Purchases);
			shop.StartCoroutine(shop.GetPurchasesList());
			Do("wait 3");
			// Listing purchases afterwards grants nothing and never calls the history callback.
			Assert.Empty(granted);
			Assert.Empty(history);
			AndroidInAppPurchaseManager.Client.Consume("gold_100");
			Do("wait 1");
			Assert.Equal(4, Count(Printed, "[billing] consume gold_100: not owned"));
			// Replies without "Item" count as failed attempts; the store connects after the third.
			Application.identifier = "com.example.other";
			Start();
			Do("wait 5");
			// Under a different app identifier, the product list comes back empty.
			Assert.Contains("[billing] 0 products", Printed);
			Day7InappManager.Instance.StartCoroutine(Day7InappManager.Instance.GetPurchasesList());
			Do("wait 5");
			Assert.Equal(6, Count(Printed, "msgCode : 0"));
		}
		finally
		{
			Day7InappManager.PurchaseSucceedEvent -= grant;
			// Application.identifier is static, so it is restored here whether or not the asserts
			// pass.
			Application.identifier = "com.example.decogirl";
		}
	}

	[Fact]
	public void CouponsAreRewardedOnceAndNeedNetworkAndUser()
	{
		Start(offline: true);
		Do("wait 1");
		UnityEngine.Object.FindObjectOfType<RewardSample>().checkCoupon("GOLD1000");
		Do("wait 1");
		Assert.False(PlayerPrefs.HasKey("CouponUserIDKey"));
		// Offline, the check stops at the network message and stores no coupon user key.
		Assert.Contains("네트워크 환경이 원활하지 않습니다.", Printed);
		Start();
		Do("wait 1");
		var coupons = CouponID.Instance;
		string id = coupons.UserID;
		Assert.NotEmpty(id);
		coupons.DeleteUserID();
		var sample = UnityEngine.Object.FindObjectOfType<RewardSample>();
		sample.checkCoupon("GOLD1000");
		Do("wait 2");
		// With the user id deleted, the check logs the communication-failure message and still
		// stores no key.
		Assert.Contains("통신이 실패 하였습니다.", Printed);
		Assert.False(PlayerPrefs.HasKey("CouponUserIDKey"));
		coupons.UserID = id;
		foreach (string code in new[] { "GOLD1000", "GOLD1000" })
		{
			sample.checkCoupon(code);
			Do("wait 2");
		}
		// With the id restored, the same code is submitted twice and gold 1000 is paid.
		Assert.Contains("골드 지급 : 1000", Printed);
		// Without a user id the check waits for one; its first request fails, the retry's id goes on to the check.
		Start();
		Do("wait 1");
		coupons = CouponID.Instance;
		coupons.DeleteUserID();
		Proxy("http://127.0.0.1:1");
		CouponManager.Instance.CouponCheck("ITEMBOX");
		Proxy("http://127.0.0.1:" + Servers.Port);
		Do("wait 3");
		// The retried request obtains a new user id, different from the earlier one.
		Assert.NotEqual(id, coupons.UserID);
		Assert.Contains("아이템 지급 : 100024", Printed);
		// Two confirmations in total: one for GOLD1000 and one for ITEMBOX.
		Assert.Equal(2, Count(Printed, "confirmCoupon. Y"));
		Assert.Contains("coupon already used\n(AUC)", Printed);
		Assert.Contains("CouponCheck. over retry", Printed);
	}

	[Fact]
	public void CloudSaveLoadsTheNewestAndKeepsTheNewerOnConflict()
	{
		Start();
		var cloud = CloudSaveManager.Instance;
		var seen = new List<string>();
		System.Action<bool> login = ok => seen.Add("login " + ok);
		System.Action<string, string, long> loaded = (data, date, ticks) => seen.Add("load " + data);
		System.Action empty = () => seen.Add("empty");
		CloudSaveManager.ActionLogin += login;
		CloudSaveManager.ActionGameLoadSuccess += loaded;
		CloudSaveManager.ActionGameLoadEmpty += empty;
		try
		{
			var stored = GooglePlaySavedGamesManager.Stored;
			cloud.Login();
			Do("wait 0.2");
			cloud.Load();
			// Loading before any save fires the empty event instead of a load.
			Do("wait 0.2");
			cloud.Save("A");
			Do("wait 0.2");
			cloud.Save("B");
			Do("wait 0.2");
			// The second save replaces the first under the same title.
			Assert.Equal("B", stored["Day7GamesSaveFile"].stringData);
			// The stored snapshot is given the largest timestamp, and an older "Old" snapshot is
			// added, so that saving D meets a newer copy.
			stored["Day7GamesSaveFile"] = new GP_Snapshot { meta = new GP_SnapshotMeta { Title = "Day7GamesSaveFile", LastModifiedTimestamp = long.MaxValue }, stringData = "C" };
			stored["Old"] = new GP_Snapshot { meta = new GP_SnapshotMeta { Title = "Old", LastModifiedTimestamp = 1 }, stringData = "old" };
			cloud.Save("D");
			Do("wait 0.2");
			cloud.Load();
			Do("wait 0.3");
			Assert.True(cloud.IsLogin());
			cloud.Logout();
			Assert.False(cloud.IsLogin());
			// Saves fire no event, and the final load returns C, the newer copy kept over D.
			Assert.Equal(new[] { "login True", "empty", "load C" }, seen);
		}
		finally
		{
			CloudSaveManager.ActionLogin -= login;
			CloudSaveManager.ActionGameLoadSuccess -= loaded;
			CloudSaveManager.ActionGameLoadEmpty -= empty;
		}
	}

	[Fact]
	public void InstagramReportsSuccessAndFailure()
	{
		Start();
		var results = new List<bool>();
		InstagramManager.Instance.OnInstagramPostSuccess = results.Add;
		InstagramManager.Instance.InstagramPostSend("my look", new Texture2D(4, 4));
		Do("wait 0.2");
		InstagramManager.Instance.InstagramPostSend("no picture");
		Do("wait 0.2");
		// A post with a texture reports true; one without a picture reports false, in that order.
		Assert.Equal(new[] { true, false }, results);
		Assert.Contains("[instagram] posted my look", Printed);
	}

	[Fact]
	public void ServerEventIsReadWithItsRewards()
	{
		var e = new DataServerEvent();
		e.Parse(new JSONObject("{\"evtId\":\"7\",\"evtName\":\"Spring\",\"evtStartTime\":\"2018-03-01\",\"evtEndTime\":\"2018-03-31\",\"appId\":\"app1\","
			+ "\"compList\":[{\"compIdx\":0,\"compCnt\":500,\"compDesc\":\"gold\"},{\"compIdx\":1,\"compCnt\":2,\"compDesc\":\"box\"}]}"));
		Assert.Equal(("7", "Spring", "2018-03-01", "2018-03-31", "app1"), (e.evtId, e.evtName, e.evtStartTime, e.evtEndTime, e.appId));
		// compList keeps the order of the JSON array.
		Assert.Equal(new[] { (0, 500, "gold"), (1, 2, "box") }, e.compList.Select(r => (r.compIdx, r.compCnt, r.compDesc)));
	}

	[Fact]
	public void ScreenshotIsSizedByItsBoxCollider()
	{
		Start();
		var go = new GameObject("shot");
		var camera = go.AddComponent<Camera>();
		go.AddComponent<BoxCollider>().size = new Vector3(64, 128, 1);
		var shot = go.AddComponent<screenShot>();
		var tex = shot.takeScreenShotTexture();
		// The texture takes its size from the BoxCollider, not from the screen.
		Assert.Equal((64, 128), (tex.width, tex.height));
		// The size is compared to 4 decimal places.
		Assert.Equal(0.1f, camera.orthographicSize, 4);
		// The camera is left disabled after the capture.
		Assert.False(camera.enabled);
		var sprite = shot.takeScreenShotFile();
		Assert.Equal((64f, 128f), (sprite.rect.width, sprite.rect.height));
		var png = new Texture2D(2, 2);
		// Exactly one PNG named after the size is written to the save folder, and it decodes to
		// the same size.
		Assert.True(png.LoadImage(File.ReadAllBytes(Assert.Single(Directory.GetFiles(Save, "screen_64x128_*.png")))));
		Assert.Equal((64, 128), (png.width, png.height));
		Assert.Equal(128f, shot.takeScreenShotSprite().rect.height);
	}

	[Fact]
	public void AndroidSettingsAreLoadedOrMade()
	{
		// Destroy takes effect only when the frame runs, so Runtime.Frame follows each call.
		UnityEngine.Object.Destroy(Day7SDKAndroidSettings.Instance);
		Runtime.Frame();
		Start();
		Do("wait 1");
		var asset = Resources.Load("Day7SDKAndroidSettings");
		Assert.Same(asset, Day7SDKAndroidSettings.Instance);
		// The Android settings and the general settings resolve to the same loaded asset.
		Assert.Same(asset, Day7SDKSettings.Instance);
		Runtime.Reset();
		UnityEngine.Object.Destroy(Day7SDKAndroidSettings.Instance);
		Runtime.Frame();
		// Once the instance is gone after a reset, Instance makes a fresh object with defaults
		// instead of returning the asset.
		var made = Day7SDKAndroidSettings.Instance;
		// The made object is destroyed before the asserts so that it does not carry over into
		// later tests.
		UnityEngine.Object.Destroy(made);
		Runtime.Frame();
		Assert.NotSame(asset, made);
		Assert.False(made.OfferwallAdpopcornNotiPopup || made.OfferwallAdpopcornLiveOps);
		Assert.Equal("offerwall_unit", made.OfferwallTapjoyPlacementName);
	}
}
