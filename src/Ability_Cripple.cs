using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
[System.Serializable]
public class Ability_Cripple : Ability
{
	public GameObject myParticle;
	
	// Declare leveled vars
	private int stunPoints = 5;
	private float fade = 0.6f;
	private float nerf = 0.9f;
	
	// Declare vars for active ablity
	private EFFECT_Stun stunEffect;
	
	public override void Init ()
	{
		//Set ability name
		_name = "Cripple";
		
		// Set cooldown
		_cooldown = 8;
		
		// Set damage multiplier
		_dmgMod = 0;
		
		// Set turn unit modifier
		_tuMod = 0.25f;
		
		// Set duration
		_duration = 5;
		
		// Set reason for ability not firing
		_useReqMetText = "Target must be Stunned";
		
		// This ability cannot crit
		_abilityCanCrit = false;
		
		// This ability cannot miss
		_abilityCanMiss = false;
		
		// Set text for leveled stats
		SetLeveledStats (PointsInvested ());
	}
	
	public override void SetLeveledStats (int points)
	{
		// Ranks 0 and 1 share the base values. A point count outside 0 to 3 leaves the current
		// values in place.
		switch (points) {
			case 0:
			case 1:
				// Set damage nerf
				nerf = 0.01f;
				// Set fade
				fade = 0.6f;
				break;
			case 2:
				// Set damage nerf
				nerf = 0.02f;
				// Set fade
				fade = 0.4f;
				break;
			case 3:
				// Set damage nerf
				nerf = 0.03f;
				// Set fade
				fade = 0.2f;
				break;
		}
	}
	
	public override string GetDescriptiveText ()
	{
		// What does this ability do?
		string myText = string.Empty;
		
		// Append ability summary:
		myText += "Cripple a target affected by "+stunWord+" to reduce damage they deal by "+lC+Mathf.Round (nerf * 100)+"%"+lCe+" for every ";
		// Both nerf and fade are fractions, so they are shown multiplied by 100 and rounded to
		// whole percentages.
		myText += stunPoints+" points of "+stunWord+". This effects fades by "+lC+Mathf.Round (fade * 100)+"%"+lCe+" each turn.";
		
		// Declare passive ability description for later use
		if (PointsInvested () >= 2) {
			myText += "\n\nVictims of "+_name + " cannot critically hit";
			// Append passive description
			if (PointsInvested () >= 3) {
				myText += " and each turn they are also afflicted with "+blindWord+", ";
				myText += "reducing hit chance "+lC+blindAmount+"%"+lCe+" for "+blindDuration+" turns.";
			} else
				myText += ".";
		}
		
		// Return text
		return myText;
	}
	
	public override string GetMenuText()
	{
		// What does this ability do?
		string myText = GetDescriptiveText ();
		
		if (PointsInvested () < 1)
			myText += "\n"+_rankTwoTextPreview+lG+"Victims of "+_name+" cannot critically hit."+lCe;
			
		if (PointsInvested () < 2)
			myText += "\n"+_rankThreeTextPreview+lG+"Each turn a target is afflicted by Cripple, they are also Blinded, reducing hit chance "+blindAmount+"% for "+blindDuration+" turns."+lCe;
		
		return myText;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		// What does this ability do?
		string myText = string.Empty;
		
		myText += "Reduces target damage "+lC+Mathf.Round (nerf * 100)+"%"+lCe+" and ";
		myText += "fades by "+lC+Mathf.Round (fade * 100)+"%"+lCe+" each turn.";
		
		if (PointsInvested () == 1)
			myText += "\n"+_rankTwoText+lC+"Victims of "+_name+" cannot critically hit." +lCe;
		
		if (PointsInvested () == 2)
			myText += "\n"+_rankThreeText+lC+"Each turn a target is afflicted by Cripple, they are also Blinded, reducing hit chance "+blindAmount+"% for "+blindDuration+" turns."+lCe;
		
		// Return text
		return myText;
	}
	
	public override int GetTuCost ()
	{
		// Rounds the weapon's TU cost, scaled by _tuMod, to a multiple of 5 before adding the
		// caster modifier. For example, TUCost 40 with _tuMod 0.25 gives 40/5 = 8, times 0.25 = 2,
		// times 5 = 10, plus _casterTuMod.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The cost never drops below 5 TU, even when the caster modifier is negative.
		if (tuCost < 5)
			tuCost = 5;
		return tuCost;
	}
	
