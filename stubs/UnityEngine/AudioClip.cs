// Stand-in for UnityEngine: an audio clip's name and length (no samples are loaded).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}
}
