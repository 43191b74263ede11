using UnityEngine;

/// <summary>
/// One tab button of the shop. A click asks the shop to show this tab; ShopTabGroupController
/// marks which tab is the selected one.
/// </summary>
public class ShopTabController : MonoBehaviour {

	public enum Tab { Coins, Fuel, Hats, Fenders, Tents, Pults }

	public Tab tab;
	public ShopController shopController;
	public GameObject selectedState;
	public GameObject normalState;

	public void SetSelected(bool selected) {
		if (selectedState != null) {
			selectedState.SetActive(selected);
		}
		if (normalState != null) {
			normalState.SetActive(!selected);
		}
	}

	private void OnClick() {
		shopController.ShowTab(tab);
	}
}
