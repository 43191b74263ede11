/*
 * Connects the game's product manager to the Google Play store through OpenIAB. Init subscribes
 * handlers for billing, inventory, purchase and consume events, then starts OpenIAB. When billing
 * is reported as supported, the initialized flag is set and a price query starts. Inventory
 * results consume leftover coin purchases and report prices to ProductManager. A purchase is sent
 * to UnityLayer for verification and then consumed, and success reaches ProductManager only when
 * the consume succeeds.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OnePF;
using Debug = LORNEREX.Debug;

public class ProductManagerIAB:IProductManagerExternal
{	
	/// <summary>
	/// Set only by billingSupportedEvent; price queries made before that return without doing
	/// anything.
	/// </summary>
	private bool _isInitialized = false;
	private OnePF.Inventory _inventory = null;
	/// <summary>
	/// Remembered so that failure events, which carry no product, can name a product in the failure
	/// report.
	/// </summary>
	private BBProduct _lastProduct;

	public ProductManagerIAB ()
	{
	}

	/// <summary>
	/// Handlers are attached before OpenIAB.init so the billing events that init raises are caught.
	/// Calling Init twice subscribes each handler twice, and every event would then be handled
	/// twice.
	/// </summary>
	public void Init(){
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
				
		var options = new Options();
		options.checkInventoryTimeoutMs = 20000;
		options.discoveryTimeoutMs = 10000;
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		// Only the Google store is offered and preferred, and the key is registered under that
		// store's name in storeKeys.
		options.prefferedStoreNames = new string[]{ OpenIAB_Android.STORE_GOOGLE };
		options.availableStoreNames = new string[]{ OpenIAB_Android.STORE_GOOGLE };
		options.storeKeys	= new Dictionary<string, string>{ {OpenIAB_Android.STORE_GOOGLE, base64EncodedPublicKey}};
		options.storeSearchStrategy	= SearchStrategy.INSTALLER_THEN_BEST_FIT;
		OpenIAB.init(options);

	}


	public void PurchaseProduct(BBProduct aProduct){
		_lastProduct = aProduct;
		// SKUs are sent in lowercase, here and in price queries. Replies are matched back to
		// products with GetProductIgnoreCase.
		OpenIAB.purchaseProduct(aProduct.productID.ToLower(), string.Empty);
		
	}
	public void UpdateProductPrices(IEnumerable<BBProduct> aProducts){
		Debug.LogDebug("-----Try to update prices: " + _isInitialized, Debug.cat.IAP);
		if (!_isInitialized) {
			return;
		};
		
		// Queries the coin product IDs, lowercased to match the store SKUs.
		string[] productArray = BBProduct.CoinProducts.ToArray();
		for (int i = 0; i < productArray.Length; i++){
		    productArray[i] = productArray[i].ToLower(); 
		}
		OpenIAB.queryInventory(productArray);
	}

	public void RestorePurchases(){
	}

	///////////////////BILLING EVENTS

	void billingSupportedEvent() {
		_isInitialized = true;
		Debug.LogDebug("billingSupportedEvent",Debug.cat.IAP);
		UpdateProductPrices(null);
	}

	void billingNotSupportedEvent(string error) {
		Debug.LogDebug("billingNotSupportedEvent: " + error,Debug.cat.IAP);
	}

	void queryInventorySucceededEvent(OnePF.Inventory inventory) {
		Debug.LogDebug("queryInventorySucceededEvent: " + inventory,Debug.cat.IAP);
		if (inventory != null) {
						_inventory = inventory;

				// Coin purchases still in the inventory are consumed here. Each successful consume
				// then reports a purchase success through consumePurchaseSucceededEvent.
				foreach (var purchase in _inventory.GetAllPurchases()) {
						if (purchase.Sku.StartsWith ("coin_")) {
								Debug.LogDebug ("Found unconsumed coin product, consume:" + purchase.Sku, Debug.cat.IAP);
								OpenIAB.consumeProduct (purchase);
						}
				}


			var allPrices = new Dictionary<string,string> ();
			// Prices are keyed by the product ID in its original case and formatted as value,
			// space, currency code, for example "0.99 USD".
			foreach (var productID in BBProduct.CoinProducts) {

						var skuDetails = _inventory.GetSkuDetails (productID.ToLower ());
						Debug.LogDebug ("Android product:" + skuDetails.Title + ":" + skuDetails.PriceValue + " " + skuDetails.CurrencyCode + "\n", Debug.cat.IAP);
						allPrices [productID] = skuDetails.PriceValue + " " + skuDetails.CurrencyCode;
		}

			
			ProductManager.Instance.FireProductPricesSuccess(allPrices);
			}
	}

	void queryInventoryFailedEvent(string error) {
		Debug.LogError("queryInventoryFailedEvent: " + error,Debug.cat.IAP);
		ProductManager.Instance.FireProductPricesFailed(error);
	}

	//////////////////////PURCHASE EVENTS

	void purchaseSucceededEvent(Purchase purchase) {
		Debug.LogDebug("purchaseSucceededEvent: " + purchase,Debug.cat.IAP);
		var bbProduct = ProductManager.Instance.GetProductIgnoreCase(purchase.Sku);
		UnityLayer.VerifyIAP(bbProduct.productID, purchase.OriginalJson, purchase.Signature);
		OpenIAB.consumeProduct(purchase);
	}

	void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.LogError("purchaseFailedEvent: " + errorMessage,Debug.cat.IAP);
		ProductManager.Instance.HandleRealMoneyPurchaseFailed(_lastProduct.productID,"Receipt validation failed.",null);
	}

	void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.LogDebug("consumePurchaseSucceededEvent: " + purchase,Debug.cat.IAP);
		ProductManager.Instance.HandleRealMoneyPurchaseSuccess (ProductManager.Instance.GetProductIgnoreCase(purchase.Sku).productID); 
	}

	void consumePurchaseFailedEvent(string error) {
		Debug.LogError("consumePurchaseFailedEvent: " + error,Debug.cat.IAP);
		ProductManager.Instance.HandleRealMoneyPurchaseFailed(_lastProduct.productID,"Receipt validation failed.",null);
	}
}
