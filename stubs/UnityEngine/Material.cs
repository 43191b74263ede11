// Stand-in for UnityEngine: a material's shader and named properties (colours, floats, textures) as state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		int tablesOf;

		/// <summary>
		/// Unity's Material has no public parameterless constructor; this one makes a Diffuse
		/// shader itself.
		/// </summary>
		public Material() : this(new Shader("Diffuse")) { }
		public Material(Shader shader)
		{
			this.shader = shader;
			tablesOf = GetInstanceID();
			colors["_Color"] = Color.white;
		}
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = source.colors;
			floats = source.floats;
			textures = source.textures;
			offsets = source.offsets;
			scales = source.scales;
			Own();
		}

		// A copy (by the constructor above or by Instantiate) takes its own tables before its first change.
		void Own()
		{
			if (tablesOf == GetInstanceID()) return;
			tablesOf = GetInstanceID();
			colors = new Dictionary<string, Color>(colors);
			floats = new Dictionary<string, float>(floats);
			textures = new Dictionary<string, Texture>(textures);
			offsets = new Dictionary<string, Vector2>(offsets);
			scales = new Dictionary<string, Vector2>(scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		// A property exists once set (a material always has _Color and _MainTex).
		public bool HasProperty(string propertyName)
		{
			// Only names already set count, apart from _MainTex, and an offset or scale alone does
			// not. The shader is never consulted, unlike Unity, where the shader's declared
			// properties decide.
			return propertyName == "_MainTex" || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value) { Own(); colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.clear; }
		public void SetFloat(string propertyName, float value) { Own(); floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture value) { Own(); textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { Own(); offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { Own(); scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}
}
