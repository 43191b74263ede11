// Stand-in for UnityEngine: a line's points, widths and colours as state.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		/// <summary>
		/// Unity has no such public field; there the points are reached through SetPosition,
		/// GetPositions and positionCount.
		/// </summary>
		public Vector3[] positions = new Vector3[0];
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public void SetVertexCount(int count)
		{
			Vector3[] next = new Vector3[System.Math.Max(0, count)];
			System.Array.Copy(positions, next, System.Math.Min(positions.Length, next.Length));
			positions = next;
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
