/*
 * Base mob melee ability. Execute optionally announces the attack, plays the sound and animation,
 * spawns attackParticle at particleBone, and waits DamageDelay. It then hits the single target or,
 * when isAOE, every character in the player-and-NPC array, before calling Complete. Attack
 * resolves one hit roll with damage, an optional stun, a TU push from daze and shield damage.
 * FindLinks finds a child named MeleeEffect and hides it, and MeleeEvent shows it for 0.1 seconds
 * while the ability is active.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Melee_Generic : MobAbility_Combat
{
	public GameObject myMeleeEffect; //the actual swing 'graphic' if you will
	public bool doMessage;
	
	public float DamageDelay;
	public float impactShake;
	
	public int stun;
	public int stunChance;
	public GameObject stunParticle;
	
	public int dazeChance;
	public int dazeAmount;
	public int dazeMin;
	public int dazeMax;
	
	public bool isAOE;
	
	public GameObject attackParticle; //The particle that fires from the bone
	public GameObject particleBone; //determined at runtime by animations
	public float particleDelay;
	
	//fixes weapon graphic not attaching properly
	public float animDelay;
	
	public MA_Melee_Generic()
	{
		DamageDelay = 1.0f;
		impactShake = 0.01f;
		
		stunChance = 100;
		
		dazeChance = 100;
	}
	
	public override void FindLinks()
	{
		Component[] transforms = GetComponentsInChildren(typeof(Transform));
		foreach (Transform tr in transforms)
		{
			if (tr.name == "MeleeEffect")
			{
				myMeleeEffect = tr.gameObject;
				myMeleeEffect.SetActive(false);
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		if (doMessage)
		{
			if (!isAOE)
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(),
				1.0f);
			else
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName, 1.0f);

			yield return new WaitForSeconds(0.4f);
		}
		
		PlayCastSound();
		
		if (animDelay > 0)
			yield return new WaitForSeconds(animDelay);
	
		DoAbilityAnimation();
		if (particleDelay > 0)
			yield return new WaitForSeconds(particleDelay);
		if (attackParticle && particleBone)
			Instantiate(attackParticle, particleBone.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(DamageDelay);
		
		if (isAOE == false)
			Attack(target);
		else
		{
			Character[] chars = CombatManagerScript.GetPlayerAndNpcArray();
			foreach (Character chara in chars)
			{
				// Null entries in the array are skipped.
				if (chara)
					Attack(chara);
			}
		}
		StartCoroutine(Complete(0f));	
		
	}
	
	void Attack(Character t)
	{
		const bool goodCheck = true;
		// Attack overwrites the target field, so after an AOE pass it holds the last character
		// attacked.
		target = t;
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == goodCheck)
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += (damage * _casterDmgMod);
			
			if (impactShake > 0)
				DoScreenShake(impactShake, 1.0f);
			InflictDamage(target, mob, damage, _critChance, false, false);

			//Apply Stun Test
			if (stun > 0)
			{
				//only 1 of each stun effect can be on a character
				//remove the old if it exists
				if (UnityEngine.Random.Range(0, 101) <= stunChance)
				{
					// Random.Range(0, 101) yields 0 to 100, so stunChance 100 always stuns; only
					// stuns whose internal_name equals this GameObject's name are removed.
					EFFECT_Stun[] stunEffects = target.gameObject.GetComponentsInChildren<EFFECT_Stun>(true);
					foreach (EFFECT_Stun stunEffect in stunEffects)
					{
						if (stunEffect.internal_name == this.gameObject.name)
							stunEffect.RemoveEffect();
					}
					EFFECT_Stun stunEffect2 = target.gameObject.AddComponent<EFFECT_Stun>();
					stunEffect2.display_name = "Stunning Blow";
					stunEffect2.display_description = "Stunned for " + stun + " Time Units";
					stunEffect2.internal_name = this.gameObject.name;
					stunEffect2.Init(target, mob, stun);
				}
			}
			
			if (target)
			{
				// With dazeMin set, dazeAmount is re-rolled on each hit and multiplied by 5:
				// dazeMin 2 and dazeMax 4 give 10, 15 or 20. A dazeMax below dazeMin is raised to
				// it for good.
				if (dazeMin > 0)
				{
					if (dazeMax < dazeMin)
						dazeMax = dazeMin;
					dazeAmount = UnityEngine.Random.Range(dazeMin, dazeMax + 1) * 5;
				}
				// Random.Range(1, 101) yields 1 to 100, so dazeChance 100 always pushes TU and 0
				// never does.
				if (dazeAmount > 0 && UnityEngine.Random.Range(1, 101) <= dazeChance)
					TuPushFast(target, dazeAmount);
				// Shield damage applies only to single-target hits.
				if (!isAOE)
					ApplyShieldDamage(target);
			}
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
	}
	
	public override IEnumerator MeleeEvent()
	{
		if (!IsActive)
			yield break;
		if (myMeleeEffect)
			myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		if (myMeleeEffect)
			myMeleeEffect.SetActive(false);
	}
}
