/*
 * Hidden listener that turns into a visible Inspired! buff when SM_RiggerCrit arrives while an
 * Upgrade ability is referenced. The ignore flag lets the buff survive the first
 * SM_EffectLateUpdate after the crit; the next one clears inspired, and Start hides it again.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_UpgradeListener : Effect
{
	public Ability_Upgrade reference;

	private bool inspired;

	private bool ignore;

	public EFFECT_UpgradeListener()
	{
	}

	public override void Start()
	{
		if (!inspired)
		{
			isHidden = true;
		}
		else
		{
			isHidden = false;
			showAsBuff = true;
			display_name = "Inspired!";
			display_description = "You've just had a brilliant idea. Activate Upgrade! to upgrade your allies.";
			display_description += "\nInspired! expires at the end of your turn. Better use it.";
		}
		base.Start();
	}

	public virtual void SM_RiggerCrit(Character c)
	{
		if ((bool)reference)
		{
			inspired = true;
			ignore = true;
			Start();
		}
	}

	public override float EffectUpdate()
	{
		return 0f;
	}

	public override void SM_EffectLateUpdate()
	{
		if (!ignore)
		{
			inspired = false;
		}
		ignore = false;
		Start();
	}
}
