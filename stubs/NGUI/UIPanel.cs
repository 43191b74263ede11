// Stand-in for NGUI: a panel holds its alpha, depth and clipping region; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
	// Centre x, y and size z, w of the clipping rectangle, in local space.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	// The clip region moved by the clip offset; without clipping, the whole screen.
	public Vector4 finalClipRegion
	{
		get
		{
			if (!hasClipping) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	// The widgets on the active objects under this panel.
	public List<UIWidget> widgets { get { return new List<UIWidget>(GetComponentsInChildren<UIWidget>()); } }

	// Nothing is drawn, so there is no geometry to rebuild.
	public void Refresh() { }
}
