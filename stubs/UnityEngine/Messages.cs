// Stand-in for UnityEngine: finds and calls a script's message methods (Update, SendMessage...) by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The methods of that name with none or one parameter, any access level, most derived first.
		static MethodInfo[] Find(Type type, string name)
		{
			lock (cache)
			{
				Dictionary<string, MethodInfo[]> byName;
				if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
				MethodInfo[] found;
				if (byName.TryGetValue(name, out found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(All))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
							&& !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
							list.Add(m);
				return byName[name] = list.ToArray();
			}
		}

		static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = Find(type, name);
			if (hasArg)
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
				}
			foreach (MethodInfo m in methods) if (m.GetParameters().Length == 0) return m;
			return methods.Length > 0 ? methods[0] : null;
		}

		// Calls the method and answers whether there was one; an exception is logged, as Unity does.
		internal static bool TryInvoke(object target, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo m = Pick(target.GetType(), name, arg, hasArg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg != null && pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static object Invoke(object target, string name, object arg, bool hasArg)
		{
			object result;
			TryInvoke(target, name, arg, hasArg, out result);
			return result;
		}

		// A message that is a coroutine (IEnumerator Start...) runs as one.
		internal static bool Call(object target, string name, object arg, bool hasArg)
		{
			object result;
			if (!TryInvoke(target, name, arg, hasArg, out result)) return false;
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = target as MonoBehaviour;
			if (routine != null && mb != null) Engine.StartRoutine(mb, routine, name);
			return true;
		}

		internal static void Call(object target, string name) { Call(target, name, null, false); }
	}
}
