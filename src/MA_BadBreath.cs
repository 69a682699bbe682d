/*
 * Boss breath attack run as a coroutine. It announces itself, plays sound and animation, then
 * after barfDelay turns on the breath particle. After barfDamageDelay it rolls a hit, with no
 * modifier, against every non-null entry of the player-and-NPC array. A hit deals rolled damage
 * times _dmgMod plus shield damage, a miss shows a floating MISS, and each target is followed by a
 * 0.1 s pause. After barfPostDelay emission stops and the ability completes unless DEBUG_isTest is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MA_BadBreath : MobAbility_Combat {
	
	public ParticleSystem bossBarf;
	public float impactShake;
	public float barfDelay;
	public float barfDamageDelay;
	public float barfPostDelay;

	public bool DEBUG_isTest;

	public MA_BadBreath ()
	{
		impactShake = 0.02f;
		barfDelay = 1;
		barfDamageDelay = 0.2f;
		barfPostDelay = 1;
	}

	public override IEnumerator  Execute ()
	{
		bool hitSuccess = true;
		
		CreateMobAbilityMessage(_caster.GetName()+" uses "+_abilityName, 1);
		yield return new WaitForSeconds(0.4f);

		PlayCastSound();
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(barfDelay);
		if(bossBarf) {
			bossBarf.gameObject.SetActive(true);
			bossBarf.enableEmission = true;
		}

		yield return new WaitForSeconds(barfDamageDelay);
		var players = CombatManagerScript.GetPlayerAndNpcArray();
		
		if(impactShake > 0) DoScreenShake(impactShake, 3);

		// With the default delays and three targets, 0.4 + 1 + 0.2 + 0.3 + 1 = 2.9 s pass before
		// Complete is started.
		for(var i = 0; i < players.Length; i++) {
			if(players[i]!=null) {
				target = players[i];

				if(CombatManagerScript.HitCheck(mob, target, 0)==hitSuccess) {
					float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
					damage = damage*_dmgMod;
					InflictDamage(target, mob, damage, _critChance, false, false);			
					//do shield damage
					ApplyShieldDamage(target);
				}
				else {
					CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
				}

				yield return new WaitForSeconds(0.1f);
				
			}
		}

		yield return new WaitForSeconds(barfPostDelay);

		if(bossBarf) bossBarf.enableEmission = false;
		
		if(!DEBUG_isTest) StartCoroutine(Complete(1));
	}

	public virtual void ToggleBarf(int numFlag)
	{
	}
}
