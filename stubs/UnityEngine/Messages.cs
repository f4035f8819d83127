// Part of the engine stand-in: finds message methods (private ones too) by reflection and calls them as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		public static MethodInfo Find(Type type, string name)
		{
			var key = (type, name);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; if (mi.GetParameters().Length == 0) break; }
			cache[key] = m;
			return m;
		}

		// Calls the method on this component; an argument may go to a method without parameters.
		public static object Invoke(object target, string name, object arg)
		{
			var m = Find(target.GetType(), name);
			if (m == null) return null;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		public static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

		public static bool Send(GameObject go, string name, object arg)
		{
			bool received = false;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour && !c.isDestroyed && Has(c, name)) { received = true; Invoke(c, name, arg); }
			return received;
		}
	}
}
