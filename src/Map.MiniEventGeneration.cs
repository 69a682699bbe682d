/*
 * Part of Map that fills a built map with random content: crafting and mini robot events at robot
 * locators, wall and terminal events, data jacks, a wall safe with its key, and wall filler props.
 * Every Random draw comes right after a UseMapSeed() call. Most placers work the same way. They
 * pick a random entry from a candidate list and instantiate a prefab at that locator's position
 * and rotation. Then they drop the other candidates in the same room, so a room gets at most one
 * event of that kind. Theme choice goes through GetRoomThemeOverride or GetMapTheme, which read
 * the overrides stored by SetThemeOverride. FI_Locs is reassigned by several methods, so it holds
 * whatever the last query found.
 */
using System.Collections.Generic;

using UnityEngine;

public partial class Map : MonoBehaviour {
	
	/// <summary>
	/// Collects every NeutralRobotLocator under the map, inactive ones included, and destroys all
	/// of them at the end whether or not they were used. A ME_Robot_Min of zero or less skips
	/// placement entirely, even when ME_Robot_Max is positive.
	/// </summary>
	public virtual void GenerateMiniEvents_Robots()
	{
		NeutralRobotLocator[] allLocations = gameObject.GetComponentsInChildren<NeutralRobotLocator>(true);

		// If no mini robots allowed, just delete the locators and bail
		if (ME_Robot_Min <= 0)
		{
			foreach (NeutralRobotLocator li in allLocations)
				if (li)
					Destroy(li.gameObject);
			return;
		}

		// canRemove is never cleared between iterations; the removal loop checks Contains, so
		// entries already removed in earlier rounds are skipped.
		List<NeutralRobotLocator> canRemove = new List<NeutralRobotLocator>();
		List<NeutralRobotLocator> validLocations = new List<NeutralRobotLocator>();
		
		List<NeutralRobotLocator> chosenLocations = new List<NeutralRobotLocator>();
		
		foreach (NeutralRobotLocator li in allLocations)	if (li)	validLocations.Add(li);

		if (craftingPrefab)
		{
			UseMapSeed();
			// Integer Random.Range excludes the upper bound, so this yields 1..100; with
			// craftingChance 30, exactly 30 of the 100 values pass.
			int r = Random.Range(1, 101);
			if (r <= craftingChance)
			{
				List<NeutralRobotLocator> candidates = new List<NeutralRobotLocator>();
				foreach (NeutralRobotLocator li in validLocations)
				{
					if (li && li.isCraftingRobot)
					{
						candidates.Add(li);
					}
				}
				
				if (candidates.Count > 0)
				{
					UseMapSeed();
					NeutralRobotLocator location = candidates[Random.Range(0, candidates.Count)];
					if (location)
					{
						// Parenting to the locator and zeroing local rotation copies the locator's
						// world rotation; unparenting afterwards keeps that world transform, and
						// localScale then acts as world scale.
						GameObject x = Instantiate(craftingPrefab);
						x.transform.position = location.gameObject.transform.position;
						x.gameObject.transform.SetParent(location.transform);
						x.transform.localEulerAngles = Vector3.zero;
						x.gameObject.transform.SetParent(null);
						x.gameObject.transform.localScale = Vector3.one;
						
						placedCrafting = true;
						// Taking the crafting spot out of validLocations stops a mini robot from
						// also spawning there.
						validLocations.Remove(location);
						Destroy(location.gameObject);
					}
				}
			}
		}
			
		// The upper bound gets +1 because it is exclusive: Min 2, Max 4 gives 2, 3 or 4, then
		// capped to the remaining locators.
		UseMapSeed();
		// Random-place mini robot events
		int m = Random.Range(ME_Robot_Min, ME_Robot_Max + 1);
		// Prevent overflow by limiting to list count
		if (m > validLocations.Count)
			m = validLocations.Count;

		if (m > 0)
		{
			for (int r = 0; r < m; r++)
			{
				// Same-room pruning can empty the list before m placements are reached, so the
				// loop ends early.
				if (validLocations.Count <= 0)
				{
					r = m;
					break;
				}

				UseMapSeed();
				int i = Random.Range(0, validLocations.Count);

				NeutralRobotLocator location = validLocations[i];
				// A null result from the override lookup falls back to the map's base Theme.
				Room locationRoom = location.GetRoom();
				MapTheme locationRoomTheme = GetRoomThemeOverride(locationRoom.Properties.RoomTheme);
				if (!locationRoomTheme)
					locationRoomTheme = Theme;
				MiniEvent prefab = storyteller.GetMiniRobotEventFor(locationRoomTheme);

				// Even with no prefab returned, the locator and its room neighbours are still
				// removed below, so a failed pick still uses up one placement.
				if (prefab)
				{
					prefab = Instantiate(prefab);
					prefab.gameObject.transform.position = location.gameObject.transform.position;
					prefab.gameObject.transform.localEulerAngles = location.gameObject.transform.localEulerAngles;
				}

				// Unless the debug flag is set, every other locator in the chosen room is queued
				// for removal, giving one robot event per room.
				if (!DEBUG_AllowSameRoomRobots)
				{
					foreach (NeutralRobotLocator loc in validLocations)
					{
						if (loc && loc != location && loc.GetRoom() == locationRoom)
						{
							canRemove.Add(loc);
						}
					}
				}
				canRemove.Add(location);
				chosenLocations.Add(location);

				foreach (NeutralRobotLocator r2 in canRemove)
				{
					if (r2 && validLocations.Contains(r2))
					{
						validLocations.Remove(r2);
					}
				}
			}
		}
		
		// Actually clear event locations from map since we created events for them
		foreach (NeutralRobotLocator li in allLocations)	if (li)	Destroy(li.gameObject);
	}
	
