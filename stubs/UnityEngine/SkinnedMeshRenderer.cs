// Stand-in for UnityEngine: a skinned mesh renderer's mesh and bones as state.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;

		internal override Mesh LocalMesh() { return sharedMesh; }
	}
}
