using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Billing client: lists the gem products in the store and the sale promo, buys them and adds the
/// gems of a paid purchase.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Store ids of the gem products, with the gems each one gives at the same index.
	/// </summary>
	public string[] productIds;
	public int[] productGems;
	/// <summary>
	/// One of productIds: the deal offered by the sale promo instead of the gem list.
	/// </summary>
	public string saleProductId;

	IStoreController controller;

	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIds.Length; i++)
		{
			builder.AddProduct(productIds[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// The gem rows are numbered in list order; the index picks each row's decoration.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		int index = 0;
		for (int i = 0; i < productIds.Length; i++)
		{
			Product product = controller.products.WithID(productIds[i]);
			if (!product.availableToPurchase)
			{
				continue;
			}
			if (productIds[i] == saleProductId)
			{
				GameController.instance.hud.salePromo.Init(productGems[i], product.metadata.localizedPriceString, productIds[i]);
			}
			else
			{
				GameController.instance.hud.uiIap.InitIAP(product, productIds[i], index);
				index++;
			}
		}
	}

	public void OnInitializationFailed(InitializationFailureReason error)
	{
		Debug.Log("Billing unavailable: " + error);
	}

	public void BuyProductID(string productId)
	{
		MyAnalytics.LogClick(productId, "IAP");
		controller.InitiatePurchase(productId);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Product product = args.purchasedProduct;
		int i = System.Array.IndexOf(productIds, product.definition.id);
		GameController.instance.goods.AddGem(productGems[i]);
		GameController.instance.goods.HasPurchased();
		MyAnalytics.LogTransaction(product.metadata.isoCurrencyCode, product.metadata.localizedPriceString, product.metadata.localizedTitle, Application.platform.ToString());
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		GameController.instance.hud.message.Show("Purchase failed", true);
	}
}
