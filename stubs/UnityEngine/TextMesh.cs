// Stand-in for UnityEngine: 3D text as state; its renderer's bounds grow with the text.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;

		// A plain font metric: a line is characterSize * fontSize / 10 high (13 when fontSize is 0), a character half as wide.
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int widest = 0;
			foreach (string l in lines) widest = System.Math.Max(widest, l.Length);
			float lineHeight = characterSize * (fontSize > 0 ? fontSize : 13) * 0.1f;
			return new Bounds(Vector3.zero, new Vector3(widest * lineHeight * 0.5f, lines.Length * lineHeight, 0f));
		}
	}
}
