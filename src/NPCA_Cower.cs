/*
 * Makes its caster cower: once health is at or below a share of max health, it shows a cower line
 * and can put a damage-taken reduction effect on the caster.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NPCA_Cower : MobAbility_Combat
{
	public bool doDamageReduction;
	private EFFECT_ModDamageTaken effect;
	public float useWhenHealthBelow;
	public String[] cowerMessages;
	
	public NPCA_Cower()
	{
		doDamageReduction = true;
		useWhenHealthBelow = 1.0f;
	}
	
	public override void Start()
	{
		_abilityName = "Cower";
	}
	
	public override bool CheckAvailability()
	{
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		// The threshold is rounded. With useWhenHealthBelow 0.3 and max health 30 it is 9, so
		// health 9 or less qualifies, and the default of 1 makes the ability usable at any health.
		if ( _caster.GetHealth() <= Mathf.Round(_caster.GetMaxHealth() * useWhenHealthBelow) )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public override IEnumerator Execute()
	{
		SM_Init();
		if ( !_caster )
		{
			_caster = gameObject.GetComponent<Character>();
		}
		if ( _caster != null )
		{
			if ( cowerMessages.Length > 0 )
			{
				// {CASTER} in a custom line is replaced by the caster's name. Without custom
				// lines, a random value picks one of three stock lines in thirds.
				CreateMobAbilityMessage(cowerMessages[UnityEngine.Random.Range(0, cowerMessages.Length)].Replace("{CASTER}", _caster.GetName()), 1);
			}
			else
			{
				var size = UnityEngine.Random.value;
				if ( size > 0.66f )
				{
					CreateMobAbilityMessage(_caster.GetName() + " cowers in fear.", 1);
				}
				else if ( size > 0.33f )
				{
					CreateMobAbilityMessage(_caster.GetName() + " looks for a place to hide.", 1);
				}
				else
				{
					CreateMobAbilityMessage(_caster.GetName() + " ducks behind something.", 1);
				}
			}
			if ( doDamageReduction )
			{
				// Any earlier effect from this ability is removed first, so cowering does not
				// stack.
				if ( effect )
				{
					effect.RemoveEffect();
				}
				effect = _caster.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				effect.display_name = "Cower";
				effect.display_description = (("Cowering in fear.\nDamage taken decreased by " + Mathf.Round(Mathf.Abs(_dmgMod) * 100)) + "%");
				// Passing -_dmgMod lowers damage taken. Example: _dmgMod 0.25 shows "decreased by
				// 25%" and passes -0.25.
				effect.Init(_caster, _caster, -_dmgMod, 1);
			}
			yield return new WaitForSeconds(0.7f);
		}
		StartCoroutine(Complete(0.1f));
	}
	
}
