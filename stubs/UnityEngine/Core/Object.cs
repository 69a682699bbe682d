// Stand-in for the engine's Object (UnityEngine): identity, names, "destroyed equals null", and the Destroy/Instantiate/Find entry points.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		readonly int m_id;
		string m_name;
		internal bool m_destroyed;
		// Set by DontDestroyOnLoad: the root survives a Single scene load.
		internal bool keepOnLoad;

		public Object()
		{
			m_id = -(++s_nextId);
		}

		public string name
		{
			// A destroyed object still returns its name here, while Unity throws
			// MissingReferenceException.
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_id; }

		public override string ToString()
		{
			if (m_destroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		internal static bool IsAlive(Object o) { return (object)o != null && !o.m_destroyed; }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null) return false;
			return this == o;
		}

		public override int GetHashCode() { return m_id; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !IsAlive(x), yNull = !IsAlive(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		public static void Destroy(Object obj) { Lifecycle.Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Lifecycle.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Lifecycle.DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Lifecycle.DestroyImmediate(obj, allowDestroyingAssets); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (!IsAlive(target)) return;
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if ((object)go == null) { target.keepOnLoad = true; return; }
			if ((object)go.transform.m_parent != null)
			{
				Console.Error.WriteLine("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects. (" + go.name + ")");
				return;
			}
			go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, true, position, rotation); }

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = EngineHost.FindLive(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = EngineHost.FindLive(type, false);
			Object[] result = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = EngineHost.FindLive(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) result[i] = (T)found[i];
			return result;
		}
	}
}
