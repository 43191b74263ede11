// Stand-in for UnityEngine: the copying behind Object.Instantiate: a GameObject tree with its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null)
			{
				Object copy = original.CopyOf();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject g in root.Tree(true)) Engine.Activation(g, true);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name);
			map[source] = g;
			map[source.transform] = g.transform;
			g.tag = source.tag;
			g.layer = source.layer;
			g.isStatic = source.isStatic;
			g.hideFlags = source.hideFlags;
			g.active = source.active;
			if (parent != null) g.transform.SetParent(parent, false);
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = Engine.Create(c.GetType());
				g.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		// Stand-in components keep all their fields; a game script keeps what Unity saves: public or
		// [SerializeField] fields of saveable types. Arrays, lists and [Serializable] classes are copied.
		static void CopyFields(object source, object copy, Dictionary<object, object> map)
		{
			bool standIn = source.GetType().Assembly == typeof(Object).Assembly;
			if (source is Behaviour) ((Behaviour)copy).on = ((Behaviour)source).on;
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!standIn && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeFieldAttribute), false)) || !Saveable(f.FieldType))) continue;
					f.SetValue(copy, Copy(f.GetValue(source), map));
				}
		}

		static bool Saveable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Saveable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saveable(t.GetGenericArguments()[0]);
			return Plain(t);
		}

		static bool Plain(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// A reference into the copied tree points at the copy (a delegate's target too); containers and plain data are copied.
		static object Copy(object value, Dictionary<object, object> map)
		{
			// A null plain-class field stays null in the copy, while Unity's serialization puts a
			// new default instance there.
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object done;
			// A plain object reached through two fields is copied once and both copies share it,
			// unlike Unity, which gives each serialized field its own copy.
			if (map.TryGetValue(value, out done)) return done;
			if (value is Object) return value;
			Type t = value.GetType();
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				map[value] = a;
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(Copy(item, map));
				return list;
			}
			Delegate d = value as Delegate;
			if (d != null && d.Target != null && map.TryGetValue(d.Target, out done)) return Delegate.CreateDelegate(t, done, d.Method);
			if (!Plain(t)) return value;
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			map[value] = copy;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(Fields)) f.SetValue(copy, Copy(f.GetValue(value), map));
			return copy;
		}
	}
}
