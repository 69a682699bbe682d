// Stand-in helper (UnityEngine internals): message methods found by name through reflection (public or not, on the script's type and its bases), SendMessage, and per-call exception logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		// Methods with this name taking 0 or 1 plain parameter, most derived first, stopping at the engine's MonoBehaviour.
		internal static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] found;
			if (s_cache.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || (ps.Length == 1 && (ps[0].ParameterType.IsByRef || ps[0].IsOut))) continue;
					list.Add(m);
				}
			}
			found = list.ToArray();
			s_cache[(type, name)] = found;
			return found;
		}

		// The method a message with (or without) an argument goes to: with an argument, a one-parameter method that
		// accepts it, else a parameterless one; without, a parameterless one, else a one-parameter one (given its default).
		internal static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Find(type, name);
			if (ms.Length == 0) return null;
			MethodInfo none = null, one = null, oneFitting = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				if (one == null) one = m;
				object converted;
				if (oneFitting == null && hasArg && TryConvert(arg, ps[0].ParameterType, out converted)) oneFitting = m;
			}
			if (hasArg) return oneFitting ?? none ?? one;
			return none ?? one;
		}

		static bool TryConvert(object arg, Type to, out object result)
		{
			result = arg;
			if (arg == null)
			{
				if (to.IsValueType && Nullable.GetUnderlyingType(to) == null) result = Activator.CreateInstance(to);
				return true;
			}
			if (to.IsInstanceOfType(arg)) return true;
			try
			{
				if (to.IsEnum && (arg is IConvertible)) { result = Enum.ToObject(to, arg); return true; }
				if (to.IsPrimitive && (arg is IConvertible) && arg.GetType().IsPrimitive) { result = Convert.ChangeType(arg, to); return true; }
			}
			catch (Exception) { }
			return false;
		}

		// Calls m on target with the argument when m takes one. Exceptions are logged, as the engine does; returns false then.
		internal static bool Invoke(MonoBehaviour target, MethodInfo m, object arg, bool hasArg, out object result)
		{
			result = null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				object converted;
				if (!TryConvert(hasArg ? arg : null, ps[0].ParameterType, out converted))
				{
					Console.Error.WriteLine("Failed to call function " + m.Name + " of class " + target.GetType().FullName + "\nCalling function " + m.Name + " with the wrong argument type " + (arg == null ? "null" : arg.GetType().FullName));
					return false;
				}
				args = new object[] { converted };
			}
			try
			{
				result = m.Invoke(target, args);
				return true;
			}
			catch (TargetInvocationException e)
			{
				EngineHost.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				EngineHost.LogException(e);
			}
			return false;
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_cache0 = new Dictionary<(Type, string), MethodInfo>();

		// The parameterless method with this name, or null.
		internal static MethodInfo Find0(Type type, string name)
		{
			MethodInfo found;
			if (s_cache0.TryGetValue((type, name), out found)) return found;
			foreach (MethodInfo m in Find(type, name))
				if (m.GetParameters().Length == 0) { found = m; break; }
			s_cache0[(type, name)] = found;
			return found;
		}

		// A message from the frame loop (Awake, Start, Update, ...): parameterless; an IEnumerator result runs as a coroutine.
		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find0(mb.GetType(), name);
			if (m == null) return;
			object result;
			try
			{
				result = m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.LogException(e.InnerException ?? e);
				return;
			}
			catch (Exception e)
			{
				EngineHost.LogException(e);
				return;
			}
			if (result is IEnumerator && Object.IsAlive(mb)) CoroutineRunner.Start(mb, (IEnumerator)result, null);
		}

		// SendMessage: every script on an active object that has the method gets it (disabled scripts too).
		internal static void Send(GameObject go, string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			if (!Object.IsAlive(go) || methodName == null) return;
			bool received = false;
			if (go.activeInHierarchy && !go.IsAsset)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (!Object.IsAlive(mb)) continue;
					MethodInfo m = Pick(mb.GetType(), methodName, value, hasArg);
					if (m == null) continue;
					received = true;
					object result;
					if (Invoke(mb, m, value, hasArg, out result) && result is IEnumerator && Object.IsAlive(mb))
						CoroutineRunner.Start(mb, (IEnumerator)result, null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
		}
	}
}
