using System;
using UnityEngine;

/// <summary>
/// Interference that PASSIVE_Interference keeps on each mob: the mob's hit chance is lowered by
/// amount percent until the effect is removed, or until SM_DestroyEffect reaches it. Shaped like
/// EFFECT_VoidShell.
/// </summary>
[Serializable]
public class EFFECT_Interference : Effect
{
	private bool applied;

	public virtual void Init(Character t, float chance)
	{
		target = t;
		amount = chance;
		isPersistent = true;
		isDebuff = true;
		display_name = "Interference";
		display_description = "Hit chance reduced " + Mathf.Round(amount) + "%.";
		if (target && !applied)
		{
			applied = true;
			target.UpdateHitChanceMod(-amount);
		}
	}

	public virtual void SM_DestroyEffect()
	{
		RemoveEffect();
	}

	public override void RemoveEffect()
	{
		if (removed)
			return;
		removed = true;
		if (applied && target)
			target.UpdateHitChanceMod(amount);
		applied = false;
		Destroy(this);
	}
}
