// Stand-in for UnityEngine: the renderer of a MeshFilter's mesh (state only).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