	/// <summary>
	/// Candidates are wall, non-hatch FactionItemLocators, and the count range is ME_Wall_Min to
	/// ME_Wall_Max inclusive. Only locators that received an event are destroyed; the rest stay in
	/// the scene for later placers and cleanup.
	/// </summary>
	public virtual void GenerateMiniEvents_Wall()
	{
		bool b = true;

		List<FactionItemLocator> spotNbs = new List<FactionItemLocator>();
		
		FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
		
		List<FactionItemLocator> canUse = new List<FactionItemLocator>();
		List<FactionItemLocator> valid_locationList = new List<FactionItemLocator>();
		foreach (FactionItemLocator f in FI_Locs) if (f && f.isWall == b && !f.isHatch) canUse.Add(f);

		// After setting map seed, calculate number of mini wall event locations and start making them
		UseMapSeed();
		int m = Random.Range(ME_Wall_Min, ME_Wall_Max + 1);
		if (m > 0)
		{
			for (int i = 0; i < m; i++)
			{
				if (canUse.Count <= 0)
				{
					i = m;
					break;
				}

				UseMapSeed();
				int r = Random.Range(0, canUse.Count);

				FactionItemLocator location = canUse[r];
				Room locationRoom = location.GetRoom();
				MapTheme locationRoomTheme = GetRoomThemeOverride(locationRoom.Properties.RoomTheme);
				if (!locationRoomTheme)
					locationRoomTheme = Theme;
				MiniEvent prefab = storyteller.GetMiniWallEventFor(locationRoomTheme);
				
				// null -> There are no mini wall events that exist. Sad day.
				if (prefab)
				{
					// Pruning happens only inside this branch, so when no prefab exists the
					// iteration passes without removing anything and the same spot can be drawn
					// again.
					prefab = Instantiate(prefab);
					// Parenting to the locator's parent rather than the locator keeps the event
					// alive when the locator is destroyed at the end.
					prefab.gameObject.transform.SetParent(location.transform.parent.transform);
					prefab.gameObject.transform.position = location.gameObject.transform.position;
					prefab.gameObject.transform.localEulerAngles = location.gameObject.transform.localEulerAngles;
					foreach ( FactionItemLocator l in canUse)
						if (l && l != location)
							if (l.GetRoom() == locationRoom)
							{
								spotNbs.Add(l);
							}
					
					spotNbs.Add(location);
					valid_locationList.Add(location);
					
					foreach (FactionItemLocator l in spotNbs)
					{
						if (l && canUse.Contains(l))
						{
							canUse.Remove(l);
						}
					}
				}
			}
		}
		
		// Actually clear item locations from map since we created vaild locations from them
		foreach (FactionItemLocator l in valid_locationList)
			if (l)
				Destroy(l.gameObject);
	}
	