	/// <summary>
	/// Returns the damage reduction as a positive fraction scaled by stun amount, or 0 when no stun
	/// component was cached. The stunEffect field is set by GetTooltip or RequirementsAreMet, so
	/// one of them must run before this.
	/// </summary>
	private float CalculateNerf ()
	{
		float damageNerf;
		if (!stunEffect)
			damageNerf = 0;
		else {
			// Find level of stun
			int level = (int)stunEffect.amount;
			
			// Set min level to Stun 1
			if (level < stunPoints)
				level = stunPoints;
			
			// Calculate from the Target's stun level
			damageNerf = level/stunPoints * nerf;
		}
		return damageNerf;
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		int tuCost = -1;	// Declare -1 value instead of 0 since 0 is a legit TU cost
		
		// Get TU cost
		tuCost = GetTuCost ();
		
		// Find stun effect for damage calc
		stunEffect = _target.gameObject.GetComponent<EFFECT_Stun>();

		// Heavy-lifting on visual aspects of tooltip
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		
		if (stunEffect) {
			// Append description of damage reduce amount as well as duration
			tooltip.text_special.text = "Reduce damage the target deals "+Mathf.Round(CalculateNerf()*100)+"%  for "+_duration+" turns. Effect fades each turn.";
		} else {
			tooltip.text_special.text = "Target must be Stunned to activate.";
		}
		
		tooltipCreated = tooltip;
		
		// Check for use fail situations
		if (!stunEffect)	// Target must be stunned
			AbilityFail (_useReqMetText);
		
		// Show indicator of character highlighted
		CombatTargetingScript.CreateElipse (_target, true);
		
		return tuCost;
	}
	
	public override IEnumerator Execute ()
	{
		// Call Chroma effect
		DoChromaEffect ();
	
		// Check if caster hits target
		bool isHit = CombatManagerScript.HitCheck (_caster, _target, _hitMod);
		
		// Set to always be a hit
		isHit = true;
		
		//Particle effect
        CreateParticle (isHit);
		
		// Sound effect
		if (isHit)
			PlaySound ("event:/abilities/hacker/cripple", "hit", 1, _target);
		else
			PlaySound ("event:/abilities/hacker/cripple", "hit", 0, _target);
		
		// Wait on animation point
		yield return new WaitForSeconds (2);
		
		if (isHit == true) {
			// react
			_target.DoFlinch();
				
			// Apply cripple effect with attack
			EFFECT_Cripple crippleEffect = _target.gameObject.AddComponent<EFFECT_Cripple> ();
			crippleEffect.reference = this;
			// Negated so the effect receives a reduction rather than a bonus. It uses the stun
			// cached during targeting.
			crippleEffect.nerf = -CalculateNerf();
			crippleEffect.fade = fade;
			
			
				// Apply leveled stat boosts:
				if (PointsInvested () >= 2) {
					// Set true that Cripple no longer allows crits
					crippleEffect.crippleCrit = true;
					// Set true that Cripple Blinds
					if (PointsInvested () >= 3)
						crippleEffect.crippleBlind = true;
				}
			
			// Give stats to Cripple
			crippleEffect.Init (_target, _caster);
		} else {	// If hit check fails
			//Display miss
			CombatManagerScript.CreatePopUpMessageFloating (_target, "MISS");
		}
		
		Complete (0.1f);
	}
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{
		if(!target)
			return false;
		
		bool metReqs;
		// Find the effect on target for damage calculation
		stunEffect = target.gameObject.GetComponent<EFFECT_Stun>();
		if(!stunEffect)
			metReqs = false;
		else
			metReqs = true;
		return metReqs;
	}
	
	public override void CreateParticle (bool isHit)
	{
		Game.PlayBattleCamAnim("BattleCam_Hacker_Cripple");
		// The particle follows the target's hit-FX transform, so it stays on the target if the
		// target moves during the animation.
		GameObject newParticle = ParticleManagerScript.CreateParticleByPath ("Prefabs/EFX/Effects/Abilities/Hacker/Cripple/Hacker_Cripple_Attack", _target, false);
		FollowTransform followTran = newParticle.GetComponent<FollowTransform> ();
		
		// If attack particle object doesn't already have one
		if (!followTran)
			followTran = newParticle.AddComponent<FollowTransform> ();
	
		followTran.targetTransform = _target.myHitFx.transform;
	}
}
