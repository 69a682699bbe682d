/*
 * Builds a debug enemy encounter from up to five mob prefabs or from a chosen EncounterGroup, and
 * spawns it through a NavNode_SpawnMob. UI callbacks fill the mob slots or the encounter prefab
 * and set the level. SpawnMobs destroys any previous encounter object and runs CreateEncounter.
 * After the first SpawnMobs, Update keeps starting FightCheck while auto-spawn is on. FightCheck
 * picks five random mobs from the DragMe icons, runs CreateEncounter, waits a few frames for it to
 * store ai_spawned, and then starts that fight as an auto battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class DEBUG_SpawnEncounterGroup : UnityEngine.MonoBehaviour
{
	public int			mobLevel	;
	public GameObject	emptyEncounter	;

	private GameObject			encounterObject	;
	private EncounterGroup		encounter	;
	private GameObject			mob_0	;
	private GameObject			mob_1	;
	private GameObject			mob_2	;
	private GameObject			mob_3	;
	private GameObject			mob_4	;
	private EncounterGroup		encounterPrefab	;
	public NavNode_SpawnMob			spawner	;
	public InputField			lvlinput	;
	public Toggle			randomBattleRoom	;
	public Toggle			autoBattleToggle	;
	public Toggle			useRare	;
	public Map			map	;
	public List<GameObject>		battleRooms	;
	public DragMe[]			mobs	;
	public GameObject			mobIcons	;
	public bool			DEBUG_AutoSpawnCombat	;
	/// <summary>
	/// Set by SpawnMobs and never cleared in this class; together with DEBUG_AutoSpawnCombat it
	/// gates the auto-spawn loop in Update.
	/// </summary>
	public bool			combatspawnEngaged	;
	public List<GameObject>		ignoreList	;

	/// <summary>
	/// Keeps FightCheck to one run at a time even though Update starts one every frame; it stays
	/// true through the five-second wait at the end.
	/// </summary>
	private bool checking	= false;
	private Enemy_AI_Explore ai_spawned	;

	public DEBUG_SpawnEncounterGroup()
	{
		mobLevel	= 1;
		battleRooms	= new List<GameObject>();
		ignoreList	= new List<GameObject>();
	}

	public virtual void Update()
	{
		if ( combatspawnEngaged && DEBUG_AutoSpawnCombat )
		{
			StartCoroutine( FightCheck() );
		}
	}

	public virtual void Awake()
	{
		if ( (bool)mobIcons )
		{
			// Passing true includes inactive children, so hidden icons still count as mob choices.
			mobs	= mobIcons.gameObject.GetComponentsInChildren<DragMe>( true );
		}
	}

	private IEnumerator FightCheck()
	{
		if ( checking )
		{
			yield break;
		}
		checking	= true;
		// Spawning is skipped when there is no player, the player is locked or the game is already
		// in combat, but the five-second wait still applies before the next check.
		if ( UnityScript.Lang.Extensions.get_length( mobs ) > 0 && (bool)PlayerControl.GetInstance() && !PlayerControl.IsLocked() && !(PlayerControl.GetInstance().GetGameState() == "combat") )
		{
			 // The integer overload of Random.Range excludes its maximum, so with 3 icons the
			 // index is 0, 1 or 2. A pick that is on ignoreList leaves this slot empty.
			 mob_0	= mobs[UnityEngine.Random.Range( 0, UnityScript.Lang.Extensions.get_length(mobs))].mobPrefab;
			if ( ignoreList.Contains( mob_0 ) )
			{
				mob_0	= null;
			}
	
			yield return null;
			 mob_1	= mobs[UnityEngine.Random.Range( 0, UnityScript.Lang.Extensions.get_length(mobs))].mobPrefab;
			if ( ignoreList.Contains( mob_1 ) )
			{
				mob_1	= null;
			}
	
			yield return null;
			 mob_2	= mobs[UnityEngine.Random.Range( 0, UnityScript.Lang.Extensions.get_length(mobs))].mobPrefab;
			if ( ignoreList.Contains( mob_2 ) )
			{
				mob_2	= null;
			}
	
			yield return null;
			 mob_3	= mobs[UnityEngine.Random.Range( 0, UnityScript.Lang.Extensions.get_length(mobs))].mobPrefab;
			if ( ignoreList.Contains( mob_3 ) )
			{
				mob_3	= null;
			}
	
			yield return null;
			 mob_4	= mobs[UnityEngine.Random.Range( 0, UnityScript.Lang.Extensions.get_length(mobs))].mobPrefab;
			if ( ignoreList.Contains( mob_4 ) )
			{
				mob_4	= null;
			}
	
			yield return null;
			StartCoroutine( CreateEncounter() );
			// CreateEncounter yields two frames before it spawns and stores ai_spawned, and these
			// four frames wait for that. If nothing was spawned, no fight is started.
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			if ( (bool)ai_spawned )
			{
				 ai_spawned.DEBUG_isAutoBattle	= true;
				 ai_spawned.StartFight();
			}
		}
		yield return new WaitForSeconds( 5 );
		checking	= false;
	}

	public virtual void SpawnMobs()
	{
		combatspawnEngaged	= true;
		if ( (bool)encounterObject )
		{
			UnityEngine.Object.Destroy( encounterObject );
		}
		StartCoroutine( CreateEncounter() );
	}

	public virtual void SetMobLevel()
	{
		// int.Parse throws on empty or non-numeric text. A valid number is clamped to 1..100, so
		// 250 becomes 100 and 0 becomes 1.
		mobLevel	= int.Parse( lvlinput.text );
		mobLevel	= Mathf.Clamp( mobLevel, 1, 100 );
	}

	private IEnumerator CreateEncounter()
	{
		bool	success	= default(bool);
		yield return null;
		yield return null;
		Enemy_AI_Explore	ai	= null;
		// The toggles are optional. When the auto-battle toggle is present it sets
		// DEBUG_AutoSpawnCombat, so switching it off stops the Update loop.
		if ( (bool)autoBattleToggle )
		{
			DEBUG_AutoSpawnCombat	= autoBattleToggle.isOn;
		}
		if ( (bool)randomBattleRoom && randomBattleRoom.isOn )
		{
			this.map.SetDefaultBattleroom( battleRooms[UnityEngine.Random.Range( 0, battleRooms.Count)] );
		}
		encounterObject	= GameObject.Instantiate( emptyEncounter );
		// A chosen encounter prefab takes priority over the mob slots. Slots 0 to 4 fill Center,
		// Left, Right, FarLeft and FarRight, and success needs at least one non-empty slot.
		if ( !encounterPrefab )
		{
			encounter	= encounterObject.GetComponent<EncounterGroup>();
			success	= false;
			if ( (bool)mob_0 )
			{
				encounter.SetCharacter( mob_0.GetComponent<Character>(), EncounterGroup.EncounterSlot.Center );
				success	= true;
			}
			if ( (bool)mob_1 )
			{
				encounter.SetCharacter( mob_1.GetComponent<Character>(), EncounterGroup.EncounterSlot.Left );
				success	= true;
			}
			if ( (bool)mob_2 )
			{
				encounter.SetCharacter( mob_2.GetComponent<Character>(), EncounterGroup.EncounterSlot.Right );
				success	= true;
			}
			if ( (bool)mob_3 )
			{
				encounter.SetCharacter( mob_3.GetComponent<Character>(), EncounterGroup.EncounterSlot.FarLeft );
				success	= true;
			}
			if ( (bool)mob_4 )
			{
				encounter.SetCharacter( mob_4.GetComponent<Character>(), EncounterGroup.EncounterSlot.FarRight );
				success	= true;
			}
		}
		else if ( (bool)encounterPrefab )
		{
			encounter	= encounterPrefab;
			success	= true;
		}
		// With no mobs and no prefab nothing spawns, although the empty encounter object stays
		// instantiated and ai_spawned becomes null.
		if ( success )
		{
			Game.GetMission().SetMobLevel( mobLevel );
			spawner.SM_SetEncounter( encounter );
			ai	= spawner.SM_DoSpawn();
			if ( (bool)ai && (bool)useRare && useRare.isOn )
			{
				 // The rare flag goes on the AI and, if the spawned object has one, on its
				 // EnemyMod too.
				 ai.IsRareSpawn	= true;
				EnemyMod	em	= ai.gameObject.GetComponent<EnemyMod>();
				if ( (bool)em )
				{
					 em.useRare	= true;
				}
			}
		}
		ai_spawned	= ai;
	}

	public virtual void SetEncounter( GameObject e )
	{
		// If e has no EncounterGroup this stores null, and CreateEncounter falls back to the mob
		// slots.
		encounterPrefab	= e.GetComponent<EncounterGroup>();
	}

	public virtual void SetMob_0( GameObject mob )
	{
		 mob_0	= mob;
	}

	public virtual void SetMob_1( GameObject mob )
	{
		 mob_1	= mob;
	}

	public virtual void SetMob_2( GameObject mob )
	{
		 mob_2	= mob;
	}

	public virtual void SetMob_3( GameObject mob )
	{
		 mob_3	= mob;
	}

	public virtual void SetMob_4( GameObject mob )
	{
		 mob_4	= mob;
	}

	public virtual void Clear()
	{
		// Clears the selection only; combatspawnEngaged and mobLevel keep their values, so
		// auto-spawn can continue.
		if ( (bool)encounterObject )
		{
			UnityEngine.Object.Destroy( encounterObject );
		}
		 mob_0	= null;
		 mob_1	= null;
		 mob_2	= null;
		 mob_3	= null;
		 mob_4	= null;
		 encounterPrefab	= null;
	}

	public virtual void Main()
	{
	}
}
