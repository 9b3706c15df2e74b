/*
 * Drives a single non-consumable purchase that unlocks every car and track, tying store callbacks
 * to three UI buttons. OnEnable subscribes the four handlers and starts the store. A successful
 * setup makes OnBillingConnected request product details, and successful retrieval in
 * OnRetriveProductsFinised enables the unlock button and restores an earlier purchase. A click
 * disables the button and starts the purchase, whose outcome arrives in OnProductPurchased. The
 * unlock state lives in PlayerData, and unlockAll is where this class writes it.
 */
using UnityEngine;

public class IAPController : MonoBehaviour
{
	public UIButton unlockButton;
	public UIButton selectCarButton;
	public UIButton buyCarButton;
	
	public string unlockAllSKU = "com.quadabex.furiousdrivingunlockall";
	
	private bool _iapReady = false;
	
	/// <summary>
	/// Hides the unlock button once the purchase is recorded. Otherwise the button is shown but is
	/// clickable only if product retrieval has already succeeded, since _iapReady starts false.
	/// </summary>
	void Start () 
	{
		if (PlayerData.Instance.unlockAllPurchased)
		{
			unlockButton.gameObject.SetActive(false);
		}
		else
		{
			unlockButton.gameObject.SetActive(true);
			unlockButton.isEnabled = _iapReady;
		}
	}
	
	/// <summary>
	/// Handlers must be attached before loadStore runs so that the setup and product callbacks it
	/// triggers reach this object. Re-enabling resubscribes the two one-shot handlers that detach
	/// themselves.
	/// </summary>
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
	
	/// <summary>
	/// Removing a handler that its callback already detached is harmless, because removing an
	/// absent delegate from a C# event does nothing.
	/// </summary>
	void OnDisable()
	{
		//Remove Events
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
	}
	
	public void onUnlockAllButtonClick()
	{
		Debug.Log("onUnlockAllButtonClick");
		// Disabling first stops a second purchase while one is pending; only a failed purchase
		// re-enables it.
		unlockButton.isEnabled = false;
		AndroidInAppPurchaseManager.instance.purchase (unlockAllSKU);
	}
	
	private void unlockAll()
	{
		Debug.Log("DESBLOQUEANDO TODOS LOS COCHES Y CIRCUITOS");
		PlayerData.Instance.unlockAllPurchased = true;
		// Unlocks car indices 0 to 15 and track indices 0 to 4.
		for (int car = 0; car < 16; car++)
		{
			PlayerData.Instance.setCarUnlocked(car);
        }
		for (int track = 0; track < 5; track++)
		{
			PlayerData.Instance.setTrackUnlocked(track);
		}
		// Swaps the store buttons for the car select button so the menu reflects ownership at
		// once.
		unlockButton.gameObject.SetActive(false);
		selectCarButton.gameObject.SetActive(true);
		buyCarButton.gameObject.SetActive(false);
	}
	
	void OnBillingConnected(BillingResult result)
	{
		Debug.Log("OnBillingConnected");
		
		// Detaches itself so a later setup callback is ignored. Product details are requested only
		// after a successful connection.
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
			_iapReady = true;
			unlockButton.isEnabled = true;
			
			Debug.Log("LISTADO DE PRODUCTOS RECUPERADO. CONTIENE " + AndroidInAppPurchaseManager.instance.inventory.purchases.Count + " ELEMENTOS");
			
			// Restores an earlier purchase found in the inventory. It is skipped when PlayerData
			// already records it, so unlockAll does not run twice.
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
			
			// A successful purchase of any other SKU is logged but changes nothing.
			if (result.purchase.SKU == unlockAllSKU)
            {
				unlockAll();
			}
		}
		else
		{
			Debug.Log("COMPRA FALLIDA" + result.response.ToString() + " " + result.message);
			unlockButton.isEnabled = true;
		}
		
		//Show response code and message
		Debug.Log ("Purchased Response: " + result.response.ToString() + " " +  result.message);
	}
	
	void OnProductConsumed(BillingResult result)
	{
		Debug.Log("OnProductConsumed");
	}
}
