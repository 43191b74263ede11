// Stand-in for MasterAudio: a playlist controller that keeps its playlist, current song, volume and state; a song of known length ends on its own, fires SongEnded and the next one plays.
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class PlaylistController : MonoBehaviour
{
	public enum PlaylistStates
	{
		Stopped,
		Playing,
		Paused,
		Crossfading
	}

	public delegate void SongEndedEventHandler(string songName);

	public event SongEndedEventHandler SongEnded;

	public float playlistVolume = 1f;

	static readonly List<PlaylistController> instances = new List<PlaylistController>();

	Playlist currentPlaylist;
	AudioClip currentClip;
	int songIndex = -1;
	PlaylistStates state = PlaylistStates.Stopped;
	bool fading;
	float fadeTarget;
	float fadeSpeed;
	Action fadeDone;

	static void ResetStandIn()
	{
		instances.Clear();
	}

	public static List<PlaylistController> Instances
	{
		get
		{
			instances.RemoveAll(p => p == null);
			return instances;
		}
	}

	public static PlaylistController InstanceByName(string playlistControllerName)
	{
		foreach (PlaylistController pc in Instances)
		{
			if (pc.name == playlistControllerName)
			{
				return pc;
			}
		}
		return null;
	}

	void Awake()
	{
		if (GetComponent<AudioSource>() == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		if (!instances.Contains(this))
		{
			instances.Add(this);
		}
	}

	void OnDestroy()
	{
		instances.Remove(this);
	}

	public AudioSource CurrentPlaylistSource { get { return audio; } }

	public Playlist CurrentPlaylist { get { return currentPlaylist; } }

	public AudioClip CurrentPlaylistClip { get { return currentClip; } }

	public PlaylistStates PlaylistState { get { return state; } }

	// Loads the playlist (made empty on first use) and plays its first song, or with false plays
	// nothing until a song is triggered.
	public void ChangePlaylist(string playlistName, bool playFirstClip = true)
	{
		StopPlaylist();
		currentPlaylist = MasterAudio.GrabPlaylist(playlistName);
		if (playFirstClip && currentPlaylist.MusicSettings.Count > 0)
		{
			PlaySong(0);
		}
	}

	public bool TriggerPlaylistClip(string clipName)
	{
		if (currentPlaylist != null)
		{
			for (int i = 0; i < currentPlaylist.MusicSettings.Count; i++)
			{
				AudioClip clip = currentPlaylist.MusicSettings[i].clip;
				if (clip != null && clip.name == clipName)
				{
					PlaySong(i);
					return true;
				}
			}
		}
		Debug.LogWarning("PlaylistController '" + name + "' has no song named '" + clipName + "' in its current playlist.");
		return false;
	}

	public void PlayRandomSong()
	{
		if (currentPlaylist != null && currentPlaylist.MusicSettings.Count > 0)
		{
			PlaySong(UnityEngine.Random.Range(0, currentPlaylist.MusicSettings.Count));
		}
	}

	void PlaySong(int index)
	{
		songIndex = index;
		currentClip = currentPlaylist.MusicSettings[index].clip;
		state = PlaylistStates.Playing;
		AudioSource source = audio;
		source.time = 0f;
		ApplyVolume();
		source.Play();
	}

	public void StopPlaylist(bool onlyFadingClip = false)
	{
		if (state != PlaylistStates.Stopped)
		{
			audio.Stop();
		}
		state = PlaylistStates.Stopped;
		currentClip = null;
		songIndex = -1;
	}

	public void PausePlaylist()
	{
		if (state == PlaylistStates.Playing)
		{
			state = PlaylistStates.Paused;
			audio.Pause();
		}
	}

	// Moves playlistVolume to the target over fadeTime seconds, then calls back.
	public void FadeToVolume(float targetVolume, float fadeTime, Action callback = null)
	{
		if (fadeTime <= 0f)
		{
			fading = false;
			playlistVolume = targetVolume;
			if (callback != null)
			{
				callback();
			}
			return;
		}
		fadeTarget = targetVolume;
		fadeSpeed = Mathf.Abs(targetVolume - playlistVolume) / fadeTime;
		fadeDone = callback;
		fading = true;
	}

	void ApplyVolume()
	{
		audio.volume = playlistVolume * MasterAudio.PlaylistMasterVolume;
	}

	// Music runs in real time. The song's place is the AudioSource's time, which scripts may move.
	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (fading)
		{
			playlistVolume = playlistVolume < fadeTarget ? Mathf.Min(fadeTarget, playlistVolume + fadeSpeed * dt) : Mathf.Max(fadeTarget, playlistVolume - fadeSpeed * dt);
			if (playlistVolume == fadeTarget)
			{
				fading = false;
				Action done = fadeDone;
				fadeDone = null;
				if (done != null)
				{
					done();
				}
			}
		}
		ApplyVolume();
		if (state != PlaylistStates.Playing || currentClip == null)
		{
			return;
		}
		AudioSource source = audio;
		source.time += dt;
		// A clip of no known length (nothing is loaded) plays until it is stopped or replaced.
		if (currentClip.length <= 0f || source.time < currentClip.length)
		{
			return;
		}
		string ended = currentClip.name;
		PlaySong((songIndex + 1) % currentPlaylist.MusicSettings.Count);
		if (SongEnded != null)
		{
			SongEnded(ended);
		}
	}
}
