/*
 * Aegis Mode marker on a character: a copy whose caster and target are the same character removes
 * itself on its first update, and that removal ends Aegis Mode on the linked ability. Other copies
 * report a 0.2 delay from each update and each pre-damage check.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_AegisModeTarget : Effect
{
	public Character _caster;
	public Character _target;
	public Ability_AegisMode reference;
	public int level;

	public override float EffectUpdate ()
	{
		_effectDelay = 0;
		if (_caster == _target) {
			RemoveEffect ();
			return 0;
		}else
		if (_target && _target.GetIsMob () && _caster.GetIsAlive () && !_caster.GetIsStunned ()
			&& _target.GetIsAlive ()) {
		}
		return _effectDelay + 0.2f;
	}

	public override float PreDamageDelay (Character attacker)
	{
		_effectDelay = 0;
		if (attacker && attacker.GetIsMob () && _target == _caster && level >= 3
			&& _caster.GetIsAlive () && !_caster.GetIsStunned () && attacker.GetIsMob () && attacker.GetIsAlive ()) {
		}
		return _effectDelay + 0.2f;
	}

	public override void RemoveEffect() {
		if (_caster == _target)
			reference.EndAegisMode ();
		Destroy (this);
	}
}
