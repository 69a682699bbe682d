// Stand-in for the engine's Resources (UnityEngine): a registry of assets by path that the host fills; an unregistered path gives a blank placeholder (missing art).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly StringComparer PathComparer = StringComparer.OrdinalIgnoreCase;

		// Assets by exact path (several may share a path if their types differ, like a texture and its sprite).
		private static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(PathComparer);
		// Placeholders handed out for unregistered paths, one per path and type.
		private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(PathComparer);

		public static void Register(string path, Object asset)
		{
			if (asset == null) return;
			string key = Normalize(path);
			List<Object> list;
			if (!assets.TryGetValue(key, out list)) assets[key] = list = new List<Object>();
			list.RemoveAll(a => a == null || a.GetType() == asset.GetType());
			list.Add(asset);
		}

		internal static void Reset()
		{
			assets.Clear();
			placeholders.Clear();
		}

		public static Object Load(string path)
		{
			List<Object> list;
			if (assets.TryGetValue(Normalize(path), out list))
				foreach (Object a in list) if (a != null) return a;
			return Placeholder(path, typeof(GameObject));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == null) return Load(path);
			List<Object> list;
			if (assets.TryGetValue(Normalize(path), out list))
				foreach (Object a in list)
				{
					Object match = As(a, systemTypeInstance);
					if (match != null) return match;
				}
			return Placeholder(path, systemTypeInstance);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// Every registered asset of type T at the path or in the folder (and its subfolders), in path order.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Normalize(path);
			var keys = new List<string>();
			foreach (string key in assets.Keys)
				if (folder.Length == 0 || PathComparer.Equals(key, folder) || key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
					keys.Add(key);
			keys.Sort(PathComparer);
			var result = new List<T>();
			foreach (string key in keys)
				foreach (Object a in assets[key])
				{
					T match = As(a, typeof(T)) as T;
					if (match != null) result.Add(match);
				}
			return result.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return SceneManager.FinishedOperation();
		}

		// The asset itself if it is of the type, or the component of that type on a prefab.
		private static Object As(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
			{
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		// A blank stand-in for missing art: a prefab (with the component asked for) or a new asset object,
		// named after the last part of the path, the same one each time for the path and type.
		private static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + "|" + Normalize(path);
			Object cached;
			if (placeholders.TryGetValue(key, out cached) && cached != null) return cached;
			string name = Normalize(path);
			int slash = name.LastIndexOf('/');
			if (slash >= 0) name = name.Substring(slash + 1);
			Object made = null;
			try
			{
				if (type == typeof(GameObject) || type == typeof(Object))
					made = EngineHost.NewPrefab(name);
				else if (typeof(Component).IsAssignableFrom(type))
				{
					if (!type.IsAbstract)
					{
						GameObject go = EngineHost.NewPrefab(name);
						made = go.GetComponent(type);
						if (made == null) made = go.AddComponent(type);
					}
				}
				else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
				{
					made = (Object)Activator.CreateInstance(type, true);
					made.name = name;
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Resources: no placeholder of " + type.Name + " for \"" + path + "\": " + e.Message);
				made = null;
			}
			if (made != null) placeholders[key] = made;
			return made;
		}

		private static string Normalize(string path)
		{
			if (path == null) return "";
			return path.Replace('\\', '/').Trim('/');
		}
	}
}
