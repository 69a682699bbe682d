// Stand-in for the engine's Debug (UnityEngine): log lines go to the console and to the callback registered with Application.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
			Application.CallLogCallback(text, type);
		}
	}
}
