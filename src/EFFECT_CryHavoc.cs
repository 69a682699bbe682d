/*
 * Buff that changes the target's damage taken, damage dealt and crit chance. Init applies the
 * modifiers, each late update counts the duration down, and RemoveEffect reverses whatever is
 * still applied.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_CryHavoc : Effect 
{
	public float dmgReduction;
	public float dmgBoost;
	public float critBoost;
	public float critShout;

	public override void Start ()
	{
		isBuff = true;
		display_name = "Dogs of War";
		Refresh();
		base.Start();
	}

	void Refresh ()
	{
		display_description = string.Empty;
		// Reduction and shout are shown as one combined figure.
		if (dmgReduction + critShout > 0)
			display_description += "Damage taken decreased by " + Mathf.Round((dmgReduction + critShout) * 100) + "%.\n";
		if (dmgBoost > 0)
			display_description += "Damage caused increased by " + Mathf.Round(dmgBoost * 100) + "%.\n";
		if (critBoost > 0)
			display_description += "Critical hit chance increased by " + Mathf.Round(critBoost * 100) + "%.\n";
		display_description += duration + " turn duration. ";
	}

	public override void Init ()
	{
		if (dmgReduction > 0)
			target.UpdateDamageTakenMod(-(dmgReduction + critShout));
		if (dmgBoost > 0)
			target.UpdateDamageMod(dmgBoost);
		if (critBoost > 0)
			target.UpdateCritMod(critBoost);
	}
	
	public override void SM_EffectLateUpdate ()
	{
		duration--;
		if (critShout > 0 && target)
		{
			Debug.Log("Negated critDmgReduction bonus : " + critShout);
			// Matches Init, which applies critShout only when dmgReduction is positive.
			if (dmgReduction > 0)
				target.UpdateDamageTakenMod(critShout);
			critShout = 0;
		}
		if (duration <= 0)
			RemoveEffect();
		else
			Refresh();
	}

	public override float EffectUpdate ()
	{
		return 0;
	}

	public override void RemoveEffect ()
	{
		if (target)
		{
			if (dmgReduction > 0)
				target.UpdateDamageTakenMod(dmgReduction + critShout);
			if (dmgBoost > 0)
				target.UpdateDamageMod(-dmgBoost);
			if (critBoost > 0)
				target.UpdateCritMod(-critBoost);
		}
		Destroy(this);
	}
}
