// Stand-in for UnityEngine: a collider's settings and its world bounds, which Physics queries test as boxes.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// The shape's box in the object's own space; the subclasses say what it is.
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		public Bounds bounds { get { return Bounds.ToWorld(transform, LocalBounds()); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}
}
