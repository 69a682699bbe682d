/*
 * Runs a summoned tentacle's whip, which strikes one locked target for damage scaled from its
 * master's weapon and reports each hit to the ability that summoned it. Update dismantles the
 * tentacle once its target is missing or dead. Execute waits dmgDelay after the animation and
 * whoosh sound before it strikes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NPCA_Attack_Tentacle : MobAbility_Combat
{
	public Character _master;
	public Item_Weapon _masterWeapon;
	public Character targetLock;
	public GameObject particle_impact;
	public float dmgDelay = 1.0f;
	public Ability_Summon_Tentacle reference;
	public Ability_Rifts referenceAlt;
	public bool isRifts;
	/// <summary>
	/// When true, Update does nothing and Execute ends after the delay without striking.
	/// </summary>
	private bool leMort;
	public int level;
	public PASSIVE_Misery MISERY;
	
	public override void Start()
	{
		_abilityName = "Whip";
		_cooldown = 0;
		_hitMod = 0;
	}
	
	public override void Update()
	{
		if ( leMort )
		{
			return;
		}
		if ( targetLock )
		{
			if ( !targetLock.GetIsAlive() )
			{
				if ( !_caster )
				{
					_caster = gameObject.GetComponent<Character>();
				}
				if ( _caster )
				{
					StartCoroutine(_caster.DoNpcDeconstruct());
				}
			}
		}
		else
		{
			if ( !_caster )
			{
				_caster = gameObject.GetComponent<Character>();
			}
			if ( _caster )
			{
				StartCoroutine(_caster.DoNpcDeconstruct());
			}
		}
	}
	
	public virtual void RemoveEffect()
	{
		if ( reference )
		{
			reference.TentacleEnded(targetLock);
		}
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		if ( _caster && _caster.mobAnimControllerScript )
		{
			_caster.mobAnimControllerScript.PlayAnim("isDying");
		}
	}
	
	public override IEnumerator Execute()
	{
		SM_Init();
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		// A dead master hands ownership to the tentacle itself, so the hit check and the damage
		// tracking then name the caster.
		if ( _master && !_master.GetIsAlive() )
		{
			_master = _caster;
		}
		DoAbilityAnimation();
		PlaySound("event:/abilities/void_psyker/rifts_tent_whoosh", targetLock);
		yield return new WaitForSeconds(dmgDelay);
		if ( leMort )
		{
			StartCoroutine(Complete(0));
			yield break;
		}
		if ( targetLock )
		{
			if ( targetLock.GetIsAlive() )
			{
				PlaySound("event:/abilities/void_psyker/rifts_tent_smack", targetLock);
				_target = targetLock;
				target = targetLock;
				// Damage comes from the master's weapon range scaled by _dmgMod, is then raised by
				// _casterDmgMod, and has a floor of 1. Example: a weapon range of 10..20 with
				// _dmgMod 0.5 rolls 5..10, and _casterDmgMod 0.2 turns a roll of 5 into 6.
				_casterWeapon = _masterWeapon;
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				dmgMin *= _dmgMod;
				dmgMax *= _dmgMod;
				float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage += damage * _casterDmgMod;
				if ( damage < 1 )
				{
					damage = 1;
				}
				if ( CombatManagerScript.HitCheck(_master, targetLock, _hitMod) )
				{
					// Rifts tentacles and tentacles below level 2 deal Void damage. From level 2,
					// a non-rifts tentacle uses the target's weakest element, with Void passed to
					// GetWeakestElement.
					if ( isRifts )
					{
						DamageType = ElementType.Void;
					}
					else if ( level >= 2 )
					{
						DamageType = target.GetWeakestElement(ElementType.Void);
					}
					else
					{
						DamageType = ElementType.Void;
					}
					var isCrit = InflictDamage(target, _caster, damage, _critChance, false, false);
					// Each summoning ability that is set gets the same damage report credited to
					// the master.
					if ( reference )
					{
						reference.TrackDamageSpecial(_master, damage, isCrit, target);
					}
					if ( referenceAlt )
					{
						referenceAlt.TrackDamageSpecial(_master, damage, isCrit, target);
					}
					ApplyShieldDamage(target);
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
				}
			}
			else
			{
				StartCoroutine(_caster.DoNpcDeconstruct());
			}
		}
		else
		{
			StartCoroutine(_caster.DoNpcDeconstruct());
		}
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(Complete(0.2f));
	}
	
}
