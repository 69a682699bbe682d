// Stand-in for the engine's GameObject (UnityEngine): component list, active state, tag/layer, Find, GetComponent* and AddComponent, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds the component list with the Transform first, the object's own active flag and the
	/// asset flag. activeInHierarchy and IsAsset walk up the parents, and SetActive hands a change
	/// of the hierarchy state to Lifecycle. The GetComponent searches read the list directly or
	/// recurse through child transforms.
	/// </summary>
	public sealed class GameObject : Object
	{
		// Index 0 is always the Transform (or RectTransform).
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		// Made by EngineHost.NewPrefab: this object and everything under it is an asset, not in the scene.
		internal bool m_assetRoot;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object", false, false) { }

		public GameObject(string name) : this(name, false, false) { }

		internal GameObject(string name, bool rectTransform, bool asset)
		{
			this.name = name;
			m_assetRoot = asset;
			Lifecycle.CreateComponent(rectTransform ? typeof(RectTransform) : typeof(Transform), this, false);
			if (!asset) EngineHost.Register(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
		/// others.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_tag; }
			// Any string is stored here, while Unity logs an error and keeps the old tag when the
			// tag is not defined.
			set { m_tag = value; }
		}

		/// <summary>
		/// This is a plain string comparison, so an undefined tag gives false with no error, where
		/// Unity logs an error.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_parent)
					if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}

		// True for prefabs/assets (made with EngineHost.NewPrefab, or placed under one): no messages, not found by Find.
		internal bool IsAsset
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.m_parent)
					if (t.gameObject.m_assetRoot) return true;
				return false;
			}
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Lifecycle.ActiveChanged(this, now);
		}

		public static GameObject Find(string name) { return EngineHost.FindGameObject(name); }

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return Lifecycle.AddComponent(this, componentType); }

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
			{
				Type t = c.GetType();
				if (t.Name == type || t.FullName == type) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			Component c = FindInChildren(this, typeof(T), false);
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponentInChildren(Type type) { return FindInChildren(this, type, false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(this, typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
			return result;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(this, type, includeInactive, found);
			Component[] result = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.m_components)
					if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		static Component FindInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return null;
			foreach (Component c in go.m_components)
				if (type.IsInstanceOfType(c)) return c;
			foreach (Transform child in go.transform.m_children)
			{
				Component c = FindInChildren(child.gameObject, type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> into)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
				if (type.IsInstanceOfType(c)) into.Add(c);
			foreach (Transform child in go.transform.m_children)
				CollectInChildren(child.gameObject, type, includeInactive, into);
		}

		// ---- messages ----

		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options); }
	}
}
