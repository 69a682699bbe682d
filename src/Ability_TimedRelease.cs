/*
 * A passive Hacker ability that extends Optimization effects and drives a companion component on
 * the owner. SetLeveledStats picks the values for each level, and UpdatePassive then copies them
 * onto a PASSIVE_HackerTimedRelease component. That component is found or added on the owner and
 * cached. Other code reads the buff and debuff boosts through the getters, and
 * SetHackerDurationRefresh copies the persist settings onto an effect. The text methods build
 * descriptions and previews from the same fields.
 */
using UnityEngine;
using System;


[System.Serializable]
public class Ability_TimedRelease : Ability{

	private PASSIVE_HackerTimedRelease _passiveEffect;

	//for tooltips:
	[HideInInspector]
	public int buffBoost;
	[HideInInspector]
	public int debuffBoost;
	/// <summary>
	/// Init resets this to 70, but SetLeveledStats overwrites it with 30 or 50 whenever the points
	/// fall in the range 0 to 3.
	/// </summary>
	[HideInInspector]
	public int persistChance = 70;
	[HideInInspector]
	public int persistDuration = 1;




	/// <summary>
	/// Fraction of max health healed; 0.03 is shown as 3%.
	/// </summary>
	private float heal = 0.03f;
	private int amount;
	private int recharge = 1;

	
	
	public override void Init(){
		_name = "Timed Release";
		IsPassive = true;

		this.persistChance = 70;
		this.persistDuration = 1;
		this.buffBoost = 0;
		this.debuffBoost = 0;

		SetLeveledStats( PointsInvested() );
	}
	
	
	/// <summary>
	/// Returns 0 with no points invested, whatever buffBoost currently holds.
	/// </summary>
	public virtual int GetBuffBoost() { return PointsInvested() > 0 ? buffBoost : 0; }



	public override void SetHackerDurationRefresh(Effect e)
	{
		// With no points invested, the effect keeps its own refresh settings.
		if (PointsInvested() <= 0)
			return;

		e.refreshChance = persistChance;
		e.refreshDuration = persistDuration;
	}


	public virtual int GetDebuffBoost() { return PointsInvested() > 0 ? debuffBoost : 0; }

	public override void SetLeveledStats( int points ){
		
		// Levels 0 and 1 share the same values. Any other count matches no case, so the previous
		// values stay and are still pushed to the passive.
		switch(points){
			case 0:
				amount = 900;
				recharge = 1;
				buffBoost = 1;
				debuffBoost = 1;
				persistChance = 30;
				heal = .03f;
			break;
			case 1:
				amount = 900;
				recharge = 1;
				buffBoost = 1;
				debuffBoost = 1;
				persistChance = 30;
				heal = .03f;
			break;
			case 2:
				amount = 600;
				recharge = 1;
				buffBoost = 2;
				debuffBoost = 2;
				persistChance = 30;
				heal = .04f;
			break;
			case 3:
				amount = 300;
				recharge = 1;
				buffBoost = 3;
				debuffBoost = 3;
				persistChance = 50;
				heal = .05f;
			break;
		}
		UpdatePassive();
	}
	
	
	public override void UpdatePassive(){
		
		// With no owner and no cached component, this logs and then returns at the null check
		// below. If a component was cached earlier, it is still updated.
		if(_owner==null){
			Debug.LogError("Owner is null!");
		}
		else if(_passiveEffect==null){
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_HackerTimedRelease>();
			if( _passiveEffect == null ){
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_HackerTimedRelease>();
			}
		}
		if(_passiveEffect == null) return;
		// Reapplied on every call, so the passive always mirrors the latest leveled values.
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.amount = amount;
		_passiveEffect.recharge = recharge;
		_passiveEffect.reference = this;
		_passiveEffect.heal = heal;
	}
	
	public override string GetDescriptiveText(){
		string returnText = string.Empty;
		
		// From 2 points the text covers buffs too. Both branches print buffBoost, and the wording
		// is singular for exactly one turn.
		if(PointsInvested() >= 2) {
			if(buffBoost == 1)
				returnText += "Boost the duration of Optimization buffs and debuffs by "+lC+buffBoost+lCe+" turn. ";
			else
				returnText += "Boost the duration of Optimization buffs and debuffs by "+lC+buffBoost+lCe+" turns. ";
		}
		else {
			if(buffBoost == 1)
				returnText += "Boost the duration of Optimization debuffs by "+lC+buffBoost+lCe+" turn. ";
			else
				returnText += "Boost the duration of Optimization debuffs by "+lC+buffBoost+lCe+" turns. ";

		}

		returnText += "On the Hacker's turn, the ally with the lowest health gains " + regenWord
					+ ", healing at the start of their turn for "+lC+Mathf.Round(heal*100) + "%"+lCe+" of their max health.";

		// Persist text appears only from 3 points.
		if(PointsInvested() >= 3)
			returnText += "\n\nIf an Optimization effect expires, it has a "+lC+persistChance+"%"+lCe+" chance to instead add "+lC+persistDuration+lCe+" turn to its duration.";
		return returnText;
		
	}
	
	
	public override string GetMenuText(){
		//code for letting the player see what the next level upgrade will offer in stats
		string returnText = GetDescriptiveText();
		// With 0 points both previews are appended; with 1 point only the rank-three preview is.
		if(PointsInvested() < 1){
			returnText += "\n" + _rankTwoTextPreview + lG
						+ "Increase duration of Optimization buffs by " + buffBoost + " turn." + lCe;
		}
		if(PointsInvested() < 2){
			returnText += "\n" + _rankThreeTextPreview + lG
						+ "If an Optimization buff or debuff expires, it has a " + persistChance + "% chance to instead add " + persistDuration + " turn to its duration." + lCe;
		}
		return returnText;
	}
	
	public override string GetMenuText_NextLevel(){
		//code for letting the player see what the next level upgrade will offer in stats
		string returnText = GetDescriptiveText();
		// Unlike GetMenuText, this adds only the one line for the current rank, and only at
		// exactly 1 or 2 points.
		if(PointsInvested() == 1){
			returnText += "\n" + _rankTwoText + lC
						+ "Increase duration of Optimization buffs by " + buffBoost + " turn." + lCe;
		}
		if(PointsInvested() == 2){
			returnText += "\n" + _rankThreeText + lC
						+ "If an Optimization buff or debuff expires, it has a " + persistChance + "% chance to instead add " + persistDuration + " turn to its duration." + lCe;
		}
		return returnText;
	}
	
}
