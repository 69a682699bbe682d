using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_Backlash : Effect
{
	public int voidGain;
	public int damage;
	public Character victim;
	public CombatManager cms;
	public Ability_Backlash reference;
	public float detonate = 0.0f;
	public EFFECT_Backlash casterVersion;
	public float redirectAmount;
	
	public virtual void Init( Character tar , Character cas , float dM , int dur , int vG )
	{
		duration = dur;
		target = tar;
		caster = cas;
		damage = (int)dM;
		voidGain = vG;
	}
	
	public override void Start()
	{
		var _this_1 = this;
		elementType = ElementType.Void;
		_this_1.Refresh();
		base.Start();
	}
	
	private void Refresh()
	{
		// The same class serves two roles: the victim's copy is shown as a debuff, and the
		// caster's copy (caster == target) as a buff.
		if ( caster != target )
		{
			if ( caster )
			{
				isDebuff = true;
				display_name = "Backlash";
				display_description = (("Psychically linked with " + caster.GetName()) + ". ");
				display_description = display_description + (("Suffering " + Mathf.Round(damage)) + " damage each turn. ");
				display_description = display_description + ((duration + " turn duration."));
			}
		}
		else
		{
			showAsBuff = true;
			display_name = "Backlash";
			if ( victim )
			{
				// Appends to the existing description, so each Refresh on the caster's copy adds
				// this sentence again.
				display_description = display_description + (("Psychically linked with " + victim.GetName()) + " and redirecting Overload damage.");
			}
		}
	}
	
	/// <summary>
	/// Any death other than the caster's also tears down the caster's copy, so the redirect stops
	/// once the victim is gone.
	/// </summary>
	public override void TargetDied( Character t )
	{
		if ( t && t != caster && casterVersion )
		{
			casterVersion.RemoveEffect();
		}
		RemoveEffect();
	}
	
	public virtual void Backlash()
	{
		if ( reference )
		{
			reference.Backlash(victim);
		}
	}
	
	/// <summary>
	/// Only the caster's own copy (caster == target) redirects; the returned negative value cuts
	/// the incoming hit by amount * redirectAmount. Example: 100 incoming at 0.3 returns -30 and
	/// sends 30 to the victim as damage over time.
	/// </summary>
	public override float IncomingAttack( Character attacker , float amount , ElementType type )
	{
		if ( redirectAmount > 0 )
		{
			if ( caster == target )
			{
				if ( victim && victim.GetIsAlive() && reference )
				{
					victim.SetDamageSource(display_name);
					reference.InflictDamageOverTime(victim, caster, amount * redirectAmount, false, false, true, elementType);
				}
				// The reduction still applies when the victim is dead or missing, so the
				// redirected share is then simply absorbed.
				return -(amount * redirectAmount);
			}
			else
			{
				return 0.0f;
			}
		}
		else
		{
			return 0.0f;
		}
	}
	
	public override float EffectUpdate()
	{
		var _this_2 = this;
		// Each linked copy lives only while its partner copy exists; losing the partner ends this
		// one on its next update.
		if ( !casterVersion )
		{
			RemoveEffect();
			return 0.0f;
		}
		// The caster's own copy deals no periodic damage; it only exists to redirect incoming
		// hits.
		if ( target == caster )
		{
			return 0.0f;
		}
		_effectDelay = 0.0f;
		if ( target )
		{
			if ( !target.GetIsAlive() )
			{
				RemoveEffect();
				return 0.0f;
			}
		}
		else
		{
			return 0.0f;
		}
		target.SetDamageSource(display_name);
		if ( reference )
		{
			reference.InflictDamageOverTime(target, caster, damage, false, true, true, elementType);
			reference.BacklashSound(target);
		}
		if ( caster && caster.GetIsAlive() )
		{
			caster.gameObject.SendMessage("SM_AddVoidEnergy", voidGain, SendMessageOptions.DontRequireReceiver);
		}
		// Returns a 2 second delay after a damage tick so the turn waits for the effect to play
		// out; the early exits return 0.
		_effectDelay = 2;
		duration--;
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		_this_2.Refresh();
		return _effectDelay;
	}
	
	/// <summary>
	/// The removed flag stops the mutual RemoveEffect calls between the two linked copies from
	/// recursing without end.
	/// </summary>
	public override void RemoveEffect()
	{
		if ( !removed )
		{
			removed = true;
			if ( casterVersion )
			{
				casterVersion.RemoveEffect();
			}
			Destroy(this);
		}
	}
	
	public EFFECT_Backlash()
	{
	}
}

