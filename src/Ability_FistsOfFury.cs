/*
 * Implements a charge-based melee ability: a passive component on the owner holds the charge
 * count, and activating the ability spends the stored charges as a series of strikes on one
 * target. SetLeveledStats sets damage and shock chance by rank, then UpdatePassive pushes the
 * level, cap and gain into that passive. Execute captures the charge count and starts one
 * DoAttackParticle coroutine per charge while the target lives. Each coroutine plays a punch
 * effect, then deals damage, rolls shock, may splash adjacent enemies and adds force energy.
 * GetTooltip and RequirementsAreMet read the same passive to describe or gate activation.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_FistsOfFury : Ability {
	
	/// <summary>
	/// Passive found or added on the owner by UpdatePassive, which writes the level, cap, gain and
	/// back-reference into it.
	/// </summary>
	PASSIVE_FistsOfFury _passiveEffect;
	/// <summary>
	/// Passive looked up lazily on the caster by the tooltip, the requirement check and Execute,
	/// and read only for its charge count.
	/// </summary>
	PASSIVE_FistsOfFury FOF;
	public PASSIVE_ForceEnergy forceEnergyEffect;
	public int forceEnergy;
	int chargeGain = 1;
	/// <summary>
	/// Local copy of the passive's charge count, refreshed from the passive before each use.
	/// </summary>
	int charges;
	int _chargeCap = 10;	
	int _forceRestore = 5;
	
	public GameObject p_FOF, p_impact;
	/// <summary>
	/// Toggled on every strike, so every other punch effect is mirrored by turning it 180 degrees
	/// on its y axis.
	/// </summary>
	bool flip;
	float energyBoost = 0.05f;
	public GameObject energyParticle;
	
	float shocker = 0.3f;
	int shockChance = 50;
	
	float _meleeCrit;
	
	Character target_center, target_left, target_right;
	
	public override void Init(){
		_name = "Fists of Fury";		
		_tuMod = 1f;
		_cooldown = 0;		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats (int points){
		// Ranks 0 and 1 share the same values, and shock chance only takes effect from rank 2,
		// where DoAttackParticle starts rolling it.
		switch (points){
			case 0: 
			case(1):
				_dmgMod = 0.2f;
				shockChance = 30;
				break;
			case(2):
				_dmgMod = 0.25f;
				shockChance = 30;
				break;			
			case(3): 
				_dmgMod = 0.3f;
				shockChance = 50;
				break;
		}
		// Called after the stats are set, so the passive is synced with the rank just applied.
		UpdatePassive();
	}
	
	public override void UpdatePassive (){
		// Without an owner, the method logs an error and returns before attaching anything or
		// writing any values.
		if (!_owner){ Debug.LogError("Owner is null!"); return; }
		else{
			// Reuses a passive already on the owner before adding one, so repeated calls don't
			// attach a second component.
			if (!_passiveEffect){
				_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_FistsOfFury>();			
				if (!_passiveEffect) _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_FistsOfFury>();				
			}			
		}		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.reference = this;		
		_passiveEffect._chargeCap = _chargeCap;	
		_passiveEffect.chargeGain = chargeGain;	
	}
	
	public override string GetDescriptiveText (){		
		string text = string.Empty;
		
		text += "Score crits to charge your " + _name + ". ";
		text += "Activate to unleash all charges, dealing " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage for each charge and generating ";
		text += oC + _forceRestore + lCe + " " + forceWord + " when damage is dealt. " 
		+ "Max " + _chargeCap + " charges. ";
			
		if (PointsInvested() >= 2){
			text += "\n\nStrikes from " + _name + " have a " + lC + shockChance + "%" + lCe + " chance to "
			+ shockWord + " the target, ";
			text += "reducing Energy resistance " + lC +  Mathf.Round(shockAmount*100) + "%" + lCe + " for " 
			+ shockDuration + " turns.";
		}
		
		if (PointsInvested() >= 3) 
			text += "\n\nIf " + _name + " critically hits a target afflicted with " + shockWord + " you deal " + lC + Mathf.Round(shocker*100) + "%" + lCe + " weapon damage to adjacent enemies.";
		return text;
	}
	
	public override string GetMenuText (){
		string text = GetDescriptiveText();				
		if (PointsInvested() < 1){
			text += "\n" + _rankTwoTextPreview + lG + shockChance.ToString() +"% chance to Shock target with each attack, "
			+ "reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe;
		}
		
		if (PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "Critical hits against Shocked targets deals " + Mathf.Round(shocker*100) + "% weapon damage to adjacent enemies." + lCe;
		return text;		
	}
	
	public override string GetMenuText_NextLevel (){
		string text = string.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage for each charge. ";
		text += "Generates " + oC + _forceRestore + lCe + " " + forceWord + " when damage is dealt. ";
		
		if (PointsInvested() == 1){
			text += "\n" + _rankTwoText + lC + shockChance.ToString() +"% chance to Shock target with each attack, "
			+ "reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe;
		}
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "Critical hits against Shocked targets deals " + Mathf.Round(shocker*100) + "% weapon damage to adjacent enemies." + lCe;
		return text;
	}
	
	public override int GetTuCost ()
	{
		// Scales the weapon's cost and rounds it to a multiple of 5 before adding the caster
		// modifier; for example, TUCost 20 with both modifiers neutral gives 20/5 = 4, then 4 * 5
		// = 20.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5) tuCost = 5; // base TU cost of ability
		return tuCost;
	}
	
	IEnumerator DoAttackParticle (Character target, bool isHit){
		float damage = 0;
		GameObject fuckyeah = Instantiate(p_FOF, target.myHitFx.transform.position, Quaternion.identity);
		Animator anim = fuckyeah.GetComponentInChildren<Animator>();
		fuckyeah.GetComponent<FollowTransform>().targetTransform = target.myHitFx.transform;
		flip = !flip;
		if (flip){
			Vector3 euler = fuckyeah.transform.localEulerAngles;
			euler.y = 180;
			fuckyeah.transform.localEulerAngles = euler;
		}
		
		// Waits one frame after spawning the effect before its animator is played.
		yield return null;
		
		// The integer Random.Range excludes its maximum, so this yields 1 to 3 and picks one of
		// the three punch clips evenly.
		int rando = Random.Range(1, 4);
		switch (rando){
			case 1: 
				anim.Play("FOF_L_Up");
				break;
			case 2:
				anim.Play("FOF_L_Straight");
				break;
			case 3:
				anim.Play("FOF_L_Down");
				break;
		}
		
		// Damage resolves 0.2 seconds into the punch animation, not when the strike is launched.
		yield return new WaitForSeconds(0.2f);
		
		if (isHit){					
			DoChromaEffect();					
			PlaySound("event:/abilities/force_psyker/fists_of_fury_hit");		
			CalculateDamageRange(_dmgMod);			
			damage = Random.Range(dmgMin, dmgMax);					
			bool isCrit = InflictDamage(target, _caster, damage, true, true, true);	
			
			if (PointsInvested() >= 2){					
				// The roll runs from 1 to 100 inclusive, so a shockChance of 30 passes on 30 of
				// the 100 results.
				if (Random.Range(1, 101) <= shockChance)
					ApplyShock(target, _caster);
				// Only a critical blow triggers the adjacent damage. Shock is tested after the roll
				// above, so a shock applied by this very blow can already count; the target is also
				// checked for being alive.
				if (PointsInvested() >= 3 && isCrit && target && target.GetIsAlive() && HasShock(target))
					AdjacentShock(target, shocker);
			}
			
			//pass small amount of Energy
			forceEnergyEffect.SM_AddForceEnergy(_forceRestore);
			
			GameObject impact = Instantiate(p_impact, target.myHitFx.transform.position, Quaternion.identity);
			DoScreenShake(0.02f, 1);
		}				
		else DoAbility_Miss(target, (int)damage);		
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip){
		if (!FOF) FOF = _caster.gameObject.GetComponent<PASSIVE_FistsOfFury>();
		charges = FOF.charges;
		int tuCost = 5;
		tuCost = GetTuCost();  //always minimum 5 TU
		if (charges > 0){	
						
			CalculateDamageRange(_dmgMod);
			if (charges == 1) tooltip.text_special.text = "Unleash " + (charges) + " Fist of Fury to pummel the target";
			else if (charges > 1) tooltip.text_special.text = "Unleash " + (charges) + " Fists of Fury to pummel the target";
			tooltip.text_special.text += " and generate Force Energy. ";			
			
			// The per-charge range is multiplied by the charge count; for example, 4–6 per charge
			// with 3 charges shows "12 - 18".
			tooltip.text_damage.text = Mathf.Round(dmgMin*charges).ToString() + " - " + Mathf.Round(dmgMax*charges).ToString();
			
			if (charges == 1) tooltip.SetDamageHeader("DAMAGE ( " + charges + " CHARGE )");
			else tooltip.SetDamageHeader("DAMAGE ( " + charges + " CHARGES )");
			
			if (PointsInvested() >= 2){
				tooltip.text_special.text += "Chance to Shock. ";
				if (PointsInvested() >= 3) tooltip.text_special.text += "Crits on a Shocked target damages adjacent enemies.";
			}
			
			hC = GetHitChance();
			string hS = GetHitString(hC);

			tooltip.text_hit.text = hS;
		}
		else tooltip.text_special.text = "Score crits to unleash Fists of Fury to pummel the target and generate " + _forceRestore + " Force Energy when damage is dealt. "; 
			
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";	
		tooltip.text_title.text = _name;
				
		tooltipCreated = tooltip;	
		
		// With no charges, the tooltip is still filled in, but the ability is marked as failed.
		if (charges < 1) AbilityFail("Requires 1 charge to activate");
			
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;	
	}
	
	public override bool RequirementsAreMet (Character caster, Character target){		
		if (!FOF) FOF = caster.gameObject.GetComponent<PASSIVE_FistsOfFury>();
		charges = FOF.charges;
		bool value;
		// Activation needs at least one stored charge.
		if (charges < 1) value = false; else value = true;
		return value;	
	}
	
	public override IEnumerator Execute (){
		// Resets the crit chance modifier to zero for every activation.
		_critChanceMod = 0;
		if (!FOF) FOF = _caster.gameObject.GetComponent<PASSIVE_FistsOfFury>();
		// The count is captured before UseCharges is called, and the loop below uses this captured
		// value.
		charges = FOF.charges;
		
		FOF.UseCharges();
		FOF.SetSilentMode(true);
		if (!forceEnergyEffect) forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		
		PlaySound("event:/abilities/force_psyker/fists_of_fury_atk");
		
		//charges may or may not hit
		bool isHit = false;
		// Makes one strike per captured charge, each with its own hit check, so some strikes can
		// miss; once the target is gone or dead, the remaining iterations start nothing.
		for (int x=0; x<charges; ++x)
			if (_target && _target.GetIsAlive()){
				isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);						
				if (isHit) StartCoroutine(DoAttackParticle(_target, true)); 
				else StartCoroutine(DoAttackParticle(_target, false)); 
				// Strikes start 0.2 seconds apart, and each coroutine runs independently, so their
				// animations and damage overlap.
				yield return new WaitForSeconds(0.2f);
			}
		
		charges = 0;
		Complete(0.1f);		
	}	
	
}
