/*
 * Works next to DialogHelper on the same dialog, writing fuel amount and coin price on its own buy
 * label from the messages DialogHelper and the manager broadcast.
 */
using UnityEngine;

using LORNEREX;

public class GetMoreEnerQDialogHelper : MonoBehaviour {

	[SerializeField]
	public UILabel buyButtonLabel;


	/// <summary>
	/// Reads the product from the sibling DialogHelper; for example litkuPrice 500 and coinPrice
	/// 1200 give "GET 500 FUEL (1200)", and a failure shows "???".
	/// </summary>
	private void UpdatePriceButton(bool success) {
		BBProduct product = GetComponent<DialogHelper>().product;

		if (!success) {
			buyButtonLabel.text = "???";
		} else {
			buyButtonLabel.text = "GET " + product.litkuPrice + " FUEL (" + product.coinPrice + ")";
		}
	}

	public void OnShowDialog(DialogParameters dp) {

		UpdatePriceButton(true);
	}

	public void OnProductPricesUpdated(DialogParameters dp) {
		LORNEREX.Debug.LogTrace("OnProductPricesUpdated", LORNEREX.Debug.cat.mainMenu, gameObject);

		UpdatePriceButton(true);
	}

	public void OnProductPricesFailed(DialogParameters dp) {
		LORNEREX.Debug.LogTrace("OnProductPricesFailed", LORNEREX.Debug.cat.mainMenu, gameObject);

		UpdatePriceButton(false);
	}

}
