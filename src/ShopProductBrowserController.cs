using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the product browsers, one a tab, and shows only the browser of the chosen tab. The
/// browsers start inactive, so each builds its tiles from GetProductList (ShopProductBrowserBase
/// Awake) the first time its tab is shown, once the data controller has loaded the catalogue.
/// Without wired browsers it uses the browsers among its children.
/// </summary>
public class ShopProductBrowserController : MonoBehaviour {

	public List<ShopProductBrowserBase> browsers = new List<ShopProductBrowserBase>();

	public void ShowBrowser(ShopTabController.Tab tab) {
		if (browsers.Count == 0) {
			foreach (Transform child in transform) {
				ShopProductBrowserBase browser = child.GetComponent<ShopProductBrowserBase>();
				if (browser != null) {
					browsers.Add(browser);
				}
			}
		}

		ShopProductBrowserBase shown = null;
		foreach (ShopProductBrowserBase browser in browsers) {
			bool show = browser.tab == tab;
			browser.gameObject.SetActive(show);
			if (show) {
				shown = browser;
			}
		}

		if (shown == null) {
			LORNEREX.Debug.LogWarning("No product browser for tab " + tab, LORNEREX.Debug.cat.Shop);
			return;
		}
		if (!string.IsNullOrEmpty(shown.analyticsName)) {
			shown.shopController.analyticsController.SendTabShownEvent(shown.analyticsName);
		}
	}
}
