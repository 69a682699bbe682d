/*
 * Boss ability that strips a buff from a player and is available only while some player carries
 * one. Its first use only plays a random shout. Later uses run SM_ShoutComplete, which picks a
 * buffed player and one of their buffs and plays the ranged animation. On a hit it deals damage
 * and purges that buff. StartSpew and StopSpew switch the droplet particles and light on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MA_Spray_Fixerbot_Omega : MobAbility_Combat {

	public List<string> messages = new List<string>();

	public List<Sprite> images = new List<Sprite>();

	public Sprite fixSprite;
	ShoutOut shout;
	public ParticleSystem droplets;
	public Light myLight;
	public float myLight_intensity = 1F;
	bool shouted = false;

	public override void SetStats () {
		_abilityName = "Sterilize";
		_animString = "rangedAttack";
		shout = ShoutOut.GetInstance();
	}

	public override bool CheckAvailability () {
		Character[] players = CombatManagerScript.GetPlayerArray();
		int totalBuffs = 0;

		// Buff counts are summed over every non-null player, so a single buff anywhere makes the
		// ability available.
		for (int i = 0; i < players.Length; i++) {
			if(players[i]){
				totalBuffs += players[i].GetBuffs().Count;
			}
		}
		return (totalBuffs == 0) ? false : true;
	}

	public override IEnumerator Execute () {
		if(!shouted){
			shout.AddListener(gameObject);
			shout.CreateShout("Housekeeper", messages[Random.Range(0, messages.Count)], images[Random.Range(0, images.Count)], false, 0);
			shouted = true;
		}else
			StartCoroutine(SM_ShoutComplete());
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override IEnumerator SM_ShoutComplete () {
		bool HIT = true;
		
		Character[] players = CombatManagerScript.GetPlayerArray();
		
		_targets = new List<Character>();
		for (int i = 0; i < players.Length; i++) {
			if(players[i] && players[i].GetBuffs().Count > 0)
				_targets.Add(players[i]);
		}
		
		// If no player holds a buff by now, Complete(0) still ends the turn before the coroutine
		// exits.
		if(_targets.Count == 0){
			StartCoroutine(Complete(0));
			Debug.LogError(gameObject + " selected spray but there are no players with buffs");
			yield break;
		}
		
		_target = _targets[Random.Range(0, _targets.Count)];
		List<Effect> buffs = _target.GetBuffs();
		// The buff is chosen before the 1.6 s of waits, so the one named and purged on a hit is
		// fixed at this point.
		Effect buff = buffs[Random.Range(0,buffs.Count)];
		
		yield return new WaitForSeconds(0.5F);

		DoAbilityAnimation();
		PlayCastSound();

		yield return new WaitForSeconds(1.1f);
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == HIT){
			float damage = Random.Range(dmgMin, dmgMax);
			damage = damage * _dmgMod;
			// Example: a roll of 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 then adds 3,
			// for 18.
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
			CreateMobAbilityMessage(buff.display_name + " has been purged from " + _target.GetName() + "! ", 2);
			buff.Purge();
		}else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");

		StartCoroutine(Complete(0));
	}

	public override void StartSpew(){
		// Emission and light only turn on while the ability is active, whereas StopSpew turns them
		// off unconditionally.
		if(!IsActive) return;
		droplets.enableEmission = true;
		if(myLight)
			myLight.intensity = myLight_intensity;
	}

	public override void StopSpew(){
		if(myLight)
			myLight.intensity = 0;
		droplets.enableEmission = false;
	}
}
