// Stand-in for UnityEngine: an animation clip's length and settings (no curves are sampled).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 60f;
		public WrapMode wrapMode;
	}
}
