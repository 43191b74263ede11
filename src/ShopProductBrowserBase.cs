/*
 * Shared base for the shop's product lists: Awake creates one tile per product from the subclass's
 * list, links each tile's click to OnItemClicked, and fills the tiles through UpdateProductItem.
 * Subclasses must override the three virtual methods, whose base versions throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopProductBrowserBase : MonoBehaviour {

    public ShopTabController.Tab tab;
    public ShopController shopController;
    public string analyticsName;

    public UIGrid itemGrid;
    public GameObject itemPrefab;
    public UIPanel scrollPanel;

    protected Dictionary<BBProduct, ShopCoinProductItemController> _itemDict;

    private void Awake() {
        BBMisc.DestroyAndInactivateChildren(itemGrid.transform);

        _itemDict = new Dictionary<BBProduct, ShopCoinProductItemController>();

        // Runs from Awake, so any data the subclass reads must be loaded before this component
        // first wakes; a product listed twice makes Dictionary.Add throw.
        foreach (BBProduct aitem in GetProductList()) {
            BBProduct prod = ProductManager.Instance.GetProduct(aitem.productID);
            GameObject go = NGUITools.AddChild(itemGrid.gameObject, itemPrefab);
            ShopCoinProductItemController cpic = go.GetComponent<ShopCoinProductItemController>();
            cpic.product = prod;
            _itemDict.Add(prod, cpic);

            EventDelegate.Add(cpic.onItemClicked, () => {
                OnItemClicked(cpic, prod);
            });
        }

        UpdateAllProductItems();

        itemGrid.Reposition();
    }

    protected virtual List<BBProduct> GetProductList() {
        throw new Exception("Implement me!");
    }

    protected virtual void UpdateProductItem(BBProduct product) {
        throw new Exception("Implement me!");
    }

    protected virtual void OnItemClicked(ShopCoinProductItemController cpic, BBProduct product) {
        throw new Exception("Implement me!");
    }

    /// <summary>
    /// Refreshes every tile each time the browser is shown, picking up purchases and gear changes
    /// made since.
    /// </summary>
    private void OnEnable() {
        UpdateAllProductItems();
    }

    protected void UpdateAllProductItems() {
        LORNEREX.Debug.Log("UpdateAllProductItems");
        
        foreach (KeyValuePair<BBProduct, ShopCoinProductItemController> aitem in _itemDict) {
            UpdateProductItem(aitem.Key);
        }
    }

}
