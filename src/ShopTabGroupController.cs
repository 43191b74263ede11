using UnityEngine;

/// <summary>
/// The row of shop tabs. Without wired tabs it uses the tab buttons among its children.
/// </summary>
public class ShopTabGroupController : MonoBehaviour {

	public ShopTabController[] tabs;

	public void ShowTab(ShopTabController.Tab tab) {
		if (tabs == null || tabs.Length == 0) {
			tabs = GetComponentsInChildren<ShopTabController>();
		}
		foreach (ShopTabController tabController in tabs) {
			tabController.SetSelected(tabController.tab == tab);
		}
	}
}
