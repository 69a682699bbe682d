/*
 * Implements a virus ability that hits a target, may stun it and deals immediate damage, then
 * attaches an EFFECT_Overheat component that damages it each turn. Init sets base values and then
 * calls SetLeveledStats, which overrides them by points invested. Execute rolls the hit, waits a
 * second, then calls ApplyVirus, which runs TriggerOverheatOn before adding the effect.
 * CalculateDamageRange fills the shared dmgMin and dmgMax, so it is called with the matching
 * modifier before those fields are read.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_Overheat : Ability
{
	private int stunChance = 30;
	private float stunAmount = 0.5f;
	private float dotDmg = 0.1f;
	
	public Ability_Overheat()
	{
	}
	public override void Init()
	{
		_name = "Virus : Overheat";
		_tuMod = 0.5f;
		// Overwritten by SetLeveledStats for 0 to 3 points; for any other count no case matches
		// and 0.1 stays.
		_dmgMod = dotDmg;
		_duration = 5;
		_cooldown = 3;
		_isVirus = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the first tier, so a rank-one ability still gets a 50% stun chance.
		switch(points)
		{
			case 0: case 1:
				dotDmg = 0.2f;
				_dmgMod= 0.4f;
				stunAmount = 0.3f;
				stunChance = 50;
				break;
			case 2:
				dotDmg = 0.25f;
				_dmgMod= 0.45f;
				stunAmount = 0.4f;
				stunChance = 75;
				break;
			case 3:
				dotDmg = 0.3f;
				_dmgMod= 0.5f;
				stunAmount = 0.5f;
				stunChance = 100;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string s = String.Empty;
		s += "Infect the target with an Overheat virus. \n";
		s += "Deals "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage on infection and "+lC+Mathf.Round(dotDmg*100)+"%"+lCe+" each turn for "+_duration+" turns."+"\n\n";
		
		// At 100% the text drops the word "chance", because the roll in TriggerOverheatOn can then
		// never fail.
		if(stunChance < 100)
			s += "On infection, Overheat has a "+lC+stunChance+"%"+lCe+" chance to ";
		else
			s += "On infection, Overheat will ";
			
		s += ""+stunWord+" for "+lC+Mathf.Round(stunAmount*100)+"%"+lCe+" of "	+ "the Time Unit cost of your weapon.";
		
		
		// Rank two adds the burn line, and rank three extends that same sentence, so the ranks are
		// checked nested.
		if(PointsInvested() >= 2)
		{
			s += "\n\nCritical hits "+burnWord+" for "+lC+Mathf.Round(burnDmg*100)+"%"+lCe+" of damage "
				+ "over "+burnDmgDuration+" turns";
			
			if(PointsInvested() >= 3)	
				s+= " and when Overheat terminates it will "+stunWord+" again.";
			else
				s+= ".";
		}
		
		return s;
	}
	
	public override string GetMenuText()
	{
		string s = GetDescriptiveText();
		
		// Shows lower ranks a preview of each unlock still missing, shown in the lG colour.
		if(PointsInvested() < 1)
		{
			s += "\n"+_rankTwoTextPreview+lG
				+ "A critical hit on infection will Burn the target for "+Mathf.Round(burnDmg*100)+"% of damage "
				+ "over "+burnDmgDuration+" turns."+lCe;
		}
		
		if(PointsInvested() < 2)
		{
			s += "\n"+_rankThreeTextPreview+lG
				+ "When Overheat terminates it will Stun again."	+lCe;
		}
		return s;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string s = String.Empty;
		s += "Deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage and then "+lC+Mathf.Round(dotDmg*100)+"%"+lCe+" each turn. ";
		s += ""+lC+stunChance+"%"+lCe+" chance to "+stunWord+" on infection.";
		
		// Only the unlock gained by the next rank is appended: the burn at one point, the
		// end-of-effect stun at two.
		if(PointsInvested() == 1)
		{
			s += "\n"+_rankTwoText+lC
				+ "A critical hit on infection will Burn the target for "+Mathf.Round(burnDmg*100)+"% of damage "
				+ "over "+burnDmgDuration+" turns."+lCe;
		}
		
		if(PointsInvested() == 2)
		{
			s += "\n"+_rankThreeText+lC
				+ "When Overheat terminates it will Stun again."	+lCe;
		}
		return s;
	}

	public override int GetTuCost()
	{
		// The weapon cost is scaled and snapped to a multiple of 5; with TUCost 40 and _tuMod 0.5
		// that gives 40/5*0.5=4, times 5 is 20, plus _casterTuMod.
		int cost = (int)((Mathf.Round(_casterWeapon.TUCost/5*_tuMod)*5)+_casterTuMod);
		if(cost < 5) cost = 5;
		return cost;
	}

	/// <summary>
	/// Same snapping as GetTuCost but with no caster modifier; TUCost 40 with mod 0.3 gives
	/// round(2.4)=2, so 10, floored at 5.
	/// </summary>
	private int CalculateStunAmount(float mod)
	{
		int cost = (int)((Mathf.Round(_caster.Inventory.GetWeapon().TUCost/5*mod)*5));
		if(cost < 5) cost = 5;
		return cost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{	
		int tu = -1;
		tu = GetTuCost();
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string ht = GetHitString(hC);
		
		tooltip.text_TU.text = tu+" Time Units";
		tooltip.text_hit.text = ht;
		tooltip.text_title.text = _name;
		
		tooltip.text_special.text = "Infect the target with Overheat to deal damage each turn. ";
		
		if(stunChance < 100)
			tooltip.text_special.text += "Chance to Stun on infection.";
		else
			tooltip.text_special.text += "Stuns on infection.";
			
		tooltip.text_damage.text  = Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);

		// Recomputes the range with the per-turn modifier, so the header shows the average
		// per-turn damage after the upfront range is written.
		CalculateDamageRange(dotDmg);
		tooltip.SetDamageHeader("DAMAGE & "+Mathf.Round((dmgMin+dmgMax)/2)+" PER TURN");
		
		tooltipCreated = tooltip;
		
		EFFECT_Overheat effect = _target.gameObject.GetComponent<EFFECT_Overheat>();
		// The tooltip is still filled and the cost returned, so a second infection is only
		// reported, not hidden.
		if(effect) AbilityFail("Target is already infected with Overheat virus");
		
		CombatTargetingScript.CreateElipse(_target, true);
		return tu;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		EFFECT_Overheat effect = target.gameObject.GetComponent<EFFECT_Overheat>();
		return effect ? false : true;
	}
	
	public override IEnumerator Execute()
	{
		bool start = true;
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		CreateParticle(isHit);
		if(isHit)
			PlaySound("event:/abilities/hacker/overheat", "hit", 1, _target);
		else
			PlaySound("event:/abilities/hacker/overheat", "hit", 0, _target);
		
		yield return new WaitForSeconds(1);
		
		// start is always true, so this branch runs exactly when the hit check passed.
		if(isHit == start)
		{
			DoChromaEffect();
			ApplyVirus(_target);
		}
		else
		{
			DoAbility_Miss(_target, 0);
		}
		
		Complete(0.1f);
	}
	
	public override void CreateParticle(bool isHit)
	{
		if(_target)
		{
			GameObject p = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Overheat/Hacker_Overheat_Spell", _target, false);
	
			Component[] t = null;
			t = _target.gameObject.GetComponentsInChildren(typeof(Transform));
			// The particle moves to the first child Transform named "Head"; with none it keeps its
			// creation position.
			foreach(Component i in t)
			{
				if(i.name == "Head")
				{
					GameObject o = i.gameObject;
					p.transform.position = o.transform.position + new Vector3(0,0,-0.1f);
					break;
				}
			}
			
			p.GetComponent<HackerSpell>().isHit = isHit;
		}
	}


	public virtual void TriggerOverheatOn(Character target)
	{
		CalculateDamageRange(_dmgMod);
		// With int arguments the upper bound is exclusive, so r is 1 to 99 and a stunChance of 100
		// always stuns.
		int r = UnityEngine.Random.Range(1, 100);
		if(r <= stunChance)
		{
			ApplyStun(target, CalculateStunAmount(stunAmount));
		}
		DoScreenShake(0.02f, 1);
		
		GameObject flash = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Overheat/Overheat_Explosion"), target.myHitFx.transform.position, Quaternion.identity);
		float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
		// Burn is only applied when InflictDamage returns true and the ability has at least two
		// points.
		if(InflictDamage(target, _caster, damage, true, true, true))
		{
			if(PointsInvested() >= 2)
			{
				// The rounded burn total is spread evenly, so each of burnDmgDuration turns gets
				// damage*burnDmg divided by the duration.
				ApplyBurn(target, _caster, Mathf.Round(damage*burnDmg)/burnDmgDuration, burnDmgDuration);
			}
		}
	}

	public override void ApplyStun(Character target, int amount)
	{
		ApplyStun(target, _caster, amount);
	}


	public override void ApplyVirus(Character target)
	{
		// Runs first, which leaves dmgMin and dmgMax at the upfront modifier and may kill the
		// target, hence the alive check.
		TriggerOverheatOn(target);
		if(target && target.GetIsAlive())
		{
			CalculateDamageRange(dotDmg);
			EFFECT_Overheat effect = target.gameObject.AddComponent<EFFECT_Overheat>();
			effect.caster = _caster;
			effect.target = target;
			
			// Per-turn damage is rolled once here and rounded up, so each tick of the effect uses
			// this fixed amount.
			effect.amount = Mathf.Ceil(UnityEngine.Random.Range(dmgMin, dmgMax));
			effect.duration = _duration;
			
			// Below rank three stunAmount is left unset on the effect.
			if(PointsInvested() >= 3)
				effect.stunAmount = CalculateStunAmount(stunAmount);
			
			effect.reference = this;
		}
	}
}
