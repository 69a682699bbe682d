/*
 * Makes one character guard a list of others for a set number of turns. Init marks the caster as
 * guarding and copies the non-null entries into its own list. It then assigns the caster as
 * guardian to each charge that is neither the caster nor guarding, and shows a shield particle on
 * the caster when there is at least one charge. EffectUpdate counts its own _duration down, and
 * RemoveEffect releases every charge, removes the shield and destroys the component.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EFFECT_Guard : Effect
{
	/// <summary>
	/// Turn counter kept apart from the base duration. Only EffectUpdate decrements it.
	/// </summary>
	public int _duration;

	public Character _caster;

	public List<Character> _myCharges;

	public GameObject shield;

	public EFFECT_Guard()
	{
		this._myCharges = new List<Character>();
	}

	public virtual void Init(List<Character> chars, Character cas, int dur)
	{
		this._duration = dur;
		this._myCharges = chars;
		this._caster = cas;
		this._caster.isGuarding = true;
		this._caster.myGuardian = null;
		// A fresh list is built, so null entries in the passed list are dropped.
		this._myCharges = new List<Character>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(chars);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Character))
			{
				item = RuntimeServices.Coerce(item, typeof(Character));
			}
			Character candidate = (Character)item;
			if (candidate)
			{
				this._myCharges.Add(candidate);
				UnityRuntimeServices.Update(enumerator, candidate);
			}
		}
		IEnumerator chargeEnumerator = UnityRuntimeServices.GetEnumerator(this._myCharges);
		while (chargeEnumerator.MoveNext())
		{
			object chargeItem = chargeEnumerator.Current;
			if (!(chargeItem is Character))
			{
				chargeItem = RuntimeServices.Coerce(chargeItem, typeof(Character));
			}
			Character character = (Character)chargeItem;
			// A charge that is itself guarding gets no guardian, though it stays in the list.
			if (character != this._caster && !character.isGuarding)
			{
				character.SetGuardian(this._caster);
				UnityRuntimeServices.Update(chargeEnumerator, character);
			}
		}
		// With no valid charges the shield is not spawned, but the caster stays marked as
		// guarding.
		if (this._myCharges.Count <= 0)
		{
			return;
		}
		base.SpawnParticle(Resources.Load("Prefabs/EFX/Effects/Enemies/Riotbot/riotShield_mesh") as GameObject, this._caster);
	}

	public override float EffectUpdate()
	{
		this._duration--;
		MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("Guardian - duration remaining: ", this._duration));
		float delay;
		if (this._duration <= 0)
		{
			this.RemoveEffect();
			// The same delay is returned whether or not the guard ended on this turn.
			delay = this._effectDelay;
		}
		else
		{
			delay = this._effectDelay;
		}
		return(float)delay;
	}

	public override void RemoveEffect()
	{
		if (this._myCharges.Count > 0)
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this._myCharges);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is Character))
				{
					item = RuntimeServices.Coerce(item, typeof(Character));
				}
				Character character = (Character)item;
				if (character)
				{
					// Each charge is told which guardian is ending, including charges that were
					// skipped in Init.
					character.EndGuardian(this._caster);
					UnityRuntimeServices.Update(enumerator, character);
					MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(this._caster, " is no longer guarding "), character));
					UnityRuntimeServices.Update(enumerator, character);
				}
			}
		}
		MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition("Guardian effect has expired on ", this._caster.gameObject.name));
		if (this.spawnedParticle)
		{
			// The shield is removed through its controller before this component is destroyed.
			this.spawnedParticle.GetComponent<RiotShieldController>().Remove();
		}
		UnityEngine.Object.Destroy(this);
	}
}
