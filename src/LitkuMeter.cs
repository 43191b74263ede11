using UnityEngine;

/// <summary>
/// The main menu's litku meter: shows the player's litku; in manual mode the free part is what
/// the beacon's crates have handed over so far (set with SetFreeManually) instead of the stock.
/// </summary>
public class LitkuMeter : MonoBehaviour
{
	public UILabel amountLabel;

	private bool manualMode;
	private int manualFreeLitku;

	public void SetManualMode(bool manual)
	{
		manualMode = manual;
	}

	public void SetFreeManually(int freeLitku)
	{
		manualFreeLitku = freeLitku;
	}

	void Update()
	{
		if (amountLabel == null || ProductManager.Instance == null) return;
		ProductManager products = ProductManager.Instance;
		int amount = manualMode ? manualFreeLitku + products.AvailableBoughtLitku : products.AvailableTotalLitku;
		amountLabel.text = amount.ToString();
	}
}
