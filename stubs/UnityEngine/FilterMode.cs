// Stand-in for UnityEngine: how a texture would be filtered (state only).
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}
}
