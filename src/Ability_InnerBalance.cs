/*
 * A passive ability with no active use. SetLeveledStats picks the damage bonus, the Force
 * thresholds and the debuff-cleanse chance by rank. UpdatePassive then copies these onto a
 * PASSIVE_InnerBalance component on the owner, adding that component if it is absent, and gives it
 * a reference back to this ability. HealthLow grants a barrier sized from the caster's maximum
 * health and strips EFFECT_InnerBalance from every player character. It also plays the balance
 * sound and particle, a camera animation and a shout.
 */
using System;
using UnityEngine;
using Pathfinding;

[Serializable]
public class Ability_InnerBalance : Ability
{
	public GameObject p_balance;
	
	public GameObject p_lifesave;
	
	private PASSIVE_InnerBalance _passiveEffect;
	
	/// <summary>
	/// Health fraction threshold, pushed to the passive only at rank three.
	/// </summary>
	private float health = 0.2f;
	/// <summary>
	/// Barrier size as a fraction of the caster's max health, before GetBarrierBoost is added.
	/// </summary>
	private float barrier = 0.1f;
	private int upper = 80; // upper threshold
	private int lower = 20; // lower threshold
	/// <summary>
	/// No rank changes this; every rank regenerates 5.
	/// </summary>
	private int regenAmount = 5;
	private int debuffClear = 10;
	
	public override void Init() // runs once, copy into child classes
	{
		_name = "Inner Balance";
		IsPassive = true;

		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// The upper and lower thresholds close in with each rank until both are 50 at rank three.
		switch(points)
		{
			case 0:
			case 1:
				_dmgMod = 0.03f;
				upper = 80;
				lower = 20;
				debuffClear = 10;
			break;
			
			case 2:
				_dmgMod = 0.05f;
				upper = 65;
				lower = 35;
				debuffClear = 10;
			break;
			
			case 3:
				_dmgMod = 0.1f;
				upper = 50;
				lower = 50;
				debuffClear = 20;
			break;	
		}
		
		UpdatePassive();
	}
	
	public override void UpdatePassive()
	{
		if(_owner == null)
		{
			// Only logged; with no owner and no cached component, the null check below returns
			// early.
			Debug.LogError("Owner is null!");
		}
		else if(_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_InnerBalance>();
			
			if(_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_InnerBalance>();
		}		
		
		if(_passiveEffect == null)
			return;
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.dmgMod = _dmgMod;
		_passiveEffect.reference = this;
		_passiveEffect.regenAmount = regenAmount;
		_passiveEffect.upper = upper;		
		_passiveEffect.lower = lower;
		
		// Below these ranks, health and debuffClear are not pushed, so the component keeps its own
		// values.
		if(PointsInvested() >= 3)
			_passiveEffect.health = health;
		
		if(PointsInvested() >= 2)
			_passiveEffect.debuffClear = debuffClear;
	}

	public virtual void HealthLow(Character t, Character c)
	{
		if(!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		
		if(CombatManagerScript)
		{
			// The barrier goes on t but is sized from c's max health. Example: 0.1 plus a boost of
			// 0 with 143 max health gives 14.3, rounded up to 15.
			CreateBarrierOn(t, c, (int)Mathf.Ceil((barrier + GetBarrierBoost()) * c.GetMaxHealth()));
			
			Character[] players = CombatManagerScript.GetPlayerArray(); 
			foreach(Character ch in players)
			{
				if(ch)
				{
					// Clears the effect from every player character, not just the target.
					EFFECT_InnerBalance ib = ch.gameObject.GetComponent<EFFECT_InnerBalance>();
					
					if(ib)
						ib.RemoveEffect();
				}
			}
			
			Balance();
			
			if(p_lifesave)
				Instantiate(p_lifesave, new Vector3(0f, 0.5f, 2f), Quaternion.identity);
						
			Game.PlayBattleCamAnim("BattleCam_Hacker_ExMachina");
			
			// _caster is set first so DoShout speaks for the living caster; a dead or missing
			// caster gives no shout.
			if(c && c.GetIsAlive()) {
				_caster = c;
				DoShout();
			}
		}
	}
	
	public virtual void Balance()
	{
		PlaySound("event:/abilities/force_psyker/inner_balance");
		Instantiate(p_balance, new Vector3(0f, 0.5f, 2f), Quaternion.identity);
	}
	
	public override string GetDescriptiveText() {
		string text = string.Empty;
		// Thresholds and bonus come from the current rank's values set in SetLeveledStats.
		text += 	"When " + forceWord + " is above " + oC + upper + lCe + ", damage you deal is increased " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + ". ";
		text += 	"When " + forceWord + " is below " + oC + lower + lCe + ", you generate " + oC + "+" + regenAmount + lCe + " " + forceWord + " each turn.";
		
		if(PointsInvested() >= 2)
			text += "\n\nAt the start of your turn, each debuff adds a " + lC + debuffClear + "%" + lCe + " chance to cleanse a random debuff.";
		
		if(PointsInvested() >= 3)
		{
			text += "\n\nOnce per battle, if an ally takes damage that brings their health below " + lC + Mathf.Round(health * 100) + "%" + lCe + ", ";
			text += "they gain a " + barrierWord + " with health equal to " + lC + Mathf.Round((barrier + GetBarrierBoost()) *100) + "%" + lCe + " of your maximum health.";
		}
		
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		
		// Previews are appended while invested points are below one and two respectively.
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG +"At the start of your turn, each debuff adds a " + debuffClear + "% chance to cleanse a random debuff." + lCe;
		
		if(PointsInvested() < 2)
		{
			text += "\n" + _rankThreeTextPreview + lG +"Once per battle, if an ally takes damage that brings their health below " + Mathf.Round(health * 100) + "%, ";
			text += "they gain a Barrier with health equal to " + Mathf.Round((barrier + GetBarrierBoost()) *100) + "% of your max health." + lCe;
		}
		
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += 	"When Force Energy is above " + oC + upper + lCe + ", damage you deal is increased " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + ". ";
		text += 	"When Force Energy is below " + oC + lower + lCe + ", you generate " + oC + "+" + regenAmount + lCe + " " + forceWord + " each turn.";
		
		// Only the line for the rank about to be gained is added: exactly one point or exactly
		// two.
		if(PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC +"At the start of your turn, each debuff adds a " + debuffClear + "% chance to cleanse a random debuff." + lCe;
		
		if(PointsInvested() == 2)
		{
			text += "\n" + _rankThreeText + lC +"Once per battle, if an ally takes damage that brings their health below " + Mathf.Round(health * 100) + "%, ";
			text += "gain a Barrier with health equal to " + Mathf.Round((barrier + GetBarrierBoost()) *100) + "% of your max health." + lCe;
		}
		
		return text;
	}
}
