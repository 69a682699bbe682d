/*
 * Builds and changes map content once the rooms exist. It places a nemesis mob, a hacking map, a
 * faction objective item, secret doors, jammed and security doors with their keys, and a lore
 * item. It also offers map-wide actions such as revealing loot, raising room threat, tripping
 * traps and unlocking security doors. Several generators scan the map's children, inactive ones
 * included, for marker components and filter them into candidate lists. They then draw from those
 * lists with UnityEngine.Random after calling UseMapSeed, move a spawned object onto the chosen
 * marker and destroy the marker. FI_Locs is overwritten by each locator scan, doors is filled
 * lazily by GatherDoors, and hackValuableItems must be filled by CollectValuableItems before
 * RevealValuableItem draws from it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class Map : MonoBehaviour
{
	#region Latest
	public virtual void CollectValuableItems()
	{
		// The list is rebuilt from scratch on each call, so any items that RevealValuableItem
		// already removed come back if this runs again.
		hackValuableItems = new List<InteractiveProp>();

		foreach(Room r in GetRooms())
		{
			if(r)
			{
				// Passing true includes props on inactive objects, so containers in rooms that are
				// not yet active are still collected.
				InteractiveProp[] ips = r.gameObject.GetComponentsInChildren<InteractiveProp>(true);

				foreach(InteractiveProp ip in ips)
				{
					if(ip.lootContainer && ip.lootContainer.isValuableHackItem == true)
					{
						hackValuableItems.Add (ip);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reveals one random collected valuable item and removes it from the list, so repeated calls
	/// never reveal the same item twice. The count reaches zero after as many calls as
	/// CollectValuableItems found items.
	/// </summary>
	public virtual void RevealValuableItem()
	{
		if(hackValuableItems.Count > 0)
		{
			int z = UnityEngine.Random.Range(0, hackValuableItems.Count);

			NavNode nav = FindNearestNodeTo(hackValuableItems[z].gameObject.transform.position);
			if(nav)
			{
				Game.GetInstance().RevealLootNode(nav, hackValuableItems[z]);
			}

			// The item is removed even when no nav node was found near it, so an unreachable item
			// is used up without being revealed.
			hackValuableItems.RemoveAt (z);
		}
		else
		{
			Debug.Log ("No InteractiveProps with LootContainer found to reveal!");
		}
	}

	/// <summary>
	/// Unlike RevealValuableItem, this rescans every room and counts all props that have any loot
	/// container, not only valuable ones. The revealed fraction is a share of that total.
	/// </summary>
	public virtual void RevealPotentialLootContainers(float amount)
	{
		List<InteractiveProp> propList = new List<InteractiveProp>();

		foreach(Room r in GetRooms())
		{
			if(r)
			{
				InteractiveProp[] ips = r.gameObject.GetComponentsInChildren<InteractiveProp>(true);

				foreach(InteractiveProp ip in ips)
				{
					if(ip.lootContainer)
					{
						propList.Add (ip);
					}
				}
			}
		}

		if(propList.Count > 0)
		{
			// The cast truncates toward zero. For example, 7 containers with amount 0.3 give 2.1,
			// so 2 are revealed; with amount 0.1 the result 0.7 becomes 0 and is raised to 1
			// below.
			int revealCount = (int)(propList.Count * amount);

			if(revealCount < 1)
			{
				revealCount = 1;
			}

			int i = 0;
			int propIndex = 0;

			// Each revealed prop is removed from the list so it cannot be revealed twice; this
			// relies on amount being no more than 1, otherwise revealCount passes the list size and the
			// pick runs on an empty list.
			while(i < revealCount)
			{
				i++;
				UseMapSeed();
				propIndex = UnityEngine.Random.Range(0, propList.Count);

				NavNode nav = FindNearestNodeTo(propList[propIndex].gameObject.transform.position);
				if(nav)
				{
					Game.GetInstance().RevealLootNode(nav, propList[propIndex]);
				}

				propList.RemoveAt (propIndex);
			}

		}
		else
		{
			Debug.Log ("No InteractiveProps with LootContainer found to reveal!");
		}
	}

	/// <summary>
	/// Adds the same adjustment to every non-null room; the meaning of the value is up to
	/// Room.AdjustThreatLevel.
	/// </summary>
	public virtual void BoostGlobalThreat(int boner)
	{
		foreach(Room r in GetRooms())
		{
			if(r)
			{
				r.AdjustThreatLevel(boner);
			}
		}
	}

	public virtual void TriggerAllTraps()
	{
		foreach(Room r in GetRooms())
		{
			if(r)
			{
				r.TripTrap();
			}
		}
	}

	/// <summary>
	/// Rebuilds the doors list from all child Door components and renames each one with a running
	/// index, such as "Door(Clone)" becoming "Door_0". The counter only advances for non-null
	/// doors, so the suffixes stay consecutive.
	/// </summary>
	public virtual void GatherDoors()
	{
		int c = 0;

		Door[] doors_Tmp = this.gameObject.GetComponentsInChildren<Door>(true);

		doors = new List<Door>();

		foreach(Door d in doors_Tmp)
		{
			if(d)
			{
				doors.Add(d);

				// Removing "(Clone)" before adding the suffix keeps names short and unique within
				// this map. Calling this twice appends a second suffix, because the first suffix
				// is not stripped.
				d.gameObject.name = d.gameObject.name.Replace("(Clone)",string.Empty);
				d.gameObject.name += "_" + c;
				c++;
			}
		}
	}

	public virtual void CheckDoors()
	{
		// The doors list is filled lazily. A map with no doors stays empty, so it rescans on every
		// call.
		if(doors.Count <= 0)
		{
			GatherDoors();
		}

		foreach(Door d in doors)
		{
			if(d)
			{
				d.CheckDoorChange();
			}
		}
	}

	/// <summary>
	/// Returns a new list each time; changing the result does not change the stored doors list.
	/// </summary>
	public virtual List<Door> GetOpenDoors()
	{
		List<Door> l = new List<Door>();

		if(doors.Count <= 0)
		{
			GatherDoors();
		}

		foreach(Door d in doors)
		{
			if(d && d.IsOpen())
			{
				l.Add(d);
			}
		}

		return l;
	}

	/// <summary>
	/// Decides with one seeded roll whether this mission gets a nemesis, then picks the nemesis
	/// entry, its mod, an objective room and a spawn node, in that order. It returns early and
	/// spawns nothing when mob spawning is flagged off, there is no mission, the effective
	/// difficulty is below 4, or any candidate list is empty.
	/// </summary>
	public virtual void GenerateNemesis()
	{
		if(FLAG_noMobSpawn)
			return;

		Mission mission = Game.GetMission();

		if(!mission)
			return;

		if(mission.GetEffectiveDifficulty() < 4)
			return;

		//determine chance based on difficulty
		int baseChance = (int)Mathf.Lerp(0, 100, mission.GetEffectiveDifficulty() / 25f);

		//add faction target percentage
		if(mission.GetTargetFaction())
		{
			baseChance += mission.GetTargetFaction().GetNemsisChanceMod();
		}

		int diceRoll = 0;

		UseMapSeed();
		// Random.Range with integers excludes the upper bound, so the roll is 1 to 100. With
		// baseChance 40, rolls 1 through 40 spawn a nemesis, which is a 40 percent chance.
		diceRoll = UnityEngine.Random.Range(1, 101);
				
		//map is eligible, see if it gets a nemesis...
		if(diceRoll <= baseChance)
		{
			//nemesis found, build nemesis choices...
			List<NemesisObject> nemList = NemesisControl.GetInstance().GenerateNemesis(mission, GetMapTheme());

			if(nemList == null)
				return;

			//make a list of valid rooms containing an objective...
			List<Room> validObjRooms = new List<Room>();
			foreach(Room r in GetRooms())
			{
				if(r && r.ContainsObjective())
				{
					validObjRooms.Add (r);
				}
			}
			
			if(validObjRooms.Count <= 0)
				return;

			//choose a random nemesis to spawn
			UseMapSeed();
			// Each pick is preceded by UseMapSeed, and all picks share Random's global state.
			// Adding or reordering draws here changes the values that every later pick receives.
			int nemList_ChosenIndex = UnityEngine.Random.Range(0, nemList.Count);

			//choose random mod from selected object...
			UseMapSeed();
			int mod_ChosenIndex = UnityEngine.Random.Range(0, nemList[nemList_ChosenIndex].mods.Count);

			//choose room to put nemesis in
			UseMapSeed();
			nemesisRoom = validObjRooms[UnityEngine.Random.Range(0, validObjRooms.Count)];
			
			//choose spawn node in room, random
			List<NavNode> mobSpawnList = nemesisRoom.GetMobSpawnNodes();
			if(mobSpawnList.Count <= 0)
				return;
			UseMapSeed();
			// A chosen objective room with no mob spawn nodes gives an empty list, so no nemesis
			// is spawned there.
			NavNode spawnNode = mobSpawnList[UnityEngine.Random.Range(0, mobSpawnList.Count)];

			//spawn nemesis!
			nemesis = MobPlacer.GetInstance().SpawnNemesis(nemList[nemList_ChosenIndex].mods[mod_ChosenIndex].prefab, spawnNode, "NEMESIS");
			if(nemesis != null)
			{
				// The chosen mod is copied into a fresh NemesisMod, so later changes to this mob's
				// data stay apart from the entry in nemList.
				nemesis.nemesis = new NemesisMod();
				nemesis.nemesis.CopyFrom(nemList[nemList_ChosenIndex].mods[mod_ChosenIndex]);

				//set new name override while we're at it
				if(nemesis.nemesis.customName != null && nemesis.nemesis.customName.Length > 0)
				{
					UseMapSeed();
					nemesis.SetNameOverride(nemesis.nemesis.customName[UnityEngine.Random.Range(0, nemesis.nemesis.customName.Length)]);
				}

				nemesis.ActivateNemesis();
			}
		}
	}

	/// <summary>
	/// Returns null until GenerateNemesis has spawned a nemesis.
	/// </summary>
	public virtual Enemy_AI_Explore GetNemesis()
	{
		return nemesis;
	}

	#region HackMap
	/// <summary>
	/// Builds the hacking map only when the map has data jacks and dataJackPresent is set. Init
	/// runs before any Add call, and Populate runs last, after the data jacks, the server-room
	/// core, the traps and the security doors are all registered.
	/// </summary>
	public virtual void GenerateHackMap()
	{
		if(map_DataJack.Count > 0 && dataJackPresent == true)
		{
			if(hackMapOverride == null)
				hackmap = HackingControl.GetInstance().GenerateHackMap();
			else
				hackmap = HackingControl.GetInstance().GenerateHackMap(hackMapOverride);

			//initiate the hack map with the currently collected data
			hackmap.Init(this, GetOriginalSeed());

			hackmap.AddDataJacks(map_DataJack);

			if(GetServerRoom())
			{
				hackmap.AddCore(GetServerRoom());
			}
			
			foreach(Room r in GetRooms())
			{
				// The server room is skipped here because it is added above as the core rather
				// than as a trap.
				if(r && !r.Properties.IsServerRoom && r.GetTrapTriggerControl() != null)
				{
					hackmap.AddTrap(r.GetTrapTriggerControl());
				}
			}
			
			foreach(SecurityDoor sd in map_SecurityDoor)
			{
				if(sd)
				{
					hackmap.AddSecurityDoor(sd);
				}
			}
			
			hackmap.Populate();
		}
	}
	#endregion
	
	
	#region Ragnarok
	/// <summary>
	/// Spawns one random item from RagnarokItems on a floor locator, preferring locators flagged
	/// valid_hotLootPreferred. As a coroutine, it must be started with StartCoroutine to advance
	/// past the yield.
	/// </summary>
	public virtual IEnumerator GenerateRagnarokObjective()
	{
		if(RagnarokItems.Count > 0)
		{
			FI_Locs = this.gameObject.GetComponentsInChildren<FactionItemLocator>(true);
			
			List<FactionItemLocator> locs = new List<FactionItemLocator>();
			
			foreach(FactionItemLocator l in FI_Locs)
			{
				if(l && l.isWall == false && l.isHatch == false)
				{
					locs.Add (l);
				}
			}
			
			List<FactionItemLocator> locs_Preferred = new List<FactionItemLocator>();
			
			foreach(FactionItemLocator l in FI_Locs)
			{
				if(l != null && l.isWall == false && l.isHatch == false && l.valid_hotLootPreferred == true)
				{
					locs_Preferred.Add(l);
				}
			}
			
			// Preferred locators pass the same wall and hatch filter as locs, so they are a subset
			// of it, and locs.Count alone decides whether anything can be placed.
			if(locs.Count > 0 || locs_Preferred.Count > 0)
			{
				UseMapSeed();
				int randox = UnityEngine.Random.Range(0, RagnarokItems.Count);
				int randi = 0;
				
				FactionItemLocator chosen = null;
				
				if(locs_Preferred.Count > 0)
				{
					UseMapSeed();	
					randi = UnityEngine.Random.Range(0, locs_Preferred.Count);
					chosen = locs_Preferred[randi];
				}
				else 
				{
					UseMapSeed();	
					randi = UnityEngine.Random.Range(0, locs.Count);
					chosen = locs[randi];
				}
				
				
				if(chosen)
				{
					Room room = chosen.GetRoom();
					
					GameObject g = GameObject.Instantiate(RagnarokItems[randox]);

					// The item is registered with the room while it is still unparented at its
					// spawn position. It is only moved onto the locator on the next frame.
					room.AddDiscoverListener (g);
						
						
					//delayed transfer to allow room to activate prior to setting parent / destroying locator
					yield return null;
					
					if(g)
					{
						g.transform.SetParent(chosen.transform.parent.transform);
						g.transform.position = chosen.gameObject.transform.position;
						g.transform.localEulerAngles = chosen.gameObject.transform.localEulerAngles;
					}
					
					// The locator is destroyed even if the spawned item was destroyed during the
					// frame wait, so that spot cannot be reused.
					GameObject.Destroy(chosen.gameObject);
				}
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Places a random number of secret doors, from secretDoorMin to secretDoorMax inclusive, on
	/// spawners whose nearest room holds no objective. Each placed door's secret event is then
	/// moved onto a wall locator, and spawners left unused are destroyed at the end.
	/// </summary>
	public virtual void GenerateSecretDoors()
	{
		UseMapSeed();
		int doorPlace = UnityEngine.Random.Range(secretDoorMin, secretDoorMax+1);
		
		if(doorPlace < 1)
			return;
		
		Secret_DoorSpawner[] allSecretSpawners = this.gameObject.GetComponentsInChildren<Secret_DoorSpawner>(true);
		List<Secret_DoorSpawner> validSecretSpawns = new List<Secret_DoorSpawner>();
		
		//make sure the rooms don't contain objectives
		foreach(Secret_DoorSpawner s in allSecretSpawners)
		{
			if(s)
			{
				NavNode nav = FindNearestNodeTo(s.transform.position);
				
				if(nav)
				{
					if(!nav.GetRoom().ContainsObjective())
					{
						validSecretSpawns.Add (s);
					}
					else
					{
						Debug.Log ("Safety! A secret door was found in a room containing an objective - it will not spawn");
					}
				}
			}
		}
		
		// The count is capped at the number of valid spawners. For example, a roll of 3 with only
		// 2 valid spawners places at most 2 doors.
		if(validSecretSpawns.Count < doorPlace)
			doorPlace = validSecretSpawns.Count;
		
		
		if(doorPlace < 1)
			return;
		
		List<FactionItemLocator> usedLocators = new List<FactionItemLocator>();
		
		while(doorPlace > 0)
		{
			doorPlace--;
			
			UseMapSeed();
			Secret_DoorSpawner s = validSecretSpawns[UnityEngine.Random.Range(0, validSecretSpawns.Count)];
			
			if(s)
			{
				s.SpawnSecretDoor(this);
				
				NavNode nav = s.GetNode();
				
				List<FactionItemLocator> locs = new List<FactionItemLocator>();
				if(nav)
				{
					FI_Locs = nav.GetRoom().gameObject.GetComponentsInChildren<FactionItemLocator>(true);
					
					foreach(FactionItemLocator l in FI_Locs)
					{
						// The first search only uses wall locators in the door's own room that are
						// not flagged for wall safes.
						if(l && l.isWall == true && l.valid_wallSafe == false && l.isHatch == false)
						{
							locs.Add (l);
						}
					}
				}
				else
				{
					GameObject.Destroy(s.gameObject);
					continue;
				}
				
				if(locs.Count == 0)
				{
					// Only a spawner with a secretRoomPrefab may fall back to any wall locator in
					// the whole map. The other spawners are destroyed when their own room has no
					// wall spot.
					if(s.secretRoomPrefab)
					{
						//scan whole map, replace with these locations...
						FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
						
						if(FI_Locs.Length > 0)
						{
							Debug.Log ("Secret room is falling back and choosing from " + FI_Locs.Length + " randomly available wall spots");
							foreach(FactionItemLocator l in FI_Locs)
							{
								if(l && l.isWall && l.isHatch == false)
								{
									locs.Add (l);
								}
							}
						}
						else
						{
							GameObject.Destroy(s.gameObject);
							continue;
						}
					}
					else
					{
						GameObject.Destroy(s.gameObject);
						continue;
					}
				}
				
				if(locs.Count == 0)
				{
					GameObject.Destroy(s.gameObject);
					continue;
				}
				
				GameObject se = s.GetSecretEvent();
				UseMapSeed();
				FactionItemLocator selected = locs[UnityEngine.Random.Range(0, locs.Count)];
				
				// The event takes the locator's parent and pose; the locator itself is destroyed
				// after the loop through usedLocators.
				se.transform.SetParent(selected.transform.parent.transform);
				se.transform.position = selected.gameObject.transform.position;
				se.transform.localEulerAngles = selected.gameObject.transform.localEulerAngles;
				
				usedLocators.Add(selected);
				
				EventEffect_SecretDoor[] ees = se.gameObject.GetComponentsInChildren<EventEffect_SecretDoor>(true);
				
				foreach(EventEffect_SecretDoor ee in ees)
				{
					if(ee)
					{
						ee.SetDoor(s.GetDoor());
					}
				}

				// Marking the spawner as used keeps it out of the cleanup loop below, which
				// destroys every valid spawner not marked this way.
				s.used = true;
			}
		}
		
		foreach(Secret_DoorSpawner s in validSecretSpawns)
		{
			if(s && s.used == false)
			{
				GameObject.Destroy(s.gameObject);
			}
		}
		
		foreach(FactionItemLocator l in usedLocators)
		{
			if(l)
			{
				GameObject.Destroy(l.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Attaches each jammed door to the door at its nearest nav node, measured from its helper when
	/// it has one, and locks that door. Jammed doors that found no door keep used false and are
	/// removed by Destruct in the second loop.
	/// </summary>
	public virtual void GenerateJammedDoors()
	{
		JammedDoor[] jds = this.gameObject.GetComponentsInChildren<JammedDoor>(true);
		
		foreach(JammedDoor j in jds)
		{
			if(j)
			{
				NavNode nav = null;
				if(j.GetHelper())
					nav = FindNearestNodeTo(j.GetHelper().transform.position);
				else
					nav = FindNearestNodeTo(j.transform.position);
				
				// FindNearestNodeTo may return null here, so null is checked before GetDoor is
				// called.
				if(nav == null || nav.GetDoor() == null)
				{
					j.used = false;
					nav = null;
				}
				
				if(nav)
				{
					Door d = nav.GetDoor();
					
					if(d)
					{
						j.transform.SetParent(d.transform);
						j.Init(d);
						d.SetDoorLock(true);
						j.used = true;
					}
					else
					{
						Debug.Log ("Attempting to place security door on invalid node (no door found) - destroying");
					}
				}
			}
		}
		
		foreach(JammedDoor j in jds)
		{
			if(j && j.used == false)
			{
				j.Destruct();
			}
		}
	}
	
	/// <summary>
	/// Applies HackingUnlock to every security door in map_SecurityDoor; it does not look at the
	/// security doors found by GenerateSecurityDoors.
	/// </summary>
	public virtual void UnlockAllSecurityDoors()
	{
		foreach(SecurityDoor sd in map_SecurityDoor)
		{
			if(sd)
			{
				sd.HackingUnlock();
			}
		}
	}
	
	/// <summary>
	/// For each unused security door, finds the door at its nearest nav node and locks it. A seeded
	/// roll then decides whether it has a key, and the key goes either onto a mob or onto a floor
	/// locator outside the door's own room and its linked rooms. Security doors that end without
	/// used set are removed by Destruct at the end.
	/// </summary>
	public virtual void GenerateSecurityDoors()
	{			
		SecurityDoor[] sds = this.gameObject.GetComponentsInChildren<SecurityDoor>(true);
		FI_Locs = gameObject.GetComponentsInChildren<FactionItemLocator>(true);
		
		List<FactionItemLocator> usedLocators = new List<FactionItemLocator>();
		
		foreach(SecurityDoor sd in sds)
		{
			if(sd)
			{
				if(sd.used == true)
				{
					continue;
				}
				
				NavNode nav = null;
				if(sd.GetHelper())
					nav = FindNearestNodeTo(sd.GetHelper().transform.position);
				else
					nav = FindNearestNodeTo(sd.transform.position);
				
				if(nav == null || nav.GetDoor() == null)
				{
					sd.used = false;
					nav = null;
				}
				
				if(nav)
				{
					// The door's room and its linked rooms are blacklisted, so a floor key is
					// never placed right next to the door it opens.
					List<Room> blackList = new List<Room>();

					Room playerRoom = null;

					playerRoom = nav.GetRoom();

					blackList.Add(playerRoom);
					blackList.AddRange(playerRoom.GetLinkedRooms());

					Door d = nav.GetDoor();
					
					if(d)
					{
						UseMapSeed();
						// Random.Range(1, 100) gives 1 to 99. With keyChance 30, rolls 30 to 99
						// give a keyless locked door and rolls 1 to 29 go on to place a key.
						if(UnityEngine.Random.Range(1, 100) >= sd.keyChance)
						{		
							if(sd.key)
								GameObject.Destroy(sd.key);

							if(sd.keyInventory)
								GameObject.Destroy(sd.keyInventory.gameObject);
							
							sd.Init(d);
							d.SetDoorLock(true);
							sd.used = true;
						}
						else
						{
							bool spawnOnMob = false;
							
							UseMapSeed();
							if(UnityEngine.Random.Range (1, 100) <= sd.GetIsHeldChance())
							{
								List<Enemy_AI_Explore> mobs = MobManager.GetInstance().GetMobList();
								
								List<Enemy_AI_Explore> validMobCarriers = new List<Enemy_AI_Explore>();
								
								foreach(Enemy_AI_Explore mob in mobs)
								{
									// A mob qualifies while its CarryingKeyCount is at most
									// keyCarryLimit. With keyCarryLimit 1, mobs holding 0 or 1
									// keys can take another.
									if(mob && mob.CarryingKeyCount < keyCarryLimit + 1)
									{
										Character c = mob.gameObject.GetComponent<Character>();

										if(c && sd.validKeyHolders.Contains(c.InternalName))
										{										
											validMobCarriers.Add(mob);
										}
									}
								}
								
								if(validMobCarriers.Count > 0)
								{
									UseMapSeed();
									Enemy_AI_Explore m = validMobCarriers[UnityEngine.Random.Range(0, validMobCarriers.Count)];

									m.CarryingKeyCount = m.CarryingKeyCount + 1;

									sd.keyInventory.gameObject.transform.SetParent(m.gameObject.transform);
									// The key's inventory object is parented to the mob and added
									// to its no-instantiate list, and the floor key object is
									// destroyed below.
									m.IncludeThese_NoInstantiate.Add(sd.keyInventory);
									
									spawnOnMob = true;
									sd.Init(d);
									d.SetDoorLock(true);
									GameObject.Destroy(sd.key);
									sd.used = true;
								}
							}
							else
							{
								spawnOnMob = false;
							}
							
							
							// This is reached both when the held-chance roll fails and when no mob
							// qualified to carry the key.
							if(!spawnOnMob)
							{
								//spawn on floor or on valid objective/containers...
								List<FactionItemLocator> locs = new List<FactionItemLocator>();
								
								foreach(FactionItemLocator l in FI_Locs)
								{
									// Locators already holding a key are skipped, so two keys
									// never share a spot. Wall, hatch and hot-loot-preferred
									// locators are excluded as well.
									if(l && !usedLocators.Contains(l) && l.isWall == false && l.valid_hotLootPreferred == false && l.isHatch == false && !blackList.Contains(l.GetRoom()))
									{
										locs.Add (l);
									}
								}
								
								if(locs.Count > 0)
								{
									UseMapSeed();
									FactionItemLocator chosen = locs[UnityEngine.Random.Range(0, locs.Count)];
									
									sd.key.gameObject.transform.SetParent(chosen.transform.parent.transform);
									sd.key.gameObject.transform.position = chosen.gameObject.transform.position;
									sd.key.gameObject.transform.localEulerAngles = chosen.gameObject.transform.localEulerAngles;
									
									usedLocators.Add (chosen);
									
									sd.Init(d);
									d.SetDoorLock(true);
									
									sd.used = true;
								}
								else
								{
									// When no locator is left, the door is not locked and stays
									// unused, so the cleanup below destructs it.
									Debug.Log ("No valid room found to place security door key - destroying");
								}
							}
						}
					}
				}
			}
		}
		
		foreach(FactionItemLocator l in usedLocators)
		{
			if(l)
			{
				GameObject.Destroy(l.gameObject);
			}
		}
		
		foreach(SecurityDoor sd in sds)
		{
			if(sd && sd.used == false)
			{
				sd.Destruct();
			}
		}
	}
	
	/// <summary>
	/// Places one lore item when FI_Min is positive. The faction whose lore is requested is chosen
	/// from the mission, and the lore object is placed on a floor locator, preferring
	/// hot-loot-preferred ones, which is then destroyed.
	/// </summary>
	public virtual void GenerateLoreItem()
	{
		if(FI_Min > 0)
		{
			int randi = 0;
			
			Faction f = Game.GetMission().GetTargetFaction();
			Faction f2 = Game.GetMission().GetAssigningFaction();

			// When the assigning faction's Internal is "Riggo", that faction replaces the target
			// faction.
			if(f2 != null && f2.Internal == "Riggo")
				f = f2;

			//DONT SPAWN ON INFESTED MISSIONS
			if(GetMapTheme() && GetMapTheme().isInfested == true && f != null && f.Internal != "Riggo")
				f = null;

			LoreItem l = LoreControl.GetInstance().GetLoreItemFor(f);
			
			if(l == null)
				return;
			
			FactionItemLocator chosen = null;
			
			FI_Locs = this.gameObject.GetComponentsInChildren<FactionItemLocator>(true);
			List<FactionItemLocator> locs = new List<FactionItemLocator>();
			List<FactionItemLocator> locs_Preferred = new List<FactionItemLocator>();
			
			foreach(FactionItemLocator f1 in FI_Locs)
			{
				if(f1 && f1.isWall == false && f1.isHatch == false)
				{
					locs.Add (f1);
				}
			}
			
			foreach(FactionItemLocator f1 in FI_Locs)
			{
				if(f1 && f1.isWall == false && f1.isHatch == false && f1.valid_hotLootPreferred == true)
				{
					locs_Preferred.Add(f1);
				}
			}
			
			if(locs.Count <= 0)
				return;
			
			if(locs_Preferred.Count > 0)
			{
				UseMapSeed();
				randi = UnityEngine.Random.Range(0, locs_Preferred.Count);
				chosen = locs_Preferred[randi];
			}
			else 
			{
				UseMapSeed();
				randi = UnityEngine.Random.Range(0, locs.Count);
				chosen = locs[randi];
			}
			
			Room room = chosen.GetRoom();
			
			// The lore object is instantiated and given its lore item before it is placed on the
			// chosen locator's parent and pose.
			LoreItemObject loreObj = GameObject.Instantiate(LoreControl.GetInstance().GetLoreObject()).GetComponent<LoreItemObject>();
			loreObj.SetLoreItem (l);
			
			loreObj.gameObject.transform.SetParent(chosen.transform.parent.transform);
			loreObj.gameObject.transform.position = chosen.gameObject.transform.position;
			loreObj.gameObject.transform.localEulerAngles = chosen.gameObject.transform.localEulerAngles;
			
			if(chosen)
				GameObject.Destroy(chosen.gameObject);
			
		}
	}
	#endregion

	#region PATHOGEN

	/// <summary>
	/// Stores the value in breakAlarms; nothing in this file reads it.
	/// </summary>
	public virtual void BreakAlarms(float i)
	{
		breakAlarms = i;
	}

	#endregion
}
