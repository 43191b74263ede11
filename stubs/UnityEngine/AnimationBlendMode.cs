// Stand-in for UnityEngine: how an animation state mixes with the others.
namespace UnityEngine
{
	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}
}
