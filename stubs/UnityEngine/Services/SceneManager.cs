// Stand-in for the engine's SceneManagement (UnityEngine.SceneManagement SceneManager, Scene, LoadSceneMode): scenes are builders the host registers; loads take effect at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int handle;

		internal Scene(int handle) { this.handle = handle; }

		private SceneManager.Record record { get { return SceneManager.Find(handle); } }

		public string name { get { SceneManager.Record r = record; return r != null ? r.name : ""; } }
		public int buildIndex { get { SceneManager.Record r = record; return r != null ? r.buildIndex : -1; } }
		public bool isLoaded { get { SceneManager.Record r = record; return r != null && r.loaded; } }
		public bool IsValid() { return record != null; }

		public override string ToString() { return name; }
	}

	public static class SceneManager
	{
		internal sealed class Record
		{
			public int handle;
			public string name;
			public int buildIndex;
			public bool loaded;
			public readonly List<GameObject> roots = new List<GameObject>();
		}

		private sealed class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public bool unload;
			public bool async;
			public AsyncOperation op;
			public float progress;
		}

		// Registered builders in build order (the index is the scene's buildIndex).
		private static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
		private static readonly List<Record> loaded = new List<Record>();
		private static readonly List<Pending> queue = new List<Pending>();
		private static Record active;
		private static int nextHandle = 1;

		// The host registers each scene's builder, in build order; the builder creates the scene's root objects.
		public static void RegisterScene(string name, Action build)
		{
			for (int i = 0; i < builders.Count; i++)
				if (builders[i].Key == name) { builders[i] = new KeyValuePair<string, Action>(name, build); return; }
			builders.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static Record Find(int handle)
		{
			if (handle == 0) return null;
			foreach (Record r in loaded) if (r.handle == handle) return r;
			return null;
		}

		public static Scene GetActiveScene() { return new Scene(active != null ? active.handle : 0); }

		public static Scene GetSceneByName(string name)
		{
			for (int i = loaded.Count - 1; i >= 0; i--)
				if (string.Equals(loaded[i].name, name, StringComparison.OrdinalIgnoreCase)) return new Scene(loaded[i].handle);
			return new Scene(0);
		}

		public static bool SetActiveScene(Scene scene)
		{
			Record r = Find(scene.handle);
			if (r == null || !r.loaded) return false;
			active = r;
			return true;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			queue.Add(new Pending { name = sceneName, mode = mode });
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		// Progress climbs to 0.9 over three frames; the scene is then loaded (if allowSceneActivation) and isDone.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var p = new Pending { name = sceneName, mode = mode, async = true, op = NewOperation() };
			queue.Add(p);
			return p.op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var p = new Pending { name = sceneName, unload = true, async = true, op = NewOperation() };
			queue.Add(p);
			return p.op;
		}

		// Called by the frame loop at the start of each frame: carries out the loads and unloads asked for
		// before it, in order; one held back by allowSceneActivation = false holds back those after it.
		internal static void Tick()
		{
			Pending[] pending = queue.ToArray();
			bool blocked = false;
			foreach (Pending p in pending)
			{
				bool ready = true;
				if (p.async && !p.unload)
				{
					if (p.progress < 0.9f)
					{
						p.progress = Math.Min(0.9f, p.progress + 0.3f);
						SetProgress(p.op, p.progress);
					}
					ready = p.progress >= 0.9f && p.op.allowSceneActivation;
				}
				if (blocked || !ready) { blocked = true; continue; }
				queue.Remove(p);
				if (p.unload) Unload(p.name);
				else Load(p.name, p.mode);
				if (p.op != null) Finish(p.op);
			}
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			int index = -1;
			Action build = null;
			for (int i = 0; i < builders.Count; i++)
				if (string.Equals(builders[i].Key, sceneName, StringComparison.OrdinalIgnoreCase))
				{
					index = i; build = builders[i].Value; sceneName = builders[i].Key; break;
				}
			// Unity refuses to load a scene missing from the build and logs an error; here the
			// load goes ahead, and in Single mode the loaded scenes are still torn down.
			if (build == null)
				Debug.LogWarning("Scene '" + sceneName + "' is not registered; it is loaded empty.");

			if (mode == LoadSceneMode.Single)
			{
				EngineHost.DestroySceneRoots();
				foreach (Record old in loaded) old.loaded = false;
				loaded.Clear();
				active = null;
			}
			var record = new Record { handle = nextHandle++, name = sceneName, buildIndex = index, loaded = true };
			loaded.Add(record);
			if (active == null) active = record;

			var before = new HashSet<GameObject>(EngineHost.SceneRoots());
			if (build != null) build();
			// Only roots made by the builder are tied to the scene; objects created later are not,
			// so unloading it leaves them, whereas Unity destroys every object in an unloaded
			// scene.
			foreach (GameObject root in EngineHost.SceneRoots())
				if (!before.Contains(root)) record.roots.Add(root);

			EngineHost.SendToAll("OnLevelWasLoaded", index);
		}

		private static void Unload(string sceneName)
		{
			Record record = null;
			foreach (Record r in loaded)
				if (string.Equals(r.name, sceneName, StringComparison.OrdinalIgnoreCase)) { record = r; break; }
			if (record == null) return;
			loaded.Remove(record);
			record.loaded = false;
			foreach (GameObject root in record.roots)
				if (root != null && !root.keepOnLoad && root.transform.parent == null) Lifecycle.DestroyNow(root);
			// Unity refuses to unload the last loaded scene; here it is unloaded and no scene is
			// active afterwards, so GetActiveScene gives an invalid scene.
			if (active == record) active = loaded.Count > 0 ? loaded[loaded.Count - 1] : null;
		}

		internal static void Reset()
		{
			builders.Clear();
			loaded.Clear();
			queue.Clear();
			active = null;
			nextHandle = 1;
		}

		// --- AsyncOperation plumbing (the operation type belongs to the core stand-in) ---

		internal static AsyncOperation FinishedOperation()
		{
			AsyncOperation op = NewOperation();
			Finish(op);
			return op;
		}

		private static AsyncOperation NewOperation() { return new AsyncOperation(); }
		private static void SetProgress(AsyncOperation op, float progress) { op.progress = progress; }
		private static void Finish(AsyncOperation op) { op.Complete(); }
	}
}
