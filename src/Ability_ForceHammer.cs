/*
 * A melee ability that spends Force Energy. Init sets the name, the TU modifier and the crit
 * bonus, then calls SetLeveledStats to pick the damage multiplier and Force cost from the invested
 * points. GetTooltip and RequirementsAreMet look up the caster's PASSIVE_ForceEnergy into
 * forceEnergyEffect. Execute spends energy through that field without looking it up, so one of
 * those must run first. Execute deducts energy, rolls the hit, plays the sound and hammer
 * particle, waits, then rolls damage and applies rank-based extras before calling Complete.
 */
using System;
using UnityEngine;
using Pathfinding;
using System.Collections;

[Serializable]
public class Ability_ForceHammer : Ability
{	
	public GameObject p_hammerTime;
	
	public PASSIVE_ForceEnergy forceEnergyEffect;
	public int forceEnergy;
	
	private Color shatterColor = new Color(0.996f, 0.75f, 0.0f, 0.367f);
	
	/// <summary>
	/// SetLeveledStats overwrites this for 0 to 3 invested points; any other count keeps the
	/// current value.
	/// </summary>
	private int forceCost = 60;

	private float _dmgModMelee = 0f;
	private float damageAoe;
	
	private Character _lastTarget; 
	private UnityScript.Lang.Array validTargets = new UnityScript.Lang.Array();
	
	public override void Init() // runs once, copy into child classes
	{
		_name = "Force Hammer";
		_tuMod = 0.5f;
		Crit_Pierce_Shields = true;

		SetLeveledStats(PointsInvested());
		
		_useCasterWeapon = true;
		
		_critChanceMod = 0.1f;
		
		_useReqMetText = "Requires " + forceCost +  " Force Energy " ;
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the rank-one values; each higher rank raises damage and lowers the
		// cost.
		switch(points)
		{
			case 0:
			case 1:
				_dmgMod = 1.0f;
				forceCost = 40;
			break;
			
			case 2:
				_dmgMod = 1.25f;
				forceCost = 30;
			break;
			
			case 3:
				_dmgMod = 1.5f;
				forceCost = 20;
			break;
			}
		
		// Rebuilt here so the failure message always quotes the cost just chosen.
		_useReqMetText = "Requires " + forceCost +  " Force Energy " ;
	}
	
