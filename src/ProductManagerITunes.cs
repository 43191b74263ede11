/*
 * Links the product manager to receipt events from UnityLayer. Init subscribes the handlers.
 * Validated or failed receipts are forwarded to ProductManager as a purchase success or failure
 * for the product ID the event carries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProductManagerITunes : IProductManagerExternal
{
		private BBProduct _lastProduct;
		private string BUNDLE_PREFIX = "com.sydetix.balloonbird.";
		public ProductManagerITunes ()
		{
		}



		public void Init ()
		{
				UnityLayer.ProductsLoaded += this.HandleProductsLoaded;

				UnityLayer.ReceiptValidated += this.HandleReceiptValidated;
				UnityLayer.ReceiptValidationFailed += this.HandleReceiptValidationFailed;

		}

	   


		public void PurchaseProduct (BBProduct aProduct)
		{
				// Only records the product. The purchase result arrives through the UnityLayer
				// receipt events subscribed in Init.
				_lastProduct = aProduct;
		}

	

		public void RestorePurchases (){
	
		}

		private void  HandleProductsLoaded (IEnumerable<BBProduct> aProducts)
		{
				UpdateProductPrices (aProducts);
		}

		public void UpdateProductPrices(IEnumerable<BBProduct> aProducts){

		}

		private void HandleReceiptValidated (string aProductID)
		{
				ProductManager.Instance.HandleRealMoneyPurchaseSuccess (aProductID);
		}

		private void HandleReceiptValidationFailed (string aProductID)
		{
				ProductManager.Instance.HandleRealMoneyPurchaseFailed (aProductID,"Receipt validation failed.",null);
		}

		
		
	
}
