/*
 * Drives coin and gear purchases through ShopDataController and ProductManager against the OpenIAB
 * and StoreServer stubs, then reads the purchase status overlay. Panel builds that overlay. Shown
 * turns what is visible into a string, "mask" followed by the shown text. Listen records every
 * PurchaseProcessed as "ok productID message".
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using Xunit;

public class StoreCoinPurchaseTests : StoreTest
{
	PurchaseStatusPanelController panel;

	// The purchase status overlay as its scene holds it.
	PurchaseStatusPanelController Panel()
	{
		GameObject go = new GameObject("PurchaseStatusPanel");
		go.SetActive(false);
		// Built inactive so the controller starts up only after all four widgets and three labels
		// are assigned.
		PurchaseStatusPanelController p = go.AddComponent<PurchaseStatusPanelController>();
		foreach (string name in new string[] { "ClickMask", "Pending", "Success", "Failed" })
		{
			GameObject w = new GameObject(name);
			w.transform.parent = go.transform;
			UIWidget widget = w.AddComponent<UIWidget>();
			UILabel label = new GameObject(name + "Label").AddComponent<UILabel>();
			label.transform.parent = w.transform;
			switch (name)
			{
			case "ClickMask": p.clickmask = widget; break;
			case "Pending": p.pendingWidget = widget; p.pendingField = label; break;
			case "Success": p.successWidget = widget; p.successField = label; break;
			case "Failed": p.failedWidget = widget; p.failedField = label; break;
			}
		}
		go.SetActive(true);
		return p;
	}

	string Shown()
	{
		// Returns empty when nothing is visible. Otherwise the mask comes first, then the text of
		// each active widget.
		string shown = panel.clickmask.gameObject.activeSelf ? "mask" : "";
		if (panel.pendingWidget.gameObject.activeSelf) shown += " " + panel.pendingField.text;
		if (panel.successWidget.gameObject.activeSelf) shown += " " + panel.successField.text;
		if (panel.failedWidget.gameObject.activeSelf) shown += " " + panel.failedField.text;
		return shown;
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so this list starts empty every time.
	/// </summary>
	List<string> results = new List<string>();

	void Listen()
	{
		ProductManager.PurchaseProcessed += delegate(bool ok, BBProduct p, string message, System.Exception e) { results.Add(ok + " " + p.productID + " " + message); };
	}

	[Fact]
	public void TheStoreAnswersUnpaidSoBuyingCoinsFailsAndThePanelShowsItFor2Point5Seconds()
	{
		panel = Panel();
		PlayerData.OwnUser.freeCoins = 100;
		ShopDataController data = new GameObject("ShopData").AddComponent<ShopDataController>();
		Engine.Step(2);
		Listen();
		List<bool> shopResults = new List<bool>();

		data.PurchaseProduct(ProductManager.Instance.GetProduct("coin_S"), shopResults.Add);
		// The pending text shows at once, before any step.
		Assert.Equal("mask " + panel.purchasePendingText, Shown());

		Engine.Step();
		Assert.Equal(new List<string> { "False coin_S Receipt validation failed." }, results);
		Assert.Equal(new List<bool> { false }, shopResults);
		Assert.Equal("mask " + panel.purchaseFailedText, Shown());
		// The failure leaves the 100 free coins untouched.
		Assert.Equal(100, ProductManager.Instance.AvailableTotalCoins);

		// At 60 steps a second, as the wallet tests' 60 * 60 steps for a minute imply, 2.5 s is
		// 150 steps. The text is still shown 141 steps after the purchase and gone by 153.
		Engine.Step(140);
		Assert.Equal("mask " + panel.purchaseFailedText, Shown());
		Engine.Step(12);
		Assert.Equal("", Shown());
	}

	[Fact]
	public void WhenTheStorePaysTheConsumedPurchaseCreditsThePacksCoinsAsBought()
	{
		// The stubbed store now answers purchases as paid, where the first test's store answered
		// unpaid.
		OpenIAB.TestAnswerPaid(true);
		panel = Panel();
		PlayerData.OwnUser.freeCoins = 100;
		// The server's answer of 100 free and 6500 bought becomes the wallet's balance.
		StoreServer.AnswerCoinSyncs(100, 6500);
		ProductManager.EnsureInstanceIsReady();
		Engine.Step(2);
		Listen();
		List<int> changes = new List<int>();
		ProductManager.CoinAmountsChanged += delegate(int a) { changes.Add(a); };

		ProductManager.Instance.PurchaseProduct("coin_S", "Coins tab");
		// Paid next frame, then the store's consume the frame after.
		Engine.Step();
		Assert.Empty(results);
		Engine.Step();

		Assert.Equal(new List<string> { "True coin_S " }, results);
		Assert.Equal(new List<int> { 6500 }, changes);
		Assert.Equal(6500, ProductManager.Instance.AvailableBoughtCoins);
		// The sync carries no consumes, no free coins and 6500 bought coins.
		Assert.Equal(new int[] { 0, 0, 6500 }, StoreServer.Sent(StoreServer.coinSyncs[0]));
		Assert.Equal("mask " + panel.purchaseSuccessText, Shown());
		Assert.Contains(GA.Sent, l => l.Contains("Gold Gain:Paid:Small"));

		// The store holds no purchase any more: nothing is found to consume again.
		ProductManager.Instance.RefreshRealPrices();
		Engine.Step(3);
		Assert.Single(results);
		// 100 free plus 6500 bought.
		Assert.Equal(6600, ProductManager.Instance.AvailableTotalCoins);
	}

	[Fact]
	public void APackPaidInAnEarlierRunAndLeftUnconsumedIsCreditedAtTheStart()
	{
		OpenIAB.TestAnswerPaid(true);
		StoreListsEveryCoinPack();
		// Paid in a run that ended before the store's consume: the store still holds it.
		OpenIAB.purchaseProduct("coin_m");
		Engine.Step();
		StoreServer.AnswerCoinSyncs(0, 14500);
		Listen();

		ProductManager.EnsureInstanceIsReady();
		// Within three steps of the manager getting ready, the held purchase is consumed and its
		// 14500 coins are synced.
		Engine.Step(3);

		Assert.Equal(new List<string> { "True coin_M " }, results);
		Assert.Equal(new int[] { 0, 0, 14500 }, StoreServer.Sent(StoreServer.coinSyncs[0]));
		Assert.Equal(14500, ProductManager.Instance.AvailableBoughtCoins);
	}

	[Fact]
	public void GearBoughtWithCoinsShowsPendingForHalfASecondThenTheResult()
	{
		panel = Panel();
		PlayerData.OwnUser.freeCoins = 2000;
		Listen();

		ProductManager.Instance.PurchaseProduct("hat_wizard", "Gear Shop");
		Assert.Equal("mask " + panel.purchasePendingText, Shown());
		// Pending lasts half a second, 30 steps, so success is showing by step 31.
		Engine.Step(31);
		Assert.Equal("mask " + panel.purchaseSuccessText, Shown());
		Engine.Step(120);
		Assert.Equal("", Shown());

		// The hat is now owned, so the second purchase fails with "User already has".
		ProductManager.Instance.PurchaseProduct("hat_wizard", "Gear Shop");
		Engine.Step(31);
		Assert.Equal("mask " + panel.purchaseFailedText, Shown());
		Assert.Equal(new List<string> { "True hat_wizard ", "False hat_wizard User already has " }, results);
	}
}
