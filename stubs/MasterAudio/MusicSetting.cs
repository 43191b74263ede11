// Stand-in for MasterAudio: one song of a playlist.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MusicSetting
	{
		public AudioClip clip;
	}
}
