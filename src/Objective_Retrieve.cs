/*
 * Retrieval objective. The target item is picked by map theme and, when it carries RandomCredLoot,
 * rolled once into an instance held under the objective. SpawnQuestElements puts a copy in a
 * random container outside the player's start room, tags it with the mission seed, and raises
 * threat in the target room, its neighbours, and rooms two links away. Completion means the item
 * is in the player's inventory. Failure means the item was destroyed or discarded. Saves keep only
 * the item tag, so on load an item the player carries replaces the spawned copy. Random draws
 * reseed from objectiveSeed, then from seed, which is incremented after each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Objective_Retrieve : MissionObjective
{
	public InventoryItem _targetItemPrefab;
	/// <summary>
	/// Rolled instance that later copies are made from. It is destroyed once the quest item has
	/// been spawned.
	/// </summary>
	private InventoryItem prerolledItem;

	public InventoryItem TargetItem;
	public LootContainer TargetContainer;

	public MissionObjectiveItemData ObjectiveItemData;

	/// <summary>
	/// Triggered by IsComplete only when the objective moves from incomplete to complete.
	/// </summary>
	private ObjectiveEvent _endEvent;
	/// <summary>
	/// Set by SM_ExitKeepItem. It makes CleanUp leave a held item in the inventory.
	/// </summary>
	private bool _keepingItems;

	public bool DEBUG_Log;

	/// <summary>
	/// Threat bonuses use inclusive bounds, because each Random.Range call adds 1 to the max.
	/// Target room gets 3–5, adjacent rooms 1–2, and tertiary rooms a flat 1.
	/// </summary>
	private int target_increase_min = 3;
	private int target_increase_max = 5;
	private int adjacent_increase_min = 1;
	private int adjacent_increase_max = 2;
	private int tertiary_increase = 1;

	/// <summary>
	/// When true, each room's name gets its new threat value appended.
	/// </summary>
	private bool DEBUG_threatSpam = true;

	/// <summary>
	/// Keeps IsComplete and IsFailed returning false until an item has actually been spawned.
	/// </summary>
	private bool itemCreated;

	/// <summary>
	/// Saves only the item tag, and only when the item reference is truthy. LoadFromTypeSpecific
	/// uses that tag to find the item again.
	/// </summary>
	public override MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
	{
		data.MissionObjectiveItemDatas = new List<object>();
		if (ObjectiveItemData != null && Boo.Lang.Runtime.RuntimeServices.ToBool(ObjectiveItemData.item))
		{
			var newItem = new MissionObjectiveItemData();
			newItem.itemTag = ObjectiveItemData.itemTag;

			data.MissionObjectiveItemDatas.Add(newItem);
		}

		return data;
	}

	/// <summary>
	/// If the player holds an item with the saved tag, the spawned copy is taken out of its
	/// container and destroyed. The container is closed and its marker removed, and the player's
	/// item becomes the target. Otherwise nothing changes.
	/// </summary>
	public override void LoadFromTypeSpecific(MissionObjectiveData data)
	{
		if (ObjectiveItemData != null)
		{
			var playerItem = Game.GetPlayerInfo().Inventory.GetItemWithTag(ObjectiveItemData.itemTag);

			if (playerItem)
			{
				if (TargetContainer && TargetContainer.HasItem(TargetItem))
				{
					var prop = TargetContainer.gameObject.GetComponent<InteractiveProp>();
					if (prop)
						prop.DestroyMapMarker();
					TargetContainer.RemoveItem(TargetItem);
					TargetContainer.Close();
				}

				if (TargetItem)
					Destroy(TargetItem.gameObject);
				TargetItem = playerItem;
				ObjectiveItemData.item = playerItem;
			}
		}
	}

	public override void InitReward(Mission m)
	{
		XpReward = .15f;

		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
		// Random.Range(-2, 3) yields -2 to 2, so the credit reward moves by -10 to +10 in steps of
		// 5 before ModifyReward runs.
		CredReward += 5 * Random.Range(-2, 3);
		ModifyReward();
	}

	public override void SetTargetItemPrefab(InventoryItem newItem)
	{
		_targetItemPrefab = newItem;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Reseeding makes the item choice repeat for the same objectiveSeed.
		Random.seed = (int) objectiveSeed;

		_targetItemPrefab = AdLibber.GetItem(theme);

		var rcl = _targetItemPrefab.GetComponent<RandomCredLoot>();
		if (rcl)
		{
			rcl.SetSeed(objectiveSeed);

			/* 
			 * We shouldn't really be creating any adlibbed prefabs.  We don't know where they need to exist.
			 * So, this passes around a preinstantiated one.
			 * If it exists already, position it under this objective.
			 */
			if (prerolledItem)
				Destroy(prerolledItem.gameObject);
			prerolledItem = Instantiate(_targetItemPrefab);
			rcl = prerolledItem.gameObject.GetComponent<RandomCredLoot>();
			rcl.ApplyMod();
			// From here on, SubjectWord and SpawnQuestElements work from the rolled instance
			// rather than the raw prefab.
			_targetItemPrefab = prerolledItem;
			prerolledItem.transform.SetParent(transform);
		}
	}

	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return PrimaryObjectiveType.Retrieve;
	}

	public override string ActionWord()
	{
		return "retrieve";
	}

	public override string SubjectWord()
	{
		// Needs _targetItemPrefab, set through GenerateAdLibElements or SetTargetItemPrefab.
		return _targetItemPrefab.DisplayName;
	}

	public override string TypeWord()
	{
		return "retrieval";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		var msg = string.Empty;

		// Picks one of three templates with roughly equal odds: up to .33, up to .66, or above.
		var randomHook = UnityEngine.Random.value;
		if (randomHook <= .33f)
		{
			msg += assigningFaction.Name + " would like you to " + ActionWord() + " " + ArticleWord() + SubjectWord() +
			       " from " + map.DisplayName + ". ";
			msg += "It's " + targetFaction.Name + "'s favorite, so they might be upset.";
		}
		else if (randomHook <= .66f)
		{
			msg += assigningFaction.Name + " misplaced " + ArticleWord() + SubjectWord() + " at " + map.DisplayName + ". ";
			msg += TextFormatter.CapitalizeFirst(ActionWord()) + " it for them. " + targetFaction.Name +
			       " seems to think they own it now, but you can talk some sense into them, right?";
		}
		else
		{
			msg += targetFaction.Name + " is holding " + ArticleWord() + SubjectWord() + " that " + assigningFaction.Name +
			       " could really use. ";
			msg += "Go to " + map.DisplayName + " and " + ActionWord() + " it for them.";
		}

		return msg;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		var msg = string.Empty;

		var randomDebriefing = UnityEngine.Random.value;
		if (passed)
		{
			// A non-empty custom debriefing replaces the generated text.
			if (_debriefing_win != string.Empty)
				return _debriefing_win;
			if (randomDebriefing <= .33f)
				msg += "[72caee]" + assigningFaction.Name + ":[-] We've got the " + SubjectWord() +
				       ", crawler.  Thank you for your assistance.";
			else if (randomDebriefing <= .66f)
				msg += "[72caee]" + assigningFaction.Name +
				       ":[-] I will let the compensation package speak of our great satisfaction in this matter.";
			else
				msg += "[72caee]" + assigningFaction.Name +
				       ":[-] You handled that well, crawler.  Please take this contractually obligatory compensation as a sign of our appreciation.";
		}
		else
		{
			if (_debriefing_fail != string.Empty)
				return _debriefing_fail;
			if (randomDebriefing <= .33f)
				msg += "[72caee]" + assigningFaction.Name + ":[-] This will not do.  We need that " + SubjectWord() +
				       ", and will now have to pay a competent crawler even more to get it.";
			else if (randomDebriefing <= .66f)
				msg += "[72caee]" + assigningFaction.Name + ":[-] That " + SubjectWord() +
				       " was important to our long term goals. Do not expect compensation for this.";
			else
				msg += "[72caee]" + assigningFaction.Name +
				       ":[-] Our mistake, crawler.  We didn't know you ran a specialist team.  We'll contact you again if we ever need something else left undone.";
		}

		return msg;
	}

	public override void RevealMarkers()
	{
		// Depends on TargetContainer, which SpawnQuestElements sets.
		var targetProp = TargetContainer.gameObject.GetComponent<InteractiveProp>();
		if (targetProp)
			targetProp.RevealMarker();
	}

	public override void SpawnQuestElements(Map map)
	{
		Random.seed = (int) objectiveSeed;

		if (!_mission) _mission = Game.GetMission();

		// Pick a container on the map, put the retrievable item in it
		if (DEBUG_Log) Debug.Log("1. SpawningQuestElements", gameObject);
		
		var props = map.GetObjectiveProps();
		var validHostProps = new List<ObjectiveProp>();

		//don't allow a container in the same room as the player start
		var startRoom = map.GetPlayerSpawnNode().GetRoom();

		foreach (ObjectiveProp prop in props)
			if (prop.ObjectiveCategory == ObjectiveProp.ObjectivePropCategories.Container)
				if (prop.GetRoom() != startRoom)
					validHostProps.Add(prop);

		// With no valid container this logs and returns without placing an item.
		if (validHostProps.Count <= 0)
		{
			Debug.LogError("Collect Objective [" + this +
			               "] ran out of valid ObjectiveProps to place quest items in!  It only found [" +
			               validHostProps.Count + "] out of [1] needed.");
			return;
		}

		// The container index is drawn under objectiveSeed. After that the generator is reseeded
		// from seed, which is incremented so each later draw gets a new value.
		var idx = Random.Range(0, validHostProps.Count);
		Random.seed = (int) seed;
		seed++;
		// Runs before lootContainer is read.
		validHostProps[idx].PickAnObjectiveProp();

		LootContainer cont = validHostProps[idx].lootContainer;

		if (cont)
		{
			var containerRoom = cont.GetRoom();
			var newItem = Instantiate(_targetItemPrefab);

			if (DEBUG_Log) Debug.Log("2. Putting " + newItem + " in " + cont.gameObject, newItem.gameObject);
			

			cont.UseForQuestItems();

			cont.AddItem(newItem);

			TargetContainer = cont;
			TargetItem = newItem;

			if (newItem)
			{
				itemCreated = true;
				// The same "OBJECTIVE_" plus mission seed string goes on the item and into
				// ObjectiveItemData.itemTag, so a reload can find the item in the inventory.
				newItem.AddTag("OBJECTIVE_" + _mission.GetOriginalMissionSeed());
				ObjectiveItemData = new MissionObjectiveItemData();
				ObjectiveItemData.item = newItem;
				ObjectiveItemData.itemTag = "OBJECTIVE_" + _mission.GetOriginalMissionSeed();
			}

			cont.gameObject.GetComponent<InteractiveProp>().AddListener(this);

			containerRoom.AddDiscoverListener(cont.gameObject);
			containerRoom.SetContainsObjective(true);

			// CONTAINER HAS TO BE SORTED IN THIS LOOP TO ENSURE THE ITEM IT HAS WAS CREATED WITH SEEDING ABILITIES BEFORE IT GETS CLEANED UP BELOW
			validHostProps[idx].GetRoom().AdjustThreatLevel(1);
			validHostProps.RemoveAt(idx);

			if (DEBUG_Log)
				Debug.Log(
					"3. this.TargetItem = " + newItem + " in this.TargetContainer = " + cont.gameObject,
					cont.gameObject);
		}
		else
		{
			Debug.LogError("Chose container: " + validHostProps[idx].gameObject.name + " but it has no LootContainer component!");
			validHostProps.RemoveAt(idx);
		}

		if (prerolledItem)
			Destroy(prerolledItem.gameObject);

		// Adjust threat levels to reflect
		// Buff target room by 3 - 5
		var threatRoom = TargetContainer.GetRoom();
		threatRoom.AdjustThreatLevel(Random.Range(target_increase_min, target_increase_max + 1));

		Random.seed = (int) seed;
		seed++;
		if (DEBUG_threatSpam)
			threatRoom.name += "_PRI_THREAT_ " + threatRoom.GetThreat();

		// Buff adjacent rooms by 1 - 2
		var adjRooms = threatRoom.GetLinkedRooms();
		var tertiaryRooms = new List<Room>();

		foreach (Room r in adjRooms)
		{
			r.AdjustThreatLevel(Random.Range(adjacent_increase_min, adjacent_increase_max + 1));

			Random.seed = (int) seed;
			seed++;

			tertiaryRooms.AddRange(r.GetLinkedRooms());

			if (DEBUG_threatSpam)
				r.name += "_ADJ_THREAT_ " + r.GetThreat();
		}

		//find which rooms are exclusively tertiary
		for (int i = 0; i < tertiaryRooms.Count; i++)
		{
			var cTerRoom = tertiaryRooms[i];

			if (cTerRoom)
			{
				var counter = 0;

				if (cTerRoom == threatRoom)
				{
					cTerRoom = null;
					tertiaryRooms[i] = null;
					continue;
				}

				foreach (Room r in adjRooms)
				{
					if (cTerRoom == r)
					{
						cTerRoom = null;
						tertiaryRooms[i] = null;
						continue;
					}
				}

				for (int k = 0; k < tertiaryRooms.Count; k++)
				{
					var r = tertiaryRooms[k];
					if (r)
						if (r == threatRoom)
						{
							tertiaryRooms[k] = null;
							continue;
						}

						else if (cTerRoom == r)
						{
							counter += 1;
							if (counter > 1)
							{
								cTerRoom = null;
								tertiaryRooms[i] = null;
								continue;
							}
						}
				}
			}
		}

		//clear out duplicate rooms for tertinary level, and mainroom
		List<Room> tertinaryRoomList = new List<Room>();

		// Gathers the remaining non-null rooms that aren't the target room. Each of these gets the
		// tertiary bonus.
		foreach (Room r in tertiaryRooms)
		{
			if (r)
			{
				if(r!=threatRoom)
				{
					tertinaryRoomList.Add(r);
				}
			}
		}

		//adjust difficulty of rooms
		foreach (Room r in tertinaryRoomList)
		{
			if (r)
			{
				r.AdjustThreatLevel(tertiary_increase);
				if (DEBUG_threatSpam)
					r.name += "_TER_THREAT_ " + r.GetThreat();
			}
		}
		ListenToExitDoors();
	}

	/// <summary>
	/// Unlike CleanUp, this removes and destroys the item even if the player chose to keep it.
	/// </summary>
	public override void DestroyQuestProgress()
	{
		// If we never destroy our item, it will exist and remain. . .
		if (TargetItem != null)
		{
			if (Game.GetPlayerInfo().Inventory.Contains(TargetItem))
				Game.GetPlayerInfo().Inventory.RemoveItem(TargetItem);
			Destroy(TargetItem.gameObject);
		}
	}

	public override void OnInteractWithProp(InteractiveProp prop)
	{
	}

	public virtual void SM_StartFight()
	{
		// Spawns a fight at power level 18 using the current map theme.
		var oe = new OE_RandomFight(Game.GetMap().Theme, 18);
		oe.Trigger();
	}

	public override void SM_SpawnHunter()
	{
		// Expects at least one unoccupied node. Indexing an empty list throws.
		var nodes = Game.GetMap().GetUnoccupiedNavNodes();
		var node = nodes[Random.Range(0, nodes.Count)];
		Random.seed = (int) seed;
		seed++;
		var oe = new OE_SpawnRandomHunter(18, node, Game.GetMap().Theme);
		oe.Trigger();
	}

	public virtual void SM_ExitKeepItem()
	{
		// Ends the mission as failed while marking the item as kept, so CleanUp leaves it in the
		// inventory.
		_isFailed = true;
		_keepingItems = true;

		Game.LoadHub();
	}

	public override void SM_ExitCompleteMission()
	{
		Game.LoadHub();
	}

	public override bool IsComplete()
	{
		if (!itemCreated)
			return false;

		if (DEBUG_Log)
			Debug.Log("CHECKING: IsComplete()...");

		// - completed if and when TargetItem is in the player's inventory, at any time.
		bool retVal = false;

		// Recomputed on every call, so the result goes back to false if the item leaves the
		// inventory.
		if (Game.GetPlayerInfo().Inventory.Contains(TargetItem))
		{
			if (!_isComplete && _endEvent != null)
				_endEvent.Trigger();
			if (DEBUG_Log)
				Debug.Log("TRUE: this._isComplete = " + _isComplete + ": Player has " + TargetItem, TargetItem.gameObject);
			retVal = true;
		}

		_isComplete = retVal;
		return retVal;
	}

	public override bool IsFailed()
	{
		if (!itemCreated)
			return false;

		if (DEBUG_Log)
			Debug.Log("CHECKING: IsFailed()...");

		// - if the item is destroyed, failed, and game over.

		if (!_isFailed)
			if (TargetItem == null)
			{
				_isFailed = true;
			}
			else if (TargetItem.IsDiscarded())
			{
				Debug.Log("isFailed = true because this.TargetItem was DISCARDED: " + TargetItem);
				_isFailed = true;
			}

		return _isFailed;
	}

	public override string GetProgressText()
	{
		string missionObjContent = null;

		// X / Y retrieved!
		var c = IsComplete();
		if (c) missionObjContent += successColor;
		if (c)
			missionObjContent += "1 ";
		else
			missionObjContent += "0 ";
		missionObjContent += "/ 1" + "  " + SubjectWord() + " collected";
		if (c) missionObjContent += "</color>";

		return missionObjContent;
	}

	public override void Log(MissionLogEntry logEntry)
	{
	}

	/// <summary>
	/// The item is taken out of the inventory before its object is destroyed, so the inventory does
	/// not hold a destroyed reference. A held item the player chose to keep stays.
	/// </summary>
	public override void CleanUp()
	{
		if (DEBUG_Log)
			Debug.Log("QUEST CLEANUP CALLED " + TargetItem);
		if (TargetItem != null)
		{
			if (Game.GetPlayerInfo().Inventory.Contains(TargetItem))
			{
				// The kept flag only matters while the item is in the inventory. An item held
				// elsewhere is still destroyed.
				if (_keepingItems)
					return;
				if (DEBUG_Log)
					Debug.Log(
						"REMOVING " + TargetItem + " from player inventory and destroying it");
				Game.GetPlayerInfo().Inventory.RemoveItem(TargetItem);
			}

			Destroy(TargetItem.gameObject);
		}
	}
}
