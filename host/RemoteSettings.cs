// Stand-in for the engine's remote-settings service: its answer is the file remote-settings.txt in the data folder,
// fetched at start and answered, as the service's fetch is, once the title has started (its room chosen), one KEY=VALUE a
// line (Holiday, MOTD_title, MOTD_message, MOTD_url); each value is put in the game's REMOTE_<KEY> field and the game is
// told, as the service's answer would. With no file, nothing changes.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class RemoteSettings
{
	public const string FileName = "remote-settings.txt";

	// The data folder whose answer is still to come.
	static string s_fetching;

	public static void Fetch(string dataDir)
	{
		s_fetching = dataDir;
	}

	// After each frame: the answer, once the title has started.
	public static void Poll()
	{
		if (s_fetching == null) return;
		MainScreen main = UnityEngine.Object.FindObjectOfType<MainScreen>();
		if (main == null || main.activeRoom == null) return;
		string dataDir = s_fetching;
		s_fetching = null;
		Answer(dataDir);
	}

	static void Answer(string dataDir)
	{
		string path = Path.Combine(dataDir, FileName);
		if (!File.Exists(path) || !Game.GetInstance()) return;
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			FieldInfo field = typeof(Game).GetField("REMOTE_" + line.Substring(0, eq).Trim(), BindingFlags.Public | BindingFlags.Static);
			if (field != null && field.FieldType == typeof(string)) field.SetValue(null, line.Substring(eq + 1).Trim());
			else Debug.LogWarning("remote settings: no setting " + line.Substring(0, eq).Trim());
		}
		Game.GetInstance().RemoteSettingsUpdated();
	}
}
