/*
 * Holds the player's roster (AllCharacters) and the subset taken on missions (SelectedCharacters),
 * plus NPCs and mercs that travel with the party but are kept apart from the roster. Selection,
 * hero and active-character lookups, level statistics and random picks all read these lists. NPC
 * and merc entries are marked with flags and skipped by most queries. Permadeath, firing, merc
 * death and NPC removal pull characters out of the lists and destroy their GameObjects. Serialize
 * and Deserialize turn the party into a PlayerPartyData and back, linking selection to the roster
 * by index. Debug paths build a full party from every recruitable class with generated gear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class PlayerParty : MonoBehaviour
{
	/// <summary>
	/// Set from the current time in Start and used to reseed Unity's global Random in the
	/// GetRandomPartyMember methods, one step higher per call.
	/// </summary>
	private int Seed;
	/// <summary>
	/// Full roster of regular characters; NPCs and mercs are never added here by this class.
	/// </summary>
	public List<PlayerCharacter> AllCharacters = new List<PlayerCharacter>();
	/// <summary>
	/// Characters currently in the party; may also hold NPCs and mercs, which are added without the
	/// four-member cap that Select applies.
	/// </summary>
	public List<PlayerCharacter> SelectedCharacters = new List<PlayerCharacter>();
	/// <summary>
	/// Set only through SetActiveCharacter, which rejects NPCs and mercs, or by the
	/// SelectedCharacters[0] fallback in GetActiveCharacter.
	/// </summary>
	public PlayerCharacter ActiveCharacter;
	public PlayerCharacter HeroCharacter;
	public bool isDemo;
	public int demo_partyLevel = 1;
	public bool useDemoAssignments;
	/// <summary>
	/// Per-class ability point layout applied to generated debug parties when useDemoAssignments is
	/// set or a pax party is built.
	/// </summary>
	[Serializable]
	class DemoAssignment
	{
		public CharacterClass.ClassName character;
		/// <summary>
		/// Passed as-is to Abilities.SetDemoAssignments for the first roster character of the
		/// matching class.
		/// </summary>
		public List<Vector4> points = new List<Vector4>();
	}

	public bool useDemoGear;
	[SerializeField]
	private List<DemoAssignment> assignments = new List<DemoAssignment>();
	/// <summary>
	/// Minimum weapon accuracy forced on generated debug weapons; 0 or less turns the floor off.
	/// </summary>
	public float demoAccuracy = 90;
	/// <summary>
	/// NPCs added through AddNPC; ClearNPCs replaces this list with an empty one.
	/// </summary>
	private List<PlayerCharacter> npcs = new List<PlayerCharacter>();
	public List<PlayerCharacter> Mercs = new List<PlayerCharacter>();
	
	/// <summary>
	/// Rarity, level and upgrade settings used only by the debug party and debug gear generators.
	/// </summary>
	public InventoryItem.RarityCategory DEBUG_GenGearQuality = InventoryItem.RarityCategory.Null;
	public bool DEBUG_UnlockAllUpgrades = true;
	public int DEBUG_GenGearLevel = 1;

	/// <summary>
	/// Makes the first selected member active; SetActiveCharacter ignores it if that member is an
	/// NPC or merc.
	/// </summary>
	public virtual void MissionStart()
	{
		SetActiveCharacter(SelectedCharacters[0]);
	}


	/// <summary>
	/// Removes a roster member from the party and roster but does not destroy its GameObject. The
	/// character returned by GetHero cannot be fired.
	/// </summary>
	public virtual void ConfirmFireCharacter(PlayerCharacter pc)
	{
		if(!pc) return;
		if(pc == GetHero()) return;
		Deselect(pc);
		if(AllCharacters.Contains(pc)) AllCharacters.Remove(pc);
	}
	
	/// <summary>
	/// Advances the away state by one step for each roster member reported as unavailable.
	/// </summary>
	public virtual void UpdateAwayCharacters()
	{
		foreach(var pc in AllCharacters)
		{
			if(pc && !pc.GetAvailable())
			{
				pc.UpdateAway(1);
			}
		}
	}
	
	/// <summary>
	/// Resolves the hero in three stages. A dead hero is covered by returning the first living
	/// roster member without changing HeroCharacter. With no hero set, the first living member is
	/// stored as hero. With still no hero and a non-empty roster, AllCharacters[0] is returned but
	/// not stored. If the hero is dead and nobody is alive, the dead hero is returned.
	/// </summary>
	public virtual PlayerCharacter GetHero()
	{
		if(HeroCharacter && !HeroCharacter.GetIsAlive())
		{
			for(int i = 0; i < AllCharacters.Count; i++)
			{
				if(AllCharacters[i] && AllCharacters[i].GetIsAlive()) return AllCharacters[i];
			}
		}

		if(!HeroCharacter) /// HAPPENS ON NEW GAMES
		{
			for(int i = 0; i < AllCharacters.Count; i++)
			{
				if(AllCharacters[i] && AllCharacters[i].GetIsAlive())
				{
					HeroCharacter = AllCharacters[i];
					return HeroCharacter;
				}
			}
		}

		if(!HeroCharacter)
		{
			if(AllCharacters.Count > 0)
			{
				if(AllCharacters [0]) return AllCharacters [0];
				else HeroCharacter = null;
			}
			else
			{
				HeroCharacter = null;
			}
		}
		return HeroCharacter;
	}

	public virtual void SetHero(PlayerCharacter p)
	{
		HeroCharacter = p;
	}
	
	/// <summary>
	/// Marks the character as an NPC and adds it to the selection without checking the four-member
	/// cap or duplicates.
	/// </summary>
	public virtual void AddNPC(PlayerCharacter n)
	{
		n.isNPC = true;
		npcs.Add(n);
		SelectedCharacters.Add(n);
	}

	/// <summary>
	/// Sets all three NPC and merc flags, because SetActiveCharacter checks each of them
	/// separately. When the class has a joinParty phrase it is shown as a shout with a join line;
	/// otherwise a popup is shown.
	/// </summary>
	public virtual void AddMerc(PlayerCharacter c)
	{
		if(!c) return;
		c.isNpc = true;
		c.isNPC = true;
		c.isMerc = true;

		
		Mercs.Add(c);
		SelectedCharacters.Add(c);

		if(c.Class.GetPhraseFor("joinParty") != string.Empty)
		{
	        if(ShoutOut.GetInstance()) ShoutOut.GetInstance().CreateShout(c.GetName(), c.Class.GetPhraseFor("joinParty")+"<BRK><BRK>"+c.DisplayName+" has joined your crew", c.GetSpriteFor("event", c.GetIsFemale()), false, 3f);
		}
		else if(PopupMessage.GetInstance()) PopupMessage.GetInstance().ShowMessage(c.GetName()+" has joined your crew");


	}

	/// <summary>
	/// Removes the first selected NPC whose internal name contains s, using the class leaveParty
	/// phrase as the message.
	/// </summary>
	public virtual void RemoveNpc(string s)
	{
		RemoveNpc(s, string.Empty);
	}

	/// <summary>
	/// An empty customLeave falls back to the class leaveParty phrase, or to a fixed text when the
	/// character has no class. The character name is prefixed with a space, so "leaves the party"
	/// becomes "Name leaves the party". The NPC list field is not touched, only Mercs and
	/// SelectedCharacters.
	/// </summary>
	public virtual void RemoveNpc(string s, string customLeave)
	{
		PlayerCharacter n = GetNpc(s);
		if(n)
		{
			if(Mercs.Contains(n)) Mercs.Remove(n);
			if(SelectedCharacters.Contains(n)) SelectedCharacters.Remove(n);
			if(customLeave == string.Empty)
			{
				if(n.Class) customLeave = n.Class.GetPhraseFor("leaveParty");
				else customLeave = "leaves the party";
			}
			customLeave = n.GetName()+" "+customLeave;
			PopupMessage.GetInstance().ShowMessage(customLeave);

			Destroy(n.gameObject);
		}
	}

	/// <summary>
	/// Removes a dead merc from Mercs and the selection, then announces it and destroys its object.
	/// A class deathShout phrase clears any queued shouts and plays the death shout. Without that
	/// phrase a fixed popup is shown instead. The dMessage string is built but not shown.
	/// </summary>
	public virtual void MercDied(PlayerCharacter c)
	{
		if(c)
		{
			if(Mercs.Contains(c)) Mercs.Remove(c);
			if(SelectedCharacters.Contains(c)) SelectedCharacters.Remove(c);


			string shout = string.Empty;
			if(c.Class) shout = c.Class.GetPhraseFor("deathShout");
			string dMessage = c.GetName()+" "+c.Class.GetPhraseFor("deathMessage");
			if(shout != string.Empty)
			{
				ShoutOut shouter = ShoutOut.GetInstance();
				if(shouter)
				{
					shouter.StopAllShouts();
					shouter.CreateShout(c.GetName(), shout, c.GetSpriteFor("event", c.GetIsFemale()), false, 0f);
				}
			}
			else if(PopupMessage.GetInstance()) PopupMessage.GetInstance().ShowMessage(c.GetName()+" has been killed!");

			Destroy(c.gameObject);
		}
	}

	/// <summary>
	/// Drops all NPCs and mercs silently before each roster member runs its own revive.
	/// </summary>
	public virtual void NewGameRevive()
	{
		ClearNPCs(true);

		foreach(var pc in AllCharacters)
		{
			if(pc) pc.NewGameRevive();
		}
	}

	public virtual void ClearNPCs()
	{
		ClearNPCs(false);
	}
	
	/// <summary>
	/// Rebuilds SelectedCharacters with only non-NPC entries and destroys the NPC objects it finds
	/// there. Each living NPC gets a leave popup unless isSilent is set. The npcs and Mercs lists
	/// are replaced with empty ones, so mercs that are not in the selection are dropped without
	/// being destroyed. The selection is rebuilt only if a null or NPC entry was seen.
	/// </summary>
	public virtual void ClearNPCs(bool isSilent)
	{
		npcs = new List<PlayerCharacter>();
		Mercs = new List<PlayerCharacter>();
		var selectedNoNPCs = new List<PlayerCharacter>();
		bool hasMovedNpcs = false;
		foreach(PlayerCharacter select in SelectedCharacters)
		{
			if(!select)
			{
				hasMovedNpcs = true;
				continue;
			}
			
			if(!select.isNPC) selectedNoNPCs.Add(select);
			else
			{
				hasMovedNpcs = true;
				if(!isSilent && select.GetIsAlive() && PopupMessage.GetInstance())
				{
					string msg = select.Class.GetPhraseFor("leaveParty");
					if(msg == string.Empty) msg = "leaves the party";
					msg = select.GetName()+" "+msg;
					PopupMessage.GetInstance().ShowMessage(msg);
				}
				Destroy(select.gameObject);
			}
		}
		if(hasMovedNpcs)
		{
			SelectedCharacters = new List<PlayerCharacter>();
			foreach(var pc in selectedNoNPCs)
			{
				if(pc && !pc.isNPC) SelectedCharacters.Add(pc);
			}
		}

		// Keeps at least one member selected by falling back to the first roster character, which
		// requires a non-empty roster.
		if(SelectedCharacters.Count == 0)
		{
			SelectedCharacters.Add(AllCharacters[0]);
			SetActiveCharacter(AllCharacters[0]);
		}
	}

	/// <summary>
	/// Copies the combat copy c onto the stored merc with the same InternalName, matching only the
	/// first one. If the stored merc is dead after the copy, it is removed from both lists and
	/// destroyed. c itself is left alone.
	/// </summary>
	public virtual void MercExitCombat(PlayerCharacter c)
	{
		PlayerCharacter sm = null;
		foreach(PlayerCharacter pc in Mercs)
		{
			if(pc && pc.InternalName == c.InternalName)
			{
				c.CopyTo(pc);
				if(!pc.GetIsAlive())
				{
					sm = pc;
				}
				break;
			}
		}

		if(sm)
		{
			if(SelectedCharacters.Contains(sm)) SelectedCharacters.Remove(sm);
			if(Mercs.Contains(sm)) Mercs.Remove(sm);
			Destroy(sm.gameObject);
		}
	}
	
	/// <summary>
	/// Goes through GetSelectedCharacters(), which leaves out NPCs, so this returns false for any
	/// selected NPC or merc.
	/// </summary>
	public virtual bool Contains(PlayerCharacter pc)
	{
		foreach(PlayerCharacter character in GetSelectedCharacters())
		{
			if(character && character == pc) return true;
		}
		return false;
	}

	/// <summary>
	/// DateTime.Millisecond gives a seed in the range 0 to 999.
	/// </summary>
	public virtual void Start()
	{
		var newSeed = System.DateTime.Now;
		Seed = newSeed.Millisecond;
	}

	/// <summary>
	/// Caps the selection at four through this path and ignores duplicates.
	/// </summary>
	public virtual void Select(PlayerCharacter character)
	{
		if(!SelectedCharacters.Contains(character) && SelectedCharacters.Count < 4) SelectedCharacters.Add(character);
	}

	public virtual void Deselect(PlayerCharacter character)
	{
		if(SelectedCharacters.Contains(character)) SelectedCharacters.Remove(character);
	}	

	/// <summary>
	/// Refuses null, NPCs and mercs, leaving the current active character unchanged.
	/// </summary>
	public virtual void SetActiveCharacter(PlayerCharacter character)
	{
		if(!character) return;
		if(character.isNPC || character.isNpc || character.isMerc) return;

		ActiveCharacter = character;
	}

	public virtual int GetSelectedCharacterCount()
	{
		return SelectedCharacters.Count;
	}

	/// <summary>
	/// Permanently removes a character unless combat is running and combatBypass is false. The hero
	/// and active slots are cleared before removal, and GetHero runs after it, so a new hero is
	/// taken from the remaining roster. The class is recorded in the player info and in the
	/// Ironmode save, which is written back to disk before the object is destroyed.
	/// </summary>
	public virtual void PermadeathOn (PlayerCharacter c, bool combatBypass)
	{
		if(!c) return;
		if(CombatManager.GetInstance() && CombatManager.GetInstance().GetIsInCombat() && !combatBypass) return;

		if(c == GetHero()) SetHero(null);
		if(ActiveCharacter == c) ActiveCharacter = null;

		Deselect(c);
		if(AllCharacters.Contains(c)) AllCharacters.Remove(c);

		Game.GetPlayerInfo().AddPermadeathClass(c.Class.InternalName.ToString());
		GetHero();

		SaveData autoSave = Game.GetAutoSave();
		PlayerInfoData save = null;

		// hard
		autoSave = Game.GetIronmodeSave();
		if(autoSave != null)
		{
			save = autoSave.PlayerInfoData as PlayerInfoData;
			if(save != null)
			{
				save.PermadeathClasses.Add(c.Class.InternalName.ToString());
				Serializer.Save(autoSave, "SaveGame/Ironmode.sc");
			}
		}


		Destroy(c.gameObject);
	}

	/// <summary>
	/// Does the same list removal and destruction as PermadeathOn, but without the combat check,
	/// the class record or the save write.
	/// </summary>
	public virtual void LoadedPermadeath (PlayerCharacter c)
	{
		if(!c) return;

		if(c == GetHero()) SetHero(null);
		if(ActiveCharacter == c) ActiveCharacter = null;
		
		Deselect(c);
		if(AllCharacters.Contains(c)) AllCharacters.Remove(c);

		Destroy(c.gameObject);
	}

	/// <summary>
	/// Falls back to the active character when no roster member is alive, so the list has one
	/// entry; that entry is null if there is no active character either.
	/// </summary>
	public virtual List<PlayerCharacter> GetAllCharacters_Living()
	{
		// should always have at least 1
		List<PlayerCharacter> list = new List<PlayerCharacter>();
		foreach(var pc in AllCharacters)
		{
			if(pc && pc.GetIsAlive()) list.Add(pc);
		}
		if(list.Count == 0) list.Add(GetActiveCharacter());
		return list;
	}

	/// <summary>
	/// When nothing is active, adopts SelectedCharacters[0] and stores it, even if it is an NPC,
	/// since this path skips SetActiveCharacter's checks.
	/// </summary>
	public virtual PlayerCharacter GetActiveCharacter()
	{
		if(ActiveCharacter != null) return ActiveCharacter;
		else if(SelectedCharacters != null && SelectedCharacters.Count > 0)
		{
			ActiveCharacter = SelectedCharacters [0];
			return ActiveCharacter;
		}else return null;
	}
	
	/// <summary>
	/// Sums Mod_TreasureFind over the equipped gear of living, non-NPC selected members.
	/// </summary>
	public virtual float GetTreasureFind()
	{
		float f = 0;
		foreach(PlayerCharacter character in GetSelectedCharacters_Living())
		{
			if(character && !character.isNPC)
			{
				foreach(var item in character.Inventory.GetEquippedGear())
				{
					if(item)
					{
						f += item.Mod_TreasureFind;
					}
				}
			}
		}
		return f;
	}

	/// <summary>
	/// Averages roster levels after dropping anyone more than 10 levels from the raw average.
	/// Example: levels 5, 6 and 30 give a raw average of 13. The level 30 is 17 away, so it is
	/// removed, leaving (41 - 30) / 2 = 5. The result is never below 1.
	/// </summary>
	public virtual int AverageLevel_DiscardOutliers()
	{
		float all = 0;
		foreach(PlayerCharacter pc in AllCharacters)
		{
			all += pc.GetLevel();
		}

		int count = AllCharacters.Count;
		int avgRaw = (int)(all/count);
		
		int removed = 0;
		foreach(var pc in AllCharacters)
		{
			int diff = pc.GetLevel() - avgRaw;
			if(diff > 10 || diff < -10)
			{
				count--;
				removed += pc.GetLevel();
			}
		}

		all -= removed;
		int avg = (int)(all/count);
		if(avg < 1) avg = 1;
		return avg;
	}

	public virtual List<PlayerCharacter> GetSelectedCharacters()
	{
		return GetSelectedCharacters(false);
	}
	
	/// <summary>
	/// Returns a fresh list, so callers can change it without touching SelectedCharacters. NPCs are
	/// included only when includeNpcs is true; null entries are always skipped.
	/// </summary>
	public virtual List<PlayerCharacter> GetSelectedCharacters(bool includeNpcs)
	{
		bool playerNpcNot = true;
		List<PlayerCharacter> list = new List<PlayerCharacter>();
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(!character) continue;
			if(!character.isNPC) list.Add(character);
			if(character.isNPC == playerNpcNot)
			{
				if(includeNpcs) list.Add (character);
			}
		}
		
		return new List<PlayerCharacter>(list);
	}
	
	/// <summary>
	/// Keeps living selected members that report GetIsPlayer and are not both an NPC and a merc.
	/// </summary>
	public virtual List<PlayerCharacter> GetSelectedCharacters_Living()
	{
		List<PlayerCharacter> list = new List<PlayerCharacter>();
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(!character || !character.GetIsPlayer()) continue;
			if((!character.isNPC || !character.isMerc) && character.GetIsAlive()) list.Add (character);
		}
		
		return new List<PlayerCharacter>(list);
	}
	
	/// <summary>
	/// Reseeds Unity's global Random from Seed and steps Seed, so successive calls follow a
	/// repeatable sequence from the Start value. Random.Range with ints excludes the upper bound,
	/// and at least one eligible member is expected.
	/// </summary>
	public virtual PlayerCharacter GetRandomPartyMember()
	{
		UnityEngine.Random.seed = Seed;
		Seed++;

		var list = new List<PlayerCharacter> ();
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(!character || !character.GetIsPlayer() || character.isNPC) continue;
			list.Add(character);
		}
		
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Matches on a substring of the internal name, so the first selected NPC containing s is
	/// returned.
	/// </summary>
	public virtual PlayerCharacter GetNpc(string s)
	{
		bool playerNpcNot = true;
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(character && character.isNPC == playerNpcNot && character.GetInternalName().Contains(s)) return character;
		}
		return null;
	}

	/// <summary>
	/// Same seeding as GetRandomPartyMember, but drawn from GetSelectedCharacters_Living.
	/// </summary>
	public virtual PlayerCharacter GetRandomPartyMember_Living()
	{
		UnityEngine.Random.seed = Seed;
		Seed++;
		
		var list = new List<PlayerCharacter> ();
		foreach(PlayerCharacter character in GetSelectedCharacters_Living())
		{
			if(!character || !character.GetIsPlayer()) continue;
			list.Add(character);
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Looks up a non-NPC roster member by its class internal name converted to a string.
	/// </summary>
	public virtual PlayerCharacter GetClass(string s)
	{
		foreach(PlayerCharacter character in AllCharacters)
		{
			if(character && !character.isNPC && character.Class.InternalName.ToString() == s) return character;
		}
		return null;
	}
	
	public virtual PlayerCharacter GetPartyMember_ByClass(CharacterClass.ClassName className)
	{
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(character && !character.isNPC && character.Class.InternalName == className) return character;
		}
		return null;
	}
	
	/// <summary>
	/// Same as GetPartyMember_ByClass, with the extra requirement that the member is alive.
	/// </summary>
	public virtual PlayerCharacter GetPartyMember_ByClass_Living(CharacterClass.ClassName className)
	{
		bool isAlive = true;
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(character && !character.isNPC && character.Class.InternalName == className && character.GetIsAlive() == isAlive) return character;
		}
		return null;
	}

	/// <summary>
	/// Starts from three times the level cap, which is what an empty roster returns. Using &lt;=
	/// means ties do not change the result.
	/// </summary>
	public virtual int LowestLevel()
	{
		int low = CharacterLeveling.GetLevelCap()*3;
		foreach(PlayerCharacter pc in AllCharacters)
		{
			if(pc != null && pc.GetLevel() <= low) low = pc.GetLevel ();
		}
		return low;
	}

	/// <summary>
	/// Returns 0 for an empty roster.
	/// </summary>
	public virtual int HighestLevel()
	{
		int high = 0;
		foreach(PlayerCharacter pc in AllCharacters)
		{
			if(pc != null && pc.GetLevel() > high) high = pc.GetLevel ();
		}
		return high;
	}

	public virtual int HighestLevel_Selected()
	{
		int high = 0;
		foreach(PlayerCharacter pc in SelectedCharacters)
		{
			if(pc != null && pc.GetLevel() > high) high = pc.GetLevel ();
		}
		return high;
	}
	
	public virtual int AverageLevel()
	{
		int avg = 0;
		int all = 0, count = 0;
		foreach(PlayerCharacter pc in AllCharacters)
		{
			if(pc != null)
			{
				all += pc.GetLevel ();
				count ++;
			}
		}
		if(count > 0) avg = all / count;
		return avg;
	}

	/// <summary>
	/// Counts levels above 1, so levels 3 and 5 give 2 + 4 = 6.
	/// </summary>
	public virtual int SumLevel()
	{
		int sum = 0;
		foreach(PlayerCharacter pc in AllCharacters)
		{
			if(pc != null) sum += pc.GetLevel()-1;
		}
		return sum;
	}

	/// <summary>
	/// Does not reseed, so it uses whatever state Unity's Random is currently in. It needs at least
	/// one non-NPC selected member.
	/// </summary>
	public virtual int GetRandomLevel()
	{
		var list = new List<PlayerCharacter> ();
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			if(!character || character.isNPC) continue;
			list.Add(character);
		}
		return list[UnityEngine.Random.Range(0, list.Count)].GetLevel();
	}

	/// <summary>
	/// Picks any roster member, selected or not, and needs a non-empty roster.
	/// </summary>
	public virtual int GetRandomTeamLevel()
	{
		return AllCharacters[UnityEngine.Random.Range(0, AllCharacters.Count)].GetLevel();
	}
	
	/// <summary>
	/// Integer average of non-NPC selected levels, rounded down, so levels 3 and 4 give 3. Returns
	/// 0 when there are none.
	/// </summary>
	public virtual int AverageLevel_SelectedCharacters()
	{
		int avg = 0;
		int all = 0, count = 0;
		foreach(PlayerCharacter pc in SelectedCharacters)
		{
			if(pc != null && !pc.isNPC)
			{
				all += pc.GetLevel ();
				count ++;
			}
		}
		if(count > 0) avg = all / count;
		return avg;
	}

	/// <summary>
	/// Destroys every roster GameObject and leaves both lists empty. NPCs, mercs, hero and active
	/// character are not touched.
	/// </summary>
	public virtual void GenerateNewPlayerParty()
	{
		foreach(var pc in AllCharacters)
		{
			if(pc)
			{
				Destroy(pc.gameObject);
			}
		}
		AllCharacters.Clear();
		SelectedCharacters.Clear();
		AllCharacters = new List<PlayerCharacter>();
		SelectedCharacters = new List<PlayerCharacter>();
	}

	public virtual void GenerateDebugPaxParty(int lvl)
	{
		GenerateDebugParty(true, lvl);	
	}

	public virtual void GenerateDebugParty()
	{
		GenerateDebugParty(false, -1);	
	}

	/// <summary>
	/// Marks the party as a demo, sets ProgressionIndex to 4, rebuilds the roster with one
	/// character per recruitable class, and selects the first four. lvl below 1 is replaced by
	/// demo_partyLevel before the first character is built. A pax party always gets demo
	/// assignments and demo gear.
	/// </summary>
	public virtual void GenerateDebugParty(bool isPax, int lvl)
	{ 
		this.isDemo = true;
		Game.GetPlayerInfo().GetHackProgram();
		
		GenerateNewPlayerParty();
		Game.GetPlayerInfo().ProgressionIndex = 4;
		CharacterClass[] classes = CharacterClass.GetAllClasses();
		foreach(CharacterClass className in classes)
		{
			if(className)
			{
				if(lvl < 1) lvl = demo_partyLevel;
				if(className.canBeRecruited)
				{
					PlayerCharacter pc = GenerateNewCharacter(className, lvl, false);
					pc.transform.parent = this.transform;
					AllCharacters.Add(pc);
				}
			}
		}
		
		// Adds roster entries 0 to 3 only where they exist, so a roster of two selects two.
		for(int i = 0; i < 4; i++)
		{
			if(AllCharacters.Count >= i+1) SelectedCharacters.Add(AllCharacters[i]);
		}
		
		if(useDemoAssignments || isPax)
		{
			foreach(var ca in assignments)
			{
				if(ca == null) continue;
				foreach(PlayerCharacter pc in AllCharacters)
				{
					if(pc && ca.character == pc.Class.InternalName)
					{
						pc.Abilities.SetDemoAssignments(ca.points);
						break;
					}
				}
			}
		}

		if(useDemoGear || isPax)
		{
			// Equips a generated weapon, armor and shield for each class favorite at lvl and
			// DEBUG_GenGearQuality. When DEBUG_UnlockAllUpgrades is set, each item's Start runs
			// again with the upgrade flag on.
			foreach(var spc in AllCharacters)
			{
				PlayerCharacter pc = spc;
				if(pc)
				{
					InventoryItem item = null;
					ItemGenerator_Weapon.GetInstance().FavorCharacterClass = pc.Class.InternalName;
					item = ItemGenerator_Weapon.GenerateWeapon(pc.Class.FavoredWeaponClass, pc.Class.FavoredWeaponSubClass, lvl, DEBUG_GenGearQuality);
					if(DEBUG_UnlockAllUpgrades)
					{
						item.AutoUnlockUpgrades = true;
						item.Start();
					}
					// Raises weapon accuracy to demoAccuracy, for example from 75 to 90; it never
					// lowers it.
					if(demoAccuracy > 0 && item)
					{
						Item_Weapon w = item as Item_Weapon;
						if(w.Accuracy < demoAccuracy) w.Accuracy = demoAccuracy;
					}
					
					pc.Inventory.Equip(item, false, true);
					ItemGenerator_Armor.GetInstance().FavorCharacterClass = pc.Class.InternalName;
					item = ItemGenerator_Armor.GenerateArmor(pc.Class.FavoredArmorClass, lvl, DEBUG_GenGearQuality);
					if(DEBUG_UnlockAllUpgrades) 
					{
						item.AutoUnlockUpgrades = true;
						item.Start();
					}
					pc.Inventory.Equip(item, false, true);
					ItemGenerator_Shield.GetInstance().FavorCharacterClass = pc.Class.InternalName;
					item = ItemGenerator_Shield.GenerateShield(pc.Class.FavoredShieldClass, lvl, DEBUG_GenGearQuality);
					if(DEBUG_UnlockAllUpgrades) 
					{
						item.AutoUnlockUpgrades = true;
						item.Start();
					}
					pc.Inventory.Equip(item, false, true);
				}
			}
		}

		if(TpNotifier.GetInstance()) TpNotifier.GetInstance().PointCheck();
		if(HubControl.GetInstance()) StartCoroutine(HubControl.GetInstance().StartHubMusic("hub"));
		HackingControl.GetInstance().DebugNewGame(Game.GetPlayerInfo());
	}

	/// <summary>
	/// Re-equips every roster member with generated gear at DEBUG_GenGearLevel. Unlike the debug
	/// party, no accuracy floor is applied.
	/// </summary>
	public virtual void DEBUG_GenerateDebugGear()
	{
		foreach(var spc in AllCharacters)
		{
			PlayerCharacter pc = spc;
			if(pc)
			{
				InventoryItem item = null;
				ItemGenerator_Weapon.GetInstance().FavorCharacterClass = pc.Class.InternalName;
				item = ItemGenerator_Weapon.GenerateWeapon(pc.Class.FavoredWeaponClass, pc.Class.FavoredWeaponSubClass, DEBUG_GenGearLevel, DEBUG_GenGearQuality);
				if(DEBUG_UnlockAllUpgrades) 
				{
					item.AutoUnlockUpgrades = true;
					item.Start();
				}
				pc.Inventory.Equip(item, false, true);
				ItemGenerator_Armor.GetInstance().FavorCharacterClass = pc.Class.InternalName;
				item = ItemGenerator_Armor.GenerateArmor(pc.Class.FavoredArmorClass, DEBUG_GenGearLevel, DEBUG_GenGearQuality);
				if(DEBUG_UnlockAllUpgrades) 
				{
					item.AutoUnlockUpgrades = true;
					item.Start();
				}
				pc.Inventory.Equip(item, false, true);
				ItemGenerator_Shield.GetInstance().FavorCharacterClass = pc.Class.InternalName;
				item = ItemGenerator_Shield.GenerateShield(pc.Class.FavoredShieldClass, DEBUG_GenGearLevel, DEBUG_GenGearQuality);
				if(DEBUG_UnlockAllUpgrades) 
				{
					item.AutoUnlockUpgrades = true;
					item.Start();
				}
				pc.Inventory.Equip(item, false, true);
			}
		}
	}

	/// <summary>
	/// Builds save data for a fresh character, loads it, then replaces its loaded weapon, armor and
	/// shield. New recruits get generated gear whose rarity depends on difficulty; other characters
	/// get copies of the class defaults.
	/// </summary>
	public virtual PlayerCharacter GenerateNewCharacter(CharacterClass characterClass, int level, bool isNewRecruit)
	{
		PlayerCharacterData data = new PlayerCharacterData();
		data.DisplayName = characterClass.DefaultCharacterName;
		data.ClassInternalName = characterClass.InternalName.ToString();
		data.XP = 0;
		data.Level = level;
		data.Gender = characterClass.DefaultGender;
		AbilitySetData abilityData = new AbilitySetData();
		// Example: level 3 with 2 starting points gives 5, plus 1 because level is at least 2, so
		// 6 unspent points. data.AP does not get the extra point.
		abilityData.UnspentPoints = level + Game.GetStartingAp();
		if(level >= 2) abilityData.UnspentPoints = abilityData.UnspentPoints + 1;				
		abilityData.AssignedAbilityPointIndices = new List<S_Vector3>();
		abilityData.EquippedAbilityIndices = new S_Vector3[AbilitySet.NUMBER_OF_EQUIPPED_SLOTS];
		data.AbilityData = abilityData;
		data.AP = level + Game.GetStartingAp() ;
		data.InventoryData = new CharacterInventoryData();
		(data.InventoryData as CharacterInventoryData).Weapon = DefaultInventory.GetSerializedDefault(characterClass, InventoryItem.ItemType.Weapon); 
		(data.InventoryData as CharacterInventoryData).Shield = DefaultInventory.GetSerializedDefault(characterClass, InventoryItem.ItemType.Shield); 
		(data.InventoryData as CharacterInventoryData).Armor = DefaultInventory.GetSerializedDefault(characterClass, InventoryItem.ItemType.Armor); 
		(data.InventoryData as CharacterInventoryData).Accessory = DefaultInventory.GetSerializedDefault(characterClass, InventoryItem.ItemType.Accessory); 
		PlayerCharacter character = PlayerCharacter.LoadFrom(data);
		
		InventoryItem tempItem = null;
		// The loaded weapon, armor and shield objects are destroyed so the gear equipped below
		// takes their place; the accessory is left as loaded.
		if(character.Inventory.GetWeapon()) Destroy(character.Inventory.GetWeapon().gameObject);
		if(character.Inventory.GetArmor()) Destroy(character.Inventory.GetArmor().gameObject);
		if(character.Inventory.GetShield()) Destroy(character.Inventory.GetShield().gameObject);

		if(isNewRecruit)
		{
			ItemGenerator_Weapon.GetInstance().FavorCharacterClass = character.Class.InternalName;
			// Uncommon gear comes at lower difficulties, with a different limit per slot: weapon
			// at difficulty 2 or below, armor below 2, shield below 1. Otherwise the item is
			// Common.
			if(Game.GetDifficulty() <= 2) tempItem = ItemGenerator_Weapon.GenerateWeapon(character.Class.FavoredWeaponClass, character.Class.FavoredWeaponSubClass, level, InventoryItem.RarityCategory.Uncommon);
			else tempItem = ItemGenerator_Weapon.GenerateWeapon(character.Class.FavoredWeaponClass, character.Class.FavoredWeaponSubClass, level, InventoryItem.RarityCategory.Common);
			character.Inventory.Equip(tempItem, false, true);
			ItemGenerator_Armor.GetInstance().FavorCharacterClass = character.Class.InternalName;
			if(Game.GetDifficulty() < 2) tempItem = ItemGenerator_Armor.GenerateArmor(character.Class.FavoredArmorClass, level, InventoryItem.RarityCategory.Uncommon);
			else tempItem = ItemGenerator_Armor.GenerateArmor(character.Class.FavoredArmorClass, level, InventoryItem.RarityCategory.Common);
			character.Inventory.Equip(tempItem, false, true);
			ItemGenerator_Shield.GetInstance().FavorCharacterClass = character.Class.InternalName;
			if(Game.GetDifficulty() < 1) tempItem = ItemGenerator_Shield.GenerateShield(character.Class.FavoredShieldClass, level, InventoryItem.RarityCategory.Uncommon);
			else tempItem = ItemGenerator_Shield.GenerateShield(character.Class.FavoredShieldClass, level, InventoryItem.RarityCategory.Common);
			character.Inventory.Equip(tempItem, false, true);
		}
		else
		{
			tempItem = Object.Instantiate(characterClass.DefaultWeapon);
			character.Inventory.Equip(tempItem, false, true);
			tempItem = Object.Instantiate(characterClass.DefaultArmor);
			character.Inventory.Equip(tempItem, false, true);
			tempItem = Object.Instantiate(characterClass.DefaultShield);
			character.Inventory.Equip(tempItem, false, true);
			tempItem = Object.Instantiate(characterClass.DefaultAccessory);
			character.Inventory.Equip(tempItem, false, true);
		}


		// Reads a component from the party object's parent, so the party must be parented when
		// this runs.
		DEBUG_AbilitySet debugAbilityPresets = this.gameObject.transform.parent.gameObject.GetComponent<DEBUG_AbilitySet>();
		if(debugAbilityPresets && debugAbilityPresets.UseAbilityPresets == true) StartCoroutine(debugAbilityPresets.Activate());
		
		return character;
	}
	
	/// <summary>
	/// Only announces the recruit and runs the point check; it does not add the character to any
	/// list.
	/// </summary>
	public virtual void NewRecruit(PlayerCharacter newRecruit)
	{
        if(ShoutOut.GetInstance()) ShoutOut.GetInstance().CreateShout(newRecruit.DisplayName, newRecruit.Class.GetPhraseFor("joinParty")+"<BRK><BRK>"+newRecruit.DisplayName+" has joined your team!", newRecruit.GetSpriteFor("event", newRecruit.GetIsFemale()), false, 1.5f);
		if(TpNotifier.GetInstance()) TpNotifier.GetInstance().PointCheck();
	}

	/// <summary>
	/// Characters are stored in roster order and the selection as roster indices. Mercs are not in
	/// the roster, so their index is -1; Deserialize skips that index and restores them from the
	/// separate Mercs list. Selected NPCs are saved neither way. With no hero set, the first roster
	/// character is saved as hero and also assigned here.
	/// </summary>
	public virtual object Serialize()
	{
		PlayerPartyData saveData = new PlayerPartyData();
		object data = null;
		foreach(PlayerCharacter character in AllCharacters)
		{
			data = character.Serialize();
			saveData.Characters.Add(data);
		}
		foreach(PlayerCharacter character in SelectedCharacters)
		{
			saveData.SelectedCharacterIndices.Add(AllCharacters.IndexOf(character));
		}
		foreach(PlayerCharacter character in Mercs)
		{
			if(character)
			{
				data = character.Serialize();
				saveData.Mercs.Add(data);
			}
		}
		if(HeroCharacter) saveData.HeroClass = HeroCharacter.Class.InternalName.ToString();
		else if(AllCharacters.Count > 0)
		{
			saveData.HeroClass = AllCharacters[0].Class.InternalName.ToString();
			HeroCharacter = AllCharacters[0];
		}
		
		return saveData;
	}
	
	/// <summary>
	/// Replaces all lists with characters loaded from the data and parented under this object.
	/// Out-of-range selection indices are skipped, and an empty result falls back to the first
	/// character. Loaded mercs are appended to the selection.
	/// </summary>
	public virtual void Deserialize(object dataObject)
	{
		PlayerPartyData saveData = dataObject as PlayerPartyData;

		AllCharacters = new List<PlayerCharacter>();
		object data;
		foreach(var oData in saveData.Characters)
		{
			data = oData;
			PlayerCharacter character = PlayerCharacter.LoadFrom(data);
			character.transform.parent = this.transform;
			AllCharacters.Add(character);
		}
		SelectedCharacters = new List<PlayerCharacter>();

		int i = 0;
		foreach(var oi in saveData.SelectedCharacterIndices)
		{
			i = oi;
			if(i < 0 || i >= AllCharacters.Count) continue;
			SelectedCharacters.Add(AllCharacters[i]);
		}
		
		if(SelectedCharacters.Count == 0) SelectedCharacters.Add(AllCharacters[0]);

		Mercs = new List<PlayerCharacter>();
		if(saveData.Mercs != null)
		{
			foreach(var od in saveData.Mercs)
			{
				data = od;
				PlayerCharacter character = PlayerCharacter.LoadFrom(data);
				character.transform.parent = this.transform;
				Mercs.Add(character);
				SelectedCharacters.Add(character);
			}
		}

		string hero = saveData.HeroClass;
		// "none" means the first character becomes hero. Any other value is matched against the
		// class names; if none matches, HeroCharacter keeps its previous value.
		if(hero == "none")
		{
			if(AllCharacters.Count > 0) SetHero(AllCharacters [0]);
		}
		else
		{
			foreach(PlayerCharacter pc in AllCharacters)
			{
				if(pc && pc.Class.InternalName.ToString() == hero)
				{
					HeroCharacter = pc;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Creates a new "PartyMembers" GameObject carrying this component and fills it from the save
	/// data.
	/// </summary>
	public static PlayerParty LoadFrom(object dataObject)
	{
		GameObject partyGameObject = new GameObject("PartyMembers");
		PlayerParty playerPartyScript = partyGameObject.AddComponent<PlayerParty>();
		playerPartyScript.Deserialize(dataObject);
		return playerPartyScript;
	}
}
