/*
 * Makes a prism character the guardian of a group of allies and adds the damage it takes to a
 * running total. When its duration ends or the prism dies, it shatters. The total becomes a
 * damage-over-time effect on the caster, the spell is told, and the guardian link of every charge
 * is ended. Init must run first, because it sets the characters, the durations and the guardian
 * links that everything else uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EFFECT_Prism_Mirror : Effect {	
	
	public Character _caster, _prism;
	public UnityScript.Lang.Array _myCharges = new UnityScript.Lang.Array();
	public float _dmgReduction;
	public Ability_Prism_Mirror spell;
	public int _damageAbsorbed;
	int _dmgDur;
	GameObject prismShield ;
	bool isShattered;
	GameObject battleCam;
	public GameObject p_shield;


	public virtual void Init(UnityScript.Lang.Array chars, Character cas, Character pri, int dur, int dmgDur){
		duration = dur;
		_myCharges = chars;
		_caster = cas;
		_prism = pri;
		_dmgDur = dmgDur;
		_prism.isGuarding = true;
		_prism.myGuardian = null;

		foreach(var item in _myCharges){
			var chara = (item as Character);
			if(chara != _prism && !chara.isGuarding){
				chara.SetGuardian(_prism);
			}
		}

		
	}

	public override float EffectUpdate(){
		duration--;
		if(duration <= 0){
			TargetDied(_prism);
			return _effectDelay;
		}
		else {
			return _effectDelay;
		}
	}

	public override void TargetDied(Character t){
		isShattered = true;
		Explode();
		spell.MirrorDied();
		RemoveEffect();
	}
	
	public override void SM_TookDamage(int amount){
		if(isShattered)
			return;
		if(_dmgReduction > 0){
			// Example: 100 damage with a reduction of 0.25 adds 75 to the total.
			amount = (int)(amount - Mathf.Round(_dmgReduction*amount));
		}
		_damageAbsorbed += amount;
		StartCoroutine(DoPrismShield());
	}
	
	IEnumerator DoPrismShield(){
		
		// Only one shield is ever spawned. It waits one frame and is skipped if the mirror
		// shattered in the meantime.
		if(prismShield)
			yield break;
		yield return null;
		
		if(isShattered)
			yield break;
		
		spell.PlaySound("event:/abilities/force_psyker/mirror_prism_absorb");
		prismShield =  Instantiate(p_shield, Vector3.zero, Quaternion.identity);
		
	}
	
	public override void Explode(){
		spell.PlaySound ("event:/abilities/force_psyker/mirror_prism_shatter");
		EFFECT_Prism_Mirror_DoT effect =  _caster.gameObject.AddComponent<EFFECT_Prism_Mirror_DoT>();
		effect.Init(_caster, _damageAbsorbed, _dmgDur);
	}

	public override void RemoveEffect() {
		if(_myCharges.length > 0){
			
			foreach (var item in _myCharges){
				var char_ = (item as Character);
				
				char_.EndGuardian(_prism);
			}	
		}
		spell.MirrorEnded();
		Destroy(this);
	}

}
