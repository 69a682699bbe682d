/*
 * Marks one party member unavailable with a title, details and duration, and deselects them from
 * the party. It can also purge bad syndromes, apply named syndromes and heal the member to full.
 * The target comes from a Storyteller cache slot when one is given, otherwise from the party by
 * class.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetPlayerAway : EventEffect {
	
	public CharacterClass.ClassName targetCharacter;
	public int targetCacheCharacterInSlot;
	public string awayTitle;
	public string awayDetails;
	public int awayDuration;
	
	public bool OPT_PurgeBadSyndromes;
	public bool OPT_HealToFull;
	public string[] OPT_ApplySyndromes;
	
	public EventEffect_SetPlayerAway(){
		// -1 means no cache slot, so the class lookup is used instead.
		targetCacheCharacterInSlot = -1;
		awayTitle = string.Empty;
		awayDetails = string.Empty;
		awayDuration = 1;
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( caller ){
			PlayerCharacter target = null;
			PlayerParty party = Game.GetPlayerInfo().Party;
			if( targetCacheCharacterInSlot > -1 ) target = (PlayerCharacter)Storyteller.GetInstance().Get_CacheCharacter( targetCacheCharacterInSlot );
			else target = party.GetPartyMember_ByClass( targetCharacter );
			if( target ){
				target.SetAvailable( false, awayTitle, awayDetails, awayDuration );
				// Deselect runs only if the party contains the target. SetAvailable is called with
				// the same values both before and after it.
				if( party.Contains( target ) ) party.Deselect( target );
				target.SetAvailable( false, awayTitle, awayDetails, awayDuration );
				if( OPT_PurgeBadSyndromes ) target.PurgeAllBadSyndromes();
				if( OPT_ApplySyndromes.Length > 0 ){
					SyndromeManager sm = SyndromeManager.GetInstance();
					// Null or empty syndrome names are skipped; each remaining name is applied
					// once.
					foreach( string s in OPT_ApplySyndromes ) if( !string.IsNullOrEmpty( s ) ) sm.ApplySyndrome( s, target );
				}
				// Healing runs last, after any syndromes are purged or applied, and restores by
				// the target's maximum health.
				if( OPT_HealToFull ) target.RestoreHealth( target.GetMaxHealth() );
			}
		}
		else Debug.Log( "Event Effect triggered but caller was null: "+ this );
	}//TRIG
	
}
