// Stand-in helper (UnityEngine internals): component creation, activation (Awake/OnEnable/OnDisable) and destruction (OnDestroy), as the engine sequences them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Creates components with the owner announced through the thread-static pending fields. It
	/// sends Awake and OnEnable when a script or subtree becomes active, and OnDisable when it
	/// stops being so. It destroys objects at once or through a timed queue that
	/// ProcessPendingDestroys drains, sending OnDisable and then OnDestroy before marking
	/// everything destroyed.
	/// </summary>
	internal static class Lifecycle
	{
		// The GameObject a component being constructed belongs to (read by Component's constructor).
		[ThreadStatic] internal static GameObject s_pendingOwner;
		[ThreadStatic] internal static Type s_pendingType;

		struct Pending
		{
			public Object obj;
			public float due;
		}

		static readonly List<Pending> s_pendingDestroys = new List<Pending>();

		// ---- creation ----

		// Constructs a component of the type on the GameObject (field initializers and constructor run), with the
		// serialization defaults for script fields; no messages.
		internal static Component CreateComponent(Type type, GameObject go, bool applyDefaults)
		{
			Component c;
			GameObject savedOwner = s_pendingOwner;
			Type savedType = s_pendingType;
			s_pendingOwner = go;
			s_pendingType = type;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (Exception e)
			{
				EngineHost.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				return null;
			}
			finally
			{
				s_pendingOwner = savedOwner;
				s_pendingType = savedType;
			}
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (applyDefaults) Serializer.ApplyDefaults(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && !go.IsAsset) EngineHost.Register(mb);
			return c;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!Object.IsAlive(go)) return null;
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsGenericTypeDefinition)
			{
				Console.Error.WriteLine("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName) + " on " + go.name);
				return null;
			}
			if (type == typeof(Transform)) return null;
			if (type == typeof(RectTransform)) return go.transform is RectTransform ? null : ReplaceWithRectTransform(go);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				// Only the first type of each RequireComponent attribute is added here, while
				// Unity adds every type the attribute names.
				Type need = req.m_Type0;
				if (need != null && need != type && go.GetComponent(need) == null) AddComponent(go, need);
			}
			Component c = CreateComponent(type, go, true);
			if ((object)c == null) return null;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && !go.IsAsset && go.activeInHierarchy) Wake(mb);
			return c;
		}

		// AddComponent<RectTransform> on a plain object: the Transform is replaced, keeping place, values and children.
		static Component ReplaceWithRectTransform(GameObject go)
		{
			Transform old = go.transform;
			go.m_components.RemoveAt(0);
			RectTransform rt = (RectTransform)CreateComponent(typeof(RectTransform), go, false);
			go.m_components.RemoveAt(go.m_components.Count - 1);
			go.m_components.Insert(0, rt);
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			if ((object)old.m_parent != null)
			{
				int i = old.m_parent.m_children.IndexOf(old);
				old.m_parent.m_children[i] = rt;
			}
			foreach (Transform child in old.m_children)
			{
				child.m_parent = rt;
				rt.m_children.Add(child);
			}
			old.m_children.Clear();
			old.m_parent = null;
			old.m_destroyed = true;
			return rt;
		}

		// ---- activation ----

		// Awake (once) and OnEnable (if enabled) on one script whose object is active.
		static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_enableSent && Object.IsAlive(mb) && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_enableSent = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.IsAsset) return;
			if (nowActive) Activate(go);
			else Deactivate(go, true);
		}

		// Sends Awake/OnEnable through a subtree that has just become active.
		internal static void Activate(GameObject go)
		{
			if (!Object.IsAlive(go) || !go.m_activeSelf || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && Object.IsAlive(mb) && go.activeInHierarchy) Wake(mb);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Activate(child.gameObject);
		}

		// Sends OnDisable through a subtree that has just become inactive, and stops its coroutines.
		static void Deactivate(GameObject go, bool top)
		{
			if (!Object.IsAlive(go) || (!top && !go.m_activeSelf)) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null) continue;
				CoroutineRunner.StopAll(mb);
				if (mb.m_enableSent)
				{
					mb.m_enableSent = false;
					Messages.Call(mb, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Deactivate(child.gameObject, false);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			if (!Object.IsAlive(mb) || (object)go == null || go.IsAsset || !go.activeInHierarchy) return;
			if (mb.m_enabled)
			{
				Wake(mb);
			}
			else if (mb.m_enableSent)
			{
				mb.m_enableSent = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		// ---- destruction ----

		internal static void Destroy(Object obj, float t)
		{
			if (!Object.IsAlive(obj)) return;
			if (IsAssetPart(obj))
			{
				Console.Error.WriteLine("Destroying assets is not permitted to avoid data loss. (" + obj.name + ")");
				return;
			}
			s_pendingDestroys.Add(new Pending { obj = obj, due = t > 0f ? Time.time + t : float.NegativeInfinity });
		}

		internal static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!Object.IsAlive(obj)) return;
			if (!allowDestroyingAssets && IsAssetPart(obj))
			{
				Console.Error.WriteLine("Destroying assets is not permitted to avoid data loss. (" + obj.name + ")");
				return;
			}
			DestroyNow(obj);
		}

		static bool IsAssetPart(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go == null && obj is Component) go = ((Component)obj).m_gameObject;
			return (object)go != null && go.IsAsset;
		}

		// End of frame: the destroys that are due, including those their OnDestroy asks for.
		internal static void ProcessPendingDestroys()
		{
			for (int pass = 0; pass < 100 && s_pendingDestroys.Count > 0; pass++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_pendingDestroys.Count; i++)
				{
					if (s_pendingDestroys[i].due > Time.time) continue;
					due.Add(s_pendingDestroys[i].obj);
					s_pendingDestroys.RemoveAt(i--);
				}
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
		}

		internal static void ClearPending() { s_pendingDestroys.Clear(); }

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			if ((object)go != null) { DestroyGameObject(go); return; }
			Transform tr = obj as Transform;
			if ((object)tr != null)
			{
				Console.Error.WriteLine("Can't destroy Transform component of '" + tr.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) { DestroyComponent(c); return; }
			obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			GameObject go = c.m_gameObject;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				CoroutineRunner.StopAll(mb);
				if ((object)go != null && !go.IsAsset)
				{
					if (mb.m_enableSent)
					{
						mb.m_enableSent = false;
						Messages.Call(mb, "OnDisable");
					}
					if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
				}
			}
			c.m_destroyed = true;
			if ((object)go != null) go.m_components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(go, all);
			if (!go.IsAsset)
			{
				if (go.activeInHierarchy)
				{
					foreach (GameObject g in all)
					{
						if (!g.activeInHierarchy) continue;
						foreach (Component c in g.m_components.ToArray())
						{
							MonoBehaviour mb = c as MonoBehaviour;
							if ((object)mb == null || !mb.m_enableSent) continue;
							mb.m_enableSent = false;
							Messages.Call(mb, "OnDisable");
						}
					}
				}
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null && mb.m_awoken && !mb.m_destroyed) Messages.Call(mb, "OnDestroy");
					}
			}
			Transform t = go.transform;
			if ((object)t.m_parent != null)
			{
				t.m_parent.m_children.Remove(t);
				t.m_parent = null;
			}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) CoroutineRunner.StopAll(mb);
					c.m_destroyed = true;
				}
				g.m_destroyed = true;
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_children) Collect(child.gameObject, into);
		}
	}
}
