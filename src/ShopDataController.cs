/*
 * Builds and holds the shop's product catalogue by category: all gear per part, the gear the
 * player owns and what is equipped, plus the bobopult upgrade list with the owned, current and
 * next upgrade, and the litku and coin packs. ReloadData rebuilds each of these as new
 * dictionaries from the product lists and PlayerData; it runs on Start, after each gear or
 * bobopult change and after each processed purchase. Purchases go through ProductManager, and the
 * result callback is held until the static PurchaseProcessed event arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopDataController : MonoBehaviour {

    public delegate void ShopBuyResult(bool success);

    // gear

    public Dictionary<BirdGearPart, List<BBProduct>> gearList;
    public Dictionary<BirdGearPart, List<BBProduct>> ownedGearList;
    public Dictionary<BirdGearPart, BBProduct> currentGear;

    // upgrades

    public enum UpgradePart
    {
        Tent,
        Bobopult
    }

    public Dictionary<UpgradePart, List<BBProduct>> upgradeList;
    public Dictionary<UpgradePart, List<BBProduct>> ownedUpgradeList;
    public Dictionary<UpgradePart, BBProduct> currentUpgrade;
    public Dictionary<UpgradePart, BBProduct> nextUpgrade;
    
    public List<BBProduct> litkuProductList;
    public List<BBProduct> coinProductList;

    /// <summary>
    /// Holds the callback of the purchase in progress; PurchaseProcessed calls it once and then
    /// clears it.
    /// </summary>
    private ShopBuyResult _buyResultDelegate;

    private void Start() {
        ReloadData();
    }

    private void OnDestroy() {
        RemovePurchaseListeners();
    }

    private void ReloadData() {
        IDictionary<string, int> ownProducts = PlayerData.OwnUser.products;

        // gear

        gearList = new Dictionary<BirdGearPart, List<BBProduct>>();
        ownedGearList = new Dictionary<BirdGearPart, List<BBProduct>>();
        currentGear = new Dictionary<BirdGearPart, BBProduct>();

        // Each gear product is filed under its part, added to the owned list when the player has
        // it, and set as current gear when it matches the part's equipped ID; a part with nothing
        // equipped gets no currentGear entry.
        foreach (string gearProduct in BBProduct.GearProducts) {
            BBProduct product = ProductManager.Instance.GetProduct(gearProduct);
            BirdGearPart birdGearType = BBProduct.GetBirdGearType(product.productID);

            if (!gearList.ContainsKey(birdGearType)) {
                gearList[birdGearType] = new List<BBProduct>();
            }

            if (!ownedGearList.ContainsKey(birdGearType)) {
                ownedGearList[birdGearType] = new List<BBProduct>();
            }

            gearList[birdGearType].Add(product);

            if (ownProducts.ContainsKey(gearProduct)) {
                ownedGearList[birdGearType].Add(product);
            }

            string equipedGear = PlayerData.OwnUser.GetCurrentGear(birdGearType);
            if (equipedGear == gearProduct) {
                currentGear[birdGearType] = product;
            }
        }

        // Only hats and wheels are sorted, and both keys must exist, so GearProducts needs at
        // least one product of each of these parts or the indexer throws.
        gearList[BirdGearPart.Hat].Sort(SortByCoinPriceAndName);
        gearList[BirdGearPart.Wheels].Sort(SortByCoinPriceAndName);

        // bobopult

        upgradeList = new Dictionary<UpgradePart, List<BBProduct>>();
        ownedUpgradeList = new Dictionary<UpgradePart, List<BBProduct>>();
        currentUpgrade = new Dictionary<UpgradePart, BBProduct>();
        nextUpgrade = new Dictionary<UpgradePart, BBProduct>();

        List<string> upgradeProducts = new List<string>();
        upgradeProducts.AddRange(BBProduct.BobopultProducts);

        foreach (string upgradeProduct in upgradeProducts) {
            BBProduct product = ProductManager.Instance.GetProduct(upgradeProduct);
            // Every upgrade product is filed under Bobopult; no Tent entries are created.
            UpgradePart type = UpgradePart.Bobopult;

            if (!upgradeList.ContainsKey(type)) {
                upgradeList[type] = new List<BBProduct>();
            }

            if (!ownedUpgradeList.ContainsKey(type)) {
                ownedUpgradeList[type] = new List<BBProduct>();
            }

            upgradeList[type].Add(product);

            if (ownProducts.ContainsKey(upgradeProduct)) {
                ownedUpgradeList[type].Add(product);
            }

            if (type == UpgradePart.Bobopult && PlayerData.OwnUser.CurrentBobopult == product.productID) {
                currentUpgrade[UpgradePart.Bobopult] = product;
            }
        }

        // Computed from the owned list, so it moves forward as upgrades are bought.
        nextUpgrade[UpgradePart.Bobopult] = GetNextProduct(ownedUpgradeList[UpgradePart.Bobopult],
            upgradeList[UpgradePart.Bobopult]);

        // litku and coins

        litkuProductList = ConvertToProductList(BBProduct.LitkuProducts);
        coinProductList = ConvertToProductList(BBProduct.CoinProducts);
    }

    private int SortByCoinPriceAndName(BBProduct a, BBProduct b) {
        // Cheaper first, ties by name: prices 100 and 250 give -150, so the 100-coin item sorts
        // ahead.
        int res = a.coinPrice - b.coinPrice;
        if (res != 0) {
            return res;
        }
        return String.Compare(a.name, b.name);
    }

    private List<BBProduct> ConvertToProductList(IList<string> list) {
        List<BBProduct> products = new List<BBProduct>();
        foreach (string productID in list) {
            products.Add(ProductManager.Instance.GetProduct(productID));
        }
        return products;
    }

    /// <summary>
    /// Finds the highest index in productList whose product is owned and returns the product after
    /// it. With four upgrades of which the first and third are owned, the last owned index is 2 and
    /// the fourth is returned; when the last one is owned, index 4 is out of range and the caught
    /// exception yields null.
    /// </summary>
    private BBProduct GetNextProduct(List<BBProduct> ownedList, List<BBProduct> productList) {
        int index = 0;
        for (int i = 0; i < productList.Count; i++) {
            if (ownedList.Contains(productList[i])) {
                index = i;
            }
        }

        int nextIndex = index + 1;

        try {
            return productList[nextIndex];
        } catch (ArgumentOutOfRangeException) { }
        return null;
    }

    public void ChangeGear(BBProduct product) {
        BirdGearPart birdGearType = BBProduct.GetBirdGearType(product.productID);
        // Writes the new part into the user's gear map, keyed by the part's name, and assigns the
        // map back; user info and player data are then saved before the identity change event
        // fires and the lists are rebuilt.
        IDictionary<string, string> newGear = PlayerData.OwnUser.gear;
        newGear[birdGearType.ToString()] = product.productID;
        PlayerData.OwnUser.gear = newGear;
        UnityLayer.SaveUserInfo(PlayerData.OwnUser);
        PlayerData.Instance.Save();

        EnvironmentManager.FirePlayerIdentifyChangedEvent();

        ReloadData();
    }

    public void ChangeBobopult(BBProduct product) {
        PlayerData.OwnUser.CurrentBobopult = product.productID;
        UnityLayer.SaveUserInfo(PlayerData.OwnUser);
        PlayerData.Instance.Save();

        ReloadData();
    }

    public bool TestCanMakeRealMoneyPurchases() {
        return ProductManager.Instance.CanBuyWithRealCurrency;
    }

    private void AddPurchaseListeners() {
        ProductManager.PurchaseProcessed += PurchaseProcessed;
    }

    private void RemovePurchaseListeners() {
        ProductManager.PurchaseProcessed -= PurchaseProcessed;
    }

    public void PurchaseProduct(BBProduct product, ShopBuyResult buyResult) {
        _buyResultDelegate = buyResult;
        AddPurchaseListeners();
        ProductManager.Instance.PurchaseProduct(product, "Gear Shop");
    }

    /// <summary>
    /// Compares against all available coins; an equal amount counts as enough.
    /// </summary>
    public bool TestCanPurchaseProduct(BBProduct product) {
        Debug.Log("TestCanPurchaseProduct available: ProductManager.Instance.AvailableTotalCoins" +
                  ProductManager.Instance.AvailableTotalCoins + ", product price: " + product.coinPrice);
        return ProductManager.Instance.AvailableTotalCoins >= product.coinPrice;
    }

    public List<BBProduct> GetPossibleCoinProductsForProduct(BBProduct product, int maxProducts = 3) {
        // Picks coin packs in list order whose amount covers the gap. With 120 coins and a
        // 500-coin price the gap is 380, so packs worth at least 380 are collected until
        // maxProducts is reached.
        int shortage = Mathf.Abs(ProductManager.Instance.AvailableTotalCoins - product.coinPrice);
        List<BBProduct> products = new List<BBProduct>();
        foreach (BBProduct coinProduct in coinProductList) {
            if (coinProduct.coinPrice >= shortage) {
                products.Add(coinProduct);
            }
            if (products.Count >=  maxProducts) {
                break;
            }
        }
        return products;
    }

    private void PurchaseProcessed(bool aSuccess, BBProduct product, string errorMessage, Exception e = null) {
        // The listener is removed and the data reloaded before the callback runs, so the callback
        // sees updated ownership and a later purchase can subscribe again.
        RemovePurchaseListeners();
        ReloadData();
        _buyResultDelegate(aSuccess);
        _buyResultDelegate = null;
        if (!aSuccess) {
            LORNEREX.Debug.LogError("Purchase of " + product.name + " failed. " + errorMessage + ", exception:" + e, LORNEREX.Debug.cat.Shop);
        }
    }

}
