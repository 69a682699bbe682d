/*
 * Works in one of two modes chosen by listenMode. While listening, ArmThis copies its settings
 * onto a fresh non-listening instance on the given construct, replacing any instance already
 * there, and then removes itself. On a construct, deconstruction calls SpecialDeliveryActivated on
 * the ability reference, and so does death when improved is set. The triggered flag limits this to
 * once, after which the effect removes itself.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_SpecialDelivery : Effect
{
	public Ability_SpecialDelivery reference;

	public float dmgMod;

	public int stun;

	public bool improved;

	private bool triggered;

	public bool listenMode;

	public EFFECT_SpecialDelivery()
	{
	}

	private void Refresh()
	{
		showAsBuff = true;
		display_name = "Special Delivery";
		display_description = "This construct is stuffed with explosives!\n";
		display_description += "When deconstructed ";
		if (improved)
		{
			display_description += "or destroyed ";
		}
		display_description += "it explodes, dealing damage and Stun to all enemies.";
	}

	public override void Start()
	{
		if (listenMode)
		{
			isBuff = false;
			showAsBuff = true;
			display_name = "Special Delivery";
			display_description = "The next construct deployed will explode.";
		}
		else
		{
			Refresh();
		}
		base.Start();
	}

	public virtual void ArmThis(AI_Engineer_Construct c)
	{
		if (listenMode && (bool)c)
		{
			EFFECT_SpecialDelivery component = c.gameObject.GetComponent<EFFECT_SpecialDelivery>();
			if ((bool)component)
			{
				// Dropping the old instance first leaves the construct with only the new one.
				component.RemoveEffect();
			}
			component = c.gameObject.AddComponent<EFFECT_SpecialDelivery>();
			component.target = c.gameObject.GetComponent<Character>();
			component.caster = caster;
			component.reference = reference;
			component.dmgMod = dmgMod;
			component.stun = stun;
			component.improved = improved;
			// The new component's Start reads listenMode to pick its text, so it must be false
			// here.
			component.listenMode = false;
			RemoveEffect();
		}
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}

	public virtual void SM_Deconstructed()
	{
		if (!triggered && !listenMode && (bool)reference)
		{
			triggered = true;
			if ((bool)target)
			{
				Debug.Log(target.GetName() + " DECONSTRUCTS and explodes!");
			}
			reference.SpecialDeliveryActivated();
			RemoveEffect();
		}
	}

	public override void TargetDied(Character target)
	{
		if (!triggered && !listenMode && improved && (bool)reference)
		{
			triggered = true;
			if ((bool)target)
			{
				Debug.Log(target.GetName() + " DIES and explodes!");
			}
			reference.SpecialDeliveryActivated();
			RemoveEffect();
		}
	}
}
