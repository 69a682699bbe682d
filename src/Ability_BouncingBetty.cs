/*
 * Deployable bomb ability that sits on one enemy, detonates when that enemy acts, and then jumps
 * to another enemy a limited number of times. Execute arms it by setting isDeployed and the jump
 * counter, spawns the visual and, after a delay, attaches an EFFECT_BouncingBetty that points back
 * to this ability. TargetAction handles each explosion: it finds the neighbours of the hit slot,
 * damages them together with the primary target through AoeAttack, and then either has the effect
 * bounce to a new victim or ends the chain. BettyArrived re-arms on the new target, and
 * EndBouncingBetty clears isDeployed; RequirementsAreMet and the tooltip check that flag so only
 * one Betty is out at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class Ability_BouncingBetty : Ability
{
	float _secondaryDmgMod;
	float _dmgMod_base;
	int _jumpCount;
	/// <summary>
	/// Jumps still allowed in the current chain. Execute sets it from _jumpCount, and each bounce
	/// lowers it by one.
	/// </summary>
	int counter;
	/// <summary>
	/// True from Execute until the chain ends. While true it blocks another cast, and CombatStart
	/// resets it.
	/// </summary>
	bool isDeployed;
	
	public GameObject attackEffect;
	
	/// <summary>
	/// Primary and neighbour targets of the current explosion. CalculateSecondaryTargets fills them
	/// and AoeAttack reads them.
	/// </summary>
	Character target_center;
	Character target_left;
	Character target_right;
	
	
	public override void Init ()
	{
		_name = "Bouncing Betty";
		_cooldown = 0;
		_dmgMod = 1f;
		_tuMod = 0.5f;
		
		_useReqMetText = "Maximum of 1 " + _name;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// There is no default branch, so a point count above 3 keeps the previous values. For 0 to
		// 3 points, the _dmgMod of 1 set in Init is replaced here.
		switch(points)
		{
		case 0:
		case 1:
			_dmgMod = 0.5f;
			_jumpCount = 4;
			_secondaryDmgMod = 0.25f;
			break;
		
		case 2:
			_dmgMod = 0.65f;
			_jumpCount = 6;
			_secondaryDmgMod = 0.35f;
			break;			
		
		case 3:
			_dmgMod = 0.75f;
			_jumpCount = 8;
			_secondaryDmgMod = 0.45f;
			break;			
		}
	}
	
	public override string GetDescriptiveText()
	{
		string display = string.Empty;
		
		display = display + "When the target acts, " + _name + " explodes to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to the target ";
		display = display + "and " + lC + Mathf.Round(_secondaryDmgMod * 100) + "%" + lCe + " to adjacent targets. ";
		
		display = display + "\n\nAfter " + _name + " deals damage, it jumps to a random enemy and rearms. ";
		display = display + "Jumps up to " + lC + _jumpCount + lCe + " times. ";
		
		if(PointsInvested() >=2)
			display = display + "\n\nCritical hits " + burnWord + " the primary target for " + lC + Mathf.Round(burnDmg * 100) + "%" + lCe + " of the damage dealt over " + burnDmgDuration + " turns.";
		if(PointsInvested() >=3)
		{
			display = display + "\n\n" +GetBombletsText(false);
			display = display + " " + _name + " drops a bomb each time it jumps. ";		
		}
		return display;
	}
	
	public override string GetMenuText()
	{
		string display = GetDescriptiveText();
	
		if(PointsInvested() < 1)
			display = display + "\n" + _rankTwoTextPreview + lG + "Critical hits Burn the primary target for " + Mathf.Round(burnDmg*100) + "% of the damage dealt over " + burnDmgDuration + " turns." + lCe;
		if(PointsInvested() < 2)
			display = display + "\n" + _rankThreeTextPreview + lG + GetBombletsText(true) + " " + _name + " drops a bomb each time it jumps. " + lCe;
		
		return display;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string display = string.Empty;
		
		display = display + "Deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to target ";
		display = display + "and " + lC + Mathf.Round(_secondaryDmgMod * 100) + "%" + lCe + " to adjacent targets. ";
		display = display + "Jumps up to " + lC + _jumpCount + lCe + " times. ";

		if(PointsInvested() == 1)
			display = display + "\n" + _rankTwoText + lC + "Critical hits Burn the primary target for " + Mathf.Round(burnDmg*100) + "% of the damage dealt over " + burnDmgDuration + " turns." + lCe;
		if(PointsInvested() == 2)
		{
			display = display + "\n" + _rankThreeText + lC + GetBombletsText(true);
			display = display + " " + _name + " drops a bomb each time it jumps." + lCe;		
		}
		
		return display;
	}
	
	public override void DoAttackParticle()
	{
		// The visual is placed on the target, mirrored when the target's x scale is negative, and
		// parented under the battle box. TargetAction later uses it to trigger the grenade
		// explosion and treats its absence as a reason to end the chain.
		attackEffect = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/BouncingBetty/Soldier_BouncingBetty"),
			 															 _target.transform.position, Quaternion.identity);
		
		if(_target.transform.localScale.x < 0)
		{
			attackEffect.transform.localScale = new Vector3(-attackEffect.transform.localScale.x, attackEffect.transform.localScale.y,attackEffect.transform.localScale.z);
		}
		attackEffect.transform.parent = CombatManagerScript.BattleBox.transform;
	}

	public override int GetTuCost ()
	{	
		// Rounds the weapon cost scaled by _tuMod to a multiple of 5, then adds the caster
		// modifier. Example: TUCost 40 with _tuMod 0.5 gives 40/5 = 8, times 0.5 = 4, times 5 =
		// 20, and adding a caster modifier of 0 leaves 20. Results below 5 are raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod)*5+_casterTuMod);

		if(cost < 5)
			cost =5;
		
		return cost;
	}
	
	public override void CombatStart()
	{
		base.CombatStart();
	
		isDeployed = false;
	}
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		const bool tooltipOn = true;
		
		if(BombletControl.GetInstance())
			BombletControl.GetInstance().CleanList();
		
		int tuCost = -1;
		
		tuCost = GetTuCost();
			
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		
		tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
		tooltip.text_hit.text = hitString;
		
		tooltip.text_special.text = "Deals damage and jumps to a random target. Jumps up to " + _jumpCount + " times.";
		tooltipCreated = tooltip;
		
		// tooltipOn is just the constant true, so this fails the preview whenever a Betty is
		// already deployed.
		if(isDeployed == tooltipOn)
			AbilityFail(_useReqMetText);
		
		CombatTargetingScript.CreateElipse(_target,true);
		
		return tuCost;
	}
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{	
		const bool tooltipOn = true;
		
		// Uses the same check as the tooltip: a deployed Betty blocks another cast.
		if(isDeployed == tooltipOn)
			return false;
		
		return true;
	}
	
	public override IEnumerator Execute ()
	{
		isDeployed = true;
		counter = _jumpCount;
		
		DoChromaEffect();
		
		PlayPositionalFMODEvent("event:/abilities/soldier/betty_atk", _target);
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		DoAttackParticle();
		
		// The EFFECT_BouncingBetty is attached only after this 2.5-second wait, so the target has
		// no Betty effect component during it.
		yield return new WaitForSeconds(2.5f);

		ApplyEffect(_target);
		Complete(0.1f);
	}
	
	public virtual void BettyDestroyed()
	{
		isDeployed = false;
		if(attackEffect)
			GameObject.Destroy(attackEffect);
	}
	
	public virtual void TargetAction(Character target, EFFECT_BouncingBetty effect)
	{
		const bool tooltipOn = true;
		Ability_BouncingBetty self = this;
		
		_target = target;
		
		// If the visual has been destroyed or the effect is gone, the chain is shut down through
		// EndBouncingBetty, which also resets isDeployed.
		if(!attackEffect) // safety check.
		{
			Debug.Log("Something went wrong with Bouncing Betty! SAFETY!");
			self.EndBouncingBetty(effect);
			
			return;
		}
		
		if(!effect)
		{
			self.EndBouncingBetty(effect);
			
			return;
		}
		 
		Soldier_GrenadeHandler grenade = attackEffect.GetComponent<Soldier_GrenadeHandler>();
		if(grenade)
			StartCoroutine(grenade.Explode());
		
		// Neighbours must be computed first, because AoeAttack reads target_center, target_left
		// and target_right.
		self.CalculateSecondaryTargets();
		self.AoeAttack();

		// Each detonation with jumps left bounces once and lowers the counter. With _jumpCount 4
		// the counter runs 4, 3, 2, 1, so there are five detonations in all, and only the last one
		// passes final = 1 and ends the chain.
		if(counter >0)
		{
			if(_target)
				PlayPositionalFMODEvent("event:/abilities/soldier/betty_xpl", _target, "final", 0);
			
			Character victim = null;
			
			if(_target)
				victim = CombatManagerScript.GetRandomMob(_target);
			else
				victim = CombatManagerScript.GetRandomMob();
			
			// If no other mob is found, the Betty re-arms on the same target while that target is
			// alive; otherwise the chain ends.
			if(!victim)
			{
				if(_target)
				{
					if(_target.GetIsAlive() == tooltipOn)
					{
						effect.DoBounce(_target);
						counter --;
					}
					else
					{
						self.EndBouncingBetty(effect);
					}
				}
				else
				{
					self.EndBouncingBetty(effect);
				}
			}
			else
			{
				effect.DoBounce(victim);
				counter --;
			}
		}
		else
		{
			if(_target)
				PlayPositionalFMODEvent("event:/abilities/soldier/betty_xpl", _target, "final", 1);
			
			self.EndBouncingBetty(effect);
		}
	}
	
		
	void EndBouncingBetty(EFFECT_BouncingBetty effect)
	{
		// Resetting isDeployed here is what lets the ability be cast again.
		isDeployed = false;
		
		if(effect)
			effect.EndEffect();
		if(attackEffect)
			GameObject.Destroy(attackEffect);
	}
	
	public virtual void BettyArrived (Character target, EFFECT_BouncingBetty effect)
	{
		Ability_BouncingBetty self = this;
		
		// The effect on the previous target is ended before a new one is applied. A dead arrival
		// target ends the chain instead.
		if(effect)
			effect.EndEffect();
		
		if(target)
		{
			if(!target.GetIsAlive())
				self.EndBouncingBetty(effect);
			else
				self.ApplyEffect(target);
		}
	}

	void ApplyEffect(Character target)
	{	
		if(!target)
			return;
		
		PlayPositionalFMODEvent("event:/abilities/soldier/betty_prime", target);
		
		// Any Betty effect already on the target is ended first, so this method leaves at most one
		// attached per target.
		EFFECT_BouncingBetty existingEffect = target.gameObject.GetComponent<EFFECT_BouncingBetty>();
		if(existingEffect != null)
			existingEffect.EndEffect();
		
		EFFECT_BouncingBetty ebb = target.gameObject.AddComponent<EFFECT_BouncingBetty>();
		ebb.reference = this;
		ebb.target = target;
		ebb.attackEffect = attackEffect;
	}
	
	void AoeAttack()
	{
		const bool tooltipOn = true;
		
		if(!_target)
			return;
		
		int slotThatWasHit = _target.GetSlotId();
		
		// Damage rolls start from the raw weapon range, and the multipliers are applied per target
		// below.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Dead neighbours are dropped, so they are neither hit nor shown a MISS.
		if(target_right != null && target_right.GetIsAlive() == false)
			target_right = null;
		
		if(target_left != null && target_left.GetIsAlive() == false)
			target_left = null;
		
		if(CombatManagerScript.HitCheck(_caster,target_center,0) == tooltipOn)
		{
			// Example: a roll of 16 with _dmgMod 0.75 gives 12, and a caster modifier of 0.1 adds
			// 1.2, for 13.2.
			float dmg = UnityEngine.Random.Range(dmgMin,dmgMax);
			dmg *= _dmgMod;
			dmg += (dmg*_casterDmgMod);
			
			// Burn applies only at rank 2 or higher and only when InflictDamageOverTime returns
			// true. The rounded burn total is split evenly over burnDmgDuration turns.
			if(InflictDamageOverTime(target_center,_caster,dmg,true,true,true))
				if(PointsInvested() >=2)
					ApplyBurn(target_center,_caster,Mathf.Round(dmg*burnDmg)/burnDmgDuration, burnDmgDuration);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
		
		// The else belongs to the inner HitCheck, so MISS is shown only for a neighbour that
		// exists.
		if(target_left != null)
		if(CombatManagerScript.HitCheck(_caster,target_left,0) == tooltipOn)
		{
			float dmg = UnityEngine.Random.Range(dmgMin,dmgMax);
			dmg *= _secondaryDmgMod;
			dmg += (dmg*_casterDmgMod);
			InflictDamageOverTime(target_left,_caster,dmg,true,true,true);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
		
		if(target_right != null)
		if(CombatManagerScript.HitCheck(_caster,target_right,0) == tooltipOn)
		{
			float dmg = UnityEngine.Random.Range(dmgMin,dmgMax);
			dmg *= _secondaryDmgMod;
			dmg += (dmg*_casterDmgMod);
			InflictDamageOverTime(target_right,_caster,dmg,true,true,true);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
		
		// At rank 3, bomblets drop after every detonation while the caster is alive.
		if(_caster)
		if(_caster.GetIsAlive())
		if(PointsInvested() >=3)
			SoldierBomblets();
	}
	
	void CalculateSecondaryTargets()
	{
		CombatTargetingScript.ClearElipseArray();	
		UpdateMobSlots();
		
		if(!_target)
			return;
		
		int slotThatWasHit = 0;
		
		slotThatWasHit = _target.GetSlotId();
		
		target_center = _target;
		target_left = null;
		target_right = null;
		
		// Maps the hit slot to its side neighbours. Slots 3 and 4 get only one neighbour, and any
		// other slot id gets none.
		switch(slotThatWasHit)
		{
		case 0:
			target_right = m1;
			target_left = m2;
			break;
		
		case 1:
			target_right = m3;
			target_left = m0;
			break;

		case 2:
			target_right = m0;
			target_left = m4;
			break;

		case 3:
			target_left = m1;
			break;

		case 4:
			target_right = m2;
			break;
		}
	}
}
