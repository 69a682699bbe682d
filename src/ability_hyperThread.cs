/*
 * Implements an ability that gives every character from CombatManagerScript.GetPlayerAndNpcArray
 * an EFFECT_HyperThread carrying dodge values and a reference back to this ability. The charges
 * list is the state shared by three methods. Execute fills it after EffectEnded has removed the
 * previous cast's effects. HyperThreadTriggered walks it when one effect reports a dodge. The
 * dodging ally loses tuDodge Time Units from 2 points, and every other charged effect is stacked.
 * Rank values come from SetLeveledStats, which Init calls after setting the fixed cost and
 * cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ChromaSDK = Corale.Colore.Core;
	
[System.Serializable]
public class Ability_HyperThread : Ability {
private string mod = "<color=#76DC0F>";
private string esc = "</color>";
private string gry = "<color=grey>";

private int _dodgeBoost;
/// <summary>
/// tuDodge is passed to effects and subtracted on a dodge only from 2 invested points.
/// </summary>
private int _hyperBoost;private int tuDodge = 5;
	
/// <summary>
/// charges holds the effects created by the most recent Execute; EffectEnded empties it.
/// </summary>
List<EFFECT_HyperThread> charges = new List<EFFECT_HyperThread>();
	
private int _slowPoke = 5;
private Character slowestAlly;
		
/// <summary>
/// p_cast is instantiated once per cast, and p_hyperthread is played on each ally at cast time and
/// on each other ally when one dodges.
/// </summary>
public GameObject p_cast;
	public GameObject p_hyperthread;
		
	public Ability_HyperThread ()
		{
			
		}
		
		public override void Init()
		{
		    _cooldown = 10;
		    
		    _dmgMod = 0;
			_tuMod = 1.0f;
			 
		    _name = "Hyper Thread";
		     _abilityCanCrit = false;
		    
		    SetLeveledStats(this.PointsInvested());
		}
		
		// LEVEL UP STATS
		public override void SetLeveledStats ( int points  )
		{
			// For example, 3 points give 20% dodge, a 5% boost per trigger and 10 Time Units taken
			// from the dodger; other values keep the previous rank.
			switch(points)
			{ 
			case 0:
				_dodgeBoost = 10;// dodge boost amount
				_hyperBoost = 3;// increased dodge per other ally
				tuDodge = 5;
				break;
			case 1:
				_dodgeBoost = 10;
				_hyperBoost = 3;
				tuDodge = 5;
				break;
			case 2:
				_dodgeBoost = 15;
				_hyperBoost = 4;
				tuDodge = 5;
				break;
			case 3:
				_dodgeBoost = 20;
				_hyperBoost = 5;
				tuDodge = 10;
				break;
				
			}
		}
		
		public override string GetDescriptiveText (){
			var txt = string.Empty;
			
			txt += "All allies gain " + _name + ", boosting dodge chance " + mod + _dodgeBoost + "%" + esc + ". ";
			txt += "When an ally with " + _name + " dodges, ";
			// The Time Unit clause appears only from 2 points, matching where HyperThreadTriggered
			// applies it.
			if (this.PointsInvested() >= 2)
				txt += "reduce their current Time Units by " + mod + tuDodge + esc + " and ";
			txt += "the dodge chance of all other allies increases " + mod + _hyperBoost + "%" + esc + ". ";
			txt += "\n\n" + _name + " lasts until the Hacker’s next turn. ";
			if(this.PointsInvested() >= 3)
				txt += "\n\n" + optiText;	
			return txt;
		}

		public override string GetMenuText () {
			var txt = GetDescriptiveText();

			if(this.PointsInvested() < 1)
				txt += "\n" + _rankTwoTextPreview + gry + "When an ally with " +  _name + " dodges, their Time Units are reduced by " + tuDodge + "." + esc;
			if(this.PointsInvested() < 2)
				txt += "\n" + _rankThreeTextPreview + gry + optiTextPreview +esc;

			
			return txt;
		}
		
		public override string GetMenuText_NextLevel () {
			var txt = string.Empty;
			
			txt += "Increases dodge chance " + mod + _dodgeBoost + "%" + esc + ". ";
			txt += "When an ally dodges, ";
			if (this.PointsInvested() >= 2)
				txt += "reduce Time Units by " + mod + tuDodge + esc + " and ";
			txt += "the dodge chance of all other allies increases " + mod + _hyperBoost + "%" + esc + ". ";
			 
			
			if(this.PointsInvested() == 1)
				txt +=  "\n" + _rankTwoText + mod + "When an ally with " +  _name + " dodges, their Time Units are reduced by " + tuDodge + "." + esc;
			if(this.PointsInvested() == 2)
				txt +=  "\n" + _rankThreeText + mod + optiText + esc;
			
			return txt;
		}
	
		public override int GetTooltip(FloatingTooltipController tooltip){
			var tu = 5;
			tu = GetTuCost();
			tooltip.text_TU.text = tu.ToString() + " Time Units";
			tooltip.text_title.text = _name;
			tooltip.text_special.text = "All allies gain Hyper Thread, increasing dodge " + _dodgeBoost + "%. ";
			tooltip.text_special.text += "When an ally dodges, ";
			if (this.PointsInvested() >= 2)
				tooltip.text_special.text += "reduce their Time Units by " + mod + tuDodge + esc + " and ";
			tooltip.text_special.text += "dodge increases " + _hyperBoost + "%.";
			tooltipCreated = tooltip;
			
			return tu;
		}
		
		public override int GetTuCost (){
			
			// With _tuMod 1.0 and weapon TUCost 50, the cost is 50 plus _casterTuMod, never below
			// 5.
			var cost = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
			if (cost < 5)
				cost = 5;
			return cost; 
		}
		
		public override IEnumerator Execute ()
		{
			DoChromaEffect();
			
			// Ending the previous cast first removes its effects and resets charges, so repeated
			// casts do not leave old effects in the list.
			EffectEnded();
			
			var particle = Object.Instantiate(p_cast);
			particle.transform.parent = CombatManagerScript.BattleBox.transform; // for placement in scaled battel stage
			
			PlaySound("event:/abilities/hacker/hyperthread");
			
			yield return new WaitForSeconds(1.0f);
			
			var allies = CombatManagerScript.GetPlayerAndNpcArray();
			foreach(var ally in allies){
				// Any HyperThread already on the ally is removed even if it is not in charges, so
				// each ally holds one.
				var effect = ally.gameObject.GetComponent<EFFECT_HyperThread>();
				if(effect){
					effect.RemoveEffect();
				}
			
				effect = ally.gameObject.AddComponent<EFFECT_HyperThread>();
				effect.reference = this;
				effect.caster = _caster;
				effect.target = ally;
				effect._dodgeBoost = _dodgeBoost;
				// Below 2 points the effect keeps its own tuDodge value.
				if(this.PointsInvested() >= 2)
					effect.tuDodge = tuDodge;
				effect._hyperBoost = _hyperBoost;
				
				// All fields, including the duration set here, are assigned before effect.Init
				// runs.
				SetHackerDurationRefresh(effect);
				effect.Init();

				StartCoroutine(CreateParticleOnTab(p_hyperthread, ally) );
				
				charges.Add(effect);
				
			}	
			
			if(this.PointsInvested() >= 3)
				HackerOptimization();
			
			Complete(0.1f);
		}
	
	public override void EffectEnded(){
		foreach(EFFECT_HyperThread effect in charges){
			// Unity's bool test skips effects whose components are already destroyed.
			if(effect){
					effect.RemoveEffect();
			}
		}
		
		charges = new List<EFFECT_HyperThread>();
	}
	
	public virtual void HyperThreadTriggered (EFFECT_HyperThread effect) {
		var target = effect.target;
		// A missing or destroyed target ends the trigger with no TU change or stacking.
		if (!target)
			return;
			
		if(this.PointsInvested() >= 2)
			target.AdjustTu(-tuDodge); // reduce the TU of the dodging ally

		// Only the dodger's own effect is skipped; with three charged allies, one dodge stacks the
		// other two.
		foreach(EFFECT_HyperThread effect_ in charges){
			if(effect_.target != target)
			{
				StartCoroutine(CreateParticleOnTab(p_hyperthread, effect_.target) );
				effect_.Stack();
			}
		}
	}
}
