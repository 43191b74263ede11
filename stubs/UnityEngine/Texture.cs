// Stand-in for UnityEngine: a texture's size and sampling settings as state.
namespace UnityEngine
{
	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;

		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
