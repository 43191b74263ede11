// Stand-in for UnityEngine: runs a script in the editor too (no effect here).
namespace UnityEngine
{
	public class ExecuteInEditModeAttribute : System.Attribute
	{
	}
}
