// Stand-in helper (UnityEngine internals): which fields the engine serializes, the defaults a loaded object gets, and the field copy Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		// Nesting depth of plain serializable classes the engine follows.
		const int MaxDepth = 7;

		internal enum Kind { None, Value, ObjectRef, Array, List, Composite, Collection }

		static readonly Dictionary<Type, Kind> s_kinds = new Dictionary<Type, Kind>();
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_engine = typeof(Object).Assembly;

		internal static bool IsEngineType(Type t) { return t.Assembly == s_engine; }

		static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(ScriptableObject);
		}

		static bool IsForeignLibrary(Type t)
		{
			string ns = t.Namespace ?? "";
			return t.Assembly == typeof(object).Assembly || ns.StartsWith("System") || ns.StartsWith("Microsoft")
				|| ns.StartsWith("Boo") || ns.StartsWith("UnityScript");
		}

		internal static Kind Classify(Type t)
		{
			Kind k;
			if (s_kinds.TryGetValue(t, out k)) return k;
			s_kinds[t] = Kind.None; // guards recursive element types
			k = ClassifyUncached(t);
			s_kinds[t] = k;
			return k;
		}

		static Kind ClassifyUncached(Type t)
		{
			if (t == typeof(string) || t.IsEnum || (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr))) return Kind.Value;
			if (typeof(Object).IsAssignableFrom(t)) return Kind.ObjectRef;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) return Kind.None;
			if (t.IsArray)
			{
				if (t.GetArrayRank() != 1) return Kind.None;
				return IsElement(t.GetElementType()) ? Kind.Array : Kind.None;
			}
			if (t.IsGenericType)
			{
				Type def = t.GetGenericTypeDefinition();
				if (def == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]) ? Kind.List : Kind.None;
				if (def == typeof(Dictionary<,>) || def == typeof(HashSet<>)) return Kind.Collection;
				return Kind.None;
			}
			if (IsEngineType(t)) return t.IsValueType ? Kind.Value : (t.IsAbstract || typeof(YieldInstruction).IsAssignableFrom(t) ? Kind.None : Kind.Composite);
			if (t.IsAbstract || t.IsInterface || IsForeignLibrary(t)) return Kind.None;
			if ((t.Attributes & TypeAttributes.Serializable) != 0) return Kind.Composite;
			return Kind.None;
		}

		static bool IsElement(Type e)
		{
			Kind k = Classify(e);
			return k == Kind.Value || k == Kind.ObjectRef || k == Kind.Composite;
		}

		// The serialized fields of a type, from it up to (not including) the engine's base classes. Scripts: public or
		// [SerializeField], not [NonSerialized], static or readonly. Engine types: every such instance field.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (s_fields.TryGetValue(type, out result)) return result;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !IsCore(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					Kind k = Classify(f.FieldType);
					if (k == Kind.None || (k == Kind.Collection && !engine)) continue;
					list.Add(f);
				}
			}
			result = list.ToArray();
			s_fields[type] = result;
			return result;
		}

		internal static object NewInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return IsEngineType(t) ? null : RuntimeHelpers.GetUninitializedObject(t);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- defaults: what a script's fields look like after the engine has loaded it ----

		internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0); }

		static void ApplyDefaults(object target, int depth)
		{
			if (target == null || IsEngineType(target.GetType())) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (IsEngineType(f.DeclaringType)) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(target);
				switch (Classify(ft))
				{
					case Kind.Value:
						if (v == null && ft == typeof(string)) f.SetValue(target, "");
						break;
					case Kind.Array:
						if (v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
						break;
					case Kind.List:
						if (v == null) f.SetValue(target, Activator.CreateInstance(ft));
						break;
					case Kind.Composite:
						if (depth >= MaxDepth) break;
						if (ft.IsValueType)
						{
							ApplyDefaults(v, depth + 1);
							f.SetValue(target, v);
						}
						else
						{
							if (v == null)
							{
								v = NewInstance(ft);
								if (v == null) break;
								f.SetValue(target, v);
							}
							ApplyDefaults(v, depth + 1);
						}
						break;
				}
			}
		}

		// ---- copy: Instantiate's field copy, with references into the cloned hierarchy pointed at the clones ----

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(dst.GetType()))
			{
				object v = f.GetValue(src);
				f.SetValue(dst, CopyValue(v, f.FieldType, map, depth));
			}
		}

		static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
		{
			// A null serializable class field stays null in this copy, while Unity's serializer
			// gives such a field a fresh instance.
			if (v == null) return null;
			Type t = v.GetType();
			switch (Classify(declared))
			{
				case Kind.Value:
					return v;
				case Kind.ObjectRef:
					{
						Object mapped;
						return map != null && map.TryGetValue((Object)v, out mapped) ? mapped : v;
					}
				case Kind.Array:
					{
						Array a = (Array)v;
						Type et = declared.GetElementType();
						if (Classify(et) == Kind.Value) return a.Clone();
						Array na = Array.CreateInstance(t.GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth), i);
						return na;
					}
				case Kind.List:
					{
						IList l = (IList)v;
						Type et = declared.GetGenericArguments()[0];
						IList nl = (IList)Activator.CreateInstance(t);
						bool plain = Classify(et) == Kind.Value;
						foreach (object e in l) nl.Add(plain ? e : CopyValue(e, et, map, depth));
						return nl;
					}
				case Kind.Composite:
					{
						if (depth >= MaxDepth) return v;
						// The value's own class is kept when it is serializable, whereas Unity
						// rebuilds a plain field (not SerializeReference) as its declared type.
						Type ct = Classify(t) == Kind.Composite ? t : declared;
						object nv = ct.IsValueType ? Activator.CreateInstance(ct) : NewInstance(ct);
						if (nv == null) return v;
						CopyFields(v, nv, map, depth + 1);
						return nv;
					}
				case Kind.Collection:
					try
					{
						return Activator.CreateInstance(t, v);
					}
					catch (Exception)
					{
						return v;
					}
			}
			return v;
		}
	}
}
