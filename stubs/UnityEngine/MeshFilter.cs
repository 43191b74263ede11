// Stand-in for UnityEngine: which mesh an object has; mesh gives the object its own copy on first use, as in Unity.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool instanced;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh();
				else if (!instanced)
				{
					Mesh copy = sharedMesh.Copy();
					copy.name = sharedMesh.name + " Instance";
					sharedMesh = copy;
				}
				instanced = true;
				return sharedMesh;
			}
			set { sharedMesh = value; instanced = true; }
		}
	}
}
