// Stand-in for UnityEngine: an audio source's settings and play state as state (nothing is heard; time moves
// only when set).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}
	}
}
