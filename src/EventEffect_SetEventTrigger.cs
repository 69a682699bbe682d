/*
 * Turns an EventTrigger on or off, either when its event fires or, with TriggerOnWalkOver, when a
 * collider tagged PlayerTrapCollider enters. A walk-over also destroys this object, and that
 * destruction is reported to the map.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetEventTrigger : EventEffect {
	
	public EventTrigger TriggerToSet;
	public bool SetTriggerTo;
	public bool TriggerOnWalkOver;
	
	
	public override void TriggerEffect( EventClass caller ){
		if( TriggerToSet ){
			TriggerToSet.SetIsActive( SetTriggerTo );
			// Init runs only when the trigger is being switched on.
			if( SetTriggerTo )		TriggerToSet.Init();
		}
	}
	
	public virtual void OnTriggerEnter( Collider c ){
		if( TriggerOnWalkOver && c.tag == "PlayerTrapCollider"){
			// A walk-over passes a null caller and destroys the whole object, so it fires only
			// once.
			TriggerEffect( null );
			Destroy( gameObject );
		}
	}
	
	public override void OnDestroy(){
		// Teardown while leaving the mission or quitting is not logged as a destruction.
		if( Game.IsLeavingMission || Game.IsQuitting ) return;
		if( TriggerOnWalkOver && Game.GetMap() ){
			Debug.Log( this + " called LogDestruction() on map with "+ gameObject +" AND "+ this );
			Game.GetMap().LogDestruction( gameObject, this );
		}
	}
}
