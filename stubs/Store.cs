// Stand-in for the Android in-app billing and analytics plug-in. The store answers on a later frame and
// answers unpaid: every purchase fails and nothing is owned, unless a test's own call accepts payments.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
	static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void SendEvent(string category, string action, string label)
	{
		// Only prints the event here; the real analytics plug-in sends it to Google Analytics.
		Debug.Log("Analytics: " + category + " / " + action + " / " + label);
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public string SKU;
	public string title;
	public string price;
	public string priceCurrencyCode = "EUR";
	public long priceAmountMicros;
	public string originalJson;
}

public class BillingResult
{
	public const int OK = 0;
	public const int NOT_PAID = 1;

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public bool isSuccess { get { return response == OK; } }

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}
}

public class AndroidInventory
{
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
	internal List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

	public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }
	public bool IsProductPurchased(string SKU) { return purchases.Exists(p => p.SKU == SKU); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	// Set only by a test's own call.
	internal static bool acceptPayments;

	public AndroidInventory inventory = new AndroidInventory();

	/// <summary>
	/// The store's listing, as its console holds it: a SKU, a title and a price in euros for each product.
	/// The host lists the game's products.
	/// </summary>
	public void listProducts(params string[] catalogue)
	{
		inventory.products.Clear();
		for (int i = 0; i < catalogue.Length; i += 3)
			inventory.products.Add(new GoogleProductTemplate {
				SKU = catalogue[i], title = catalogue[i + 1], price = catalogue[i + 2] + " €",
				priceAmountMicros = (long)(decimal.Parse(catalogue[i + 2], System.Globalization.CultureInfo.InvariantCulture) * 1000000),
				originalJson = "{\"productId\":\"" + catalogue[i] + "\",\"price\":\"" + catalogue[i + 2] + " €\"}" });
	}

	public void loadStore()
	{
		// Setup always succeeds one frame later here, where the real plug-in connects to Google
		// Play billing.
		Host.later.Add(() => raise(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, "Setup successful.")));
	}

	public void retrieveProducDetails()
	{
		Host.later.Add(() => raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, "Inventory refreshed.")));
	}

	public void purchase(string SKU)
	{
		Host.later.Add(() =>
		{
			// No store is reached here: payment succeeds only when acceptPayments is set and the
			// SKU was listed, where the real plug-in asks Google Play billing.
			if (!acceptPayments || inventory.GetProductDetails(SKU) == null)
			{
				raise(ActionProductPurchased, new BillingResult(BillingResult.NOT_PAID, "Payment not made."));
				return;
			}
			GooglePurchaseTemplate bought = new GooglePurchaseTemplate { SKU = SKU };
			inventory.purchases.Add(bought);
			raise(ActionProductPurchased, new BillingResult(BillingResult.OK, "Purchase successful.", bought));
		});
	}

	public void consume(string SKU)
	{
		Host.later.Add(() =>
		{
			GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU);
			inventory.purchases.Remove(owned);
			raise(ActionProductConsumed, new BillingResult(BillingResult.OK, "Consumed.", owned));
		});
	}

	static void raise(Action<BillingResult> handlers, BillingResult result)
	{
		if (handlers != null) handlers(result);
	}
}
