// Stand-in for UnityEngine: hides a field in the editor (no effect here).
namespace UnityEngine
{
	public class HideInInspectorAttribute : System.Attribute
	{
	}
}
