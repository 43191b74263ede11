// Stand-in for MasterAudio: one voice of a sound group: an object with an AudioSource that is playing, scheduled or free, at or following a transform; nothing is heard.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class SoundGroupVariation : MonoBehaviour
	{
		public AudioGroupInfo ParentGroup;
		public Transform ObjectToTriggerFrom;
		public Transform ObjectToFollow;
		// FadeOutNow fades over this many seconds; 0 stops at once.
		public float fadeOutTime;

		float volumePercentage = 1f;
		float fadeVolume = 1f;
		float fadeTarget;
		float fadeSpeed;
		bool fading;
		float delayLeft;
		bool scheduled;
		bool playing;
		bool fresh;

		public bool IsPlaying { get { return playing; } }

		internal bool IsBusy
		{
			get { return playing || scheduled; }
		}

		internal void Begin(AudioGroupInfo group, float volume, float pitch, float delay, Transform source, bool follow, Vector3? position)
		{
			ParentGroup = group;
			volumePercentage = volume;
			fadeVolume = 1f;
			fading = false;
			ObjectToTriggerFrom = source;
			ObjectToFollow = follow ? source : null;
			if (position.HasValue)
			{
				transform.position = position.Value;
			}
			else if (source != null)
			{
				transform.position = source.position;
			}
			audio.pitch = pitch;
			if (delay > 0f)
			{
				scheduled = true;
				delayLeft = delay;
			}
			else
			{
				StartNow();
			}
		}

		void StartNow()
		{
			scheduled = false;
			playing = true;
			fresh = true;
			ApplyVolume();
			audio.Play();
		}

		public void Stop(bool stopEndDetection = false)
		{
			scheduled = false;
			fading = false;
			ObjectToFollow = null;
			if (playing)
			{
				playing = false;
				audio.Stop();
			}
		}

		// Fades this voice's share of its volume (1 = as played) over fadeTime seconds; a fade to 0
		// stops the voice at the end.
		public void FadeToVolume(float newVolume, float fadeTime)
		{
			if (!IsBusy)
			{
				return;
			}
			if (fadeTime <= 0f)
			{
				fadeVolume = newVolume;
				if (newVolume <= 0f)
				{
					Stop();
				}
				return;
			}
			fadeTarget = newVolume;
			fadeSpeed = Mathf.Abs(newVolume - fadeVolume) / fadeTime;
			fading = true;
		}

		public void FadeOutNow()
		{
			FadeToVolume(0f, fadeOutTime);
		}

		void ApplyVolume()
		{
			audio.volume = global::MasterAudio.MixerMuted ? 0f : global::MasterAudio.MasterVolumeLevel * volumePercentage * fadeVolume;
		}

		// Sound runs in real time, so delays and fades use the unscaled frame time.
		void Update()
		{
			float dt = Time.unscaledDeltaTime;
			if (scheduled)
			{
				delayLeft -= dt;
				if (delayLeft > 0f)
				{
					return;
				}
				StartNow();
			}
			if (!playing)
			{
				return;
			}
			if (ObjectToFollow != null)
			{
				transform.position = ObjectToFollow.position;
			}
			if (fading)
			{
				fadeVolume = fadeVolume < fadeTarget ? Mathf.Min(fadeTarget, fadeVolume + fadeSpeed * dt) : Mathf.Max(fadeTarget, fadeVolume - fadeSpeed * dt);
				if (fadeVolume == fadeTarget)
				{
					fading = false;
					if (fadeTarget <= 0f)
					{
						Stop();
						return;
					}
				}
			}
			ApplyVolume();
			// Nothing is loaded, so a clip has no length: a sound that does not loop is over on the
			// frame after it started; a looping one plays until it is stopped.
			if (fresh)
			{
				fresh = false;
			}
			else if (!audio.loop)
			{
				Stop();
			}
		}
	}
}
