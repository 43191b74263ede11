// Stand-in for UnityEngine: editor visibility and saving flags of an object (kept, no effect).
namespace UnityEngine
{
	[System.Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 52
	}
}
