// What the music player and the keyboard lighting play, in plainest form: each song the code asks for by name bound
// to an event path of the audio middleware (no sound is made), and the lighting's effect object with the effects the
// code triggers by name.
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class DeviceContent
{
	// One event path a song: music/mus_battle_01.. for the fights, mus_battle_<name> for the fight's other songs,
	// mus_exp_<name> for exploring and mus_other_<name> for the rest.
	public static List<MusicPlayer.Song> Songs()
	{
		var songs = new List<MusicPlayer.Song>();
		foreach (MusicPlayer.SongName name in Enum.GetValues(typeof(MusicPlayer.SongName)))
		{
			string n = name.ToString();
			string path;
			if (name == MusicPlayer.SongName.Null || name == MusicPlayer.SongName.StopMusic || name == MusicPlayer.SongName.Mute) continue;
			if (n.StartsWith("Battle")) path = "mus_battle_0" + n.Substring(6);
			else if (name >= MusicPlayer.SongName.Boss && name <= MusicPlayer.SongName.Victory) path = "mus_battle_" + n.ToLowerInvariant();
			else if (name >= MusicPlayer.SongName.CorporateHeist && name <= MusicPlayer.SongName.ExploreWithConfidence) path = "mus_exp_" + n.ToLowerInvariant();
			else path = "mus_other_" + n.ToLowerInvariant();
			songs.Add(new MusicPlayer.Song { title = name, FMODevent = "event:/music/" + path });
		}
		return songs;
	}

	// The Game prefab's lighting object: the effect control with the effects the code triggers by name
	// ("AllKeys_Fast": every key flashes in the given colour and fades).
	public static GameObject ChromaObject()
	{
		GameObject go = EngineHost.NewPrefab("ChromaEffectControl");
		go.AddComponent<ChromaEffectControl>();
		ChromaEffect allKeys = Child(go, "AllKeys_Fast").AddComponent<ChromaEffect>();
		allKeys.effectName = "AllKeys_Fast";
		allKeys.items.Add(new ChromaItem { useAllKeys = true, color = Color.white, sustain = 0.2f, fadeTime = 0.5f });
		return go;
	}
}
