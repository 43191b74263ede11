/*
 * Runs the not-enough-coins dialog: given a product ID, it shows that product's image and coin
 * price and fills a grid with coin packs big enough to cover the shortfall. Buying a pack or
 * closing reports a bool through dialogResult, which the ShopController sets before opening; the
 * dialog does not hide itself and leaves that to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class ShopInsufficientGoldController : MonoBehaviour
{
    public ShopController shopController;

    public string productID;
    
    public DynamicTextureLoader textureLoader;
    public UISprite productImage;

    public UILabel buyLabel;

    public UIGrid itemGrid;
    public GameObject itemPrefab;

    public GameObject noInternetWidget;

    /// <summary>
    /// Different atlases for litku and coins to prevent nice atlases drop the quality to a jpg with a few pixel
    /// wide compress borders
    /// </summary>
    public UIAtlas[] spriteAtlases;

    public Action<bool> dialogResult;

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout() {

        BBProduct product = ProductManager.Instance.GetProduct(productID);
        ProductGraphicData graData = ProductGraphicDB.Instance.Get(product.productID);

        noInternetWidget.SetActive(!shopController.dataController.TestCanMakeRealMoneyPurchases());

        // An HD texture path wins and is used for both loader slots; otherwise the first atlas
        // holding the sprite is chosen, and if none has it the image keeps its current atlas.
        if (!String.IsNullOrEmpty(graData.TexturePathHD)) {
            textureLoader.filename_sd = graData.TexturePathHD;
            textureLoader.filename_hd = graData.TexturePathHD;
            textureLoader.LoadTexture();
            textureLoader.gameObject.SetActive(true);
            productImage.gameObject.SetActive(false);
        } else {
            foreach (UIAtlas uiAtlas in spriteAtlases) {
                UISpriteData sprite = uiAtlas.GetSprite(graData.SpriteName);
                if (sprite != null) {
                    productImage.atlas = uiAtlas;
                    break;
                }
            }
            productImage.spriteName = graData.SpriteName;
            textureLoader.gameObject.SetActive(false);
            productImage.gameObject.SetActive(true);
        }
        buyLabel.text = BBMisc.FormatWithThousandSeparator(product.coinPrice);

        // Old tiles are removed before new ones are added, so repeated UpdateLayout calls do not
        // pile up packs.
        BBMisc.DestroyAndInactivateChildren(itemGrid.transform);
        List<BBProduct> list = shopController.dataController.GetPossibleCoinProductsForProduct(product);
        for (int i = 0; i < list.Count; i++) {
            BBProduct coinProduct = list[i];

            GameObject go = NGUITools.AddChild(itemGrid.gameObject, itemPrefab);
            ShopCoinProductItemController cpic = go.GetComponent<ShopCoinProductItemController>();
            cpic.product = coinProduct;

            // Setting formattedPrice makes the tile show the pack's own price string instead of a
            // coin figure.
            cpic.amountText = BBMisc.FormatWithThousandSeparator(coinProduct.coinPrice);
            cpic.formattedPrice = coinProduct.FormattedPrice;
            cpic.spriteName = ProductGraphicDB.Instance.Get(coinProduct).SpriteName;
            cpic.UpdateLayout();

            // coinProduct is declared inside the loop body, so each tile's closure buys its own
            // pack.
            EventDelegate.Add(cpic.onItemClicked, () => {
                OnLitkuProductClicked(coinProduct);
            });
        }
        itemGrid.Reposition();

    }

    private void OnLitkuProductClicked(BBProduct product) {
        LORNEREX.Debug.LogDebug("OnLitkuProductClicked " + product.coinPrice, LORNEREX.Debug.cat.Shop, this.gameObject);
        shopController.dataController.PurchaseProduct(product, delegate(bool success) {
            // A failed purchase plays no sound but is still reported as false.
            if (success) {
                shopController.audioController.PlayPurchaseSuccesful();
            }
            if (dialogResult != null) {
                dialogResult(success);
            }
        });
    }

    public void OnCloseButtonClicked() {
        LORNEREX.Debug.LogDebug("OnCloseButtonClicked", LORNEREX.Debug.cat.Shop, this.gameObject);
        if (dialogResult != null) {
           dialogResult(false);
        }        
    }
}
