// Stand-in for UnityEngine: a 1024x768 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		/// <summary>
		/// Fixed here; Unity reports the device's dpi, or 0 if unknown.
		/// </summary>
		public static float dpi { get { return 160f; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

		static Screen() { ResetState(); }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void ResetState() { SetResolution(1024, 768, true); }
	}
}