	/// <summary>
	/// Fetches storyteller lazily and needs a ShipSystem instance, returning without changes
	/// otherwise. Candidates are unused Terminal objective props, and the count uses the same
	/// ME_Wall_Min/ME_Wall_Max range as wall events. Rooms come from the nearest nav node, and the
	/// event is chosen by the map-wide theme, not the room theme.
	/// </summary>
	public virtual void GenerateMiniEvents_Terminal()
	{
		if (!storyteller)	storyteller = Storyteller.GetInstance();
		ShipSystem shipSystem = ShipSystem.GetInstance();
		if (!shipSystem)	return;
		
		List<ObjectiveProp> spotNbs = new List<ObjectiveProp>();
		
		List<ObjectiveProp> usableLocations = GetUnusedObjectivePropsOfType(ObjectiveProp.ObjectivePropCategories.Terminal);

		List<ObjectiveProp> validLocations = new List<ObjectiveProp>();
		List<ObjectiveProp> usedLocations = new List<ObjectiveProp>();
		foreach (ObjectiveProp p in usableLocations)
			if (p)
				validLocations.Add(p);

		// After setting map seed, calculate number of terminal event locations and start making them
		UseMapSeed();
		int m = Random.Range(ME_Wall_Min, ME_Wall_Max + 1);
		if (m > 0)
		{
			for (int i = 0; i < m; i++)
			{
				if (validLocations.Count <= 0)
				{
					i = m;
					break;
				}

				UseMapSeed();
				int r = Random.Range(0, validLocations.Count);

				ObjectiveProp location = validLocations[r];
				Room locationRoom = FindNearestNodeTo(location.transform.position).GetRoom();
				MiniEvent prefab = storyteller.GetTerminalEventFor(GetMapTheme());
				
				// null -> There are no terminal events that exist. Sad day.
				if (prefab)
				{
					prefab = Instantiate(prefab);
					prefab.gameObject.transform.SetParent(location.transform.parent.transform);
					prefab.gameObject.transform.position = location.gameObject.transform.position;
					prefab.gameObject.transform.localEulerAngles = location.gameObject.transform.localEulerAngles;

					// A spawned event with a ShipSystemTerminal is bound to the ship system and
					// recorded in shipTerminals.
					ShipSystemTerminal terminal = prefab.gameObject.GetComponent<ShipSystemTerminal>();
					if (terminal)
					{
						terminal.Init(shipSystem);
						shipTerminals.Add(terminal);
					}

					foreach ( ObjectiveProp l in validLocations)
						if (l && l != location)
							if ( FindNearestNodeTo(l.transform.position).GetRoom() == locationRoom)
							{
								spotNbs.Add(l);
							}
					
					spotNbs.Add(location);
					usedLocations.Add(location);
					
					foreach (ObjectiveProp l in spotNbs)
					{
						if (l && validLocations.Contains(l))
						{
							validLocations.Remove(l);
						}
					}
				}
			}
		}
		
		// Actually clear item locations from map since we created vaild locations from them
		foreach (ObjectiveProp l in usedLocations)
			if (l)
				Destroy(l.gameObject);
	}
	
