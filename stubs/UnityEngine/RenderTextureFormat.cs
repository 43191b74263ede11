// Stand-in for UnityEngine: the pixel formats that render textures name (state only).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		Default = 7
	}
}
