// Stand-in for UnityEngine: the editor's range of a number field (no effect here).
namespace UnityEngine
{
	public class RangeAttribute : System.Attribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