	/// <summary>
	/// Any static story data jack in map_DataJack marks dataJackPresent and stops generation.
	/// Otherwise a prefab and a positive dataJackCount are required.
	/// </summary>
	public virtual void GenerateDataJacks()
	{
		bool b = true;

		// Only generate data jacks if there is no staticly assigned story data jack on the map
		foreach (DataJack d in map_DataJack)
			if (d && d.isStaticStoryDataJack)
			{
				dataJackPresent = true;
				return;
			}
		
		// No point in making these guys if they don't have a prefab
		if (dataJackPrefab && dataJackCount > 0)
		{
			FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
			List<FactionItemLocator> safeCountFinder = new List<FactionItemLocator>();
			
			List<FactionItemLocator> unsafeSpawnLocInRooms = new List<FactionItemLocator>();
			// Two pools, hatches excluded from both: wall spots not valid for a safe, and wall
			// spots valid for one.
			foreach (FactionItemLocator f in FI_Locs) if (f && f.isWall == b && !f.valid_wallSafe && !f.isHatch) unsafeSpawnLocInRooms.Add(f);
			
			foreach (FactionItemLocator f in FI_Locs) if (f && f.isWall == b && f.valid_wallSafe == b && !f.isHatch) safeCountFinder.Add(f);
			if (unsafeSpawnLocInRooms.Count == 0) Debug.Log("FAILED to find valid non-wall safe spot for DataJack out of " + FI_Locs.Length + " FI locations");
			if (safeCountFinder.Count == 0) Debug.Log("There are 0 wall safe locations found out of " + FI_Locs.Length + " FI locations - FAILED to find valid wall safe spot for DataJack");


			// Try to spawn unsafe spawns first. If least one unsafe spawn was already found out of however many.
			// If we cannot find enough unsafe spawn spots for the entire data jack count, then we'll fallback to safe spawns
			// after the last unsafe spawn
			DataJack instance = null;
			int r = 0;
			FactionItemLocator loc = null;
			// With i starting at 1, this loop runs at most once, placing one data jack on a random
			// non-safe wall spot; i is already 0 when naming, giving DATAJACK_UNSAFE_0.
			int i = 1;
			while (unsafeSpawnLocInRooms.Count > 0 && i > 0)
			{
				i--;
				instance = Instantiate(dataJackPrefab);
				UseMapSeed();
				r = Random.Range(0, unsafeSpawnLocInRooms.Count);
				loc = unsafeSpawnLocInRooms[r];
				
				instance.gameObject.transform.SetParent(loc.transform.parent.transform);
				instance.gameObject.transform.position = loc.gameObject.transform.position;
				instance.gameObject.transform.localEulerAngles = loc.gameObject.transform.localEulerAngles;
				instance.gameObject.name = "DATAJACK_UNSAFE_" + i;
				Destroy(loc.gameObject);
				dataJackPresent = true;
			}

			// The remaining jacks go on safe-valid spots, each removed from the pool so none
			// repeats. For dataJackCount 3 with a non-safe spot available, the result is one
			// unsafe jack plus DATAJACK_1 and DATAJACK_0. With no non-safe spot, only count minus
			// one are placed.
			i = dataJackCount - 1; // Because we already spawned 1 data jack in

			while (safeCountFinder.Count > 0 && i > 0)
			{
				i--;
				instance = Instantiate(dataJackPrefab);
				UseMapSeed();
				r = Random.Range(0, safeCountFinder.Count);
				loc = safeCountFinder[r];
				safeCountFinder.Remove(loc);
				
				instance.gameObject.transform.SetParent(loc.transform.parent.transform);
				instance.gameObject.transform.position = loc.gameObject.transform.position;
				instance.gameObject.transform.localEulerAngles = loc.gameObject.transform.localEulerAngles;
				instance.gameObject.name = "DATAJACK_" + i;
				Destroy(loc.gameObject);
				dataJackPresent = true;
			}
		}
		return;
	}
	
