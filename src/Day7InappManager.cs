/*
 * Runs the Android in-app purchase flow against a billing server. On Start it registers purchase,
 * consume and setup callbacks, loads the product catalog from the server, adds each product id to
 * the billing client and connects with the public key. Once setup succeeds, product details are
 * retrieved, and purchases held in the inventory are sent one by one to the server for
 * verification, as are new successful purchases. A verified purchase raises PurchaseSucceedEvent
 * for the matching catalog entry and is then consumed. Every server call makes up to three
 * attempts and reads msgcode from the first element of the reply's "Item" array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7SDK;

public class Day7InappManager : Singleton<Day7InappManager> {

	/// <summary>
	/// Each value is stored as a string and parsed on read, so an int getter whose field was never
	/// set throws, because int.Parse(null) throws ArgumentNullException.
	/// </summary>
	public class Product
	{
		private string mProduct_idx;
		private string mProduct_id;
		private string mProduct_type;
		private string mProduct_cost;
		private string mProduct_give_cash;
		private string mProduct_bonus;

		public int product_idx
		{
			get{ return int.Parse(mProduct_idx); }
			set{ mProduct_idx = value.ToString(); }
		}
		public string product_id
		{
			get{ return mProduct_id; }
			set{ mProduct_id = value.ToString(); }
		}
		public int product_type
		{
			get{ return int.Parse(mProduct_type); }
			set{ mProduct_type = value.ToString(); }
		}
		public int product_cost
		{
			get{ return int.Parse(mProduct_cost); }
			set{ mProduct_cost = value.ToString(); }
		}
		public int product_give_cash
		{
			get{ return int.Parse(mProduct_give_cash); }
			set{ mProduct_give_cash = value.ToString(); }
		}
		public int product_bonus
		{
			get{ return int.Parse(mProduct_bonus); }
			set{ mProduct_bonus = value.ToString(); }
		}
	}

	/// <summary>
	/// Compared with the "msgcode" field of server replies; only successed counts as success, and
	/// the three 4000x codes end verification by consuming the purchase.
	/// </summary>
	public enum MSGCODE {

		successed = 10000,

		exception_api = 20000,

		disconnect_db = 30001,

		overlap_nickname = 10001,

		non_user = 10002,

		overlap_udid = 10003,

		non_user_no = 10004,

		non_rank_plan = 10005,

		non_rank_data = 10006,

		/** 구매취소된 구매영수증 등록 시도 **/
		FAIL_BE_ORDER_CANCEL = 40007,

		/** 환불된 구매영수증 등록 시도 **/
		FAIL_BE_ORDER_REFUND = 40008,

		/** 이미 등록된 구매영수증을 다른 유저가 등록 시도 **/
		FAIL_BE_ORDER_ID = 40019
	}

	/// <summary>
	/// Set at the end of InitProcess, right after Connect is called, not when billing setup reports
	/// success.
	/// </summary>
	private bool _isInited = false;
	private const string BillingServerURL = "https://billing.example/";

	[HideInInspector]
	public string UserId = string.Empty;

	public List<Product> ProductList = new List<Product>();

	public string AndroidBase64PublicKey = string.Empty;
	/// <summary>
	/// Raised once for each ProductList entry whose product_id matches the verified SKU, so a
	/// duplicated id in the catalog raises it more than once.
	/// </summary>
	public static event Action<Product> PurchaseSucceedEvent;
	public static event Action<string> RestoreSucceedEvent;

	/// <summary>
	/// Receives the product ids from the server's bill log; it is not invoked when that list is
	/// missing or empty.
	/// </summary>
	public Action<string[]> GetPurchasesListSuccess;

	void Start()
	{
		Init ();
	}

	public void Init()
	{
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		StartCoroutine (this.InitProcess ());
	}

	/// <summary>
	/// A purchase starts only when the inventory holds no purchases, so an earlier purchase that is
	/// not yet consumed blocks new ones until verification consumes it.
	/// </summary>
	public void InappPurchase(string sku)
	{
		if(AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count == 0)
		{
			AndroidInAppPurchaseManager.Client.Purchase(sku);
		}
	}

	public void RestorePurchasedItem()
	{
	}

	public bool IsInited {
		get {
			return this._isInited;
		}
	}

	/// <summary>
	/// Waits for the catalog coroutine to finish; if all three fetches fail, ProductList keeps its
	/// previous contents and Connect still runs with them.
	/// </summary>
	IEnumerator InitProcess()
	{
		yield return StartCoroutine (this.InitProductList ());

		foreach ( Product data in ProductList)
		{
			AndroidInAppPurchaseManager.Client.AddProduct(data.product_id);
		}

		AndroidInAppPurchaseManager.Client.Connect (AndroidBase64PublicKey);

		this._isInited = true;
	}

	/// <summary>
	/// Each attempt first waits one second, then posts packageName. A network error, null JSON or
	/// non-success msgcode uses up one of three attempts; a success replaces ProductList and ends
	/// the loop.
	/// </summary>
	IEnumerator InitProductList()
	{
		int retryCount = 3;
		while(retryCount > 0)
		{
			yield return new WaitForSeconds(1);

			var form = new WWWForm();
			form.AddField("packageName", Application.identifier);

			WWW www = new WWW(BillingServerURL + "ProductList", form);
			yield return www;
			if(www.error != null)
			{
				Debug.Log("www connection error : " + www.error);
				retryCount--;
			}
			else{
				// Escape sequences in the body are turned back into characters before the JSON is
				// parsed.
				string packet = System.Text.RegularExpressions.Regex.Unescape(www.text);
                JSONObject json = new JSONObject(packet);

				if(json == null)
				{
					Debug.LogError("Failed Result:" + packet);
					retryCount--;
					continue;
				}

				// GetJsonField returns "0" for a missing field, so a malformed reply counts as
				// msgcode 0 and is retried.
				int msgCode = int.Parse(GetJsonField(json, "msgcode"));

				if(msgCode != (int)MSGCODE.successed)
				{
					Debug.LogError("msgCode : " + msgCode);
					retryCount--;
					continue;
				}

                // Products come from Item[0].productlist; numeric fields are read as floats (.n)
                // and truncated to int, e.g. 1200.0 becomes 1200.
                JSONObject jsonFirst = json["Item"][0];
                JSONObject itemJsonData = jsonFirst["productlist"];

				ProductList.Clear();

				for(int i = 0; i < itemJsonData.Count; i++)
				{
					Product product = new Product();
                    product.product_idx = (int)itemJsonData[i].GetField("product_idx").n;
					product.product_id = itemJsonData[i].GetField("product_id").str;
					product.product_type = (int)itemJsonData[i].GetField("product_type").n;
					product.product_cost = (int)itemJsonData[i].GetField("product_cost").n;
					product.product_give_cash = (int)itemJsonData[i].GetField("product_give_cash").n;
					product.product_bonus = (int)itemJsonData[i].GetField("product_bonus").n;

					ProductList.Add(product);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Follows the same retry pattern as InitProductList but also posts user_id and os "1", so
	/// UserId must be set before this runs.
	/// </summary>
	public IEnumerator GetPurchasesList()
	{
		int retryCount = 3;
		while(retryCount > 0)
		{
			yield return new WaitForSeconds(1);
			var form = new WWWForm();
			form.AddField("packageName", Application.identifier);
			form.AddField ("user_id", UserId);
			//os 0:ios / 1:andorid
			form.AddField ("os","1");

			WWW www = new WWW(BillingServerURL + "UserBillLogList", form);
			yield return www;

			if(www.error != null)
			{
				Debug.Log("www connection error : " + www.error);
				retryCount--;
			}
			else{
				string packet = System.Text.RegularExpressions.Regex.Unescape(www.text);
				var json = new JSONObject(packet);

				if(json == null)
				{
					Debug.LogError("Failed Result:" + packet);
					retryCount--;
					continue;
				}

				int msgCode = int.Parse(GetJsonField(json, "msgcode"));

				if(msgCode != (int)MSGCODE.successed)
				{
					Debug.LogError("msgCode : " + msgCode);
					retryCount--;
					continue;
				}

				var jsonFirst = json["Item"][0];
				var itemJsonData = jsonFirst["billLogList"];

				// A null or empty billLogList still ends the loop, with no retry and no callback.
				if (itemJsonData != null && itemJsonData.Count > 0)
				{
					string[] restorePurchasedList = new string[itemJsonData.Count];

					for(int i = 0; i < itemJsonData.Count; i++)
					{
						restorePurchasedList[i] = itemJsonData[i].GetField("product_id").str;
					}

					if( GetPurchasesListSuccess != null)
						GetPurchasesListSuccess(restorePurchasedList);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Reads a field of the first "Item" element as a string. A null json, a missing or empty Item,
	/// a missing field or an empty value all yield "0", so the int.Parse calls that follow get a
	/// number in those cases.
	/// </summary>
	string GetJsonField(JSONObject json, string field)
	{
		string retVal = string.Empty;
		if(json == null || json["Item"] == null || json["Item"].Count == 0)
		{
			Debug.LogError("Faild Format Json:" + field);
			return "0";
		}
        var item = json["Item"][0];

		if(item != null)
		{
            var temp = item.GetField(field);
			if(temp != null)
				retVal = temp.str;
		}

		if(string.IsNullOrEmpty(retVal))
			retVal = "0";

		return retVal;
	}

	/// <summary>
	/// Purchases are verified in sequence; each verification coroutine finishes before the next one
	/// starts.
	/// </summary>
	IEnumerator InventoryPurchaseVerification()
	{
		foreach (var purchase in AndroidInAppPurchaseManager.Client.Inventory.Purchases)
		{
			yield return StartCoroutine (PurchaseVerification(purchase.OriginalJson, purchase.SKU, null));
		}
	}

	/// <summary>
	/// The system language picks the "code" value sent to the server; any language not listed falls
	/// back to "EN".
	/// </summary>
	IEnumerator PurchaseVerification(string jsonstring, string productId, string transactionId)
	{
		int retryCount = 3;
		string countryCode = "EN";

		if(Application.systemLanguage.Equals(SystemLanguage.Korean))
		{
			countryCode="KOR";	
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.English))
		{
			countryCode="EN";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.Japanese))
		{
			countryCode="JP";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.ChineseTraditional))
		{
			countryCode="TW";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.ChineseSimplified) || Application.systemLanguage.Equals(SystemLanguage.Chinese))
		{
			countryCode="CH";
		}

		// Unlike the catalog fetch, the one-second wait comes after a failed attempt, so the first
		// request goes out at once.
		while(retryCount > 0)
		{
			var form = new WWWForm();
			form.AddField("json",jsonstring);
			form.AddField("code",countryCode);
			form.AddField("user_id", UserId);
			form.AddField("udid", "NULL_ADID_ANDROID_USER");
			form.AddField("serverType", "0");
			//os 0:ios / 1:andorid
			form.AddField ("os","1");

			WWW www = new WWW(BillingServerURL + "v3/PurchaseVerification", form);
			yield return www;

			if(www.error != null)
			{
				Debug.Log("PurchaseVerification Error : " + www.error);
				retryCount--;
				yield return new WaitForSeconds(1f);
				continue;
			}
			else{
				string packet = System.Text.RegularExpressions.Regex.Unescape(www.text);
                JSONObject json = new JSONObject(packet);

				if(json == null)
				{
					Debug.LogError("Failed Result:" + packet);
					retryCount--;
					yield return new WaitForSeconds(1f);
					continue;
				}
					
				int msgCode = int.Parse(GetJsonField(json, "msgcode"));

				if(msgCode != (int)MSGCODE.successed)
				{
					Debug.LogError("msgCode :" + msgCode);

					// These three codes consume the purchase and stop at once, with no event and
					// no further attempts.
					if(msgCode == (int)MSGCODE.FAIL_BE_ORDER_CANCEL ||
						msgCode == (int)MSGCODE.FAIL_BE_ORDER_REFUND ||
						msgCode == (int)MSGCODE.FAIL_BE_ORDER_ID)
					{
						AndroidInAppPurchaseManager.Client.Consume(productId);
						yield break;
					}

					retryCount--;
					yield return new WaitForSeconds(1f);
					continue;
				}

				// The event fires before Consume is requested. If all three attempts fail, the
				// purchase is neither credited nor consumed and stays in the inventory, to be
				// verified again when product retrieval next finishes.
				if(PurchaseSucceedEvent != null)
				{
					foreach(Product data in ProductList)
					{
						if(data.product_id.Equals(productId))
							PurchaseSucceedEvent(data);
					}
				}

				AndroidInAppPurchaseManager.Client.Consume(productId);

				break;
			}
		}
	}

	/// <summary>
	/// Verifies the whole inventory, not only the purchase carried in result.
	/// </summary>
	private void OnProductPurchased(BillingResult result)
	{
		if(result.IsSuccess) 
		{
			StartCoroutine(InventoryPurchaseVerification());
		}
	}

	/// <summary>
	/// Counts consecutive failed consumes; it resets to 0 on a success, or on a failure once it has
	/// reached 3.
	/// </summary>
	private int consumeRetry;

	private void OnProductConsumed(BillingResult result)
	{
		if(!result.IsSuccess && consumeRetry < 3) 
		{
			// A failed consume is requested again at once for the same SKU, up to three times in a row.
			consumeRetry++;
			AndroidInAppPurchaseManager.Client.Consume(result.Purchase.SKU);
		}
		else
			consumeRetry = 0;
	}

	/// <summary>
	/// Unsubscribes itself so that setup is handled once; on success it chains to product
	/// retrieval.
	/// </summary>
	private void  OnBillingConnected(BillingResult result) 
	{
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected; 
		
		if(result.IsSuccess) 
		{
			//Store connection is Successful. 
			//Next we loading product and customer purchasing details
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		}
	}


	/// <summary>
	/// Also unsubscribes after one call, then verifies purchases left unconsumed from earlier
	/// sessions.
	/// </summary>
	private void OnRetrieveProductsFinised(BillingResult result) 
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		
		if(result.IsSuccess && AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count > 0) 
		{
			StartCoroutine(InventoryPurchaseVerification());
		}
	}
}
