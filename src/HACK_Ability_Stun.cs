/*
 * A single-target hacking ability that, on a successful hit roll, attaches an EFFECT_Stun
 * component to the target for HACK_stun time units. It never touches the alarm, and Execute
 * completes synchronously, returning an empty enumerator.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HACK_Ability_Stun : Ability
{
	public int HACK_alarm = 0;
	public int HACK_stun = 20;
	public int HACK_hitChance = 70;
	public GameObject HACK_particle;
	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		return "Stun with the power of Loki.EXE!";
	}

	public override string GetMenuText()
	{
		return "Stun with the power of Loki.EXE!";
	}

	public override string GetMenuText_NextLevel()
	{
		return "Stun with the power of Loki.EXE!";
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		string hitString = GetHitString(HACK_hitChance);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		// The damage row shows the stun length instead of damage, so the header below is cleared.
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("STUN FOR ", HACK_stun), " TIME UNITS");
		tooltip.text_hit.text = hitString;
		tooltip.SetDamageHeader(string.Empty);
		tooltip.text_special.text = "Stun the target program";
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override System.Collections.IEnumerator Execute()
	{
		if (UnityEngine.Random.Range(1, 101) <= HACK_hitChance)
		{
			if ((bool)HACK_particle)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(HACK_particle);
				gameObject.transform.position = _target.myHitFx.transform.position;
			}
			// A new component is added on every successful cast, so repeated stuns put several
			// EFFECT_Stun components on the same object.
			EFFECT_Stun eFFECT_Stun = _target.gameObject.AddComponent<EFFECT_Stun>();
			eFFECT_Stun.display_name = "Trickey!";
			eFFECT_Stun.display_description = "Stunned by Loki.EXE";
			// Init runs after the display fields are set, and receives the duration in time units.
			eFFECT_Stun.Init(_target, _caster, HACK_stun);
		}
		else
		{
			DoAbility_Miss(_target, 0);
		}
		Complete(0.1f);
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
