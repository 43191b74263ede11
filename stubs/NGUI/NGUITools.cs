// Stand-in for NGUI: helpers to add children and colliders, toggle objects and find components.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	static void ResetStandIn() { soundVolume = 1f; }

	// There is no sound: nothing is played.
	public static AudioSource PlaySound(AudioClip clip) { return null; }
	/// <summary>
	/// Both overloads return null and ignore soundVolume, where NGUI plays the clip and returns the
	/// AudioSource it played on.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }

	public static GameObject AddChild(GameObject parent)
	{
		return Attach(parent, new GameObject());
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Attach(parent, (GameObject)Object.Instantiate(prefab));
	}

	static GameObject Attach(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		// Object.Destroy always runs here, so the object goes at the end of the frame; NGUI uses
		// DestroyImmediate when the application is not playing.
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The camera that draws this layer: a UICamera's first, then any camera.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uc in UICamera.list)
		{
			Camera cam = uc.cachedCamera;
			if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		foreach (Object obj in Object.FindObjectsOfType(typeof(Camera)))
		{
			Camera cam = (Camera)obj;
			if (cam.enabled && (cam.cullingMask & mask) != 0) return cam;
		}
		return null;
	}

	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = AddMissingComponent<BoxCollider>(go);
		UpdateWidgetCollider(box);
		return box;
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go != null) UpdateWidgetCollider(go.GetComponent<BoxCollider>());
	}

	// The box takes the widget's rectangle, or the bounds of the widgets below it.
	public static void UpdateWidgetCollider(BoxCollider box)
	{
		if (box == null) return;
		UIWidget w = box.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 d = w.drawingDimensions;
			box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, 0f);
			box.size = new Vector3(d.z - d.x, d.w - d.y, 0f);
			return;
		}
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(box.transform, box.transform);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
	}

	// Nothing is drawn, so no panel needs rebuilding.
	public static void MarkParentAsChanged(GameObject go) { }
}
