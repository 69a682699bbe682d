/*
 * Blind debuff that adds _hitDecrease to the target's hit-chance modifier in Init and adds its
 * negation back in RemoveEffect, so the two calls must pair. Init also spawns a blind particle.
 * Mobs get a particle that follows their eye bone, and other characters get one on their battle
 * icon. SM_AttackedEnemy removes the effect one second after it starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EFFECT_FlashBang_ModHitChance : Effect
{
	public Character _caster;
	public Character _target;
	public Ability_FlashBang reference;
	
	public int _hitDecrease;
	
	public RootHackEffectController _particle;
	
	public IEnumerator SM_AttackedEnemy (Character caster)
	{
		yield return new WaitForSeconds (1);
		RemoveEffect();
	}
	
	public override void Start ()
	{
		isDebuff = true;
	
		if (display_name == String.Empty) display_name = "Blind";
		// Abs makes the text read the same whether _hitDecrease is stored as a negative or a
		// positive number.
		if (display_description == String.Empty) display_description = "Accuracy reduced by " + Mathf.Abs (_hitDecrease) + "% ";
		base.Start();
	}
	
	public override void Init ()
	{
		_target.UpdateHitChanceMod (_hitDecrease);
		effectType = EffectType.Blind;
		CreateParticle ();
	}

	private void CreateParticle()
	{
		bool ensnared = true;
		GameObject _go = null;
		// Only mobs fill _particle, so for others RemoveEffect has no particle to destroy.
		if (_target.GetIsMob() == ensnared)
		{
			_go = (GameObject)Instantiate (Resources.Load ("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle"));
			_particle = _go.GetComponent<RootHackEffectController> ();
			_particle.myFollowBone = FindBone ("Eye");
		}
		else StartCoroutine (SpawnParticle ((GameObject)Resources.Load ("Prefabs/EFX/Effects/Other/Generic_BlindEffectParticle_BattleIcon"), _target._battleIconScript));		
	}

	public override void RemoveEffect ()
	{
		_target.UpdateHitChanceMod (-_hitDecrease);
		if (_particle) _particle.SM_DestroyParticle ();
		Destroy (this);
	}
}
