// Stand-in for MasterAudio: a named playlist of songs; the host fills MasterAudio.MusicPlaylists, else a playlist is made empty on first use.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
	public class Playlist
	{
		public string playlistName;
		public float crossFadeTime = 1f;
		public List<MusicSetting> MusicSettings = new List<MusicSetting>();

		public Playlist()
		{
		}

		public Playlist(string playlistName)
		{
			this.playlistName = playlistName;
		}
	}
}
