/*
 * Spawns an encounter near a map node and saves what it spawned. NavNode_SpawnMob registers itself
 * with the map in its constructor, then spawns at Start or when its room is discovered. It spawns
 * through DoSpawn, which rolls a seeded chance, chooses an encounter by playthrough, places it
 * with MobPlacer and records it. Serialize turns those records into NavNode_SpawnMobData, and
 * LoadFrom rebuilds them by spawning again and restoring each enemy's saved state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Save record for one spawner: its name, its position, its active flag and one serialized entry
/// per surviving spawned enemy.
/// </summary>
[Serializable]
public class NavNode_SpawnMobData
{
	public string objectName;

	public float x;

	public float y;

	public float z;

	public bool isActive;

	public List<object> spawns;

	public NavNode_SpawnMobData()
	{
	}
}

[Serializable]
public class NavNode_SpawnMob : MonoBehaviour
{
	public bool isActive;

	public EncounterGroup EncounterToFight;

	public EncounterGroup[] RandomEncounterToFight;

	public EncounterGroup[] RandomEncounterToFight_NewGamePlus;

	public EncounterGroup[] RandomEncounterToFight_NewGamePlusPlus;

	public GameObject BattleroomOverride;

	public float SpawnChance;

	public bool SpawnOnStart;

	public bool SpawnOnPlayerEnterRoom;

	public bool SpawnHidden;

	public bool PlaceRandomlyInRoom;

	public bool IsRepeatable;

	public EventEffect_StartFight ShareEncounterWith;

	private Room room;

	public GameObject mapMarker;

	private Enemy_AI_Explore _ai;

	public List<GameObject> onSpawn_destroy;

	public string NameOverride;

	public bool triggered;

	public List<Enemy_AI_Explore> spawnedEncounters;

	public NavNode_SpawnMob()
	{
		isActive = true;
		SpawnChance = 100;
		SpawnOnStart = true;
		onSpawn_destroy = new List<GameObject>();
		NameOverride = string.Empty;
		spawnedEncounters = new List<Enemy_AI_Explore>();
		// Registers with Game.GetMapFoo() under this type's name, when that call returns an
		// object.
		if ((bool)Game.GetMapFoo())
		{
			Game.GetMapFoo().RegisterComponent(this, "NavNode_SpawnMob");
		}
	}

	public virtual bool ValidForSave()
	{
		// Only spawners that have fired are saved.
		return triggered;
	}

	public virtual object Serialize()
	{
		NavNode_SpawnMobData navNode_SpawnMobData = new NavNode_SpawnMobData();
		navNode_SpawnMobData.objectName = gameObject.name;
		navNode_SpawnMobData.x = gameObject.transform.position.x;
		navNode_SpawnMobData.y = gameObject.transform.position.y;
		navNode_SpawnMobData.z = gameObject.transform.position.z;
		navNode_SpawnMobData.isActive = isActive;
		navNode_SpawnMobData.spawns = new List<object>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(spawnedEncounters);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			// Null or destroyed entries fail the check below and are left out of the save.
			if (!(item is Enemy_AI_Explore))
			{
				item = RuntimeServices.Coerce(item, typeof(Enemy_AI_Explore));
			}
			Enemy_AI_Explore enemy_AI_Explore = (Enemy_AI_Explore)item;
			if ((bool)enemy_AI_Explore)
			{
				navNode_SpawnMobData.spawns.Add(enemy_AI_Explore.Serialize());
				UnityRuntimeServices.Update(enumerator, enemy_AI_Explore);
			}
		}
		return navNode_SpawnMobData;
	}

	public virtual void LoadFrom(NavNode_SpawnMobData data)
	{
		NavNode_SpawnMob spawner = this;
		bool anySpawned = false;
		if (data.spawns != null)
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(data.spawns);
			while (enumerator.MoveNext())
			{
				object spawnData = enumerator.Current;
				// Each truthy entry spawns a fresh enemy through DoSpawn and then restores the
				// saved state into it; DoSpawn reseeds from the mission seed, so its roll and
				// choice repeat for that mission.
				if (RuntimeServices.ToBool(spawnData))
				{
					Enemy_AI_Explore enemy_AI_Explore = spawner.DoSpawn();
					if ((bool)enemy_AI_Explore)
					{
						enemy_AI_Explore.LoadFrom(spawnData as Enemy_AI_ExploreData);
						UnityRuntimeServices.Update(enumerator, spawnData);
						if ((bool)enemy_AI_Explore)
						{
							anySpawned = true;
						}
					}
				}
			}
		}
		isActive = data.isActive;
		triggered = true;
		// With nothing rebuilt, the spawner is switched off and its GameObject deactivated.
		if (!anySpawned)
		{
			isActive = false;
			gameObject.SetActive(false);
		}
	}

	public virtual void Start()
	{
		NavNode_SpawnMob spawner = this;
		if ((bool)mapMarker)
		{
			UnityEngine.Object.Destroy(mapMarker);
		}
		// An inactive spawner waits for SM_ActivateSpawner, which sets isActive and runs Start
		// again.
		if (!isActive)
		{
			return;
		}
		// Room-entry spawning wins over SpawnOnStart: the spawner moves under the nearest node's
		// room and registers with it as a discover listener.
		if (SpawnOnPlayerEnterRoom)
		{
			SpawnOnStart = false;
			NavNode navNode = Game.GetMap().FindNearestNodeTo(transform.position);
			room = navNode.GetRoom();
			gameObject.transform.parent = room.gameObject.transform;
			room.AddDiscoverListener(gameObject);
		}
		if (SpawnOnStart)
		{
			SpawnOnPlayerEnterRoom = false;
			spawner.DoSpawn();
		}
	}

	public virtual void SM_RoomDiscovered()
	{
		NavNode_SpawnMob spawner = this;
		if (SpawnOnPlayerEnterRoom)
		{
			// After the first spawn, only repeatable spawners fire again.
			if (triggered && !IsRepeatable)
			{
				return;
			}
			spawner.DoSpawn();
		}
	}

	private Enemy_AI_Explore DoSpawn()
	{
		Enemy_AI_Explore enemy_AI_Explore = null;
		PlayerInfo playerInfo = null;
		if (!playerInfo)
		{
			playerInfo = Game.GetPlayerInfo();
		}
		// Reseeding with the mission seed makes every call roll the same values for a given
		// mission, and it also resets UnityEngine.Random for all other callers.
		UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();
		// Range(1, 100) yields 1..99, so the default of 100 always passes and 50 passes on 50 of
		// 99 rolls.
		if (UnityEngine.Random.Range(1, 100) <= SpawnChance)
		{
			// Playthrough 3 and up uses the ++ list and playthrough 2 the + list. An empty list
			// falls through to the base list, and an empty base list keeps whatever
			// EncounterToFight already holds, such as one set by SM_SetEncounter.
			if (playerInfo.GetPlaythroughIndex() >= 3 && RandomEncounterToFight_NewGamePlusPlus.Length > 0)
			{
				EncounterToFight = RandomEncounterToFight_NewGamePlusPlus[UnityEngine.Random.Range(0, RandomEncounterToFight_NewGamePlusPlus.Length)];
			}
			else if (playerInfo.GetPlaythroughIndex() == 2 && RandomEncounterToFight_NewGamePlus.Length > 0)
			{
				EncounterToFight = RandomEncounterToFight_NewGamePlus[UnityEngine.Random.Range(0, RandomEncounterToFight_NewGamePlus.Length)];
			}
			else if (RandomEncounterToFight.Length > 0)
			{
				EncounterToFight = RandomEncounterToFight[UnityEngine.Random.Range(0, RandomEncounterToFight.Length)];
			}
			if (EncounterToFight != null)
			{
				NavNode navNode = Game.GetMap().FindNearestNodeTo(transform.position);
				if (PlaceRandomlyInRoom)
				{
					List<NavNode> list = new List<NavNode>();
					list = navNode.GetRoom().GetUnoccupiedNodes();
					navNode = list[UnityEngine.Random.Range(0, list.Count)];
				}
				enemy_AI_Explore = MobPlacer.SpawnEncounter(EncounterToFight, navNode, "_EVENT", EncounterToFight.BattleroomOverride, EncounterToFight.BattleMusicOverride);
				if (SpawnHidden)
				{
					enemy_AI_Explore.IsHiding = true;
				}
				enemy_AI_Explore.Prime();
				if (NameOverride != string.Empty)
				{
					enemy_AI_Explore.SetNameOverride(NameOverride);
				}
			}
			else
			{
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("EventEffect_SpawnEncounter [", gameObject), "] did not have an encounter assigned!"));
			}
			// Objects in onSpawn_destroy are destroyed after a passing roll, even when no
			// encounter was assigned.
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(onSpawn_destroy);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is GameObject))
				{
					item = RuntimeServices.Coerce(item, typeof(GameObject));
				}
				GameObject gameObject = (GameObject)item;
				if ((bool)gameObject)
				{
					UnityEngine.Object.Destroy(gameObject);
					UnityRuntimeServices.Update(enumerator, gameObject);
				}
			}
			if (ShareEncounterWith != null)
			{
				ShareEncounterWith.ShareSpawn(enemy_AI_Explore);
			}
		}
		// A failed roll still records a null entry and marks the spawner triggered; Serialize
		// skips null entries.
		spawnedEncounters.Add(enemy_AI_Explore);
		triggered = true;
		if (!IsRepeatable)
		{
			gameObject.SetActive(false);
		}
		return enemy_AI_Explore;
	}

	public virtual void SM_ActivateSpawner()
	{
		if (!isActive)
		{
			isActive = true;
			Start();
		}
	}

	public virtual Enemy_AI_Explore SM_DoSpawn()
	{
		NavNode_SpawnMob spawner = this;
		return spawner.DoSpawn();
	}

	public virtual void SM_SetEncounter(EncounterGroup encounter)
	{
		EncounterToFight = encounter;
	}

	public virtual void Main()
	{
	}
}
