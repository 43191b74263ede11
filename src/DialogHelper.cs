/*
 * Drives a dialog prefab after DialogManagerController creates it and broadcasts OnShowDialog. On
 * show it picks a product, first from the passed DialogParameters and otherwise from its own
 * productToBuy, writes the coin price on the buy button, asks ProductManager for real prices and
 * counts cached users who own the product. Button presses either start a purchase, close the
 * dialog, or mark success and queue a shop tab in the session's delayedEvent before closing.
 * ProductManager price events relabel or hide the buy button, then go on to sibling components as
 * OnProductPricesUpdated or OnProductPricesFailed messages.
 */
using UnityEngine;
using System.Collections.Generic;

using LORNEREX;
using Debug = LORNEREX.Debug;

public class DialogHelper : MonoBehaviour {

	[SerializeField]
	public string productToBuy;
	
	[SerializeField]
	public GameObject closeButton;
	[SerializeField]
	public GameObject buyButton;
	[SerializeField]
	public UILabel buyButtonLabel;
	[SerializeField]
	public UILabel friendsProductCountLabel;
	[SerializeField]
	public GameObject friendsProductCountHolder;
	
	[SerializeField]
	public GameObject gearShopButton;
	[SerializeField]
	public GameObject enerqShopButton;
	[SerializeField]
	public GameObject headPrefab;
	[SerializeField]
	public GameObject headHolder;
	

	private BBProduct _product;
	private DialogParameters _dialogParameters;


	/// <summary>
	/// Each button is optional, but an assigned one must carry a UIWobbleButton, since GetComponent
	/// is used without a check.
	/// </summary>
	void Start() {
		if (buyButton != null)
			EventDelegate.Add (buyButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnBuyButtonClicked);

		if (closeButton != null)
			EventDelegate.Add (closeButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnCloseButtonClicked);

		if (gearShopButton != null)
			EventDelegate.Add (gearShopButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnGearShopButtonClicked);

		if (enerqShopButton != null)
			EventDelegate.Add (enerqShopButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnEnerqShopButtonClicked);

		ProductManager.ProductPricesUpdated += HandleProductPricesUpdated;
		ProductManager.ProductPricesFailed += HandleProductPricesFailed;
	
		if(headPrefab != null && headHolder != null)
		{
			NGUITools.AddChild(headHolder,headPrefab);
		}
	}

	/// <summary>
	/// Mirrors Start, and also drops PurchaseProcessed, because OnBuyButtonClicked leaves that
	/// handler subscribed until a purchase result arrives.
	/// </summary>
	void OnDestroy() {
		if (buyButton != null)
			EventDelegate.Remove (buyButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnBuyButtonClicked);
	
		if (closeButton != null)
			EventDelegate.Remove (closeButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnCloseButtonClicked);

		if (gearShopButton != null)
			EventDelegate.Remove (gearShopButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnGearShopButtonClicked);
	
		if (enerqShopButton != null)
			EventDelegate.Remove (enerqShopButton.GetComponent<UIWobbleButton>().onButtonUpStarted, OnEnerqShopButtonClicked);
		
		ProductManager.ProductPricesUpdated -= HandleProductPricesUpdated;
		ProductManager.ProductPricesFailed -= HandleProductPricesFailed;
		ProductManager.PurchaseProcessed -= HandlePurchaseSuccess;
	}

	public DialogParameters dialogParameters {
		get {
			return _dialogParameters;
		}
	}

	public BBProduct product {
		get {
			return _product;
		}
	}
	
