/*
 * Copies the item's Price into this Text each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShopItemPrice : MonoBehaviour
{
	public ShopItem item;
	
	void OnEnable()
	{
		GetComponent<Text>().text = item.Price;
	}
}
