/*
 * Gives a passive ability a per-turn heal and stun resistance, a team heal from rank 2, and a
 * chance to revive from rank 3, and copies these values onto a PASSIVE_Ornery component on the
 * owner. The component also receives a reference to this ability. RezTriggered takes a component,
 * lowers the revive chance for the rest of the mission, writes the new chance to that component
 * and pushes all values again. MissionStart and SetLeveledStats both restore the full revive
 * chance.
 */
using UnityEngine;

[System.Serializable]
public class Ability_Ornery : Ability
{
	private PASSIVE_Ornery _passiveEffect;
	private float heal;
	private int stunResist;
	private int rez;
	private int rezCurrent;
	private float rezHealth;
	private int rezNerf;
	private float teamHeal;
	private float crit;
	
	public Ability_Ornery() {
		heal = 0.1f;
		stunResist = 10;
		rez = 90;
		rezCurrent = rez;
		rezHealth = 0.2f;
		rezNerf = 30;
		teamHeal = 0.03f;
		crit = 0.05f;
	}
	
	override public void Init() {
		_name = "Ornery";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	
	override public void SetLeveledStats(int points)
	{
		// Heal rises from 1% to 2% to 3% of max health and stun resistance from 10 to 20 to 30.
		// Team heal is 3% until rank 3, where it becomes 5%. The revive values are the same at
		// every rank.
		switch (points) {
		    case 0:
		    case 1:
			heal = 0.01f;
			stunResist = 10;
			teamHeal = 0.03f;
			break;
		    case 2:
			heal = 0.02f;
			stunResist = 20;
			teamHeal = 0.03f;
			break;
		    case 3:
			heal = 0.03f;
			stunResist = 30;
			teamHeal = 0.05f;
			break;
		}
		// Because the chance is restored here, leveling up during a mission brings back the full
		// revive chance.
		rezCurrent = rez;
		UpdatePassive();
	}
	
	override public void UpdatePassive() {
		if(_owner == null) Debug.LogError("Owner is null!");
		else {
			if(_passiveEffect == null) {
				_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Ornery>();
				if(_passiveEffect == null) _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Ornery>();
			}
			_passiveEffect.level = PointsInvested();
			_passiveEffect.heal = heal;
			_passiveEffect.stunResist = stunResist;
			_passiveEffect.reference = this;
			// Below rank 2 the team heal is not written, and below rank 3 the revive values are
			// not written, so the component keeps whatever values it already held.
			if(PointsInvested() >= 2) _passiveEffect.teamHeal = teamHeal;
			if(PointsInvested() >= 3) {
				// It pushes rezCurrent instead of rez, so a lowered chance is kept when the values
				// are pushed again.
				_passiveEffect.rez = rezCurrent;
				_passiveEffect.rezHealth = rezHealth;
				_passiveEffect.rezNerf = rezNerf;
			}
		}
	}
	
	override public void MissionStart() {
		rezCurrent = rez;
	}
	
	virtual public void RezTriggered(PASSIVE_Ornery e) {
		// With rez 90 and rezNerf 30, successive triggers give 60, then 30, then 0, and the clamp
		// keeps later triggers at 0.
		rezCurrent -= rezNerf;
		if(rezCurrent < 0) rezCurrent = 0;
		// The chance is written straight to the passed component. UpdatePassive writes rezCurrent
		// to the cached component only at rank 3 or higher.
		e.rez = rezCurrent;
		Debug.Log(this+" nerfing rez chance to "+rezCurrent+"%", gameObject);
		UpdatePassive();
	}
	
	override public string GetDescriptiveText() {
		string s = string.Empty;
		s += "You’re just plain stubborn. Gain "+stunResist+"% "+stunWord+" resistance and ";
		s += "heal for "+Mathf.Round(heal*100)+"%"+" of your max health each turn.";
		if(PointsInvested() >= 2) s += "Your stubborness rubs off on your allies, healing them for "+Mathf.Round(teamHeal*100)+"%"+" at the start of combat.";
		if(PointsInvested() >= 3) {
			// The text shows the base chance rez, not the lowered rezCurrent.
			s += "\n\nIf killed, you have a "+rez+"%"+" chance to get back up with "+Mathf.Round(rezHealth*100)+"%"+" health. ";
			s += "This chance is reduced by "+rezNerf+"%"+" each time it triggers during a mission.";
		}
		return s;
	}
	
	override public string GetMenuText() {
		string s = GetDescriptiveText();
		// The menu adds previews for ranks not yet unlocked to the description.
		if(PointsInvested() < 2) s += "\n"+_rankTwoTextPreview+"Your stubborness rubs off on your allies, healing them for "+Mathf.Round(teamHeal*100)+"%"+" at the start of combat.";
		if(PointsInvested() < 3) {
			s += "\n"+_rankThreeTextPreview+"If killed, you have a "+rez+"%"+" chance to get back up with "+Mathf.Round(rezHealth*100)+"%"+" health. ";
			s += "This chance is reduced by "+rezNerf+"% each time it triggers during a mission.";
		}
		return s;
	}
	
	override public string GetMenuText_NextLevel() {
		string s = string.Empty;
		// PlayerPrefs.GetInt returns 0 when the key is missing, so unless the key is set to
		// something other than 0, only the toggle hint is shown.
		if(PlayerPrefs.GetInt("EXPANDED_ABILITY_TIPS") == 0) {
			s += abilityPreviewToggleText;
			return s;
		}
		s += stunResist+"% "+stunWord+" resistance and heal "+Mathf.Round(heal*100)+"%"+" each turn. ";
		if(PointsInvested() == 1) s += "\n" + _rankTwoText + "Your stubborness rubs off on your allies, healing them for "+Mathf.Round(teamHeal*100)+"%"+" at the start of combat.";
		if(PointsInvested() == 2) {
			s += "\n" + _rankThreeText + "If killed, you have a "+rez+"%"+" chance to get back up with "+Mathf.Round(rezHealth*100)+"%"+" health. ";
			s += "This chance is reduced by "+rezNerf+"% each time it triggers during a mission.";
		}
		return s;
	}
}