[System.Serializable]
public class EFFECT_DrainListener : Effect
{
	public int voidConversion;
	public int voidGain;
	
	public EFFECT_DrainListener()
	{
		voidConversion = -1;
	}
	
	public virtual void Init( Character cas , int vC , int vG )
	{
		caster = cas;
		voidConversion = vC;
		voidGain = vG;
	}
	
	public override float EffectUpdate()
	{
		return 0.0f;
	}
	
	/// <summary>
	/// Lives for one update cycle; it removes itself at late update whether or not shield damage
	/// was received.
	/// </summary>
	public override void SM_EffectLateUpdate()
	{
		RemoveEffect();
	}
	
	public override void RemoveEffect()
	{
		Destroy(this);
	}
	
	/// <summary>
	/// Integer division: damage below voidConversion converts to 0. Example: 25 shield damage at
	/// conversion 10 and gain 3 gives 25/10 = 2, then 2 * 3 = 6 void energy.
	/// </summary>
	public virtual void SM_DamagedShield( int damage )
	{
		Debug.Log(("drain listener received damage: " + damage));
		// voidConversion starts at -1 and must be set to a nonzero value through Init before
		// shield damage arrives, or this division throws.
		var convert_v = damage / voidConversion;
		convert_v *= voidGain;
		Debug.Log(("converted to: " + convert_v));
		BoostVoidEnergy(convert_v);
	}
	
	public virtual void BoostVoidEnergy( int amount )
	{
		Debug.Log(("psyker void energy boosted by: " + amount));
		caster.gameObject.SendMessage("SM_AddVoidEnergy", amount, SendMessageOptions.DontRequireReceiver);
		// Grants energy at most once, since the listener destroys itself after the first boost.
		RemoveEffect();
	}
	
}

[System.Serializable]
public class EFFECT_Haunted : Effect
{
	public int chance;
	public Ability_Rifts reference;
	public int abilityLevel;
	
	public EFFECT_Haunted()
	{
		chance = 50;
	}
	
	public override void Start()
	{
		if ( !target )
		{
			target = gameObject.GetComponent<Character>();
		}
		isDebuff = true;
		display_name = "Haunted";
		display_description = "Something is haunting this target...";
		base.Start();
	}
	
	public override float EffectUpdate()
	{
		_effectDelay = 0.0f;
		// Duration is decremented before the alive check, so every update, including the final
		// one, uses up a turn.
		duration--;
		if ( !target.GetIsAlive() )
		{
			RemoveEffect();
			return 0.0f;
		}
		// Random.Range with ints excludes the upper bound, so the roll is 1..100 and chance acts
		// as a percentage; 50 gives an even chance.
		if ( (UnityEngine.Random.Range(1, 101) <= chance) && reference )
		{
			StartCoroutine(reference.Rifts(caster, target, true, abilityLevel));
			// Waits 1 second only when rifts spawn, so turns without a rift do not pause.
			_effectDelay = 1.0f;
		}
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		else
		{
			return _effectDelay;
		}
	}
	
}

[System.Serializable]
public class EFFECT_PowerOverwhelming : Effect
{
	public float dmg;
	public int lvl;
	public Ability_PowerOverwhelming reference;
	public GameObject p_highlight;
	
	public override void Start()
	{
		isBuff = true;
		display_name = "Dark Majesty";
		display_description = (("Next Manipulation ability affects all enemies and also deals " + Mathf.Round(dmg * 100)) + "% bonus weapon damage.");
		base.Start();
	}
	
	public override void Consumed()
	{
		if ( reference )
		{
			reference.Consumed();
		}
		Destroy(this);
	}
	
	public virtual int Calculate_DmgMin( Character c )
	{
		int dmgMin = c.Inventory.GetWeapon().DamageMin;
		// dmg scales the weapon's base damage before the character's damage modifier is added.
		// Example: min 10, dmg 0.5, mod 0.2 gives 5, then 5 + 1 = 6. Each cast truncates to an
		// int.
		dmgMin = (int)(dmgMin * dmg);
		dmgMin = (int)(dmgMin + (dmgMin * c.GetDamageMod()));
		return dmgMin;
	}
	
