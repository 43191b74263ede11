// Stand-in for UnityEngine: Resources.Load: prefabs registered in Engine.Resources, text data from src/Resources, else blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string dataFolder;

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			Object prefab;
			if (Engine.Resources.TryGetValue(path, out prefab) && prefab != null)
			{
				if (type.IsInstanceOfType(prefab)) return prefab;
				GameObject g = prefab is Component ? ((Component)prefab).gameObject : prefab as GameObject;
				if (g != null && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
				if (g != null && type == typeof(GameObject)) return g;
			}
			string key = path + "|" + type.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
			// A path that matches nothing gives a text asset read from disk or a blank placeholder
			// here, where Unity's Resources.Load returns null.
			asset = ReadText(path, type) ?? Placeholder(path.Substring(path.LastIndexOf('/') + 1), type);
			if (asset != null) loaded[key] = asset;
			return asset;
		}

		// The game's data files: src/Resources/<path>.json|.txt|.bytes, found above the program's folder.
		static TextAsset ReadText(string path, Type type)
		{
			if (type != typeof(Object) && type != typeof(TextAsset)) return null;
			if (dataFolder == null)
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null && dataFolder == null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) dataFolder = Path.Combine(d.FullName, "src", "Resources");
			if (dataFolder == null) return null;
			foreach (string ext in new[] { ".json", ".txt", ".bytes" })
			{
				string file = Path.Combine(dataFolder, path + ext);
				if (File.Exists(file))
				{
					TextAsset t = new TextAsset(File.ReadAllBytes(file));
					t.name = Path.GetFileName(path);
					return t;
				}
			}
			return null;
		}

		// Missing art: a blank object of the asked type, named after the last part of the path.
		static Object Placeholder(string name, Type type)
		{
			Object o;
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = new GameObject(name);
				g.asset = true;
				Engine.objects.Remove(g);
				if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return g.AddComponent(type);
				if (typeof(Component).IsAssignableFrom(type)) return null;
				o = g;
			}
			else if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2);
			else if (type == typeof(AudioClip)) o = new AudioClip();
			else if (type == typeof(Material)) o = new Material();
			else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) o = ScriptableObject.CreateInstance(type);
			else if (type.IsAbstract) return null;
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Nothing is unloaded, and the operation is already done when returned, unlike Unity,
			// which frees unused assets asynchronously.
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		/// <summary>
		/// This stub's UnloadAsset has an empty body, while Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		internal static void ResetState()
		{
			loaded.Clear();
		}
	}
}
