// Stand-in for NGUI: widget bounds from the widgets' corners, pivot offsets and the spring step.
using UnityEngine;

public static class NGUIMath
{
	// The bounds of the enabled widgets under trans, in world space.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		return Calculate(trans, null, trans.position);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	// The bounds of the enabled widgets under content, in the local space of relativeTo.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return Calculate(content, relativeTo, Vector3.zero);
	}

	static Bounds Calculate(Transform content, Transform relativeTo, Vector3 empty)
	{
		if (content == null) return new Bounds(empty, Vector3.zero);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 c = relativeTo != null ? relativeTo.InverseTransformPoint(wc) : wc;
				min = any ? Vector3.Min(min, c) : c;
				max = any ? Vector3.Max(max, c) : c;
				any = true;
			}
		}
		if (!any) return new Bounds(empty, Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	// x: 0 left, 0.5 centre, 1 right; y: 0 bottom, 0.5 centre, 1 top.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// The share of the way a spring of this strength covers in deltaTime (a 0.001*strength step per ms).
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		return 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}
}