	public override string GetDescriptiveText() {
		string text = string.Empty;
		text += "Expend " + oC + forceCost + lCe + " " + forceWord + " to manifest a psychic hammer ";
		text += "that strikes as your equipped weapon and deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage. ";
		text += "\n\n" + _name + " has a bonus " + lC + "+" + Mathf.Round(_critChanceMod*100) + "%" + lCe + " crit chance";
		
		// The Shock clause sits inside the rank-two branch so one closing period ends the whole
		// sentence.
		if(PointsInvested() >= 2)
		{
			text += " and crits permanently destroy 1 - 3 shields";
			
			if(PointsInvested() >= 3)
				text += " and " + shockWord + " the target, reducing Energy resistance " + lC + Mathf.Round(shockAmount*100) + "%" + lCe + " for " + shockDuration + " turns";
			
			text += ".";
		}
		else
			text += ".";
		
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		
		// Rank previews are appended while invested points are below one and two respectively.
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG +"Critical " + _name + " hits permanently destroy 1 - 3 shields." + lCe;
		
		if(PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "Critical hits Shock the target, reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe;
		
		text += "\n" + forceEnergyDisclaimer;
		
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;	
		text += "Expend " + oC + forceCost + lCe + " " + forceWord + " to manifest a psychic hammer ";
		text += "that deals  " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage.";
		
		// Only the rank about to be gained is described: exactly one point shows the rank-two
		// line, exactly two shows rank three.
		if(PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC +"Critical " + _name + " hits permanently destroy 1 - 3 shields." + lCe;
		
		if(PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "Critical hits Shock the target, reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe;
		
		return text;
	}
	
	public override int GetTuCost()
	{
		// Example: weapon TUCost 40 with _tuMod 0.5 gives 40/5 = 8, times 0.5 = 4, times 5 = 20,
		// plus the caster modifier.
		int tuCost = (int)(Mathf.Round(((_casterWeapon.TUCost / 5 )* _tuMod))*5 + _casterTuMod); // I divide by, then multiply by 5 to round to the nearest 5 TU.
		// Floor of 5 TU, so a cheap weapon or a negative caster modifier can't bring the cost
		// below that.
		if(tuCost < 5)
			tuCost = 5;
		
		return tuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{	
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;
		
		_useCasterWeapon = true;
		
		int tuCost = -1;
		tuCost = GetTuCost();
		
		// Fills dmgMin and dmgMax, which the damage text below reads.
		CalculateDamageRange(_dmgMod);
		
		if(PointsInvested() >= 2)
		{
			tooltip.text_special.text = "\nCrits permanently destroy shields";
			
			if(PointsInvested() >= 3)
				tooltip.text_special.text += " and Shock.";
			else
				tooltip.text_special.text += ". ";
		}
		
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		
		tooltip.text_hit.text = hitString;
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		
		tooltip.ShowForceCost(forceCost);
		
		tooltipCreated = tooltip;
		
		forceEnergy = forceEnergyEffect.forceEnergy;
		// The tooltip is filled first, so it still shows numbers when AbilityFail is called with
		// the requirement text.
		if(forceEnergy < forceCost)
		{
			AbilityFail(_useReqMetText);
		}
		
		CombatTargetingScript.CreateElipse(_target, true);

		return tuCost;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// The component is cached on the first call; the energy value is re-read on every call.
		if(!forceEnergyEffect)
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
	
		forceEnergy = forceEnergyEffect.forceEnergy;
		
		// Uses >=, so exactly enough energy qualifies, e.g. 30 energy against a rank-two cost of
		// 30.
		if(forceEnergy >= forceCost)
			return true;
		else
			return false;
	}

	private void DoAttackParticle(bool isHit)
	{
		GameObject particle = Instantiate(p_hammerTime, _target.transform.position, Quaternion.identity);
				
		// Targets with a positive x position get the particle mirrored horizontally.
		if(_target.transform.position.x > 0)
		{
			var temp = particle.transform.localScale ;
			temp.x = -particle.transform.localScale.x;
			particle.transform.localScale = temp;
		}
		
		ForceHammerController script = particle.GetComponent<ForceHammerController>();
		script.isHit = isHit;
	}
	
	public override IEnumerator Execute()
	{
		bool didHit = true;
		
		forceEnergy = forceEnergyEffect.forceEnergy;
		// Energy is spent before the hit roll, so a miss still costs the full amount.
		UseForceEnergy(forceCost);
		
		// Hitcheck
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		int setting;
		// The hit result is passed to the sound event's "hit" parameter as 1 or 0.
		if(isHit)
			setting = 1;
		else
			setting = 0;		
		//Sound
		PlayPositionalFMODEvent("event:/abilities/force_psyker/force_hammer", _target, "hit" , setting);
		
		DoAttackParticle(isHit);
		
		// Damage is applied two seconds after the particle spawns.
		yield return new WaitForSeconds(2f);
		
		// Damage
		CalculateDamageRange(_dmgMod);
		// Damage is rolled even on a miss, because DoAbility_Miss receives it, truncated to an
		// int.
		float damage = UnityEngine.Random.Range(dmgMin,dmgMax);

		// didHit is always true, so this branch runs exactly when the hit check succeeded.
		if(isHit == didHit)
		{
			DoChromaEffect();
			
			// Shatter (rank two and up) and Shock (rank three) apply only when InflictDamage
			// returns true.
			if(InflictDamage(_target, _caster, damage, true, true, true))
			{
				if(PointsInvested() >= 2)
				{
					ApplyShatter(_target);
					
					if(PointsInvested() >= 3)
					{
						ApplyShock(_target, _caster);
					}
				}
			}
			
			// Shield damage applies on every hit, whatever InflictDamage returned.
			ApplyShieldDamage(_target);	
		}
		else
			DoAbility_Miss(_target, (int)damage );
		
		Complete(0.1f);
	}
	
	void ApplyShatter(Character target)
	{
		// Missing or dead targets are skipped, so a killing blow shatters nothing.
		if(!target)
			return;
		
		if(!target.GetIsAlive())
			return;
		
		Item_Shield shield = target.Inventory.GetShield();
		if(shield != null)
		{
			// The integer overload of Random.Range excludes its upper bound, so max capacity drops
			// by 1 to 3.
			shield.ModMaxCapacity(-(UnityEngine.Random.Range(1,4)));
			// Refreshes the target's tab to show the reduced shield capacity.
			target.UpdateTab();
		}
	}
	
	void UseForceEnergy(int amount)
	{
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}
}
