/*
 * Spawns enemy encounter groups at map nav nodes when an event fires, and saves and restores what
 * it spawned. TriggerEffect picks a location from the live locators and a group from ChooseFrom,
 * spawns through MobPlacer, sets up the new AI, shares it with the caller and the listed events,
 * then recurses until SpawnCount reaches zero. Serialize records this object's name, its position
 * and each live spawn's data. LoadFrom replays one spawn per saved entry, reading the new AI back
 * from the private ai field.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventEffect_SpawnEncounterData {
	public string objectName;
	public float x;
	public float y;
	public float z;
	
	public List<object> spawns;
}


[System.Serializable]
public class EventEffect_SpawnEncounter : EventEffect {
	
	public EncounterGroup EncounterToFight;
	public List<EncounterGroup> ChooseFrom;		// if not empty, will randomly choose an encounter from this list
	public Vector3 EncounterLocation;
	public GameObject EncounterLocator;
	public List<GameObject> EncounterLocators;
	private Enemy_AI_Explore _ai;
	public bool TriggerFightOnSpawn;
	public bool PrimeAIOnSpawn;
	public int SpawnCount;
	public List<CombatEffect> ApplyTheseEffects;
	public EventClass[] ShareWithTheseEvents;
	public string nameOverride;
	public bool isBoss;
	
	/// <summary>
	/// Set by every trigger and by every load; ValidForSave returns it, so a spawner that never
	/// fired reports itself as not worth saving.
	/// </summary>
	public bool triggered;
	
	/// <summary>
	/// Every AI spawned so far, in order. Destroyed ones stay in the list, but Serialize skips
	/// them.
	/// </summary>
	public List<Enemy_AI_Explore> spawnedEncounters;
	private Enemy_AI_Explore ai;
	private Random rando;
	public EventEffect_SpawnEncounter(){
		ChooseFrom = new List<EncounterGroup>();
		EncounterLocation = new Vector3( 0,0,0 );
		EncounterLocators = new List<GameObject>();
		SpawnCount = 1;
		ApplyTheseEffects = new List<CombatEffect>();
		nameOverride = string.Empty;
		spawnedEncounters = new List<Enemy_AI_Explore>();
		rando = new Random();
		if( Game.GetMapFoo() ) Game.GetMapFoo().RegisterComponent( this, "EventEffect_SpawnEncounter" );
	}
	
	public virtual bool ValidForSave(){ return triggered; }
	
	public virtual object Serialize(){
		EventEffect_SpawnEncounterData data = new EventEffect_SpawnEncounterData();
		data.objectName = gameObject.name;
		data.x = gameObject.transform.position.x;
		data.y = gameObject.transform.position.y;
		data.z = gameObject.transform.position.z;
		
		data.spawns = new List<object>();
		foreach( Enemy_AI_Explore spawn in spawnedEncounters ){
			// Destroyed spawns are skipped, so the saved list can be shorter than
			// spawnedEncounters.
			if( spawn ) data.spawns.Add( spawn.Serialize() );
		}
		return data;
	}
	
	/// <summary>
	/// Each saved spawn fires the effect again and then loads its state into the AI that was just
	/// made. Each loaded spawn fires the effect exactly once, regardless of SpawnCount.
	/// </summary>
	public virtual void LoadFrom( EventEffect_SpawnEncounterData data ){
		// A null list or null entries replay nothing, but the spawner is still marked triggered.
		if( data.spawns != null )
		foreach( object spawn in data.spawns ) if( spawn != null ){
			SpawnCount = 1;
			TriggerEffect( null );
			// ai holds the AI from the call just made, or an earlier one if that call spawned
			// nothing.
			if( ai ) ai.LoadFrom( spawn as Enemy_AI_ExploreData );
		}
		triggered = true;
	}
	
	public override void TriggerEffect( EventClass caller ){
		triggered = true;
		// Reseeding from the mission's original seed on every call, recursive calls included,
		// makes each call's draws start from the same sequence for a given mission.
		Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();
		// Null locators are filtered out. The chosen one is removed from EncounterLocators, so
		// with three locators and SpawnCount 3 each spawn lands at a different one. Once none
		// remain, the last chosen locator is reused.
		if( EncounterLocators.Count > 0 ){
			List<GameObject> validLocs = new List<GameObject>();
			foreach( GameObject loc in EncounterLocators ){
				if( loc ){ validLocs.Add( loc ); }
			}
			if( validLocs.Count > 0 ){
				EncounterLocator = validLocs[ Random.Range( 0, validLocs.Count ) ];
				EncounterLocators.Remove( EncounterLocator );
			}
		}
		// Without any locator, the inspector's EncounterLocation is used as given.
		if( EncounterLocator ) EncounterLocation = EncounterLocator.transform.position;
		// A ChooseFrom list holding any live group overrides EncounterToFight with a random one on
		// every call.
		if( ChooseFrom.Count > 0 ){
			List<EncounterGroup> validEncs = new List<EncounterGroup>();
			foreach( EncounterGroup enc in ChooseFrom ){
				if( enc ){ validEncs.Add( enc ); }
			}
			if( validEncs.Count > 0 ) EncounterToFight = validEncs[ Random.Range( 0, validEncs.Count ) ];
		}
		if( EncounterToFight ){
			// The spawn point is the nav node nearest the location. Without one nothing spawns,
			// but SpawnCount still counts down.
			NavNode spawn = Game.GetMap().FindNearestNodeTo( EncounterLocation );
			if( spawn ){
				ai = MobPlacer.SpawnEncounter( EncounterToFight, spawn, "_EVENT", EncounterToFight.BattleroomOverride, EncounterToFight.BattleMusicOverride );
				// preventsFlee is set before the main null check on ai.
				if( ai ) ai.preventsFlee = true;
				if( ai ) {
					spawnedEncounters.Add( ai );
					if( caller ) caller.SetEncounterAI( ai );
					// Prime runs on every spawn before effects, boss status and name are applied.
					// PrimeAIOnSpawn primes a second time only when no fight is started.
					ai.Prime();
					if(  ApplyTheseEffects.Count > 0 ) ai.ApplyCombatEffects( ApplyTheseEffects );
					if( isBoss ) ai.SetIsBoss();
					if( nameOverride != string.Empty ) ai.SetNameOverride( nameOverride );
					// Each listed event gets the same AI, so a StartFight or StunMob effect on
					// those events can find it through GetEncounterAI.
					foreach( EventClass ec in ShareWithTheseEvents ) if( ec ) ec.SetEncounterAI( ai );
					if( TriggerFightOnSpawn ) ai.StartFight();
					else if( PrimeAIOnSpawn ) ai.Prime();
				}
			}
		}
		else Debug.Log( "EventEffect_SpawnEncounter ["+gameObject+"] did not have an encounter assigned!" );
		// With SpawnCount 3 the method spawns, drops the count to 2, calls itself, and so on until
		// 0, passing the same caller each time. The count stays at 0 afterwards.
		SpawnCount--;
		if( SpawnCount > 0 ) TriggerEffect( caller );
	}
}
