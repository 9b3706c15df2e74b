using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Row of the buy coins window: a coin pack and its price.
/// </summary>
public class BuyCoinsItem : MonoBehaviour
{
	public UILabel coinsLabel;
	public UILabel priceLabel;

	private static List<BuyCoinsItem> _items = new List<BuyCoinsItem>();
	private string _SKU;

	void Awake()
	{
		_items.Add(this);
	}

	public void set(string SKU)
	{
		_SKU = SKU;
		coinsLabel.text = IAPControllerNew.Instance.getCoinsForSKU(SKU).ToString();
		priceLabel.text = IAPControllerNew.Instance.getPrice(SKU);
	}

	/// <summary>
	/// The rows stay disabled until the store answers the purchase.
	/// </summary>
	public void onItemClick()
	{
		Debug.Log("onItemClick: " + _SKU);
		foreach (BuyCoinsItem item in _items)
		{
			item.GetComponent<UIButton>().isEnabled = false;
		}
		IAPControllerNew.Instance.buyCoins(_SKU);
	}

	public static void enableAllItems()
	{
		foreach (BuyCoinsItem item in _items)
		{
			item.GetComponent<UIButton>().isEnabled = true;
		}
	}
}
