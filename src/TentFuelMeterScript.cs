/*
 * Shows a fuel meter whose fill and "current / max" label count toward a target from setNewTarget,
 * one step per frame. show snaps both values to the available free amount and fades the content
 * in, and hide fades it out.
 */
using UnityEngine;

public class TentFuelMeterScript : MonoBehaviour {

	public UIWidget visibleContent;
	public UISprite fuelFill;
	public UILabel fuelAmount;
	public GameObject upgradeButton;

	private int currentlyDisplayed;
	private int targetAmount;

	// Use this for initialization
	void Start () {
		visibleContent.alpha = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(targetAmount != currentlyDisplayed) {
			// The step is one fiftieth of the gap, truncated, and at least 1 in size, so the
			// display never overshoots; for example, from 0 to 120 the first step is 2.
			int delta = (targetAmount - currentlyDisplayed) / 50;
			if(delta == 0) {
				delta = targetAmount > currentlyDisplayed ? 1 : -1;
			}
			currentlyDisplayed += delta;
			updateMeter();
		}
	}

	public void show() {
		currentlyDisplayed = targetAmount = ProductManager.Instance.AvailableFreeLitku;
		updateMeter();
		TweenAlpha.Begin(visibleContent.gameObject, 0.75f, 1);
	}

	public void hide() {
		TweenAlpha.Begin(visibleContent.gameObject, 0.25f, 0);
	}

	public void setNewTarget(int targetAmount) {
		this.targetAmount = targetAmount;
	}

	public void onUpgradeClicked() {
		MasterGUIController.Instance.ShowShop(ShopTabController.Tab.Hats);
	}

	private void updateMeter() {
		int maxCharges = ProductManager.Instance.MaxFreeAmount;
		// Multiplying by 1.0f forces float division; 30 of 60 gives 0.5.
		float fillAmount = (1.0f * currentlyDisplayed) / maxCharges;
		fuelFill.fillAmount = fillAmount;
		fuelAmount.text = currentlyDisplayed + " / " + maxCharges;		
	}
}
