/*
 * Checks how prices from the OpenIAB store reach the products and the fuel dialog, and what the
 * dialog shows when store queries fail. Also checks the ice cube label's amount. ShowFuelDialog
 * builds the dialog inactive, activates it and broadcasts OnShowDialog with its parameters to
 * every helper on it.
 */
using OnePF;
using UnityEngine;
using Xunit;

public class StorePriceTests : StoreTest
{
	DialogHelper helper;
	GetMoreEnerQDialogHelper enerQ;
	GameObject buyButton;

	// The fuel dialog as its prefab holds it, shown as DialogManagerController shows it.
	void ShowFuelDialog()
	{
		GameObject dialog = new GameObject("GetMoreEnerQ");
		dialog.SetActive(false);
		buyButton = new GameObject("BuyButton");
		buyButton.transform.parent = dialog.transform;
		buyButton.AddComponent<UIWobbleButton>();
		helper = dialog.AddComponent<DialogHelper>();
		helper.productToBuy = BBProduct.Litku.S;
		helper.buyButton = buyButton;
		helper.buyButtonLabel = new GameObject("Price").AddComponent<UILabel>();
		helper.buyButtonLabel.transform.parent = buyButton.transform;
		enerQ = dialog.AddComponent<GetMoreEnerQDialogHelper>();
		enerQ.buyButtonLabel = new GameObject("Label").AddComponent<UILabel>();
		enerQ.buyButtonLabel.transform.parent = buyButton.transform;
		DialogParameters dp = new GameObject("GetMoreEnerQ Parameters").AddComponent<DialogParameters>();
		dp.dialogName = "GetMoreEnerQ";
		dp.productToBuy = string.Empty;
		dialog.SetActive(true);
		dialog.BroadcastMessage("OnShowDialog", dp, SendMessageOptions.DontRequireReceiver);
	}

	[Fact]
	public void TheStoresPricesReachTheProductsAndTheDialogLabelsAreRefreshed()
	{
		StoreListsEveryCoinPack();
		OpenIAB.TestSetSkuDetails(new SkuDetails { Sku = "coin_s", Title = "Pouch of Coins", PriceValue = "4.49", CurrencyCode = "EUR" });
		ProductManager.EnsureInstanceIsReady();
		// Buying with real money stays off until the store has answered, three steps later.
		Assert.False(ProductManager.Instance.CanBuyWithRealCurrency);
		Engine.Step(3);

		Assert.True(ProductManager.Instance.CanBuyWithRealCurrency);
		// The store's price value and currency code together make the formatted price.
		Assert.Equal("4.49 EUR", ProductManager.Instance.GetProduct("coin_S").FormattedPrice);
		Assert.Equal("0.99 EUR", ProductManager.Instance.GetProduct("coin_M").FormattedPrice);

		ShowFuelDialog();
		Assert.Equal("GET 1200 FUEL (5999)", enerQ.buyButtonLabel.text);
		// Both labels are cleared so the next steps show they are refilled, not merely set when
		// the dialog is shown.
		enerQ.buyButtonLabel.text = "";
		helper.buyButtonLabel.text = "";
		Engine.Step(3);
		Assert.Equal(BBMisc.FormatWithThousandSeparator(5999), helper.buyButtonLabel.text);
		Assert.Equal("GET 1200 FUEL (5999)", enerQ.buyButtonLabel.text);
		Assert.True(buyButton.activeSelf);
	}

	[Fact]
	public void WhenTheStoreCannotBeAskedTheDialogHidesItsBuyButtonAndShowsQuestionMarks()
	{
		// Every store query now fails with this message.
		OpenIAB.TestFailQueries("Billing service unavailable");
		ShowFuelDialog();
		Engine.Step(3);

		// With no prices, the label shows "???" and the buy button is hidden.
		Assert.Equal("???", enerQ.buyButtonLabel.text);
		Assert.False(buyButton.activeSelf);
		Assert.False(ProductManager.Instance.CanBuyWithRealCurrency);
	}

	[Fact]
	public void TheIceCubesLabelShowsTheFreeIceCubeCratesLitku()
	{
		GameObject go = new GameObject("IceCubeLabel");
		go.SetActive(false);
		GUILitkuFromIceCube iceCube = go.AddComponent<GUILitkuFromIceCube>();
		iceCube.amount = go.AddComponent<UILabel>();
		iceCube.amount.text = "+[AMOUNT] FUEL";
		go.SetActive(true);
		Engine.Step();

		// The placeholder becomes 10, the same litku an ice cube crate grants in the wallet
		// theory.
		Assert.Equal("+10 FUEL", iceCube.amount.text);
	}
}
