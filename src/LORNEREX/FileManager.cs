using UnityEngine;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace LORNEREX
{
	/// <summary>
	/// Files of the game: zipped data for uploads, and replays stored under persistentDataPath.
	/// </summary>
	public static class FileManager
	{
		/// <summary>
		/// The UTF-8 text, GZip-compressed.
		/// </summary>
		public static byte[] Zip(string aText)
		{
			byte[] raw = Encoding.UTF8.GetBytes(aText ?? string.Empty);
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
				{
					zip.Write(raw, 0, raw.Length);
				}
				return output.ToArray();
			}
		}

		public static void WriteReplay(RecordScore aScore, string aReplayJSON)
		{
			string path = ReplayPath(aScore);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, aReplayJSON);
		}

		public static bool ReplayExists(RecordScore aScore)
		{
			return File.Exists(ReplayPath(aScore));
		}

		// One replay per level and user: replays/replay_<level>_<user id>.json ("local" for an
		// unsaved user).
		static string ReplayPath(RecordScore aScore)
		{
			string user = (aScore.userInfo != null && !string.IsNullOrEmpty(aScore.userInfo.ObjectId)) ? aScore.userInfo.ObjectId : "local";
			return Path.Combine(Path.Combine(Application.persistentDataPath, "replays"), "replay_" + aScore.level + "_" + user + ".json");
		}
	}
}
