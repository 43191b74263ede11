// Stand-in for UnityEngine: the pixel formats that textures name (pixels are held as Color whatever the format).
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
