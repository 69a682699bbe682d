using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Achievements and the counters behind them, kept in PlayerPrefs so they outlast any one save:
/// an achievement is a key "ACH_..." set to 1 once earned, a counter a key "STAT_..." that only
/// grows.
/// </summary>
[Serializable]
public class AchievementControl : MonoBehaviour
{
	/// <summary>
	/// Earns the achievement; earning it again changes nothing.
	/// </summary>
	public static void GetAchievement(string id)
	{
		if (string.IsNullOrEmpty(id)) return;
		if (PlayerPrefs.GetInt(id) == 1) return;
		PlayerPrefs.SetInt(id, 1);
		PlayerPrefs.Save();
		Debug.Log("Achievement earned: " + id);
	}

	private static void AddToStat(string stat, int amount)
	{
		PlayerPrefs.SetInt(stat, PlayerPrefs.GetInt(stat) + amount);
	}

	public static void AddMissionWin()
	{
		AddToStat("STAT_MISSION_WINS", 1);
	}

	public static void AddBossKill()
	{
		AddToStat("STAT_BOSS_KILLS", 1);
	}

	public static void AddCredits(int amount)
	{
		if (amount > 0) AddToStat("STAT_CREDITS_EARNED", amount);
	}

	public static void AddDossier()
	{
		AddToStat("STAT_DOSSIERS", 1);
	}

	public static void AddLore()
	{
		AddToStat("STAT_LORE", 1);
	}

	public static void BoozeConsumed()
	{
		AddToStat("STAT_BOOZE", 1);
	}

	public static void StoleHighValueItem()
	{
		AddToStat("STAT_HIGH_VALUE_THEFTS", 1);
	}

	/// <summary>
	/// Difficulty -1 to 2 as the new-game panel names them: story, standard, challenge, hardcore.
	/// </summary>
	private static string DifficultyName(int difficulty)
	{
		switch (difficulty)
		{
			case -1: return "STORY";
			case 0: return "STANDARD";
			case 1: return "CHALLENGE";
			case 2: return "HARDCORE";
		}
		return difficulty < -1 ? "STORY" : "HARDCORE";
	}

	/// <summary>
	/// The end of the game: the win, the win at this difficulty, and the win in ironmode, one a
	/// frame.
	/// </summary>
	public static IEnumerator WinGame(int difficulty, bool ironmode)
	{
		AddToStat("STAT_GAMES_WON", 1);
		GetAchievement("ACH_WIN_GAME");
		yield return null;
		GetAchievement("ACH_WIN_" + DifficultyName(difficulty));
		yield return null;
		if (ironmode)
			GetAchievement("ACH_WIN_IRONMODE");
	}

	/// <summary>
	/// A high-level elite boss nemesis defeated (the caller checks level 25 and up).
	/// </summary>
	public virtual void CheckBossKill(int level, int difficulty)
	{
		if (level < 25) return;
		GetAchievement("ACH_BOSS_" + DifficultyName(difficulty));
	}

	[NonSerialized] private static AchievementControl _instance;

	/// <summary>
	/// Found by scene search; when there is none, one is made on its own object that survives
	/// scene loads.
	/// </summary>
	public static AchievementControl GetInstance()
	{
		if (_instance == null)
		{
			_instance = (AchievementControl)Object.FindObjectOfType(typeof(AchievementControl));
			if (_instance == null)
			{
				GameObject go = new GameObject("AchievementControl");
				Object.DontDestroyOnLoad(go);
				_instance = go.AddComponent<AchievementControl>();
			}
		}
		return _instance;
	}
}
