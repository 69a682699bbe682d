/*
 * Buff that heals the caster from its next damaging attack and, while it is active, raises the
 * target's crit chance by critBoost. RemoveEffect undoes the crit change.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Bloodthirst : Effect 
{
	public float heal;
	public float crit;
	public float critBoost;
	
	bool triggered;

	void Refresh ()
	{
		showAsBuff = true;
		display_name = "Bloodthirst";
		if (crit > 0)
			display_description = "Your next damaging attack heals you for " + Mathf.Round((heal+crit) * 100) + "% of damage caused. ";  
		else
			display_description = "Your next damaging attack heals you for " + Mathf.Round(heal * 100) + "% of damage caused. ";
		if (critBoost > 0)
			display_description += "\nWhile Bloodthirst is active, your critical hit chance is increased " + Mathf.Round(critBoost * 100) + "%. ";
	}
	
	public override void Start ()
	{
		SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Bloodthirst/Bloodthirst_Effect"), caster);
		Refresh();
		if (critBoost > 0)
			target.UpdateCritMod(critBoost);
		base.Start();
	}

	public override void SM_EffectLateUpdate ()
	{
		if (!triggered)
			return;
		RemoveEffect();
	}

	/// <summary>
	/// Returns 0, because this effect acts only through damage and late-update messages.
	/// </summary>
	public override float EffectUpdate ()
	{
		return 0;
	}
	
	public override void RemoveEffect ()
	{
		if (target && critBoost > 0)
			target.UpdateCritMod(-critBoost);
		Destroy(this);
	}

	public override void SM_CausedDamage (float d)
	{
		if (caster && caster.GetIsAlive())
		{
			SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Bloodthirst/Bloodthirst_Effect"), caster);
			// The heal is damage times heal, truncated, at least 1, then raised by crit: 57 damage
			// at 0.3 heal gives 17, and crit 0.5 raises it to 25.
			var amt = (int)(d*heal);
			if (amt < 1) amt = 1;
			if (crit > 0)
				amt = (int)(amt + (amt * crit));
			var healpc = (amt*1.0f) / (caster.GetMaxHealth()*1.0f);
			caster.RestoreHealth(amt, display_name);
			// Removal waits for SM_EffectLateUpdate, so the effect ends only after the damage
			// event that triggered it.
			triggered = true;
		}
	}
}
