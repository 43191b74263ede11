// Stand-in for UnityEngine: a mesh collider, tested as its mesh's bounds (a unit box without a mesh).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds(); }
	}
}
