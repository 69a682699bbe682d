/*
 * Gathers stun amounts redirected from allies, plus the damage the prism takes, into one pool.
 * When its duration ends or the prism dies, it switches off every ally redirect. It then scales
 * the pool by _reduction, spreads it as stuns across the caster and all mobs, and tells the spell.
 * Init needs a scene object named Main that carries the CombatManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EFFECT_Prism_Steadfast : Effect {

	public CombatManager CombatManagerScript;
	public Character _caster, _prism;
	public Ability_Prism_Steadfast spell;
	public int _stunAbsorbed;
	public float _reduction;
	public UnityScript.Lang.Array _myCharges = new UnityScript.Lang.Array();
	
	public virtual void Init(Character cas, Character pri, UnityScript.Lang.Array allies){
		_caster = cas;
		_prism = pri;
		
		_myCharges = allies;	
		CombatManagerScript = GameObject.Find("Main").GetComponent<CombatManager>();
	}
		
	public virtual void Redirect(EFFECT_Stun effect){
		_stunAbsorbed = (int)(_stunAbsorbed + effect.amount);
		print("absorbed "+effect.amount);
		// Once its amount is added to the pool, the redirected stun is removed.
		effect.RemoveEffect();
	}

	public override float EffectUpdate(){
		duration--;
		if(duration <= 0) TargetDied(_prism);
		return _effectDelay;
	}
	
	public override void TargetDied(Character t){
		Explode();
		spell.SteadfastDied();
		RemoveEffect();
	}

	public override void SM_TookDamage(int amount){
		_stunAbsorbed += amount;
		print("absorbed: "+amount);
	}

	public override void Explode(){
		if(_myCharges.length > 0){
			
			foreach(var item in _myCharges){
				var Char = item as Character;
				var effect = Char.gameObject.GetComponent<EFFECT_Stun_Redirect>();
				if(effect != null){
					// After this, the redirect no longer passes stuns back into this pool.
					effect.isActive = false;
					effect.RemoveEffect();
				}
				
			}
		}
		
		if(_stunAbsorbed > 0){
			List<Character> charlist = new List<Character>();
			charlist.Add(_caster);			
			Character[] temp = CombatManagerScript.GetMobArray();
			foreach(Character item in temp) charlist.Add(item);
			EFFECT_Stun stunEffect = null;
			int totalTargets = charlist.Count;
			_stunAbsorbed = (int)(_stunAbsorbed*_reduction);
			foreach(var item in charlist){
				Character temp1 = item;				
				stunEffect = temp1.gameObject.AddComponent<EFFECT_Stun>();
				// The integer division happens before Round. Example: a pool of 10 with reduction
				// 0.5 becomes 5, and with the caster plus two mobs, 5/3 gives 1 stun each.
				stunEffect.Init(temp1, _caster, (int)Mathf.Round(_stunAbsorbed/totalTargets));
				
			}	
			
		}

	}

	public override void RemoveEffect() {
		spell.SteadfastEnded();
		Destroy(this);
	}

}
