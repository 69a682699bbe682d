/*
 * Adds a stun explore-mode effect to the caller's encounter AI, with a TU penalty and a per-slot
 * target mask. It logs instead when there is no caller or no AI yet.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_StunMob : EventEffect {

	public bool[] TargetSlots;
	public int TUPenalty;
	
	public EventEffect_StunMob(){
		// Five slots, all off by default. The same array object is handed to each stun effect, not
		// a copy.
		TargetSlots = new bool[]{ false, false, false, false, false };
	}
	public override void TriggerEffect( EventClass caller ){
		if( caller ){
			Enemy_AI_Explore ai = caller.GetEncounterAI();
			if( ai != null ){
				ExploreEffect_Stun e = ai.gameObject.AddComponent<ExploreEffect_Stun>();
				e.TUPenalty = TUPenalty;
				e.TargetSlots = TargetSlots;
				// The caster is always the character that PlayerMain returns for index 1.
				e.SetCaster( PlayerMain.GetInstance().GetCharacterScript( 1 ) );
				ai.GetCharacter().AddExploreModeEffect( e );
			}
			else Debug.LogWarning( this +": Target AI was null.  Has the encounter been spawned yet?" );
		}
		else Debug.Log( "Event Effect triggered but caller was null: "+ this );
	}//TRIG

}
