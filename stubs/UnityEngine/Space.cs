// Stand-in for UnityEngine: world or local coordinates for Transform.Rotate/Translate.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
