/*
 * Simulates a store without contacting one: each purchase or restore is reported to ProductManager
 * as a success after a 0.5 second TimerClass delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ProductManagerStandalone : IProductManagerExternal
{

		public ProductManagerStandalone ()
		{
		}
	
	public void Init(){
	}
		public void UpdateProductPrices(IEnumerable<BBProduct> aProducts){
		}
	
	public void RestorePurchases(){
		DelayedRestorePurchaseSuccess();
	}
	public void PurchaseProduct(BBProduct aProduct){
	DelayedFirePurchaseSuccess(aProduct.productID);
	}

	private void DelayedFirePurchaseSuccess(string aProductID){
		// The closure captures aProductID, so the delayed success report names the product that
		// was purchased.
		TimerClass.Instance.AddEvent(0.5f,null, (object obj) => {
			ProductManager.Instance.HandleRealMoneyPurchaseSuccess(aProductID);
		}, null);
	}

	private void DelayedRestorePurchaseSuccess(){
		TimerClass.Instance.AddEvent(0.5f,null, (object obj) => {
			ProductManager.Instance.HandlePurchaseRestoreSuccess();
		}, null);
	}

	
}
