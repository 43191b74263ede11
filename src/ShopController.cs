/*
 * Acts as the shop's hub: one instance is registered in Start, and other shop controllers reach
 * each other through its public fields to route gear changes, tab switches and the coin shortage
 * dialog. Changing gear saves through the data controller first and then refreshes the info area
 * and screenshot views, so they read the new current gear. The static opened and closed delegate
 * lists fire when the instance starts and when it is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopController : MonoBehaviour {

    public static ShopController Instance;

    [HideInInspector]
    public List<EventDelegate> onCloseButtonClicked = new List<EventDelegate>();

    [HideInInspector]
    public static List<EventDelegate> onShopOpened = new List<EventDelegate>();

    [HideInInspector]
    public static List<EventDelegate> onShopClosed = new List<EventDelegate>();

    public ShopProductBrowserController productBrowserController;
    public ShopTabGroupController tabGroupController;

    public ShopDataController dataController;
    public ShopAudioController audioController;
    public ShopAnalyticsController analyticsController;

    public ShopInfoAreaController infoAreaController;
    public ShopInsufficientGoldController insufficientGoldController;
    public ShopScreenshotController screenshotController;

    private void Start() {
        // Only one shop may exist at a time; Instance is cleared in OnDestroy, so a new shop can
        // start once the previous one is destroyed.
        if (Instance != null) {
            throw new Exception("Instance is not null, are you trying to instantiate this twice?");
        }
        Instance = this;
        EventDelegate.Execute(onShopOpened);
    }

    private void OnDestroy() {
        EventDelegate.Execute(onShopClosed);
        Instance = null;
    }

    public void ChangeGear(BBProduct product) {
        LORNEREX.Debug.LogDebug("ChangeGear " + product);
        analyticsController.SendGearEquippedEvent(product);
        dataController.ChangeGear(product);
        infoAreaController.ReloadCurrentGear();
        screenshotController.ReloadCurrentGear();
    }

    public void ChangeBobopult(BBProduct product) {
        LORNEREX.Debug.LogDebug("ChangeBobopult " + product);
        dataController.ChangeBobopult(product);
        infoAreaController.ReloadCurrentGear();
    }

    public void UpdateInfoArea() {
        infoAreaController.ReloadCurrentGear();
    }

    private ShopTabController.Tab _currentTab;
    /// <summary>
    /// Without this flag, the first ShowTab call with the enum's default tab would match
    /// _currentTab and be skipped.
    /// </summary>
    private bool _tabSelectedForFirstime = false;

    public void ShowTab(ShopTabController.Tab tab) {
        // Re-selecting the current tab is ignored, so no sound plays and the browser and tab group
        // are not touched again.
        if (_tabSelectedForFirstime && (_currentTab == tab)) {
            LORNEREX.Debug.LogInfo("Tab is not changed from: " + tab + ", not changing it");
            return;
        }

        _currentTab = tab;
        _tabSelectedForFirstime = true;

        audioController.PlaySelectTab();
        productBrowserController.ShowBrowser(tab);
        tabGroupController.ShowTab(tab);
        HideNeedMoreCoinsDialog();
    }

    public void ShowNeedMoreCoinsDialog(BBProduct product, Action<bool> dialogResult) {
        // productID must be set before UpdateLayout, which looks the product up by it.
        insufficientGoldController.dialogResult = dialogResult;
        insufficientGoldController.gameObject.SetActive(true);
        insufficientGoldController.productID = product.productID;
        insufficientGoldController.UpdateLayout();
    }

    public void TakeScreenshot() {
        screenshotController.TakeScreenshot();
    }

    public void HideNeedMoreCoinsDialog() {
        insufficientGoldController.gameObject.SetActive(false);
    }

    public void OnCloseButtonClicked() {
        EventDelegate.Execute(onCloseButtonClicked);
    }
}
