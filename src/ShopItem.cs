using UnityEngine;
using UnityEngine.UI;
using Billing;

/// <summary>
/// One product of the shop list: its title and price from the store; a press buys it.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public Text title;
	public Text price;

	string id;

	/// <summary>
	/// The object is named after the product ID, which ShopWindowScroll.DisablePriceForItem matches.
	/// </summary>
	public void Set(string productId)
	{
		id = productId;
		gameObject.name = productId;
		Product product = SingletonBehaviour<GUIStarterAndLoader>.Instance.shopScript.GetProduct(productId);
		title.text = product.title;
		price.text = product.price;
	}

	public void DisablePrice()
	{
		price.gameObject.SetActive(false);
	}

	public void BuyPressed()
	{
		SingletonBehaviour<GUIStarterAndLoader>.Instance.shopScript.Buy(id);
	}
}
