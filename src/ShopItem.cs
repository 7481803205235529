/*
 * Wraps one store product by id, giving its localized price, starting a purchase and reporting
 * ownership from a saved flag or a store receipt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;

public class ShopItem : MonoBehaviour {

	public string id;
	public ProductType type;


	public string Price
	{
		get
		{
			Product p = UnityIAP.GetProductWithId(id);
			// Returns an empty string when the store has no product with this id.
			return p != null ? p.metadata.localizedPriceString : string.Empty;
		}
	}

	public void Buy(UnityAction<bool> onPurchaseSuccess)
	{
		// Reports failure at once instead of starting a second purchase.
		if(UnityIAP.m_PurchaseInProgress) 
		{
			onPurchaseSuccess(false);
			return;
		}
		UnityIAP.onPurchaseEnd.AddListener(()=>
		{
			Product p = UnityIAP.GetProductWithId(id);
			if (p != null && p.hasReceipt)
			{
				PlayerPrefs.SetInt(id, 1);
			}
			onPurchaseSuccess(HasReceipt);
			// Clears every onPurchaseEnd listener, not only this one, so each purchase starts with
			// a fresh handler.
			UnityIAP.onPurchaseEnd.RemoveAllListeners();
		});
		UnityIAP.BuyProduct(id);
	}

	public bool HasReceipt 
	{
		get
		{
			Product p = UnityIAP.GetProductWithId(id);
			// A saved flag of 1 counts as owned even when the store has no receipt.
			return PlayerPrefs.GetInt(id) == 1 || (p != null && p.hasReceipt);
		}
	}
}
