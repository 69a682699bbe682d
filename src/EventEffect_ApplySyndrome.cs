/*
 * Cures syndromes, or applies one picked at random from syndromeNames, on a set of party
 * characters. Targets come from tar, which becomes the caller's first speaker when
 * infectsFirstSpeaker is set. When tar is Null, the first set flag among randomTarget, allTargets
 * and allRecruitedCharacters decides. A cachedCharacterSlot of 0 or above replaces all of that.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class EventEffect_ApplySyndrome : EventEffect {

	public bool randomTarget				= false;
	public int cachedCharacterSlot			= -1;
	public bool infectsFirstSpeaker			= false;
	public bool allTargets					= false;
	public bool allRecruitedCharacters		= false;
	
	public CharacterClass.ClassName tar;
	
	public List<string> syndromeNames		= new List<string>();
	public bool cureSyndromes				= false;
	
	public bool preserveBoons				= false;
	public bool doShake						= false;
	
	public EventEffect_ApplySyndrome() {
		cachedCharacterSlot = -1;
		syndromeNames = new List<string>();
	}
	
	public override void TriggerEffect (EventClass caller)
	{
		if(caller) {
			SyndromeManager sm = SyndromeManager.GetInstance();
			List<PlayerCharacter> cs = new List<PlayerCharacter>();
			
			// This overwrites the serialized tar field, so the class stays set on later triggers.
			if(infectsFirstSpeaker)
				tar = caller.firstSpeaker;
			
			// When tar is Null and no target flag is set, the list stays empty and nothing is
			// applied or cured.
			if(tar == CharacterClass.ClassName.Null) {
				if(randomTarget)
					cs.Add(Game.GetPlayerInfo().Party.GetRandomPartyMember());
				else
				if(allTargets)
					cs.AddRange(Game.GetPlayerInfo().Party.GetSelectedCharacters_Living());
				else
				if(allRecruitedCharacters)
					cs.AddRange(Game.GetPlayerInfo().Party.GetAllCharacters_Living());
			}
			else
				cs.Add(Game.GetPlayerInfo().Party.GetPartyMember_ByClass_Living(tar));
			
			
			
			if(cachedCharacterSlot > -1) {
				cs = new List<PlayerCharacter>();
				// The slot is read from the Storyteller singleton's cache, not from the caller.
				cs.Add((PlayerCharacter)Storyteller.GetInstance().Get_CacheCharacter(cachedCharacterSlot));
			}

			string syndromeName = null;
			
			// One name is drawn per trigger, and every target receives that same syndrome.
			if(syndromeNames.Count > 0)
				syndromeName = syndromeNames[UnityEngine.Random.Range(0, syndromeNames.Count)];
			
			foreach(PlayerCharacter pc in cs) {
				if(pc) {
					if(cureSyndromes) {
						if(preserveBoons)
						    sm.CureAllSyndromesOn(pc, true);
						else
						    sm.CureAllSyndromesOn(pc);
					}
					else {
						sm.ApplySyndrome(syndromeName, pc);
					}
				}
			}
			
			if(doShake)
				caller.ShakeBg(1f);
			
		}
	}
}
