// Stand-in for UnityEngine: a trail's settings as state.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}
}
