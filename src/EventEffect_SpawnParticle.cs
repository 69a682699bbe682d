/*
 * Instantiates a particle prefab at a marker's position plus an offset, with the marker's
 * rotation, either at once or after a delay in a coroutine. By default the marker is the caller's
 * trigger object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
public class EventEffect_SpawnParticle : EventEffect {
	
	public GameObject particle;
	public GameObject marker;
	public bool useTriggerPosition;
	public Vector3 offset;
	public float delay;
	
	public EventEffect_SpawnParticle(){
		useTriggerPosition = true;
		offset = new Vector3( 0,0,0 );
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( caller && particle ){
			// With useTriggerPosition on, the caller's trigger replaces marker on each call;
			// otherwise the assigned marker is used, and nothing spawns without one.
			if( useTriggerPosition && caller.trigger ) marker = caller.trigger.gameObject;
			// A delay of zero or less spawns at once; a positive delay waits that many seconds.
			if( marker ) if( delay <= 0 ){
				GameObject spawn = Instantiate(particle, marker.transform.position + offset, marker.transform.rotation);
			}
			else  StartCoroutine( DelayedDeploy() );
		}
	}//TRIG
	
	IEnumerator DelayedDeploy(){
		yield return new WaitForSeconds( delay );
		// The marker and offset are read after the wait, so changes made during the delay move the
		// spawn point.
		GameObject spawn = Instantiate(particle, marker.transform.position + offset, marker.transform.rotation);
	}//CO.ROUT.
	
	public override void OnDestroy(){
		if( Game.IsLeavingMission || Game.IsQuitting ) return;
		// Pending delayed spawns are cancelled on destroy, except while leaving the mission or
		// quitting.
		StopAllCoroutines();
	}
	
}
