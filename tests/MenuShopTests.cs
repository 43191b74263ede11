/*
 * Drives the shop screen end to end. BuildShop assembles the scene's objects and wiring in code,
 * and OpenShop registers it under the scene name that MasterGUIController.ShowShop loads, then
 * steps the engine until the shop is up. Tests find browsers by tab name and tiles by product ID,
 * click them with SendMessage("OnClick"), and check player data, labels, the preview bird's gear
 * and Mixpanel events. One tile prefab is shared by the hat and fender browsers and by the
 * insufficient-coins dialog, so the same tile type shows both gear and coin packs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static MenuParts;

public class MenuShopTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test in the class.
	/// </summary>
	public MenuShopTests()
	{
		StoreListsEveryCoinPack();
	}

	/// <summary>
	/// Key under which BuildShop is registered in Engine.Scenes; it must match the name ShowShop
	/// asks to load, or OpenShop finds no ShopController.
	/// </summary>
	const string SCENE = "ShopUI (IngameGUI)";

	/// <summary>
	/// Adds an "Image" child holding a UITexture and a DynamicTextureLoader on the same object, and
	/// returns the loader for the controller that displays it.
	/// </summary>
	static DynamicTextureLoader Image(GameObject parent)
	{
		GameObject image = Child(parent, "Image");
		image.AddComponent<UITexture>();
		return image.AddComponent<DynamicTextureLoader>();
	}

	// The shop tile prefab, wired as the scene's prefab is.
	static GameObject ItemPrefab()
	{
		GameObject item = Prefab("test/ShopItem");
		ShopCoinProductItemController c = item.AddComponent<ShopCoinProductItemController>();
		// Hooking OnItemClicked to the button's onClick list is what lets the tests click a tile
		// with SendMessage("OnClick").
		EventDelegate.Add(item.AddComponent<UIButton>().onClick, c.OnItemClicked);
		c.textureLoader = Image(item);
		c.productImage = Add<UISprite>(item, "Sprite");
		c.amountLabel = Add<UILabel>(item, "Amount");
		c.buyButton = Child(item, "Buy");
		c.buyLabel = Add<UILabel>(c.buyButton, "Label");
		c.ownedButton = Child(item, "Owned");
		c.inUseButton = Child(item, "InUse");
		c.speedBonus = Child(item, "SpeedBonus");
		c.speedBonusNone = Child(item, "SpeedBonusNone");
		// The three tier fields all point at one shared child object.
		c.speedBonusTier1 = c.speedBonusTier2 = c.speedBonusTier3 = Child(item, "SpeedBonusTier");
		return item;
	}

	/// <summary>
	/// Builds one accessory browser under the browsers root, named after its tab so Browser(shop,
	/// tab) can find it again by that name.
	/// </summary>
	static void Browser(GameObject parent, ShopController shop, GameObject prefab, ShopTabController.Tab tab, BirdGearPart part)
	{
		GameObject go = Child(parent, tab.ToString());
		// The browser starts hidden; the tests expect the shop to show the one for the tab it
		// opens on.
		go.SetActive(false);
		ShopProductAccessoryBrowserController b = go.AddComponent<ShopProductAccessoryBrowserController>();
		b.tab = tab;
		b.gearPart = part;
		b.analyticsName = tab.ToString();
		b.shopController = shop;
		b.itemPrefab = prefab;
		b.scrollPanel = Add<UIPanel>(go, "Scroll");
		b.itemGrid = Add<UIGrid>(b.scrollPanel.gameObject, "Grid");
		b.confirmPanel = Add<UIPanel>(go, "Confirm");
		// The confirmation panel stays hidden until an affordable, unowned item is clicked, as the
		// purchase test checks.
		b.confirmPanel.gameObject.SetActive(false);
		ShopAccessoryConfirmationController confirm = b.confirmPanel.gameObject.AddComponent<ShopAccessoryConfirmationController>();
		confirm.textureLoader = Image(confirm.gameObject);
		confirm.buyButton = Child(confirm.gameObject, "Buy");
		// The confirmation's buy button calls back into the browser's OnConfirmSuccess, the path
		// the purchase test uses to complete a coin payment.
		EventDelegate.Add(confirm.buyButton.AddComponent<UIButton>().onClick, b.OnConfirmSuccess);
		confirm.moreLitkuButton = Child(confirm.gameObject, "MoreCoins");
		confirm.litkuAmountLabel = Add<UILabel>(confirm.gameObject, "Amount");
		b.confirmationController = confirm;
	}

	// The shop scene, as ShowShop loads it.
	static void BuildShop()
	{
		// One prefab serves both browsers and the insufficient-coins dialog's grid of coin packs.
		GameObject prefab = ItemPrefab();
		GameObject root = new GameObject("ShopUI");
		ShopController shop = root.AddComponent<ShopController>();
		shop.dataController = Add<ShopDataController>(root, "Data");
		shop.audioController = Add<ShopAudioController>(root, "Audio");
		shop.analyticsController = Add<ShopAnalyticsController>(root, "Analytics");
		Add<ShopAudioScript>(root, "Ambience");
		shop.screenshotController = Add<ShopScreenshotController>(root, "Screenshot");
		shop.screenshotController.shopController = shop;

		GameObject gold = Child(root, "NeedMoreCoins");
		ShopInsufficientGoldController g = gold.AddComponent<ShopInsufficientGoldController>();
		g.shopController = shop;
		g.textureLoader = Image(gold);
		g.productImage = Add<UISprite>(gold, "Sprite");
		g.buyLabel = Add<UILabel>(gold, "Price");
		g.itemGrid = Add<UIGrid>(gold, "Grid");
		g.itemPrefab = prefab;
		g.noInternetWidget = Child(gold, "NoInternet");
		g.spriteAtlases = new UIAtlas[0];
		shop.insufficientGoldController = g;

		ShopInfoAreaController info = Add<ShopInfoAreaController>(root, "Info");
		info.shopController = shop;
		info.appearanceController = Bird("PreviewBird");
		// The preview bird is switched on because the tests read the hat it wears through
		// GetGearOptions.
		info.appearanceController.gameObject.SetActive(true);
		info.hatTextureLoader = Image(Child(info.gameObject, "Hat"));
		info.fenderTextureLoader = Image(Child(info.gameObject, "Fender"));
		info.bobopultSprite = Add<UISprite>(info.gameObject, "Bobopult");
		info.coinLabel = Add<UILabel>(info.gameObject, "Coins");
		info.fuelLabel = Add<UILabel>(info.gameObject, "Fuel");
		shop.infoAreaController = info;

		shop.tabGroupController = Add<ShopTabGroupController>(root, "Tabs");
		// Only these three tabs get buttons, and only Hats and Fenders get browsers below.
		foreach (ShopTabController.Tab tab in new[] { ShopTabController.Tab.Coins, ShopTabController.Tab.Hats, ShopTabController.Tab.Fenders }) {
			ShopTabController t = Add<ShopTabController>(shop.tabGroupController.gameObject, tab.ToString());
			t.tab = tab;
			t.shopController = shop;
			t.selectedState = Child(t.gameObject, "Selected");
			t.normalState = Child(t.gameObject, "Normal");
		}

		shop.productBrowserController = Add<ShopProductBrowserController>(root, "Browsers");
		Browser(shop.productBrowserController.gameObject, shop, prefab, ShopTabController.Tab.Hats, BirdGearPart.Hat);
		Browser(shop.productBrowserController.gameObject, shop, prefab, ShopTabController.Tab.Fenders, BirdGearPart.Wheels);
	}

	static ShopController OpenShop(ShopTabController.Tab tab)
	{
		// Registering the builder before ShowShop makes the scene load run BuildShop. The four
		// steps let the load and the shop's startup finish before ShopController.Instance is read.
		Engine.Scenes[SCENE] = BuildShop;
		MasterGUIController.Instance.ShowShop(tab);
		Engine.Step(4);
		return ShopController.Instance;
	}

	static ShopProductAccessoryBrowserController Browser(ShopController shop, ShopTabController.Tab tab)
	{
		// Finds the browser by the child name that Browser gave it. Find returns null for a tab
		// that had no browser built, and GetComponent then throws.
		return shop.productBrowserController.transform.Find(tab.ToString()).GetComponent<ShopProductAccessoryBrowserController>();
	}

	static ShopCoinProductItemController Tile(ShopProductBrowserBase browser, string productID)
	{
		// Searches the grid's children for the tile bound to productID, and returns null when none
		// matches.
		foreach (ShopCoinProductItemController c in browser.itemGrid.GetComponentsInChildren<ShopCoinProductItemController>()) {
			if (c.product.productID == productID) return c;
		}
		return null;
	}

	[Fact]
	public void TheShopOpensOnItsTabPausedAndAClickOnAnOwnedHatWearsIt()
	{
		// The viking hat is owned and coins are set to 500, so the coin label should read "500"
		// and the viking tile should show as owned.
		PlayerData.OwnUser.setProduct("hat_viking", 1);
		PlayerData.OwnUser.freeCoins = 500;

		ShopController shop = OpenShop(ShopTabController.Tab.Hats);

		// Opening the shop enters the "shop" state and stops game time.
		Assert.Equal("shop", BBStateMachine.CurrentState);
		Assert.Equal(0f, Time.timeScale);
		ShopProductAccessoryBrowserController hats = Browser(shop, ShopTabController.Tab.Hats);
		Assert.True(hats.gameObject.activeSelf);
		Assert.Equal(BBProduct.GearHatProducts.Count, hats.itemGrid.transform.childCount);
		Assert.Equal("500", shop.infoAreaController.coinLabel.text);
		ShopCoinProductItemController viking = Tile(hats, "hat_viking");
		Assert.True(viking.ownedButton.activeSelf);
		// Whatever hat is worn at the start, its tile is marked in use.
		Assert.True(Tile(hats, PlayerData.OwnUser.CurrentHat).inUseButton.activeSelf);

		// Clicking an owned hat equips it with no confirmation. Player data, the tile, the preview
		// bird and a Mixpanel event all change at once.
		viking.gameObject.SendMessage("OnClick");

		Assert.Equal("hat_viking", PlayerData.OwnUser.CurrentHat);
		Assert.True(viking.inUseButton.activeSelf);
		Assert.Equal("hat_viking", shop.infoAreaController.appearanceController.GetGearOptions(BirdGearPart.Hat).currentGearName);
		Assert.Contains(Mixpanel.Sent, s => s.StartsWith("SendEvent Gear equipped"));

		// Closing needs two steps to clear the shop instance and restore the time scale to 1. The
		// log is also checked for exceptions.
		shop.OnCloseButtonClicked();
		Engine.Step(2);
		Assert.Null(ShopController.Instance);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(logged, l => l.Contains("Exception"));
	}

	[Fact]
	public void AnUnownedHatIsPreviewedThenBoughtWithCoinsOnConfirm()
	{
		PlayerData.OwnUser.freeCoins = 3000;
		ShopController shop = OpenShop(ShopTabController.Tab.Hats);
		ShopProductAccessoryBrowserController hats = Browser(shop, ShopTabController.Tab.Hats);
		BirdAppearanceController preview = shop.infoAreaController.appearanceController;
		// With 3000 coins the crown's price of 2599 is affordable, so a click previews it and asks
		// for confirmation.
		ShopCoinProductItemController crown = Tile(hats, "hat_royalcrown");

		crown.gameObject.SendMessage("OnClick");
		Assert.True(hats.confirmPanel.gameObject.activeSelf);
		// The scroll panel dims to 0.2 while the confirmation panel is up.
		Assert.Equal(0.2f, hats.scrollPanel.alpha);
		Assert.Equal("hat_royalcrown", preview.GetGearOptions(BirdGearPart.Hat).currentGearName);
		Assert.Equal(BBMisc.FormatWithThousandSeparator(2599), hats.confirmationController.litkuAmountLabel.text);

		// Cancelling hides the panel, restores alpha 1 and puts the worn hat back on the preview.
		hats.OnConfirmCancelled();
		Assert.False(hats.confirmPanel.gameObject.activeSelf);
		Assert.Equal(1f, hats.scrollPanel.alpha);
		Assert.Equal(PlayerData.OwnUser.CurrentHat, preview.GetGearOptions(BirdGearPart.Hat).currentGearName);

		crown.gameObject.SendMessage("OnClick");
		// Buying on the second confirmation spends 2599 of 3000, leaving 401, and equips the crown
		// at once.
		hats.confirmationController.buyButton.SendMessage("OnClick");
		Assert.Equal("401", shop.infoAreaController.coinLabel.text);
		Assert.True(PlayerData.OwnUser.HasProduct("hat_royalcrown"));
		Assert.Equal("hat_royalcrown", PlayerData.OwnUser.CurrentHat);
		Assert.True(crown.inUseButton.activeSelf);
	}

	[Fact]
	public void AnUnaffordableHatOffersCoinPacksAndAFailedPackPurchaseLeavesItUnbought()
	{
		// The test expects 1000 coins to fall short of the viking hat's price, so a click opens
		// the insufficient-coins dialog instead of the confirmation panel.
		PlayerData.OwnUser.freeCoins = 1000;
		ShopController shop = OpenShop(ShopTabController.Tab.Hats);
		ShopProductAccessoryBrowserController hats = Browser(shop, ShopTabController.Tab.Hats);
		ShopInsufficientGoldController dialog = shop.insufficientGoldController;

		Tile(hats, "hat_viking").gameObject.SendMessage("OnClick");

		Assert.True(dialog.gameObject.activeSelf);
		Assert.True(dialog.textureLoader.gameObject.activeSelf);
		// Where the confirmation panel dims the scroll panel to 0.2, this dialog hides it fully.
		Assert.Equal(0f, hats.scrollPanel.alpha);
		List<string> packs = new List<string>();
		foreach (ShopCoinProductItemController pack in dialog.itemGrid.GetComponentsInChildren<ShopCoinProductItemController>()) {
			packs.Add(pack.product.productID);
			Assert.Equal(pack.product.productID, pack.spriteName);
		}
		// Packs are listed smallest first, and each tile's sprite is named after its product ID.
		Assert.Equal(new[] { "coin_S", "coin_M", "coin_L" }, packs);

		// Clicking the first pack starts a purchase that the test expects to fail. After two steps
		// the dialog closes, the browser is fully shown again, and neither the hat nor the 1000
		// coin total has changed.
		dialog.itemGrid.GetComponentInChildren<ShopCoinProductItemController>().gameObject.SendMessage("OnClick");
		Engine.Step(2);

		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal(1f, hats.scrollPanel.alpha);
		Assert.False(PlayerData.OwnUser.HasProduct("hat_viking"));
		Assert.Equal(1000, ProductManager.Instance.AvailableTotalCoins);
		Assert.Equal(PlayerData.OwnUser.CurrentHat, shop.infoAreaController.appearanceController.GetGearOptions(BirdGearPart.Hat).currentGearName);
	}

	[Fact]
	public void TabButtonsSwitchTheBrowserOnceAndTheInfoAreaIconsLeadToTheirTabs()
	{
		ShopController shop = OpenShop(ShopTabController.Tab.Hats);
		GameObject fendersTab = shop.tabGroupController.transform.Find("Fenders").gameObject;

		// A second click on the already selected tab must not show it again, so only one "Fenders
		// shown" event is sent.
		fendersTab.SendMessage("OnClick");
		fendersTab.SendMessage("OnClick");

		Assert.True(Browser(shop, ShopTabController.Tab.Fenders).gameObject.activeSelf);
		Assert.True(fendersTab.transform.Find("Selected").gameObject.activeSelf);
		Assert.False(shop.tabGroupController.transform.Find("Hats/Selected").gameObject.activeSelf);
		Assert.Single(Mixpanel.Sent.FindAll(s => s.StartsWith("SendEvent Fenders shown")));

		// The info area's hat icon switches the browser back to hats.
		shop.infoAreaController.OnHatIconClicked();
		Assert.True(Browser(shop, ShopTabController.Tab.Hats).gameObject.activeSelf);
	}
}
