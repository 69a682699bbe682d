/*
 * Throws an area attack at a primary target and up to two neighbouring slots. GetTooltip works out
 * the primary damage range and calls CalculateSecondaryTargets, which stores the left and right
 * neighbours and draws the targeting ellipses. Execute later reads those stored fields: it plays
 * the sound and effect, waits 2.2 seconds, then runs AoeAttack. In AoeAttack each living target
 * gets its own hit roll and damage roll.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Accessory_Grenade : Ability_Accessory
{
	private Character target_center;
	private Character target_left;
	private Character target_right;
	/// <summary>
	/// Damage factor for the neighbouring targets, used in place of _dmgMod.
	/// </summary>
	public float _secondaryDmgMod;
	public GameObject grenadeAttackParticle;
	public string attackEvent = "event:/abilities/soldier/frag";

	public override void Init()
	{
	}
	
	public override string GetDescriptiveText()
	{
		string message = "Toss a " + _name + " to deal " + lC + Mathf.Round(_dmgMod * 100) +  "%" + lCe + " weapon damage to the primary target and " + lC + Mathf.Round(_secondaryDmgMod * 100) + "%" + lCe +" weapon damage to adjacent targets.";
		return message;
	}
	
	
	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}
	
	public override int GetTuCost()
	{
		int theTuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(theTuCost < 5)
		{ theTuCost = 5;}
		return theTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		
		int theTuCost = 0;
		
		theTuCost = GetTuCost();
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		// When the mod is 0, skipping it gives the same range. For example, weapon 10-20 with
		// _dmgMod 1.2 gives 12-24, and a caster mod of 0.25 gives 15-30.
		if(_casterDmgMod != 0)
		{
			dmgMin += (dmgMin * _casterDmgMod);
			dmgMax += (dmgMax * _casterDmgMod);
		}
		hC = GetHitChance();
		string hitChanceString = GetHitString(hC);
		
		tooltip.text_TU.text = theTuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
		tooltip.text_hit.text = hitChanceString;
		
		tooltipCreated = tooltip;
		
		// The neighbour fields that AoeAttack uses are filled here, not in Execute.
		CalculateSecondaryTargets();
		
		return theTuCost;
	}
	
	public override IEnumerator Execute()
	{
		PlayPositionalFMODEvent(attackEvent, _target);
		
		DoAttackParticle();
		
		// Damage is applied 2.2 seconds after the effect is spawned.
		yield return new WaitForSeconds(2.2f);
		AoeAttack();
		Complete(0.1f);
	}
	
	public override void DoAttackParticle()
	{
		GameObject attackclone = Instantiate(grenadeAttackParticle, _target.transform.position, Quaternion.identity);
		// When the target is flipped on x, the effect's x scale is negated to match it.
		if(this._target.transform.localScale.x < 0)
		{
			float rotY = -attackclone.transform.localScale.x;
			Vector3 localScale = attackclone.transform.localScale;
			localScale.x = rotY;
			attackclone.transform.localScale = localScale;
		}
	}
	
	private void CalculateSecondaryTargets()
	{
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		
		int myslot = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		
		// Following the switch, neighbours run 4, 2, 0, 1, 3 from left to right. Slots 3 and 4 get
		// only one neighbour, and any other slot id marks none.
		switch(myslot)
		{
		case 0:
			CombatTargetingScript.CreateElipse(m1, false);
			target_right = m1;
			CombatTargetingScript.CreateElipse(m2, false);
			target_left = m2;
			break;
			
		case 1:
			CombatTargetingScript.CreateElipse(m3, false);
			target_right = m3;
			CombatTargetingScript.CreateElipse(m0, false);
			target_left = m0;
			break;
			
		case 2:
			CombatTargetingScript.CreateElipse(m0, false);
			target_right = m0;
			CombatTargetingScript.CreateElipse(m4, false);
			target_left = m4;
			break;
			
		case 3:
			CombatTargetingScript.CreateElipse(m1, false);
			target_left = m1;
			break;
			
		case 4:
			CombatTargetingScript.CreateElipse(m2, false);
			target_right = m2;
			break;
		}
		
		CombatTargetingScript.CreateElipse(_target, true);
	}
	
	private void AoeAttack()
	{
		bool isHit = true;
		
		DoScreenShake(0.01f, 1);
		
		int slotid = _target.GetSlotId();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Neighbours that died after targeting are dropped, so they take no roll and show no MISS.
		if(target_right != null)
		{
			if(!target_right.GetIsAlive())
			{ target_right = null; }
		}
		
		if(target_left != null)
		{
			if(!target_left.GetIsAlive())
			{ target_left = null;}
		}

		float theDmg = 0;
		// isHit is always true, so this test is just the hit roll. Each target's roll uses a hit
		// modifier of 0.
		if(CombatManagerScript.HitCheck(_caster, target_center, 0) == isHit)
		{
			theDmg = UnityEngine.Random.Range(dmgMin, dmgMax);
			theDmg *= _dmgMod;
			theDmg += (theDmg * _casterDmgMod);
			InflictDamage(target_center, _caster, theDmg, true, true, true);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
		}

		// Without braces, the else belongs to the inner if, so MISS appears only for a neighbour
		// that exists.
		if(target_left != null)
		if(CombatManagerScript.HitCheck(_caster, target_left, 0) == isHit)
		{
			theDmg = UnityEngine.Random.Range(dmgMin, dmgMax);
			theDmg *= _secondaryDmgMod;
			theDmg += (theDmg * _casterDmgMod);
			InflictDamage(target_left, _caster, theDmg, true, true, true);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
		}
		
		if(target_right != null)
		if(CombatManagerScript.HitCheck(_caster, target_right, 0) == isHit)
		{
			theDmg = UnityEngine.Random.Range(dmgMin, dmgMax);
			theDmg *= _secondaryDmgMod;
			theDmg += (theDmg * _casterDmgMod);
			InflictDamage(target_right, _caster, theDmg, true, true, true);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
		}
	}

}