	public void OnShowDialog(DialogParameters dp) {
		Debug.LogTrace("OnShowDialog", Debug.cat.mainMenu, gameObject);

		_dialogParameters = dp;

		// try to find a the product in the dialog parameters
		if (dp.productToBuy.Length > 0) {
			_product = ProductManager.Instance.GetProduct(dp.productToBuy);
		} else if (productToBuy.Length > 0) {
			// if not, use the exported one
			_product = ProductManager.Instance.GetProduct(productToBuy);
		}

		if (_product != null  &&  buyButtonLabel != null) {
			// Shows the cached coin price at once; HandleProductPricesUpdated rewrites it after
			// RefreshRealPrices reports back.
			buyButtonLabel.text = BBMisc.FormatWithThousandSeparator(_product.coinPrice);
		}

		if (_product != null) {
			ProductManager.Instance.RefreshRealPrices();
		}

		// set influence of other players
		int count = 0;
		if (_product != null) {
			foreach (System.Collections.Generic.KeyValuePair<string, UserInfo> pair in UserInfoCache.Instance.UserInfos) {
				if (pair.Value.getProduct (_product.productID) > 0) {
					count++;
				}
			}
		}
		if (friendsProductCountHolder != null) {
			friendsProductCountHolder.SetActive(count > 1);
		}
		if (friendsProductCountLabel != null  &&  count > 1) {
			friendsProductCountLabel.text = count.ToString();
		}
	}

	public void CloseDialog() {
		Debug.LogTrace("CloseDialog", Debug.cat.mainMenu, gameObject);

		DialogManagerController.Instance.HideDialog(_dialogParameters);
	}


	
	/// <summary>
	/// Hides the buy button so nothing can be bought without a price, then passes the failure on to
	/// components under this object.
	/// </summary>
	private void HandleProductPricesFailed() {
		Debug.LogTrace("HandleProductPricesFailed", Debug.cat.mainMenu, gameObject);

		if (buyButton != null) {
			buyButton.SetActive(false);
		}

		BroadcastMessage("OnProductPricesFailed", _dialogParameters, SendMessageOptions.DontRequireReceiver);
	}
	
	private void HandleProductPricesUpdated() {
		Debug.LogTrace("HandleProductPricesUpdated", Debug.cat.mainMenu, gameObject);

		if (_product != null  &&  buyButtonLabel != null) {
			buyButtonLabel.text = BBMisc.FormatWithThousandSeparator(_product.coinPrice);
		}
		
		BroadcastMessage("OnProductPricesUpdated", _dialogParameters, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Subscribes for each press; HandlePurchaseSuccess removes itself on the first result, whether
	/// or not that result is a success.
	/// </summary>
	private void OnBuyButtonClicked() {
		Debug.LogTrace("OnBuyButtonClicked: " + _product.ToString(), Debug.cat.mainMenu, gameObject);

		ProductManager.PurchaseProcessed += HandlePurchaseSuccess;
		ProductManager.Instance.PurchaseProduct(_product, _dialogParameters.dialogName);
	}
	
	private void OnGearShopButtonClicked() {
		Debug.LogTrace("OnGearShopButtonClicked", Debug.cat.mainMenu, gameObject);

		// opens the hats tab. Catches the closed event to show the shop.
		_dialogParameters.sessionVariables.SetToSuccess();
		_dialogParameters.sessionVariables.delayedEvent += () => {
			MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Hats);
		};
		CloseDialog();
	}

	private void OnEnerqShopButtonClicked() {
		Debug.LogTrace("OnEnerqShopButtonClicked", Debug.cat.mainMenu, gameObject);

		// opens the fuel tab. Catches the closed event to show the shop.
		_dialogParameters.sessionVariables.SetToSuccess();
		_dialogParameters.sessionVariables.delayedEvent += () => {
			MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Fuel);
		};
		CloseDialog();
	}

	private void OnCloseButtonClicked() {
		Debug.LogTrace("OnCloseButtonClicked", Debug.cat.mainMenu, gameObject);

		CloseDialog();
	}

	/// <summary>
	/// A failed purchase only unsubscribes and leaves the dialog open so the player can try again
	/// or close it.
	/// </summary>
	private void HandlePurchaseSuccess(bool aSuccess, BBProduct aProduct, string aMessage, System.Exception e = null) {
		Debug.LogTrace("HandlePurchaseSuccess", Debug.cat.mainMenu, gameObject);

		ProductManager.PurchaseProcessed -= HandlePurchaseSuccess;

		if (aSuccess) {
			_dialogParameters.sessionVariables.SetToSuccess();
			_dialogParameters.FirePurchaseSuccessEvent();
			CloseDialog();
		}
	}

}
