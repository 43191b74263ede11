// Stand-in for NGUI: the common base of widgets and panels (alpha and corners).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public abstract Vector3[] worldCorners { get; }
}
