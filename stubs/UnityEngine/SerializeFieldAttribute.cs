// Stand-in for UnityEngine: marks a private field as saved with the object (Instantiate copies it).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class SerializeFieldAttribute : System.Attribute
	{
	}
}
