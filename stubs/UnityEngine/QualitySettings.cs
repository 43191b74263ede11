// Stand-in for UnityEngine: rendering quality settings, held as values.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }

		static void ResetStandIn() { antiAliasing = 0; }
	}
}
