// Stand-in for UnityEngine: immediate-mode GUI; nothing is drawn and no button is ever clicked.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text) { }
		public static bool Button(string text) { return false; }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}
}
