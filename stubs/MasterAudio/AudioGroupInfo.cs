// Stand-in for MasterAudio: a sound group, made on its first use, with the voices (variations) it has made so far.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
	public class AudioGroupInfo
	{
		public string name;
		public List<global::MasterAudio.AudioInfo> _sources = new List<global::MasterAudio.AudioInfo>();

		public AudioGroupInfo(string name)
		{
			this.name = name;
		}
	}
}
