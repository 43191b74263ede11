// Stand-in for NGUI: a widget holds its colour, depth, size and pivot; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	protected bool mChanged = true;

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; MarkAsChanged(); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); MarkAsChanged(); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); MarkAsChanged(); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }
	public bool hasChanged { get { return mChanged; } }

	/// <summary>
	/// NGUI also needs the panel to show the widget and uses the alpha combined with its parents';
	/// this stub checks only the widget's own state and colour.
	/// </summary>
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

	// Left, bottom, right, top in local space.
	public Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(d.x, d.y, 0f)), t.TransformPoint(new Vector3(d.x, d.w, 0f)),
				t.TransformPoint(new Vector3(d.z, d.w, 0f)), t.TransformPoint(new Vector3(d.z, d.y, 0f)) };
		}
	}

	/// <summary>
	/// Only sets the flag that hasChanged reads; NGUI also has the panel rebuild its geometry.
	/// </summary>
	public void MarkAsChanged() { mChanged = true; }

	// Sizes the widget to its content where it has one (sprite or texture); rounds the position.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}
