/*
 * Stores one party member in a Storyteller cache slot when the event fires. The member is picked
 * by class, by the caller's first speaker, or at random from the living selected characters.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventEffect_ST_CacheCharacter : EventEffect {
	
	public CharacterClass.ClassName classToCache;
	public int cacheSlot;
	
	public bool useFirstSpeaker;
	public bool cacheRandomCharacter;
	
	public override void TriggerEffect( EventClass caller ){
		Storyteller st = Storyteller.GetInstance();
		// Slots outside 0 to 3 are clamped, so 7 becomes 3 and -1 becomes 0.
		cacheSlot = Mathf.Clamp( cacheSlot, 0, 3 );
		if( useFirstSpeaker ) classToCache = caller.firstSpeaker;
		// During a mission the class must be in the party. Outside one, the member is looked up by
		// class name through the party's GetClass.
		if( !cacheRandomCharacter ) if( classToCache != CharacterClass.ClassName.Null )
			if( Game.GetMission() ) if( caller.REQ_DoesPartyContainClass( classToCache+"" ) ) st.Set_CacheCharacter( Game.GetPlayerInfo().Party.GetPartyMember_ByClass( classToCache ), cacheSlot );
				else Debug.LogError( "Part does not contain: "+ classToCache  );
			else st.Set_CacheCharacter( Game.GetPlayerInfo().Party.GetClass( classToCache+"" ), cacheSlot );
		else Debug.LogError( "Cache to class is null on: "+ gameObject );
		else{	// cache random character
			List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living();
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Count-1.
			st.Set_CacheCharacter( party[Random.Range( 0, party.Count )], cacheSlot );
		}
	}
	
}
