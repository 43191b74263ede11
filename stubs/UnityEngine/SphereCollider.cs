// Stand-in for UnityEngine: a sphere collider, tested as the box around the sphere.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
	}
}
