using UnityEngine;

/// <summary>
/// One booster on the HUD's booster rack. A click asks the rack to switch the booster on or off;
/// the rack then shows whether it is selected and whether there is fuel enough for it.
/// </summary>
public class BoosterItemScript : MonoBehaviour {

	public string boosterID;
	public UILabel priceLabel;
	public GameObject selectedState;
	public GameObject noFuelState;

	public bool isSelected { get; private set; }

	public int Price {
		get { return ProductManager.Instance.GetProduct(boosterID).litkuPrice; }
	}

	public void UpdateLayout(bool selected, bool affordable) {
		isSelected = selected;
		if (priceLabel != null) {
			priceLabel.text = Price.ToString();
		}
		if (selectedState != null) {
			selectedState.SetActive(selected);
		}
		if (noFuelState != null) {
			noFuelState.SetActive(!selected && !affordable);
		}
	}

	private void OnClick() {
		BoosterGridScript grid = NGUITools.FindInParents<BoosterGridScript>(gameObject);
		if (grid != null) {
			grid.ToggleBooster(this);
		}
	}
}
