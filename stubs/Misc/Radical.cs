// Stand-in for the Radical helpers: find children by name (inactive ones too), reparent, activate children.
using UnityEngine;

public static class Radical
{
	// The T on the first object named name under go (go included), inactive ones too.
	public static T Find<T>(GameObject go, string name) where T : Component
	{
		Transform t = FindChildIncludingDeactivated(go.transform, name);
		return t != null ? t.GetComponent<T>() : null;
	}

	public static Transform FindChildIncludingDeactivated(Transform parent, string name)
	{
		if (parent.name == name) return parent;
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform found = FindChildIncludingDeactivated(parent.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}

	// Keeps the child's world position, as Transform.parent does.
	public static void SetParent(Transform child, GameObject parent)
	{
		child.parent = parent != null ? parent.transform : null;
	}

	// Activates every object below the component's object.
	public static void ActivateChildren(Component component)
	{
		Transform t = component.transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			t.GetChild(i).gameObject.SetActive(true);
			ActivateChildren(t.GetChild(i));
		}
	}
}
