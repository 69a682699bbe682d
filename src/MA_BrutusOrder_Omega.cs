/*
 * Boss ability that forces attention onto one random player when more than one player is present.
 * Its first use only plays a random shout. Later uses run SM_ShoutComplete directly, which shifts
 * threat toward that player and then fires the smash melee ability with a guaranteed stun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MA_BrutusOrder_Omega : MobAbility_Combat {

	public int threatMod = 100;
	public List<string> messages = new List<string>();

	public List<Sprite> images = new List<Sprite>();

	public Sprite brutusSprite;
	public MA_Melee_Generic smash;
	ShoutOut shout;
	public int stunAmount = 200;
	bool shouted = false;

	public override void SetStats () {
		_abilityName = "BrutusOrder";
		_animString = "meleeAttack";
		shout = ShoutOut.GetInstance();
	}

	public override bool CheckAvailability () {
		Character[] players = CombatManagerScript.GetPlayerArray();
		// False only when exactly one player remains; an empty array still counts as available.
		return (players.Length==1) ? false : true;
	}

	public override IEnumerator Execute () {
		_target = CombatManagerScript.GetRandomPlayer(null);
		smash.stun = stunAmount;
		smash.stunChance = 100;
		if(!shouted){
			shout.AddListener(gameObject);
			shout.CreateShout("Housekeeper", messages[Random.Range(0, messages.Count)], images[Random.Range(0, images.Count)], false, 0);
			shouted = true;
		}else
			StartCoroutine(SM_ShoutComplete());
		// The work runs in started coroutines, so Execute hands back an empty enumerator instead
		// of yielding itself.
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	public override IEnumerator SM_ShoutComplete () {
		yield return new WaitForSeconds(0.2F);
		Character[] targets = CombatManagerScript.GetPlayerArray();

		if(!_caster.mobBattleAi.ThreatTracker)
			_caster.mobBattleAi.InitThreatTracker();

		for (int i = 0; i < targets.Length; i++) {
			if(targets[i]){
				// With threatMod 100 the chosen player gains 100 threat and every other non-null
				// player loses 100.
				if(targets[i] == target)
					_caster.mobBattleAi.ThreatTracker.AdjustThreat(targets[i], threatMod);
				else
					_caster.mobBattleAi.ThreatTracker.AdjustThreat(targets[i], -(threatMod));
			}
		}
		smash.SetCasterAndTarget(_caster, _target);
		StartCoroutine(smash.Execute());
		yield return new WaitForSeconds(smash.DamageDelay + 0.1F);
		// Stun is cleared once the smash's damage delay plus 0.1 s has passed; the next Execute
		// sets it to stunAmount again.
		smash.stun = 0;
	}
}
