/*
 * Lists the gear for the part named by gearPart and handles clicks on it. Clicking owned gear
 * equips it at once; clicking unowned gear previews it on the bird and opens either the confirm
 * panel or, when coins run short, the ShopController's need-more-coins dialog. Cancelling, buying
 * or disabling the browser ends in CloseConfirmDialog, which clears the pending product and
 * restores the equipped look.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopProductAccessoryBrowserController : ShopProductBrowserBase {

    public UIPanel confirmPanel;
    public ShopAccessoryConfirmationController confirmationController;
    public BirdGearPart gearPart;
    
    /// <summary>
    /// The product awaiting confirmation; cleared to null whenever the dialog closes.
    /// </summary>
    private BBProduct _confirmProduct;

    protected override List<BBProduct> GetProductList() {
        return shopController.dataController.gearList[gearPart];
    }

    protected override void UpdateProductItem(BBProduct product) {
        List<BBProduct> ownedGear = shopController.dataController.ownedGearList[gearPart];
        BBProduct currentGear = shopController.dataController.currentGear[gearPart];

        ShopCoinProductItemController cpic = _itemDict[product];
        ProductGraphicData graphicData = ProductGraphicDB.Instance.Get(product.productID);

        cpic.textureFilename = graphicData.TexturePathHD;
        cpic.priceAmount = product.coinPrice;
        // Tile state comes from the data controller's lists; currentGear must hold an entry for
        // gearPart, and equipped is decided by reference equality with it.
        cpic.hasEnoughCurrency = ProductManager.Instance.AvailableTotalCoins >= product.coinPrice;
        cpic.owned = ownedGear.Contains(product);
        cpic.equipped = product == currentGear;

        // Only hats carry a speed bonus; a boost class of 5 shows " +5%", while 0 shows the
        // no-bonus marker.
        if (BBProduct.GetBirdGearType(product.productID) == BirdGearPart.Hat) {
            if (ProductManager.Instance.GetBoostClass(product) > 0) {
                cpic.speedBonusNone.SetActive(false);
                cpic.speedBonus.SetActive(true);
                cpic.speedBonusLabel.text = String.Format(" +{0}%", ProductManager.Instance.GetBoostClass(product));
            } else {
                cpic.speedBonusNone.SetActive(true);
                cpic.speedBonus.SetActive(false);
            }
        }

        cpic.UpdateLayout();
    }

    /// <summary>
    /// Leaving this browser drops any open confirmation, restoring the preview and the list's
    /// alpha.
    /// </summary>
    private void OnDisable() {
        CloseConfirmDialog();
    }

    protected override void OnItemClicked(ShopCoinProductItemController aic, BBProduct prod) {
        LORNEREX.Debug.Log("OnAccessoryItemClicked " + aic.priceAmount + " " + prod.litkuPrice);

        if (!aic.owned) {
            shopController.audioController.PlayOpenDialog();
            OpenConfirmDialog(prod);
        } else {
            shopController.audioController.PlaySelectProductItem(true);
            // ChangeGear reloads the data, so the refresh after it moves the in-use marker to the
            // new item.
            shopController.ChangeGear(prod);
            UpdateAllProductItems();
        }

    }

    private void OpenConfirmDialog(BBProduct prod) {
        ShopCoinProductItemController cpic = _itemDict[prod];
        shopController.infoAreaController.PreviewGear(prod);
        _confirmProduct = prod;
        shopController.analyticsController.SendGearPreviewEvent(_confirmProduct);
        // With enough coins the list is dimmed to 0.2 behind the confirm panel; otherwise it is
        // hidden fully while the shortage dialog is open.
        if (cpic.hasEnoughCurrency) {
            confirmationController.hasEnoughLitku = cpic.hasEnoughCurrency;
            confirmationController.litkuAmount = prod.coinPrice;
            confirmationController.textureFilename = cpic.textureFilename;
            confirmationController.UpdateLayout();
            confirmPanel.gameObject.SetActive(true);
            scrollPanel.alpha = 0.2f;
        } else {
            scrollPanel.alpha = 0f;
            shopController.ShowNeedMoreCoinsDialog(_confirmProduct, delegate(bool success) {
                // True means a coin pack was bought, so the gear purchase starts next; in both
                // cases the preview and both dialogs are closed.
                if (success) {
                    PurchaseConfirmProduct();
                }
                CloseConfirmDialog();
                shopController.HideNeedMoreCoinsDialog();
            });
        }
    }

    private void CloseConfirmDialog() {
        _confirmProduct = null;
        shopController.infoAreaController.ReloadCurrentGear();
        confirmPanel.gameObject.SetActive(false);
        scrollPanel.alpha = 1f;
    }

    public void OnConfirmCancelled() {
        // Sent before CloseConfirmDialog, which nulls _confirmProduct.
        shopController.analyticsController.SendGearPreviewCancelEvent(_confirmProduct);
        CloseConfirmDialog(); 
    }

    public void OnConfirmSuccess() {
        PurchaseConfirmProduct();
    }

    private void PurchaseConfirmProduct() {
        // The panel closes whether or not the purchase succeeds; only success equips the gear and
        // refreshes the tiles.
        shopController.dataController.PurchaseProduct(_confirmProduct, delegate(bool success) {
            if (success) {
                shopController.audioController.PlayPurchaseSuccesful();
                shopController.ChangeGear(_confirmProduct);
                UpdateAllProductItems();
            }
            CloseConfirmDialog();
        });
    }

    public void OnConfirmMoreLitku() {
        shopController.ShowTab(ShopTabController.Tab.Coins);
    }

}
