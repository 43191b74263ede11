using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One analytics event: a name and its properties, sent by Analytics.SendEventAll.
/// </summary>
public class AnalyticsObject
{
	public string Name { get; private set; }
	public Dictionary<string, object> Properties { get; private set; }

	public AnalyticsObject(string aName) : this(aName, null)
	{
	}

	public AnalyticsObject(string aName, Dictionary<string, object> aProperties)
	{
		Name = aName;
		Properties = aProperties != null ? new Dictionary<string, object>(aProperties) : new Dictionary<string, object>();
	}

	/// <summary>
	/// A null key adds no property.
	/// </summary>
	public AnalyticsObject(string aName, string aKey, object aValue) : this(aName, null)
	{
		if (aKey != null)
		{
			AddProperty(aKey, aValue);
		}
	}

	public void AddProperty(string aKey, object aValue)
	{
		Properties[aKey] = aValue;
	}
}