	public virtual int Calculate_DmgMax( Character c )
	{
		int dmgMax = c.Inventory.GetWeapon().DamageMax;
		dmgMax = (int)(dmgMax * dmg);
		dmgMax = (int)(dmgMax + (dmgMax * c.GetDamageMod()));
		return dmgMax;
	}
	
}

[System.Serializable]
public class EFFECT_SiphonLife : Effect
{
	public int voidGain;
	public int damage;
	public float caster_baseDmg;
	private float heal;
	public CombatManager cms;
	public Ability_SiphonLife reference;
	public float detonate = 0.0f;
	
	public virtual void Init( Character tar , Character cas , float dM , int dur , int vG , float h )
	{
		duration = dur;
		target = tar;
		caster = cas;
		damage = (int)dM;
		heal = h;
		voidGain = vG;
	}
	
	public override void Start()
	{
		var _this_3 = this;
		_this_3.Refresh();
		base.Start();
	}
	
	private void Refresh()
	{
		isDebuff = true;
		display_name = "Siphon Life";
		display_description = (("Suffering " + Mathf.Round(damage)) + " damage each turn if shields are down.");
		display_description = display_description + (("\n" + duration) + " turn duration.");
	}
	
	/// <summary>
	/// The victim-died callback passes the per-turn damage on to the ability before this effect is
	/// removed.
	/// </summary>
	public override void TargetDied( Character t )
	{
		if ( reference )
		{
			reference.VictimDied(t, damage);
		}
		RemoveEffect();
	}
	
	public override float EffectUpdate()
	{
		var _this_4 = this;
		_effectDelay = 0.0f;
		if ( target )
		{
			if ( !target.GetIsAlive() )
			{
				RemoveEffect();
				return 0.0f;
			}
		}
		else
		{
			return 0.0f;
		}
		// While shields hold, nothing happens except the duration tick, so the effect can run out
		// without ever dealing damage.
		if ( !target.GetIsShielded() )
		{
			if ( reference )
			{
				PlaySound("event:/abilities/void_psyker/siphon_life_dot", target);
				reference.InflictDamageOverTime(target, caster, damage, false, false, true, ElementType.Chemical);
				reference.ApplyRegen();
			}
			if ( caster && caster.GetIsAlive() )
			{
				caster.gameObject.SendMessage("SM_AddVoidEnergy", voidGain, SendMessageOptions.DontRequireReceiver);
			}
			_effectDelay = 0.5f;
		}
		duration--;
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		_this_4.Refresh();
		return _effectDelay;
	}
	
	public EFFECT_SiphonLife()
	{
	}
}

[System.Serializable]
public class EFFECT_VoidHorror_Stun : EFFECT_Stun
{
	public bool safetyOn;
	
	public EFFECT_VoidHorror_Stun()
	{
		safetyOn = true;
	}
	
	public override void Init( Character tar , Character cas , int amo )
	{
		amount = amo;
		target = tar;
		caster = cas;
		target.SetIsStunned((int)amount);
		StunAlert();
	}
	
	public override float EffectUpdate()
	{
		return 0.0f;
	}
	
	/// <summary>
	/// The first late update only clears safetyOn; the stun is removed on the second one, so it
	/// lasts past the update in which it was applied.
	/// </summary>
	public override void SM_EffectLateUpdate()
	{
		var firstUpdate = true;
		if ( safetyOn == firstUpdate )
		{
			safetyOn = false;
		}
		else
		{
			RemoveEffect();
		}
	}
	
