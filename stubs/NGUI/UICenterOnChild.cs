// Stand-in for NGUI: springs the scroll view so that a child of this object (the nearest after a drag) sits in the panel's centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;
	UIScrollView mScrollView;

	public GameObject centeredObject { get { return mCenteredObject; } }

	UIScrollView scrollView
	{
		get
		{
			if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			return mScrollView;
		}
	}

	protected void OnEnable() { if (scrollView != null) scrollView.onDragFinished += Recenter; }
	protected void OnDisable() { if (mScrollView != null) mScrollView.onDragFinished -= Recenter; }

	Vector3 PanelCenter()
	{
		Vector3[] corners = scrollView.panel.worldCorners;
		return (corners[0] + corners[2]) * 0.5f;
	}

	public void Recenter()
	{
		if (scrollView == null || scrollView.panel == null) return;
		Vector3 center = PanelCenter();
		Transform closest = null;
		float min = float.MaxValue;
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float d = (child.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = child; }
		}
		CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null || scrollView == null || scrollView.panel == null) return;
		Transform pt = scrollView.transform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(PanelCenter());
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		scrollView.currentMomentum = Vector3.zero;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(pt.gameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
