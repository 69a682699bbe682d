// Stand-in for the engine's Application (UnityEngine): data folder, quit request, log callback and player settings held as values.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static string dataFolder;
		private static LogCallback logCallback;
		private static bool inLogCallback;

		// The one folder for saves, PlayerPrefs and other files; default "data" under the current directory.
		public static void SetDataFolder(string dir)
		{
			dataFolder = string.IsNullOrEmpty(dir) ? null : Path.GetFullPath(dir);
			PlayerPrefs.Reset();
		}

		internal static string DataFolder
		{
			get
			{
				string dir = dataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string persistentDataPath { get { return DataFolder; } }

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }

		// Set once Quit has been called; the host ends its loop when it sees it (or on the Quitting event).
		public static bool QuitRequested { get; private set; }
		public static event Action Quitting;

		public static void Quit()
		{
			if (QuitRequested) return;
			QuitRequested = true;
			EngineHost.SendToAll("OnApplicationQuit", null);
			Action handler = Quitting;
			if (handler != null) handler();
		}

		public static void OpenURL(string url)
		{
			Console.Out.WriteLine("OpenURL: " + url);
		}

		// One callback at a time, as in the engine; null removes it.
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void CallLogCallback(string message, LogType type)
		{
			LogCallback handler = logCallback;
			if (handler == null || inLogCallback) return;
			inLogCallback = true;
			try { handler(message, new StackTrace(2, false).ToString(), type); }
			finally { inLogCallback = false; }
		}

		internal static void Reset()
		{
			QuitRequested = false;
			logCallback = null;
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.BelowNormal;
		}
	}
}