	public override void RemoveEffect()
	{
		// Undoes exactly the amount added in Init, so stun counts from overlapping stuns stay
		// balanced.
		target.SetIsStunned((int)(-amount));
		Destroy(this);
	}
	
}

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
	private bool leMort;
	public int level;
	public PASSIVE_Misery MISERY;
	
	public override void Start()
	{
		_abilityName = "Whip";
		_cooldown = 0;
		_hitMod = 0;
	}
	
	/// <summary>
	/// A tentacle with no live locked target deconstructs itself every frame until leMort is set.
	/// </summary>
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
		// If the master is dead, the tentacle uses itself as the attacker for hit checks and
		// damage tracking.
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
				_casterWeapon = _masterWeapon;
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				dmgMin *= _dmgMod;
				dmgMax *= _dmgMod;
				float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage += damage * _casterDmgMod;
				// The damage floor of 1 keeps a hit from ever dealing zero damage.
				if ( damage < 1 )
				{
					damage = 1;
				}
				if ( CombatManagerScript.HitCheck(_master, targetLock, _hitMod) )
				{
					// Rift-spawned tentacles always deal Void damage; summoned ones from level 2
					// up aim at the target's weakest element instead.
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

[System.Serializable]
public class NPCA_Cower : MobAbility_Combat
{
	public bool doDamageReduction;
	private EFFECT_ModDamageTaken effect;
	public float useWhenHealthBelow;
	public String[] cowerMessages;
	
	public NPCA_Cower()
	{
		doDamageReduction = true;
		useWhenHealthBelow = 1.0f;
	}
	
	public override void Start()
	{
		_abilityName = "Cower";
	}
	
	public override bool CheckAvailability()
	{
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		// A threshold of 1.0 means the ability is available at any health value up to max; lower
		// values restrict it to health at or below that fraction, rounded.
		if ( _caster.GetHealth() <= Mathf.Round(_caster.GetMaxHealth() * useWhenHealthBelow) )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public override IEnumerator Execute()
	{
		SM_Init();
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		if ( _caster != null )
		{
			if ( cowerMessages.Length > 0 )
			{
				// Custom messages replace {CASTER} with the caster's name; with no custom
				// messages, one of three built-in lines is picked at random.
				CreateMobAbilityMessage(cowerMessages[UnityEngine.Random.Range(0, cowerMessages.Length)].Replace("{CASTER}", _caster.GetName()), 1);
			}
			else
			{
				var size = UnityEngine.Random.value;
				if ( size > 0.66f )
				{
					CreateMobAbilityMessage(_caster.GetName() + " cowers in fear.", 1);
				}
				else if ( size > 0.33f )
				{
					CreateMobAbilityMessage(_caster.GetName() + " looks for a place to hide.", 1);
				}
				else
				{
					CreateMobAbilityMessage(_caster.GetName() + " ducks behind something.", 1);
				}
			}
			if ( doDamageReduction )
			{
				// Removes the previous reduction first so repeated cowering refreshes the effect
				// instead of stacking it.
				if ( effect )
				{
					effect.RemoveEffect();
				}
				effect = _caster.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				effect.display_name = "Cower";
				effect.display_description = (("Cowering in fear.\nDamage taken decreased by " + Mathf.Round(Mathf.Abs(_dmgMod) * 100)) + "%");
				// _dmgMod is negated to give the reduction and its absolute value is shown as the
				// percentage, so the displayed text assumes the modifier is positive.
				effect.Init(_caster, _caster, -_dmgMod, 1);
			}
			yield return new WaitForSeconds(0.7f);
		}
		StartCoroutine(Complete(0.1f));
	}
	
}

[System.Serializable]
public class NPCA_Shoot_Portal : MobAbility_Combat
{
	
	public NPCA_Shoot_Portal()
	{
	}
	
	public override void Start()
	{
		_abilityName = "Shadow Blast";
		_cooldown = 0;
	}
	
	public override IEnumerator Execute()
	{
		var _HIT_true = true;
		SM_Init();
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		CreateMobAbilityMessage(((((_caster.GetName() + " uses ") + _abilityName) + " on ") + _target.GetName()), 1);
		yield return new WaitForSeconds(0.5f);
		DoAttackParticle();
		yield return new WaitForSeconds(3);
		// Hit check and damage use mob and target, while the message and particle use _target;
		// these must refer to the same character.
		if ( CombatManagerScript.HitCheck(mob, target, 0) == _HIT_true )
		{
			yield return new WaitForSeconds(0.5f);
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			InflictDamage(target, mob, damage, _critChance, false, false);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		StartCoroutine(Complete(1));
	}
	
	private void DoAttackParticle()
	{
		var particleGo = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/Portal/VoidPsyker_Portal_Particle"), _target.myHitFx.transform.position + new Vector3(0, 0, -1), Quaternion.identity);
	}
	
}
