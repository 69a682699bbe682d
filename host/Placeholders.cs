// The blank placeholders a scene would have assigned: every serialized object field still unset gets a blank child.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Placeholders
{
	static readonly Assembly GameAssembly = typeof(Game).Assembly;

	// For each serialized field of the component (public or [SerializeField], not [NonSerialized], static or
	// readonly) whose type is a GameObject or a non-abstract component and which is still null: a blank child
	// named after the field, holding a component of that type (a GameObject field gets the child itself).
	// Placeholders of the game's own classes are filled in turn, down to the given depth. A field of a singleton
	// class (one the scene holds once and the code finds itself) gets the one under the same root, else stays
	// null; fields named in skip stay null. Made under an inactive root, placeholders wake with it.
	public static void Fill(Component owner, int depth = 2, params string[] skip)
	{
		if (owner == null || depth <= 0) return;
		var skipped = new HashSet<string>(skip);
		foreach (FieldInfo f in SerializedFields(owner.GetType()))
		{
			if (skipped.Contains(f.Name)) continue;
			Type t = f.FieldType;
			bool isObject = t == typeof(GameObject);
			if (!isObject && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition)) continue;
			if (f.GetValue(owner) as Object != null) continue;
			if (IsSingleton(t))
			{
				Transform root = owner.transform;
				while (root.parent != null) root = root.parent;
				Component[] found = root.GetComponentsInChildren(t, true);
				if (found.Length > 0) f.SetValue(owner, found[0]);
				continue;
			}

			var child = new GameObject(f.Name);
			child.transform.SetParent(owner.transform, false);
			if (isObject) { f.SetValue(owner, child); continue; }
			Component c = t == typeof(Transform) ? child.transform : child.AddComponent(t);
			if (c == null) { Object.DestroyImmediate(child); continue; }
			f.SetValue(owner, c);
			if (t.Assembly == GameAssembly) Fill(c, depth - 1);
		}
	}

	// A game class with a static GetInstance is found by the code itself (and a blank one would take its place).
	static bool IsSingleton(Type t)
	{
		return t.Assembly == GameAssembly && t.GetMethod("GetInstance", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null) != null;
	}

	// The fields the engine would serialize on a script, from its type up to the engine's base classes.
	static IEnumerable<FieldInfo> SerializedFields(Type type)
	{
		for (Type t = type; t != null && t.Assembly == GameAssembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
			}
	}
}
