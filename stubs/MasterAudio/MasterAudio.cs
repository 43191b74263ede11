// Stand-in for MasterAudio: sound groups (made on first use), their voices, custom events, playlists and volumes kept as state; nothing is loaded or heard.
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class MasterAudio : MonoBehaviour
{
	// One voice of a group, as GetGroupInfo lists them.
	public class AudioInfo
	{
		public SoundGroupVariation variation;
		public AudioSource source;

		public AudioInfo(SoundGroupVariation variation)
		{
			this.variation = variation;
			source = variation.audio;
		}
	}

	// Playlists that PlaylistController.ChangePlaylist finds by name; the host may fill it.
	public static readonly List<Playlist> MusicPlaylists = new List<Playlist>();

	static MasterAudio instance;
	static readonly Dictionary<string, AudioGroupInfo> groups = new Dictionary<string, AudioGroupInfo>();
	static readonly List<ICustomEventReceiver> receivers = new List<ICustomEventReceiver>();
	static readonly List<GameObject> receiverObjects = new List<GameObject>();

	static void ResetStandIn()
	{
		MusicPlaylists.Clear();
		instance = null;
		groups.Clear();
		receivers.Clear();
		receiverObjects.Clear();
		MasterVolumeLevel = 1f;
		PlaylistMasterVolume = 1f;
		MixerMuted = false;
	}

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	/// <summary>
	/// Always true in this stub, even before any MasterAudio object exists; MasterAudio answers
	/// false until its sounds are set up.
	/// </summary>
	public static bool SoundsReady { get { return true; } }

	public static float MasterVolumeLevel { get; set; } = 1f;

	public static float PlaylistMasterVolume { get; set; } = 1f;

	public static bool MixerMuted { get; set; }

	// Every group the game names is in its MasterAudio prefab, so any name makes one here.
	public static bool SoundGroupExists(string sType)
	{
		return Group(sType) != null;
	}

	public static AudioGroupInfo GetGroupInfo(string sType)
	{
		return Group(sType);
	}

	static AudioGroupInfo Group(string sType)
	{
		if (string.IsNullOrEmpty(sType))
		{
			return null;
		}
		AudioGroupInfo g;
		if (!groups.TryGetValue(sType, out g))
		{
			g = new AudioGroupInfo(sType);
			groups[sType] = g;
		}
		// Voices destroyed with their object are dropped.
		g._sources.RemoveAll(s => s.variation == null);
		return g;
	}

	// The voices hang under the MasterAudio object, which is kept across level loads; one is made
	// when the scene has none.
	static Transform Holder()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("MasterAudio");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<MasterAudio>();
		}
		return instance.transform;
	}

	static PlaySoundResult Play(string sType, float volume, float? pitch, float delay, string variationName, Transform source, bool follow, Vector3? position)
	{
		AudioGroupInfo g = Group(sType);
		if (g == null)
		{
			return null;
		}
		bool named = !string.IsNullOrEmpty(variationName);
		SoundGroupVariation v = null;
		foreach (AudioInfo info in g._sources)
		{
			// When every voice is busy, or none has the asked-for name, a new voice is made, so a
			// group has no limit on its voices; MasterAudio groups hold only the variations set up
			// in their prefab.
			if (!info.variation.IsBusy && (!named || info.variation.name == variationName))
			{
				v = info.variation;
				break;
			}
		}
		if (v == null)
		{
			GameObject go = new GameObject(named ? variationName : sType);
			go.transform.parent = Holder();
			go.AddComponent<AudioSource>();
			v = go.AddComponent<SoundGroupVariation>();
			g._sources.Add(new AudioInfo(v));
		}
		v.Begin(g, volume, pitch.HasValue ? pitch.Value : 1f, delay, source, follow, position);
		PlaySoundResult result = new PlaySoundResult();
		result.SoundPlayed = true;
		result.SoundScheduled = delay > 0f;
		result.ActingVariation = v;
		return result;
	}

	static bool Played(PlaySoundResult result)
	{
		return result != null && result.SoundPlayed;
	}

	public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
	{
		// isChaining and isSingleSubscribedPlay are ignored in this stub.
		return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, false, null);
	}

	public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Played(PlaySound(sType, volumePercentage, pitch, delaySoundTime, variationName));
	}

	public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans = null, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
	{
		return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, false, null);
	}

	public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans = null, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Played(PlaySound3DAtTransform(sType, sourceTrans, volumePercentage, pitch, delaySoundTime, variationName));
	}

	public static bool PlaySound3DAndForget(string sType, Transform sourceTrans = null, bool attachToSource = false, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Played(Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, attachToSource, null));
	}

	public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans = null, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, sourceTrans, true, null);
	}

	public static PlaySoundResult PlaySound3DAtVector3(string sType, Vector3 sourcePosition, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
	{
		return Play(sType, volumePercentage, pitch, delaySoundTime, variationName, null, false, sourcePosition);
	}

	public static void StopAllOfSound(string sType)
	{
		FadeOut(sType, null, 0f);
	}

	// Called with the group name only, it stops the group at once.
	public static void FadeOutAllOfSound(string sType, float fadeTime = 0f)
	{
		FadeOut(sType, null, fadeTime);
	}

	public static void FadeOutSoundGroupOfTransform(Transform sourceTrans, string sType, float fadeTime)
	{
		if (sourceTrans != null)
		{
			FadeOut(sType, sourceTrans, fadeTime);
		}
	}

	public static void StopAllSoundsOfTransform(Transform sourceTrans)
	{
		if (sourceTrans == null)
		{
			return;
		}
		foreach (string sType in new List<string>(groups.Keys))
		{
			FadeOut(sType, sourceTrans, 0f);
		}
	}

	// Fades out (or, with no fade time, stops) the group's voices, only those of one transform when
	// one is given.
	static void FadeOut(string sType, Transform sourceTrans, float fadeTime)
	{
		AudioGroupInfo g = Group(sType);
		if (g == null)
		{
			return;
		}
		foreach (AudioInfo info in g._sources)
		{
			SoundGroupVariation v = info.variation;
			if (sourceTrans != null && v.ObjectToTriggerFrom != sourceTrans)
			{
				continue;
			}
			if (fadeTime > 0f)
			{
				v.FadeToVolume(0f, fadeTime);
			}
			else
			{
				v.Stop();
			}
		}
	}

	internal static Playlist GrabPlaylist(string playlistName)
	{
		foreach (Playlist p in MusicPlaylists)
		{
			if (p.playlistName == playlistName)
			{
				return p;
			}
		}
		// An unknown playlist name gives a new empty playlist in this stub; MasterAudio finds no
		// playlist for it.
		Playlist made = new Playlist(playlistName);
		MusicPlaylists.Add(made);
		return made;
	}

	public static void StopPlaylist(string playlistControllerName)
	{
		PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
		if (pc != null)
		{
			pc.StopPlaylist();
		}
	}

	public static void StopAllPlaylists()
	{
		foreach (PlaylistController pc in PlaylistController.Instances)
		{
			pc.StopPlaylist();
		}
	}

	public static void TriggerRandomPlaylistClip(string playlistControllerName)
	{
		PlaylistController pc = PlaylistController.InstanceByName(playlistControllerName);
		if (pc != null)
		{
			pc.PlayRandomSong();
		}
	}

	public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
	{
		foreach (PlaylistController pc in PlaylistController.Instances)
		{
			pc.FadeToVolume(targetVolume, fadeTime);
		}
	}

	// Any event name may be fired here, so every name exists.
	public static bool CustomEventExists(string customEventName)
	{
		return !string.IsNullOrEmpty(customEventName);
	}

	public static void AddCustomEventReceiver(ICustomEventReceiver receiver, GameObject receiverObject)
	{
		if (receiver != null && !receivers.Contains(receiver))
		{
			receivers.Add(receiver);
			receiverObjects.Add(receiverObject);
		}
	}

	public static void RemoveCustomEventReceiver(ICustomEventReceiver receiver)
	{
		int i = receivers.IndexOf(receiver);
		if (i >= 0)
		{
			receivers.RemoveAt(i);
			receiverObjects.RemoveAt(i);
		}
	}

	// Every registered receiver that subscribes to the event gets it, unless its object was destroyed.
	public static void FireCustomEvent(string customEventName, Vector3 eventOrigin)
	{
		// eventOrigin is ignored in this stub; MasterAudio also applies each receiver's receive
		// mode, such as a distance from the origin.
		List<ICustomEventReceiver> now = new List<ICustomEventReceiver>(receivers);
		List<GameObject> objects = new List<GameObject>(receiverObjects);
		for (int i = 0; i < now.Count; i++)
		{
			if (!ReferenceEquals(objects[i], null) && objects[i] == null)
			{
				continue;
			}
			if (now[i].SubscribesToEvent(customEventName))
			{
				now[i].ReceiveEvent(customEventName);
			}
		}
	}
}
