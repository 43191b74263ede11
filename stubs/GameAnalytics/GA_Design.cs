// Stand-in for GameAnalytics: design events, recorded in GA.Sent as "Design <name> [value] [position]".
using UnityEngine;

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA.Record("Design " + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		GA.Record("Design " + eventName + " " + GA.Number(eventValue));
	}

	public void NewEvent(string eventName, Vector3 trackPosition)
	{
		GA.Record("Design " + eventName + GA.At(trackPosition));
	}

	public void NewEvent(string eventName, float eventValue, Vector3 trackPosition)
	{
		GA.Record("Design " + eventName + " " + GA.Number(eventValue) + GA.At(trackPosition));
	}
}
