/*
 * Builds the shop in code and drives gear, pult and ghost purchases through it. StoreShop wires
 * every part while its root is inactive and registers the pack tile both as the "Shop/PackTile"
 * resource and as the dialog's item prefab. It then activates the root and steps once. Packs reads
 * back the tiles the need-more-coins dialog placed under its grid. The tests check balances,
 * ownership, what the shop equips and shows, refusals with their messages, paid-gold analytics,
 * the packs offered for a shortfall, and a ghost unlock paid in litku.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop's objects as its scene holds them, built in code: the controller and its data, analytics,
/// info area (with the preview bird), screenshot corner and need-more-coins dialog with its pack tile.
/// </summary>
class StoreShop
{
	public ShopController shop;
	public ShopDataController data;
	public ShopInsufficientGoldController needMoreCoins;

	/// <summary>
	/// Makes a named child object under parent and returns the component added to it.
	/// </summary>
	static T Widget<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static DynamicTextureLoader Loader(string name, Transform parent)
	{
		DynamicTextureLoader loader = Widget<DynamicTextureLoader>(name, parent);
		loader.gameObject.AddComponent<UITexture>();
		return loader;
	}

	static BirdAppearanceController PreviewBird(Transform parent)
	{
		GameObject bird = new GameObject("ShopBird");
		// Kept inactive until the body prefab and body parent are set, so the controller's
		// start-up finds them.
		bird.SetActive(false);
		bird.transform.parent = parent;
		// Nests BodyParts, outerHolder and birdHolder under the bird. hatholder and wheelholder go
		// under birdHolder.
		Transform birdHolder = Widget<Transform>("birdHolder", Widget<Transform>("outerHolder", Widget<Transform>("BodyParts", bird.transform)));
		Widget<Transform>("hatholder", birdHolder);
		Widget<Transform>("wheelholder", birdHolder);
		BirdAppearanceController appearance = bird.AddComponent<BirdAppearanceController>();
		appearance.birdBodyMeshPrefab = new GameObject("BirdBodyMesh");
		appearance.birdBodyParent = birdHolder;
		bird.SetActive(true);
		return appearance;
	}

	public StoreShop()
	{
		GameObject root = new GameObject("Shop");
		// Kept inactive until every reference below is set. Activating it at the end starts all
		// the controllers together, and the step lets them run a first frame.
		root.SetActive(false);
		shop = root.AddComponent<ShopController>();
		data = shop.dataController = root.AddComponent<ShopDataController>();
		shop.analyticsController = root.AddComponent<ShopAnalyticsController>();
		shop.audioController = root.AddComponent<ShopAudioController>();

		ShopInfoAreaController info = shop.infoAreaController = Widget<ShopInfoAreaController>("InfoArea", root.transform);
		info.shopController = shop;
		info.appearanceController = PreviewBird(info.transform);
		info.hatTextureLoader = Loader("HatIcon", info.transform);
		info.fenderTextureLoader = Loader("FenderIcon", info.transform);
		info.bobopultSprite = Widget<UISprite>("PultIcon", info.transform);
		info.tentSprite = Widget<UISprite>("TentIcon", info.transform);
		info.coinLabel = Widget<UILabel>("Coins", info.transform);
		info.fuelLabel = Widget<UILabel>("Fuel", info.transform);
		shop.screenshotController = Widget<ShopScreenshotController>("Screenshot", root.transform);
		shop.screenshotController.shopController = shop;

		needMoreCoins = shop.insufficientGoldController = Widget<ShopInsufficientGoldController>("NeedMoreCoins", root.transform);
		// Hidden until ShowNeedMoreCoinsDialog opens it, as the dialog test asserts.
		needMoreCoins.gameObject.SetActive(false);
		needMoreCoins.shopController = shop;
		needMoreCoins.textureLoader = Loader("Product", needMoreCoins.transform);
		needMoreCoins.productImage = Widget<UISprite>("ProductSprite", needMoreCoins.transform);
		needMoreCoins.buyLabel = Widget<UILabel>("Price", needMoreCoins.transform);
		needMoreCoins.itemGrid = Widget<UIGrid>("Packs", needMoreCoins.transform);
		needMoreCoins.noInternetWidget = new GameObject("NoInternet");
		needMoreCoins.noInternetWidget.transform.parent = needMoreCoins.transform;
		needMoreCoins.spriteAtlases = new UIAtlas[0];

		// The pack tile prefab.
		GameObject tile = new GameObject("PackTile");
		// The same tile serves as the loadable resource and as itemPrefab. Each offered pack shows
		// up as a child of the dialog's grid, which Packs reads.
		Engine.Resources["Shop/PackTile"] = tile;
		ShopCoinProductItemController cpic = tile.AddComponent<ShopCoinProductItemController>();
		// NGUI's UIButton runs its onClick delegates on the OnClick message, which is how the
		// dialog test's SendMessage reaches OnItemClicked.
		EventDelegate.Add(tile.AddComponent<UIButton>().onClick, cpic.OnItemClicked);
		cpic.productImage = Widget<UISprite>("Sprite", tile.transform);
		cpic.amountLabel = Widget<UILabel>("Amount", tile.transform);
		cpic.buyLabel = Widget<UILabel>("Price", tile.transform);
		cpic.buyButton = new GameObject("Buy");
		cpic.buyButton.transform.parent = tile.transform;
		needMoreCoins.itemPrefab = tile;

		root.SetActive(true);
		Engine.Step();
	}

	public List<ShopCoinProductItemController> Packs()
	{
		List<ShopCoinProductItemController> packs = new List<ShopCoinProductItemController>();
		// Returned in grid child order. A child without the controller adds null.
		foreach (Transform child in needMoreCoins.itemGrid.transform)
		{
			packs.Add(child.GetComponent<ShopCoinProductItemController>());
		}
		return packs;
	}
}

public class StoreGearPurchaseTests : StoreTest
{
	[Fact]
	public void BuyingAHatWithCoinsMakesItOwnedAndTheShopPutsItOn()
	{
		// 2000 coins in all against the hat's built-in price of 1599, as the catalogue test shows.
		PlayerData.OwnUser.freeCoins = 1000;
		PlayerData.OwnUser.boughtCoins = 1000;
		StoreShop s = new StoreShop();
		BBProduct wizard = ProductManager.Instance.GetProduct("hat_wizard");
		List<bool> results = new List<bool>();

		// As the hat browser's confirm does.
		s.data.PurchaseProduct(wizard, delegate(bool success) {
			results.Add(success);
			if (success) s.shop.ChangeGear(wizard);
		});

		Assert.Equal(new List<bool> { true }, results);
		Assert.Equal(1, PlayerData.OwnUser.getProduct("hat_wizard"));
		Assert.Equal(0, ProductManager.Instance.AvailableFreeCoins);
		// Free coins go first: 1000 free and 599 bought are spent, leaving 401 bought.
		Assert.Equal(401, ProductManager.Instance.AvailableBoughtCoins);
		Assert.Equal("hat_wizard", PlayerData.OwnUser.CurrentHat);
		Assert.Same(wizard, s.data.currentGear[BirdGearPart.Hat]);
		Assert.Contains(wizard, s.data.ownedGearList[BirdGearPart.Hat]);
		Assert.Equal("401", s.shop.infoAreaController.coinLabel.text);
		// The shop's preview bird wears the hat as well.
		Assert.Equal("hat_wizard", s.shop.infoAreaController.appearanceController.GetGearOptions(BirdGearPart.Hat).currentGearName);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Gear equipped"));
	}

	[Fact]
	public void GearThatIsOwnedOrTooDearIsRefusedAndNoCoinsAreSpent()
	{
		PlayerData.OwnUser.freeCoins = 2000;
		PlayerData.OwnUser.setProduct("hat_wizard", 1);
		StoreShop s = new StoreShop();
		List<string> refusals = new List<string>();
		ProductManager.PurchaseProcessed += delegate(bool ok, BBProduct p, string message, System.Exception e) { if (!ok) refusals.Add(message); };
		List<bool> results = new List<bool>();

		s.data.PurchaseProduct(ProductManager.Instance.GetProduct("hat_wizard"), results.Add);
		// hat_tophat costs more than the 2000 coins held, so it is refused with "Not enough".
		s.data.PurchaseProduct(ProductManager.Instance.GetProduct("hat_tophat"), results.Add);
		// Owning the pult makes the refusal name ownership, although 2000 coins would not cover
		// its 12999 either.
		PlayerData.OwnUser.setProduct("bobopult_large", 1);
		s.data.PurchaseProduct(ProductManager.Instance.GetProduct("bobopult_large"), results.Add);

		Assert.Equal(new List<bool> { false, false, false }, results);
		Assert.Equal(3, refusals.Count);
		Assert.StartsWith("User already has", refusals[0]);
		Assert.StartsWith("Not enough", refusals[1]);
		Assert.StartsWith("User already has", refusals[2]);
		// Three refusals, and not one coin spent.
		Assert.Equal(2000, ProductManager.Instance.AvailableTotalCoins);
		Assert.Equal(0, PlayerData.OwnUser.getProduct("hat_tophat"));
	}

	[Fact]
	public void TheLargeBobopultPaidWithBoughtCoinsIsSentAsPaidGold()
	{
		// Exactly the pult's price, so the purchase spends every bought coin.
		PlayerData.OwnUser.boughtCoins = 12999;
		ShopDataController data = new GameObject("ShopData").AddComponent<ShopDataController>();
		List<bool> results = new List<bool>();

		data.PurchaseProduct(ProductManager.Instance.GetProduct("bobopult_large"), results.Add);

		Assert.Equal(new List<bool> { true }, results);
		// Paid from bought coins, so GameAnalytics gets a Paid Gold consumption of 12999 plus the
		// same consumption in euros.
		Assert.Contains("Design Gold Consumption:Paid Gold:Pults:Large 12999", GA.Sent);
		Assert.Contains(GA.Sent, l => l.StartsWith("Design Gold Consumption In Euros:Paid Gold:Pults:Large "));
	}

	[Fact]
	public void TooFewCoinsOffersTheFirstThreePacksThatCoverTheShortfall()
	{
		PlayerData.OwnUser.freeCoins = 1000;
		StoreShop s = new StoreShop();
		BBProduct pult = ProductManager.Instance.GetProduct("bobopult_large");
		List<bool> results = new List<bool>();

		s.shop.ShowNeedMoreCoinsDialog(pult, results.Add);
		Engine.Step();

		// 11 999 coins short: the Pouch (6 500) does not cover it, the Vault is the fourth.
		List<ShopCoinProductItemController> packs = s.Packs();
		Assert.True(s.needMoreCoins.gameObject.activeSelf);
		// The dialog's price label shows the pult's full 12999, not the shortfall.
		Assert.Equal(BBMisc.FormatWithThousandSeparator(12999), s.needMoreCoins.buyLabel.text);
		Assert.Equal(new List<string> { "coin_M", "coin_L", "coin_XL" }, packs.ConvertAll(p => p.product.productID));
		// Each tile shows its pack's coin amount and the store's formatted price.
		Assert.Equal(BBMisc.FormatWithThousandSeparator(14500), packs[0].amountLabel.text);
		Assert.Equal(ProductManager.Instance.GetProduct("coin_M").FormattedPrice, packs[0].buyLabel.text);

		// A pack is bought with money: the store answers unpaid, so the dialog hears false.
		packs[0].gameObject.SendMessage("OnClick");
		Engine.Step(2);
		Assert.Equal(new List<bool> { false }, results);
		// Nothing is credited: the 1000 coins stay as they were.
		Assert.Equal(1000, ProductManager.Instance.AvailableTotalCoins);
	}

	[Fact]
	public void UnlockingTheBestGhostSpendsItsLitkuPriceAndMarksTheGhostOwned()
	{
		// The server's catalogue prices the unlock in litku.
		StoreServer.Open(StoreServer.Product("unlock_bestghost", 50, 22299));
		Level level = new Level(7, "Level_07", 7, "SEVEN", string.Empty, 0, 0, 0, 0, 1);
		LevelData.Instance.AddLevels(new List<Level> { level });
		UserInfo ghost = new UserInfo("ghost-1", "Ghost");
		PlayerData.Instance.SetRecordScore(RecordScore.Create(ghost, level, 3, 40f, 900, new List<bool> { true, false, false }, new List<string>()));
		// 60 litku in all. The unlock costs 50, which leaves 10.
		PlayerData.OwnUser.freeLitku = 20;
		PlayerData.OwnUser.boughtLitku = 40;
		ProductManager.EnsureInstanceIsReady();
		// Four steps let the handshake and then the catalogue arrive, so the unlock uses the
		// server's litku price.
		Engine.Step(4);
		List<bool> results = new List<bool>();
		ProductManager.PurchaseProcessed += delegate(bool ok, BBProduct p, string message, System.Exception e) { results.Add(ok); };

		ProductManager.Instance.UnlockGhost(level, ghost, "UnlockGhost");
		Assert.Equal(10, ProductManager.Instance.AvailableTotalLitku);
		// Ownership is stored as the product "ghost-1_7", the ghost's user id followed by _7.
		Assert.Equal(1, PlayerData.OwnUser.getProduct("ghost-1_7"));

		// The ghost is already owned, so the second unlock is refused and spends nothing.
		ProductManager.Instance.UnlockGhost(level, ghost, "UnlockGhost");
		Assert.Equal(new List<bool> { true, false }, results);
		Assert.Equal(10, ProductManager.Instance.AvailableTotalLitku);
		Assert.Contains(Mixpanel.Sent, l => l.StartsWith("SendEvent Bought ghost"));
	}
}
