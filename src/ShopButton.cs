using UnityEngine;
using Prime31;

/// <summary>
/// The buy button: shows the price of the product ButtonScript chose and buys it on a click.
/// </summary>
public class ShopButton : SingletonBehaviour<ShopButton>
{
	public ShopController.ShopProductsEnum product;
	public UILabel label;

	// ButtonScript reaches this button while it is hidden, where the scene lookup finds nothing.
	void Awake()
	{
		_instance = this;
	}

	void Update()
	{
		label.text = ShopController.instance.GetPrice(product);
	}

	void OnClick()
	{
		ShopController shop = ShopController.instance;
		// Kept so that the product clicked is the one consumed, whenever the store answers.
		ShopController.ShopProductsEnum bought = product;
		System.Action<bool, string> completed = (success, error) =>
		{
			if (success)
			{
				shop.ConsumeProduct(bought);
			}
			else
			{
				Debug.Log("Purchase failed: " + error);
			}
		};
		if (shop.IsConsumable(product))
		{
			IAP.purchaseConsumableProduct(shop.GetProductId(product), completed);
		}
		else
		{
			IAP.purchaseNonconsumableProduct(shop.GetProductId(product), completed);
		}
	}
}