	public virtual void GenerateWallSafe()
	{
		bool b = true;

		// if there is no wall safe prefab, don't really want to generate any
		if (wallSafePrefab)
		{
			// Use wall safe chance to determine if we should make one
			UseMapSeed();
			// This range yields 1..99, so wallSafeChance 50 passes on 50 of 99 values.
			int i = Random.Range(1, 100);
			if (i <= wallSafeChance)
			{
				FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);

				// Find a location for safe
				List<FactionItemLocator> canUse = new List<FactionItemLocator>();
				// Only wall spots flagged valid for a safe and not hatches can host it.
				foreach (FactionItemLocator f in FI_Locs) if (f && f.isWall == b && f.valid_wallSafe == b && !f.isHatch) canUse.Add(f);

				// Find a location for a safekey, not in a wall
				List<FactionItemLocator> usableLocationsLocForKeyIncapacitation = new List<FactionItemLocator>();
				foreach (FactionItemLocator i2 in FI_Locs) if (i2 && !i2.isWall && i2.valid_hotLootPreferred && !i2.isHatch) usableLocationsLocForKeyIncapacitation.Add(i2);

				// Instantiate the prefab
				GameObject safe = Instantiate(wallSafePrefab);
				// The safe prefab must have a child named SAFE_KEY; the lookup dereferences the
				// result directly.
				GameObject keyHolder = (safe.transform.Find("SAFE_KEY").gameObject);

				// Add a key in a loot cache in a map somewhere
				// Find any loot cache with a keyCount less than 1
				bool initiated = false;
				Secret_LootCache[] gcs = gameObject.GetComponentsInChildren<Secret_LootCache>(true);
				List<Secret_LootCache> keyHosting = new List<Secret_LootCache>();
				foreach (Secret_LootCache g in gcs)
					if (g && g.keyCount < 1)
						keyHosting.Add(g);

				// The loot-cache route also needs a safe spot, so a key is never hidden for a safe
				// that cannot be placed. It moves the key's inventory item into a cache with
				// keyCount below 1 and discards the physical holder.
				if (keyHosting.Count > 0 && canUse.Count > 0)
				{
					UseMapSeed();
					Secret_LootCache o = keyHosting[Random.Range(0, keyHosting.Count)];
					if (o)
					{
						o.Add((safe.transform.Find("SAFE_KEY/safekey_inventory").gameObject).GetComponent<InventoryItem>());
						Destroy(keyHolder);
						initiated = true;
					}
				}

				if (canUse.Count > 0)
				{
					UseMapSeed();
					int r = Random.Range(0, canUse.Count);
					FactionItemLocator location = canUse[r];
					safe.gameObject.transform.SetParent(location.transform.parent.transform);
					safe.gameObject.transform.position = location.gameObject.transform.position;
					safe.gameObject.transform.localEulerAngles = location.gameObject.transform.localEulerAngles;
					
					// Fallback route: the key holder moves to a random non-wall locator flagged
					// hot-loot-preferred, that locator is destroyed, and the room nearest the safe
					// gets AlwaysEnableTrap.
					if (!initiated && usableLocationsLocForKeyIncapacitation.Count > 0 && keyHolder)
					{
						Destroy(canUse[r].gameObject);
						UseMapSeed();
						r = Random.Range(0, usableLocationsLocForKeyIncapacitation.Count);
						keyHolder.gameObject.transform.SetParent(usableLocationsLocForKeyIncapacitation[r].transform.parent.transform);
						keyHolder.gameObject.transform.position = usableLocationsLocForKeyIncapacitation[r].gameObject.transform.position;
						keyHolder.gameObject.transform.localEulerAngles = usableLocationsLocForKeyIncapacitation[r].gameObject.transform.localEulerAngles;
						Destroy(usableLocationsLocForKeyIncapacitation[r].gameObject);
						
						NavNode n = FindNearestNodeTo(safe.transform.position);
						if (n)
							n.GetRoom().Properties.AlwaysEnableTrap = true;
						initiated = true;
					}

					if (location)	Destroy(location.gameObject);
				}

				// Remove the safe if its key could not be placed
                if (safe && !initiated)
                {
                    // With neither key route taken, for example no safe spot, or no cache and no
                    // hot-loot spot, the safe is removed.
                    Destroy(safe);
                }
			}
		}
		return;
	}
	
	/// <summary>
	/// For each room with a theme, every wall non-hatch locator rolls 1..99 against wallFillChance.
	/// A passing locator gets a random filler from the room's overridden theme, placed under its
	/// parent with its transform. Locators are left in place.
	/// </summary>
	public virtual void GenerateMiniEvents_Filler()
	{
		bool b = true;
		// Wall sprinkles
		foreach (Room r in _rooms)
		{
			if (r)
			{
				FI_Locs = r.gameObject.GetComponentsInChildren<FactionItemLocator>(true);
				if (FI_Locs.Length > 0)
				{
					List<FactionItemLocator> canUse = new List<FactionItemLocator>();
					foreach (FactionItemLocator f in FI_Locs) if (f && f.isWall == b && !f.isHatch) canUse.Add(f);

					if (canUse.Count > 0 && r.Properties.RoomTheme)
					{
						List<GameObject> wallFillers = new List<GameObject>(GetRoomThemeOverride(r.Properties.RoomTheme).wallFillers);
						if (wallFillers.Count > 0)
						{
							foreach (FactionItemLocator f in canUse)
							{
								if (f)
								{
									UseMapSeed();
									int filler = Random.Range(1, 100);
									if (filler <= wallFillChance)
									{
										UseMapSeed();
										GameObject x = wallFillers[Random.Range(0, wallFillers.Count)];
										if (x)
										{
											x = Instantiate(x, f.gameObject.transform.position, Quaternion.identity);
											x.gameObject.transform.SetParent(f.transform.parent.transform);
											x.gameObject.transform.position = f.gameObject.transform.position;
											x.gameObject.transform.localEulerAngles = f.gameObject.transform.localEulerAngles;
											// Unassigned RandomProps in the filler pick their prop
											// now; LootProp instances are skipped here.
											RandomProp[] rps = x.GetComponentsInChildren<RandomProp>();
											foreach (RandomProp rp in rps)
												if (rp)
												{
													// Skip if it's a lootprop
													if (rp as LootProp)
													{
														continue;
													}
													if (!rp.assignedProp)
														rp.PickAProp();
												}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return;
	}
	
	/// <summary>
	/// Removes every FactionItemLocator still under the map, whichever placer left it.
	/// </summary>
	public virtual void CleanUpInteractiveItemLocations()
	{
		FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
		// Clean up all FactionItemLocations
		foreach (FactionItemLocator li in FI_Locs)
			if (li)
				Destroy(li.gameObject);
		
		return;
	}
	
	/// <summary>
	/// A null default or an empty list leaves the previous value in place, so this cannot clear
	/// overrides; themes must not be null.
	/// </summary>
	public virtual void SetThemeOverride(MapTheme defaultTheme, List<MapThemeOverride> themes)
	{
		if (defaultTheme)
			ThemeOverride_Default = defaultTheme;
		if (themes.Count > 0)
			ThemeOverrides = new List<MapThemeOverride>(themes);
	}
	
	/// <summary>
	/// Precedence: the default override wins outright, then the first entry mapping Theme, then
	/// Theme itself.
	/// </summary>
	public virtual MapTheme GetMapTheme()
	{
		if (ThemeOverride_Default)
			return ThemeOverride_Default;
		foreach (MapThemeOverride tO in ThemeOverrides)
		{
			if (tO != null && tO.change == Theme)
			{
				return tO.to;
			}
		}
		return Theme;
	}
	
	/// <summary>
	/// Precedence here is reversed from GetMapTheme: a matching entry beats the default. With A→B
	/// and default D, A gives B and C gives D; without a default, C gives C.
	/// </summary>
	public virtual MapTheme GetRoomThemeOverride(MapTheme baseTheme)
	{
		MapTheme toTheme = baseTheme;
		var overridden = false;
		foreach (MapThemeOverride tO in ThemeOverrides)
		{
			if (tO != null && tO.change == baseTheme)
			{
				toTheme = tO.to;
				overridden = true;
				break;
			}
		}
		// Fall back to the default override only if there was no match in the overrides list
		if (!overridden && ThemeOverride_Default != null)
			toTheme = ThemeOverride_Default;
		return toTheme;
	}
	
	/// <summary>
	/// Keeps the map object across scene loads and records its current name as InternalName.
	/// </summary>
	public virtual void OnAwake()
	{
		NoCleaning(gameObject);
		
		this.InternalName = gameObject.name;
	}
	
	/// <summary>
	/// Unity applies DontDestroyOnLoad only to root GameObjects, so the map has to be a scene root
	/// for this to hold.
	/// </summary>
	private void NoCleaning(GameObject Obj)
	{
		Obj.hideFlags = HideFlags.DontUnloadUnusedAsset;
		DontDestroyOnLoad(Obj);
	}

	/// <summary>
	/// Fills InternalName from the GameObject name when it is null or empty, such as before OnAwake
	/// has run.
	/// </summary>
	public virtual string GetInternalName()
	{
		if (string.IsNullOrEmpty(InternalName))
			InternalName = gameObject.name;
		return InternalName;
	}
}
