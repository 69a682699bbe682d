using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Three-word pass phrases for missions: one word from each of three lists, e.g. "Silent Red
/// Falcon". A mission keeps its phrase (Mission.GenNewPassphrase); events ask for its words by
/// position, and decoy options draw other words from the same position's list.
/// </summary>
public static class PassPhrase
{
	private static readonly string[][] Words = new string[][]
	{
		new string[] { "Silent", "Broken", "Hollow", "Distant", "Frozen", "Burning", "Hidden", "Iron", "Velvet", "Crooked" },
		new string[] { "Red", "Black", "Silver", "Amber", "Grey", "Blue", "White", "Golden", "Green", "Violet" },
		new string[] { "Falcon", "Harbor", "Lantern", "Engine", "Garden", "Signal", "Anchor", "Comet", "Orchard", "Spire" }
	};

	// The phrase used when no mission is running.
	[NonSerialized] private static string currentPhrase = string.Empty;

	public static string GenPassPhrase()
	{
		currentPhrase = Words[0][Random.Range(0, Words[0].Length)] + " " +
			Words[1][Random.Range(0, Words[1].Length)] + " " +
			Words[2][Random.Range(0, Words[2].Length)];
		return currentPhrase;
	}

	/// <summary>
	/// Word 1, 2 or 3 of the running mission's phrase. A mission without one gets a new phrase
	/// first.
	/// </summary>
	public static string GetWord(int index)
	{
		string phrase = CurrentPhrase();
		string[] parts = phrase.Split(' ');
		int i = Mathf.Clamp(index, 1, Words.Length) - 1;
		return i < parts.Length ? parts[i] : string.Empty;
	}

	/// <summary>
	/// A random word for position index that is not in exclude. When every word is excluded the
	/// list's first word is returned.
	/// </summary>
	public static string GetWordExcluding(int index, UnityScript.Lang.Array exclude)
	{
		string[] list = Words[Mathf.Clamp(index, 1, Words.Length) - 1];
		int start = Random.Range(0, list.Length);
		for (int n = 0; n < list.Length; n++)
		{
			string word = list[(start + n) % list.Length];
			if (!Excluded(word, exclude))
				return word;
		}
		return list[0];
	}

	private static bool Excluded(string word, UnityScript.Lang.Array exclude)
	{
		if (exclude == null) return false;
		for (int i = 0; i < exclude.length; i++)
		{
			if ((exclude[i] as string) == word)
				return true;
		}
		return false;
	}

	private static string CurrentPhrase()
	{
		Mission mission = Game.GetMission();
		if (mission)
		{
			if (string.IsNullOrEmpty(mission._passphrase))
				mission.GenNewPassphrase();
			return mission._passphrase;
		}
		if (string.IsNullOrEmpty(currentPhrase))
			GenPassPhrase();
		return currentPhrase;
	}
}
