/*
 * Effect that changes its character's damage taken by DmgTakenMod and heals HealAmount on each
 * update. It ends when health is full, when duration reaches zero or on SM_Stunned, and removal
 * undoes the modifier and notifies Reference.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_TankMode : Effect
{
	public float DmgTakenMod = -1;
	public float HealAmount;
	public MA_TankMode_Skuttler Reference;

	public override void Init ()
	{
		if (!target)
			target = gameObject.GetComponent<Character>();

		// Init applies the modifier once, and RemoveEffect applies the negated value, so these two
		// calls must stay paired.
		if (target)
			target.UpdateDamageTakenMod(DmgTakenMod);
		
		_effectDelay = 1.0f;
	}

	public override void Start ()
	{
		if (display_description == "")
		{
			// With the default DmgTakenMod of -1 the text reads "Damage taken reduced 100%"; a mod
			// of -0.35 gives 35%.
			display_description = "Damage taken reduced " + Mathf.Round((Mathf.Abs(DmgTakenMod) * 100)) + "%. ";

			if (HealAmount > 0)
				display_description += "Healing " + Mathf.Round(HealAmount) + " damage each turn.";
		}
		
		base.Start ();
	}

	public override float EffectUpdate ()
	{
		if (!target)
			target = gameObject.GetComponent<Character>();
		
		if (!target) {
			return 0;
		}
		
		else 
		{
			target.RestoreHealth((int)HealAmount, display_name);
			target.UpdateTab();
			
			// Healing to full health ends the effect early, before its duration runs out.
			if (target.GetHealth() >= target.GetMaxHealth()) RemoveEffect();
			
			return _effectDelay;
		}
	}

	public override void SM_EffectLateUpdate()
	{
		duration--;
		
		if (duration <= 0) RemoveEffect();
	}

	public virtual void SM_Stunned ()
	{
		print("Stun removed " + this + " on " + target);
		RemoveEffect();
	}

	public override void RemoveEffect ()
	{
		if (!removed)
		{
			removed = true;

			if (target)
				target.UpdateDamageTakenMod(-DmgTakenMod);

			if (Reference)
				Reference.EffectEnded();

			Destroy(this);
		}
	}
}
