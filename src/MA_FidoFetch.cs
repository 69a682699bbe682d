/*
 * Fetch attack that stays unselectable until SM_MasterDied unlocks it with a TU cost of 25 and a
 * cooldown of 2, and clears its free flags. Execute shows an emote, announces the target and
 * animates, then rolls HitCheck. A hit posts a stun message and a miss shows a floating MISS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_FidoFetch : MobAbility_Combat {
	public override void Start () {
		_abilityName = "Fetch";
		_animString = "meleeAttack";
		NotSelectable = true;
	}
	
	public override void SM_MasterDied () {
		NotSelectable = false;
		isFree = false;
		isTempFree = false;
		_tuCost = 25;
		_cooldown = 2;
	}
	
	public override IEnumerator Execute() {
		bool hit = true;
		if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Emote_Happy", 1);
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds(0.400f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(2);
				
		if(CombatManagerScript.HitCheck(mob, target, 0) == hit) {
			CreateMobAbilityMessage(_caster.GetName() + " stuns " + target.GetName() + "!", 1);
			yield return new WaitForSeconds(0.400f);
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
		}
		else CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");	
	
		// Completion starts only after the master-died unlock has made the ability selectable.
		if(!NotSelectable) StartCoroutine(Complete(0.100f));
		
	}
	
	public override void MeleeAttack() {
		if(!IsActive) return;
	}
}
