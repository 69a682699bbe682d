/*
 * Recruits a new playable character of a set class when the event fires. Its level is the party's
 * highest level clamped between 1 and the level cap; the character is then added to the party,
 * selected and announced as a recruit.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_AddPlayerClass : EventEffect {
	public CharacterClass classToAdd;
	public string characterName;
	public string characterGender;
	
	public EventEffect_AddPlayerClass() : base() {
		characterName = string.Empty;
		characterGender = "Male";
	}
	
	public virtual void SM_SetName(string s) { this.characterName = s; }
	
	public override void TriggerEffect(EventClass caller) {
		AddPlayerClass();
	}
	
	private void AddPlayerClass() {
		int lv = 1;
		PlayerParty pp = Game.GetPlayerInfo().Party;
		lv = Game.GetPlayerInfo().Party.HighestLevel();
		lv = Mathf.Clamp(lv, 1, CharacterLeveling.GetLevelCap());
		PlayerCharacter npc = pp.GenerateNewCharacter(classToAdd, lv, true);
		npc.name = classToAdd.InternalName.ToString();
		npc.DisplayName = characterName;
		npc.gameObject.transform.parent = Game.GetPlayerInfo().Party.gameObject.transform;
		npc.FigureSprite = classToAdd.DefaultFigureSprite;
		npc.BattleSprite = classToAdd.DefaultBattleSprite;
		// Characters of level 2 or more get one extra point: level 5 with 3 starting points gets
		// 9, while level 1 gets 4.
		if (npc.GetLevel() >= 2) {
			npc.Abilities.SetUnspentPoints(npc.GetLevel() + Game.GetStartingAp() + 1);
		}
		else {
			npc.Abilities.SetUnspentPoints(npc.GetLevel() + Game.GetStartingAp());
		}
		npc.Gender = characterGender;
		pp.AllCharacters.Add(npc);
		pp.Select(npc);
		pp.NewRecruit(npc);
	}
}
