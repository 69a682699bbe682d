/*
 * Serializable data for nemesis selection. Each NemesisObject gives the themes and level range
 * used to choose it, plus its NemesisMod settings: encounter prefab, custom names and shouts, rank
 * flags, stat modifiers and loot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NemesisObject
{
	public string description;

	public List<MapTheme> themes;

	public List<NemesisMod> mods;

	public int lvlMin;
	public int lvlMax = 101;

	public int repMin = -101;
	public int repMax = -101;

	public NemesisObject()
	{
		description = string.Empty;
		themes = new List<MapTheme>();
		mods = new List<NemesisMod>();
	}
}

// mod class
[Serializable]
public class NemesisMod
{
	public EncounterGroup prefab;

	// custom strings
	public string[] customName;
	public string[] customShout;

	// boosts
	public float boostScale = 0.1f;

	public bool isRare = true;
	public bool isElite;
	public bool isBoss;

	public float dmgMod;
	public float healthMod;

	public LootTable[] loot;

	public virtual void CopyFrom( NemesisMod from )
	{
		prefab = from.prefab;
		// Arrays are copied by reference, so the copy shares them with the source.
		customName = from.customName;
		customShout = from.customShout;
		
		boostScale = from.boostScale;
		
		isRare = from.isRare;
		isElite = from.isElite;
		isBoss = from.isBoss;
		
		loot = from.loot;
		
		dmgMod = from.dmgMod;
		healthMod = from.healthMod;
	}
}
