using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands the game's events on to the analytics services: Mixpanel gets the events with their
/// properties, GameAnalytics the design events (and each event's name as one).
/// </summary>
public static class Analytics
{
	public static void SendEventAll(AnalyticsObject aEvent)
	{
		Mixpanel.SendEvent(aEvent.Name, aEvent.Properties);
		GA.API.Design.NewEvent(aEvent.Name);
	}

	public static void SendEventAll(string aName, Dictionary<string, object> aProperties)
	{
		SendEventAll(new AnalyticsObject(aName, aProperties));
	}

	public static void SendGADesignEvent(string aEventName)
	{
		SendGADesignEvent(aEventName, false);
	}

	/// <summary>
	/// aUseValue false sends the event without a value.
	/// </summary>
	public static void SendGADesignEvent(string aEventName, bool aUseValue)
	{
		if (aUseValue)
		{
			GA.API.Design.NewEvent(aEventName, 0f);
		}
		else
		{
			GA.API.Design.NewEvent(aEventName);
		}
	}

	public static void SendGADesignEvent(string aEventName, float aValue)
	{
		GA.API.Design.NewEvent(aEventName, aValue);
	}

	/// <summary>
	/// With the position where it happened in the level; aUseValue false leaves the value out.
	/// </summary>
	public static void SendGADesignEvent(string aEventName, float aValue, Vector3 aPosition, bool aUseValue = true)
	{
		if (aUseValue)
		{
			GA.API.Design.NewEvent(aEventName, aValue, aPosition);
		}
		else
		{
			GA.API.Design.NewEvent(aEventName, aPosition);
		}
	}
}
