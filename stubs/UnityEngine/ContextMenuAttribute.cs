// Stand-in for UnityEngine: an editor menu item for a method (no effect here).
namespace UnityEngine
{
	public class ContextMenuAttribute : System.Attribute
	{
		public readonly string menuItem;

		public ContextMenuAttribute(string itemName) { menuItem = itemName; }
	}
}
