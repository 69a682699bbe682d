// Stand-in for the engine's player loop (UnityEngine): the host's handle to run frames, reset, and make prefab assets; keeps the registry of objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Every GameObject made for the scene and every scene script, in creation order; destroyed ones are dropped at the end of a frame.
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();

		// ---- the host's side ----

		// Runs one frame: scene loading, Start/Main for new scripts, trigger contacts, mouse events, Update, coroutines, animation events, LateUpdate, OnGUI, end-of-frame
		// coroutines, destroys that are due, then input for the next frame.
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			SceneManagement.SceneManager.Tick();
			RunStarts();
			Triggers.Step();
			MouseEvents.Step();
			RunMessage("Update");
			CoroutineRunner.RunFrame();
			Animator.Step();
			RunMessage("LateUpdate");
			RunMessage("OnGUI"); RunMessage("OnGUI"); // once per GUI event: a layout and a repaint each frame
			CoroutineRunner.RunEndOfFrame();
			Lifecycle.ProcessPendingDestroys();
			Input.EndFrame();
			s_objects.RemoveAll(go => go.m_destroyed);
			s_behaviours.RemoveAll(mb => mb.m_destroyed);
		}

		// The end of the frame whose event system delivered an event (the host delivers them between frames): the
		// destroys the handlers asked for take effect before the next frame, as at that frame's end.
		public static void EndEventFrame()
		{
			Lifecycle.ProcessPendingDestroys();
		}

		// Destroys every scene object at once (OnDisable/OnDestroy are sent) and clears the engine's state: pending
		// destroys, coroutines, time. Assets made with NewPrefab are let go, not destroyed.
		public static void Reset()
		{
			foreach (GameObject root in SceneRoots()) Lifecycle.DestroyNow(root);
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && !go.IsAsset) Lifecycle.DestroyNow(go);
			s_objects.Clear();
			s_behaviours.Clear();
			Lifecycle.ClearPending();
			CoroutineRunner.Clear();
			Time.Reset();
			Triggers.Reset(); MouseEvents.Reset(); Input.Reset(); SceneManagement.SceneManager.Reset(); Resources.Reset(); PlayerPrefs.Reset(); Application.Reset(); Random.Reset();
		}

		// A GameObject that is an asset (a prefab), not in the scene: its components (and those of objects made with
		// NewPrefab or placed under it) get the serialization defaults but no messages, and Find does not see it.
		// Instantiate of it gives a live copy.
		public static GameObject NewPrefab(string name)
		{
			return new GameObject(name, false, true);
		}

		// ---- for the services ----

		// The live root objects of the scene(s).
		internal static List<GameObject> SceneRoots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && (object)go.transform.m_parent == null && !go.m_assetRoot) roots.Add(go);
			return roots;
		}

		// SendMessage to every live active GameObject, no receiver required (OnLevelWasLoaded and the like).
		internal static void SendToAll(string message, object arg)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && !go.IsAsset) Messages.Send(go, message, arg, arg != null, SendMessageOptions.DontRequireReceiver);
		}

		// Destroys at once every live root not kept by DontDestroyOnLoad (a Single scene load).
		internal static void DestroySceneRoots()
		{
			foreach (GameObject root in SceneRoots())
				if (!root.keepOnLoad) Lifecycle.DestroyNow(root);
		}

		// An exception from game code called by the engine: logged with its stack, the loop goes on.
		internal static void LogException(Exception e)
		{
			Console.Error.WriteLine(e.ToString());
			Application.CallLogCallback(e.GetType().FullName + ": " + e.Message, LogType.Exception);
		}

		// ---- registry ----

		internal static void Register(GameObject go) { s_objects.Add(go); }

		internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }

		internal static GameObject FindGameObject(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || go.name != parts[parts.Length - 1] || go.IsAsset || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.m_parent;
					if ((object)t == null || t.gameObject.name != parts[i]) break;
				}
				if (i >= 0) continue;
				if (rooted && (object)t.m_parent != null) continue;
				return go;
			}
			return null;
		}

		// Components (or GameObjects) of the type on live active objects.
		internal static List<Object> FindLive(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			if (type == null) return found;
			bool wantObjects = type.IsAssignableFrom(typeof(GameObject));
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || go.IsAsset || !go.activeInHierarchy) continue;
				if (wantObjects) { found.Add(go); if (firstOnly) return found; }
				foreach (Component c in go.m_components)
				{
					if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
					found.Add(c);
					if (firstOnly) return found;
				}
			}
			return found;
		}

		// ---- the loop ----

		// Start (then UnityScript's Main) once, before a script's first Update, on awake, active and enabled scripts.
		static void RunStarts()
		{
			int from = 0;
			for (int pass = 0; pass < 16; pass++)
			{
				int n = s_behaviours.Count;
				bool any = false;
				for (int i = from; i < n; i++)
				{
					MonoBehaviour mb = s_behaviours[i];
					if (mb.m_started || mb.m_destroyed || !mb.m_awoken || !mb.m_enableSent) continue;
					if (mb.m_gameObject.IsAsset) continue;
					mb.m_started = true;
					any = true;
					Messages.Call(mb, "Start");
					if (!mb.m_destroyed) Messages.Call(mb, "Main");
				}
				if (!any || n == s_behaviours.Count) break;
				from = n;
			}
		}

		static void RunMessage(string message)
		{
			int n = s_behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_behaviours[i];
				if (!mb.m_started || mb.m_destroyed || !mb.m_enableSent) continue;
				if (Messages.Find0(mb.GetType(), message) == null) continue;
				Messages.Call(mb, message);
			}
		}
	}
}
