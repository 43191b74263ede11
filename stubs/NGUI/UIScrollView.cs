// Stand-in for NGUI: moves its content (its own transform, against the panel's clip offset) by drags and momentum.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool restrictWithinPanel = true;
	public float momentumAmount = 35f;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	bool mPressed = false;
	bool mDragStarted = false;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool isDragging { get { return mPressed && mDragStarted; } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical && (movement != Movement.Custom || customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal && (movement != Movement.Custom || customMovement.y != 0f); } }

	// The content's widgets, in the scroll view's local space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// There are no scroll bars to update.
	public void UpdateScrollbars(bool recalculateBounds) { }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	// Scrolls so that x, y (0..1) of the content lie at the clip region's left, top.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		Vector3 pos = transform.localPosition;
		if (canMoveHorizontally) { pos.x += clip.x - ox; clip.x = ox; }
		if (canMoveVertically) { pos.y += clip.y - oy; clip.y = oy; }
		if (!updateScrollbars) transform.localPosition = pos;
		Vector4 cb = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cb.x, clip.y - cb.y);
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		SetDragAmount(0f, 0f, false);
		SetDragAmount(0f, 0f, true);
	}

	// Springs the content back inside the clip region; true when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null || !p.hasClipping) return false;
		Bounds b = bounds;
		Vector4 clip = p.finalClipRegion;
		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally) offset.x = Constrain(b.min.x, b.max.x, clip.x - clip.z * 0.5f, clip.x + clip.z * 0.5f);
		if (canMoveVertically) offset.y = Constrain(b.min.y, b.max.y, clip.y - clip.w * 0.5f, clip.y + clip.w * 0.5f);
		if (offset.sqrMagnitude < 0.0001f) return false;
		if (instant || dragEffect != DragEffect.MomentumAndSpring) { MoveRelative(offset); currentMomentum = Vector3.zero; }
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}

	// The move that brings [min, max] inside [areaMin, areaMax], or that makes it cover the area when larger.
	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		bool larger = max - min > areaMax - areaMin;
		if (larger ? min > areaMin : min < areaMin) return areaMin - min;
		if (larger ? max < areaMax : max > areaMax) return areaMax - max;
		return 0f;
	}

	public void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			currentMomentum = Vector3.zero;
			mDragStarted = false;
			DisableSpring();
			return;
		}
		if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
		if (mDragStarted)
		{
			mDragStarted = false;
			if (onDragFinished != null) onDragFinished();
		}
	}

	// Moves the content by UICamera.currentTouch.delta (screen pixels taken as panel units).
	public void Drag()
	{
		Vector3 offset = UICamera.currentTouch.delta;
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
		offset.z = 0f;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		MoveRelative(offset);
		currentMomentum = Vector3.Lerp(currentMomentum, offset * (momentumAmount * 0.01f), 0.67f);
	}

	// Once released, the content coasts on its momentum, which dies away, then is kept inside.
	protected void LateUpdate()
	{
		if (mPressed || dragEffect == DragEffect.None || currentMomentum.sqrMagnitude < 0.0001f) return;
		MoveRelative(currentMomentum);
		currentMomentum *= 0.9f;
		if (currentMomentum.sqrMagnitude < 0.0001f)
		{
			currentMomentum = Vector3.zero;
			if (restrictWithinPanel) RestrictWithinBounds(false);
		}
	}
}
