// Stand-in for UnityEngine: scene lighting settings, held as values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }

		static void ResetStandIn() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); }
		static RenderSettings() { ResetStandIn(); }
	}
}
