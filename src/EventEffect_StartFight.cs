/*
 * Starts the fight for an encounter AI, taken from ShareSpawn or else from the caller's stored
 * encounter AI.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_StartFight : EventEffect {
	

	public Enemy_AI_Explore ai;
	
	/// <summary>
	/// Both overrides are empty, so triggers are not logged and nothing is replayed from a save.
	/// </summary>
	public override void LogTrigger(){ }
	
	public override void TriggerEffectFromSave(){ }
	
	public virtual void ShareSpawn( Enemy_AI_Explore a ){ ai = a; }
	
	public override void TriggerEffect( EventClass caller ){
		if( caller ){
			// An AI found through the caller is kept and reused by later triggers.
			if( ai == null ) ai = caller.GetEncounterAI();
			if( ai != null ) ai.StartFight();
			else Debug.LogWarning( "Encounter AI was null!" );
		}
	}
	
}
