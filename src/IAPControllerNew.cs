/*
 * Handles store purchases for an unlock-all product and six coin packs, and exposes a static
 * Instance for other scripts. OnEnable subscribes the store handlers and starts the store. A
 * successful setup triggers product retrieval, and its success sets _iapReady, which gates
 * purchases and price lookups. Unlock-all purchases go straight to unlockAll. Coin packs are
 * consumed first and credited only in OnProductConsumed, with getCoinsForSKU supplying both the
 * check and the amount. After each purchase result the coin shop items are re-enabled.
 */
using UnityEngine;

public class IAPControllerNew : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null for scripts that read it from their own Awake before this
    /// one has run.
    /// </summary>
    private static IAPControllerNew _instance;

	public string unlockAllSKU = "com.quadabex.furiousdrivingunlockall";
    public string coins2500SKU = "com.quadabex.furiousdriving.coins2500";  // 0.99 €
    public string coins10000SKU = "com.quadabex.furiousdriving.coins10000"; // 2.99 €
    public string coins25000SKU = "com.quadabex.furiousdriving.coins25000"; // 4.99 €
    public string coins50000SKU = "com.quadabex.furiousdriving.coins50000"; // 9.99 €
    public string coins100000SKU = "com.quadabex.furiousdriving.coins100000"; // 19.99 €
    public string coins500000SKU = "com.quadabex.furiousdriving.coins500000"; // 49.99€

    private bool _iapReady = false;

    void Awake()
    {
        _instance = this;
    }
	
	void OnEnable () 
	{
		//Initialization
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		
		//Market init
		AndroidInAppPurchaseManager.instance.loadStore();
	}
	
	void OnDisable()
	{
		//Remove Events
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
	}

    /// <summary>
    /// Logs an error but still returns null when read before Awake, so callers must check.
    /// </summary>
    public static IAPControllerNew Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogError("ERROR: No se puede llamar a la instancia de IAPControllerNew hasta que no se haya hecho el Awake del gameobject que contiene el script de IAPControllerNew. Una causa probable es que se esté llamando a IAPControllerNew desde un método Awake.");
            }
            return _instance;
        }
    }
	
	public void onUnlockAllButtonClick()
	{
        Debug.Log("onUnlockAllButtonClick");
        // Purchases are refused, and only logged, until product retrieval has succeeded.
        if (_iapReady)
        {
            AndroidInAppPurchaseManager.instance.purchase (unlockAllSKU);
        }
        else
        {
			Debug.Log("IAP not ready");
        }
	}

    /// <summary>
    /// Takes any SKU; OnProductPurchased decides later whether it is a known coin pack.
    /// </summary>
    public void buyCoins(string SKU)
    {
        if (_iapReady)
        {
            AndroidInAppPurchaseManager.instance.purchase(SKU);
        }
       else
        {
			Debug.Log("IAP not ready");
        }
    }

    /// <summary>
    /// Returns the store's price string for the SKU. It returns an empty string when the store is
    /// not ready, the product has no details, or the price is null or empty, so callers can test
    /// for empty before showing it.
    /// </summary>
    public string getPrice(string SKU)
    {
        if (_iapReady)
        {
            GoogleProductTemplate gpt = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(SKU);
            
            if (gpt != null)
            {
                Debug.Log("Item SKU: " + SKU + ", title: " + gpt.title + ", price: " + gpt.price + ", currency: " + gpt.priceCurrencyCode + ", micros: " + gpt.priceAmountMicros + ", json: " + gpt.originalJson);

                if (gpt.price != null)
                {
                    if (gpt.price != string.Empty)
                    {
                        return gpt.price;
                    }
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Maps each coin pack SKU to its coin amount; for example, coins10000SKU yields 10000. Any
    /// other SKU, including unlockAllSKU, yields 0, which OnProductPurchased treats as not a coin
    /// pack.
    /// </summary>
    public int getCoinsForSKU(string SKU)
    {
        if (SKU == coins2500SKU)
        {
            return 2500;
        }
        else if (SKU == coins10000SKU)
        {
            return 10000;
        }
        else if (SKU == coins25000SKU)
        {
            return 25000;
        }
        else if (SKU == coins50000SKU)
        {
            return 50000;
        }
        else if(SKU == coins100000SKU)
        {
            return 100000;
        }
        else if (SKU == coins500000SKU)
        {
            return 500000;
        }
        else
        {
            return 0;
        }
    }
	
	/// <summary>
	/// Records the purchase and unlocks cars 0 to 15 and tracks 0 to 4. It then recalculates points
	/// and refreshes whichever list, popup and menu controllers exist; each null check lets this
	/// run in a scene that lacks that controller.
	/// </summary>
	private void unlockAll()
	{
		Debug.Log("DESBLOQUEANDO TODOS LOS COCHES Y CIRCUITOS");
		PlayerData.Instance.unlockAllPurchased = true;
		for (int car = 0; car < 16; car++)
		{
			PlayerData.Instance.setCarUnlocked(car);
        }
		for (int track = 0; track < 5; track++)
		{
			PlayerData.Instance.setTrackUnlocked(track);
		}
        PlayerData.Instance.recalculateTotalPoints();

        if (CarListController.Instance != null)
            CarListController.Instance.reloadCars();

        if (CircuitListController.Instance != null)
            CircuitListController.Instance.reloadCircuits();

        if (UnlockPopupController.Instance != null)
            UnlockPopupController.Instance.hide();

		if (GUIController.Instance != null)
            GUIController.Instance.SpecialOfferButton.gameObject.SetActive(false);
	}
	
	void OnBillingConnected(BillingResult result)
	{
		Debug.Log("OnBillingConnected");
		
		// One-shot: detaches itself, and asks for product details only when the connection
		// succeeded.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		
		if(result.isSuccess) 
		{
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();		
			
			Debug.Log("CONECTADO AL SISTEMA DE BILLING");
		}
		else
		{
			Debug.Log("NO SE HA PODIDO CONECTAR AL SISTEMA DE BILLING");
		}
		
		//Show response code and message
		Debug.Log ("Connection Response: " + result.response.ToString() + " " +  result.message);
	}
	
	void OnRetriveProductsFinised(BillingResult result)
	{
		Debug.Log("OnRetriveProductsFinised");
		
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
				
		if (result.isSuccess)
		{
			// From here on, buyCoins, onUnlockAllButtonClick and getPrice act instead of only
			// logging.
			_iapReady = true;
			
			Debug.Log("LISTADO DE PRODUCTOS RECUPERADO. CONTIENE " + AndroidInAppPurchaseManager.instance.inventory.purchases.Count + " ELEMENTOS");
			
			// Restores an unlock bought earlier, unless PlayerData already has it.
			if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(unlockAllSKU) && !PlayerData.Instance.unlockAllPurchased)
			{
				Debug.Log("RESTAURANDO PRODUCTO YA COMPRADO ANTERIORMENTE: " + unlockAllSKU);
				unlockAll();
			}
		}
		else
		{
			Debug.Log("NO SE HA PODIDO RECUPERAR EL LISTADO DE PRODUCTOS");
		}
		
		//Show response code and message
		Debug.Log ("Connection Response: " + result.response.ToString() + " " +  result.message);
	}
	
	void OnProductPurchased(BillingResult result)
	{
		Debug.Log("OnProductPurchased");
		
		if (result.isSuccess)
		{
			Debug.Log("COMPRA REALIZADA CORRECTAMENTE: " + result.purchase.SKU);
			
			if (result.purchase.SKU == unlockAllSKU)
            {
				unlockAll();
			}

            else if (getCoinsForSKU(result.purchase.SKU) > 0)
            {
                // A coin pack is consumed rather than credited here. Coins are added only when the
                // consume callback arrives, so a consume that never completes grants nothing.
                Debug.Log("PURCHASING (CONSUMABLE) SKU: " + result.purchase.SKU + ", Coins: " + getCoinsForSKU(result.purchase.SKU));
                AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
            }

			else
			{
				Debug.Log("WARNING!!!! UNKNOWN PRODUCT SKU: " + result.purchase.SKU);
			}
		}
		else
		{
			Debug.Log("COMPRA FALLIDA" + result.response.ToString() + " " + result.message);
		}
		
		//Show response code and message
		Debug.Log("Purchased Response: " + result.response.ToString() + " " +  result.message);

        // Runs on success and failure alike, so the coin items can be used again after any
        // purchase attempt.
        BuyCoinsItem.enableAllItems();
	}

    // This function is called when a consume operation finished
	void OnProductConsumed(BillingResult result)
	{
        // Credits coins by the consumed SKU. getCoinsForSKU returns 0 for any SKU that is not a
        // coin pack, so such a SKU adds nothing.
        Debug.Log("OnProductConsumed: " + result.purchase.SKU);
        Debug.Log("PURCHASE (CONSUMED) SUCCESSFUL, SKU: " + result.purchase.SKU + ", Coins: " + getCoinsForSKU(result.purchase.SKU));
        PlayerData.Instance.coins += getCoinsForSKU(result.purchase.SKU);
	}
}
