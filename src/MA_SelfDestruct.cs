/*
 * Lets an enemy arm a self-destruct on itself. The first Execute plays the cast, waits castDelay
 * and adds an EFFECT_SelfDestruct component configured from this component's fields. Later calls,
 * while that component exists, only show a channeling message. CheckAvailability allows use once
 * the caster's health ratio falls to availableAt.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MA_SelfDestruct : MobAbility_Combat
{
	public float availableAt;

	public float dmgPercent;

	public GameObject dmgParticle;

	public GameObject xplodeParticle;

	public int destructDuration;

	public float castDelay;

	public string optional_animBool;

	public float optional_dmgReduction;

	public bool doEmbiggen;

	public float embiggenPercent;

	public float embiggenSpeed;

	public bool attachToEffect;

	public string channelingEvent;

	public string explodeEvent;

	private EFFECT_SelfDestruct sd;

	public MA_SelfDestruct()
	{
		dmgPercent = 0.3f;
		destructDuration = 3;
		castDelay = 1f;
		optional_animBool = string.Empty;
		embiggenPercent = 0.05f;
		embiggenSpeed = 1f;
		attachToEffect = true;
		channelingEvent = string.Empty;
		explodeEvent = string.Empty;
	}

	public virtual void ApplySelfDestruct()
	{
		// This guard keeps a second effect component from being added while one exists.
		if ((bool)sd)
		{
			return;
		}
		_caster.ignoreAfflicted = true;
		sd = _caster.gameObject.AddComponent<EFFECT_SelfDestruct>();
		sd.RareSelected(null);
		sd.activatedOnStart = true;
		sd.dmgPercent = dmgPercent;
		sd.dmgParticle = dmgParticle;
		sd.xplodeParticle = xplodeParticle;
		sd.duration = destructDuration;
		sd.option_damageReduction = optional_dmgReduction;
		sd.explodeEvent = explodeEvent;
		sd.elementType = DamageType;
		// The effect gets a reference back to this ability along with all tuning values.
		sd.reference = this;
		// An empty optional_animBool means no animator flag is set.
		if (optional_animBool != string.Empty)
		{
			_caster.mobAnimControllerScript.SetBool(optional_animBool, true);
		}
	}

	public override void SetStats()
	{
	}

	public override bool CheckAvailability()
	{
		if (!_caster)
		{
			// If _caster is unset, the Character on this object is used.
			_caster = this.gameObject.GetComponent<Character>();
		}
		int result;
		// An availableAt of zero or below makes the ability always available. Otherwise it is
		// available only when health divided by max health is at or below availableAt.
		if (!(availableAt <= 0f) && !(_caster.GetHealth() / _caster.GetMaxHealth() <= availableAt))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	public override IEnumerator Execute()
	{
		// An existing effect means the self-destruct is already armed, so this call only continues
		// the channel.
		if ((bool)sd)
		{
			if (channelingEvent != string.Empty)
			{
				PlaySound(channelingEvent, _caster);
			}
			CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " is channeling "), _abilityName), "!"), 2f);
			StartCoroutine(Complete(2f));
		}
		else
		{
			PlayCastSound();
			DoAbilityAnimation();
			yield return new WaitForSeconds(castDelay);
			CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " begins to channel "), _abilityName), "!"), 2f);
			ApplySelfDestruct();
			StartCoroutine(Complete(2f));
		}
	}
}
