// Stand-in for NGUI: the event camera: the current touch, the last hit and Raycast through Physics.
using System.Collections.Generic;
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public static List<UICamera> list = new List<UICamera>();
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject genericEventHandler;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	public LayerMask eventReceiverMask = -1;
	public float rangeDistance = -1f;

	static void ResetStandIn()
	{
		list.Clear();
		currentCamera = null;
		currentTouch = new MouseOrTouch();
		currentTouchID = -1;
		lastHit = new RaycastHit();
		lastTouchPosition = Vector2.zero;
		genericEventHandler = hoveredObject = selectedObject = null;
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		if (currentCamera == null) currentCamera = cachedCamera;
	}

	protected void OnDisable() { list.Remove(this); }

	// Casts a ray through the screen point from each enabled event camera (the main camera when there
	// is none) and keeps the first hit in lastHit and hoveredObject.
	public static bool Raycast(Vector3 inPos)
	{
		foreach (UICamera uc in list)
		{
			Camera c = uc.cachedCamera;
			if (c != null && c.enabled && uc.enabled && Cast(c, c.cullingMask & uc.eventReceiverMask, uc.rangeDistance, inPos)) return true;
		}
		Camera main = Camera.main;
		if (list.Count == 0 && main != null && Cast(main, main.cullingMask, -1f, inPos)) return true;
		hoveredObject = null;
		return false;
	}

	static bool Cast(Camera c, int mask, float range, Vector3 inPos)
	{
		RaycastHit hit;
		if (range <= 0f) range = c.farClipPlane - c.nearClipPlane;
		if (!Physics.Raycast(c.ScreenPointToRay(inPos), out hit, range, mask)) return false;
		lastHit = hit;
		currentCamera = c;
		hoveredObject = hit.collider.gameObject;
		return true;
	}
}
