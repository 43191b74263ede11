/*
 * Reports shop interactions to analytics, each as a single event; the gear and litku events carry
 * the product's name.
 */
using UnityEngine;

public class ShopAnalyticsController : MonoBehaviour
{
	public void SendTabShownEvent(string tabName)
	{
		// The event name is the tab name followed by " shown".
		AnalyticsObject analyticsObject = new AnalyticsObject(tabName + " shown");
		Analytics.SendEventAll(analyticsObject);
	}

	public void SendGearPreviewEvent(BBProduct product)
	{
		AnalyticsObject analyticsObject = new AnalyticsObject("Gear preview", "name", product.name);
		Analytics.SendEventAll(analyticsObject);
	}

	public void SendGearPreviewCancelEvent(BBProduct product)
	{
		AnalyticsObject analyticsObject = new AnalyticsObject("Gear preview cancel", "name", product.name);
		Analytics.SendEventAll(analyticsObject);
	}

	public void SendGearEquippedEvent(BBProduct product)
	{
		AnalyticsObject analyticsObject = new AnalyticsObject("Gear equipped", "name", product.name);
		Analytics.SendEventAll(analyticsObject);
	}

	public void SendLitkuButtonClickedEvent(BBProduct product)
	{
		AnalyticsObject analyticsObject = new AnalyticsObject("Litku button clicked", "name", product.name);
		Analytics.SendEventAll(analyticsObject);
	}
}
