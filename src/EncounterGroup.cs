/*
 * Holds an encounter's characters in a fixed array with one entry per EncounterSlot value,
 * addressed by casting the slot to int. It exposes them as the full slot array, as the filled
 * subset, or as game objects. SpawnExploreAI places a single explore-mode enemy through MobPlacer,
 * named after the character in ExploreModeSlot, and copies this group's loot settings onto it.
 * Themes and PowerLevel let callers filter and weigh groups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class EncounterGroup : MonoBehaviour {
	[SerializeField]
	private Character[] _characters;
	public string introMessage;

	[HideInInspector]
	public int DifficultyMod;

	public enum EncounterRarity { legendary, rare, uncommon, common }
	public EncounterRarity Rarity;
	
	public enum EncounterSlot { Center, Right, Left, FarRight, FarLeft }
	public EncounterSlot ExploreModeSlot;

	public GameObject BattleroomOverride;
	public MusicPlayer.SongName BattleMusicOverride;
	public bool IsStaticEncounter = false;

	[HideInInspector]
	public List<MapTheme> Themes;

	#region Loot

	//This Encounter drops loot option
	public bool AlwaysDropLoot;
	public bool DropsLoot;
	public LootPackage Loot;

	//Dropped Item Parameters
	public bool UseRarity;
	public InventoryItem.RarityCategory ItemRarity;

	public int ItemMin = 1;
	public int ItemMax = 1;

	public List<InventoryItem> IncludeThese = new List<InventoryItem> ();
	#endregion
	
	public EncounterGroup()
	{
		// The array has one entry per enum value. Reordering EncounterSlot changes which entry
		// each slot reads and writes.
		_characters = new Character[Enum.GetValues(typeof(EncounterSlot)).Length];
		introMessage = string.Empty;
		Themes = new List<MapTheme>();
	}
	
	public virtual Character GetCharacter(EncounterSlot slot)
	{
		return _characters[(int)slot];
	}
	
	public virtual void SetCharacter(Character character, EncounterSlot slot)
	{
		_characters[(int)slot] = character;
	}

	public virtual Character[] GetActiveCharacters ()
	{
		// Empty slots are skipped, so slot positions are lost. For example, only Center and Left
		// filled gives an array of length 2.
		List<Character> chars = new List<Character> ();
		foreach (Character c in _characters)
			if (c != null)
				chars.Add (c);

		return chars.ToArray ();
	}

	public virtual Character[] GetCharacters()
	{
		return _characters;
	}

	public virtual EncounterSlot GetFirstFilledSlot()
	{
		// A default EncounterSlot is Center, so Center is returned both when it is the first
		// filled slot and when every slot is empty.
		EncounterSlot slot = new EncounterSlot ();
		for(int j=0; j<Enum.GetValues(typeof(EncounterSlot)).Length; j++)
		{
			if(GetCharacter((EncounterSlot)j)!=null)
			{
				slot = (EncounterSlot)j;
				break;
			}
		}
		return slot;
	}

	public virtual int NumberOfCharacters()
	{
		return GetActiveCharacters().Length;
	}

	public virtual GameObject ExploreModeGameObject()
	{
		// The slot named by ExploreModeSlot must hold a character, or reading gameObject on a null
		// entry throws.
		return _characters[(int)ExploreModeSlot].gameObject;
	}

	public virtual GameObject[] BattleMobs ()
	{
		// Unlike GetActiveCharacters, this keeps slot positions, leaving null wherever a slot is
		// empty.
		var mobs = new GameObject[_characters.Length];

		for (int i = 0; i < _characters.Length; i++)
			if (_characters [i] != null)
				mobs [i] = _characters [i].gameObject;
		return mobs;
	}

	public virtual Enemy_AI_Explore SpawnExploreAI(NavNode node)
	{
		string characterName = ExploreModeGameObject().GetComponent<Character>().DisplayName;
		Enemy_AI_Explore mob = MobPlacer.SpawnEncounter (this, node, characterName, BattleroomOverride, BattleMusicOverride);
		// Loot settings and the intro message are copied only when the group drops loot or lists
		// items. Otherwise the spawned mob just has DropsLoot cleared.
		if (DropsLoot || IncludeThese.Count > 0) {
			mob.Loot = Loot;
			mob.AlwaysDropLoot = AlwaysDropLoot;
			mob.UseRarity = UseRarity;
			mob.ItemRarity = ItemRarity;
			mob.ItemMin = ItemMin;
			mob.ItemMax = ItemMax;
			if(introMessage != string.Empty) mob.introMessage = introMessage;

			// The mob gets a fresh list, so it does not share this group's list. Null or destroyed
			// items are dropped by Unity's bool conversion.
			mob.IncludeThese = new List<InventoryItem>();
			foreach(InventoryItem i in IncludeThese)
			{
				if(i)
					mob.IncludeThese.Add (i);
			}
		}
		else 
			mob.DropsLoot = false;
		return mob;
	}

	public virtual Enemy_AI_Explore SpawnExploreAI(Vector3 position)
	{
		var map = Game.GetMap ();
		// The position is snapped to the nearest unoccupied map node before spawning.
		var node = map.FindNearestUnoccupiedNodeTo (position);
		return SpawnExploreAI(node);
	}

	public virtual bool IsAppropriateForTheme (MapTheme theme)
	{
		return Themes.Contains (theme);
	}

	public virtual int PowerLevel ()
	{
		// Each filled slot's PowerLevel is cast to int and summed, so a group with no characters
		// scores 0.
		var level = 0;

		foreach (var c in GetActiveCharacters())
			level += (int)c.PowerLevel;
		return level;
	}
}
