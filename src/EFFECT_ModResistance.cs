/*
 * Holds signed resistance values for nine element types and applies them to a target character
 * while the effect lasts. Init pushes each nonzero field to the target through ModResistance,
 * Refresh pushes them again, and Negate subtracts them once, guarded by the removed flag. The
 * fields must be set before Init, because Init reads them and not amount. The description is built
 * from the same fields, either as one line for all elemental types or as one line for each
 * element.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModResistance : Effect {
	public EFFECT_ModResistance ()
	{
	}
	
	override
	protected
	void RefreshDescription () {
		display_description = string.Empty;

		// The single summary line is used only when the six elemental fields (Energy, Fire, Cryo,
		// Chemical, Nanite and Void) are equal and nonzero. Corruption, Security and Deception are
		// left out of this check and out of the summary. For example, all six at 0.25 gives
		// "increased by 25%".
		if ( Resist_Cryo == Resist_Energy && Resist_Energy == Resist_Fire &&
		     Resist_Fire == Resist_Chemical && Resist_Chemical == Resist_Nanite &&
		     Resist_Nanite == Resist_Void && Resist_Energy != 0)
		{	
			if (Resist_Energy > 0)
				display_description = "Resistance to all elemental damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Energy*100)) + "%.";			
			else if (Resist_Energy < 0)
				display_description = "Resistance to all elemental damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Energy*100)) + "%.";
			
			origDescription = display_description;
			base.RefreshDescription();
			return;
		}
		
		// Otherwise each nonzero field adds its own line. A Fire value of -0.1 rounds to 10 and
		// reads "decreased by 10%". Zero fields add nothing.
		if ( Resist_Energy > 0)
			display_description += "Resistance to Energy damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Energy*100)) + "%.\n";
		else if (Resist_Energy < 0)
			display_description += "Resistance to Energy damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Energy*100)) + "%.\n";

		if ( Resist_Fire > 0)
			display_description += "Resistance to Fire damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Fire*100)) + "%.\n";
		else if (Resist_Fire < 0)
			display_description += "Resistance to Fire damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Fire*100)) + "%.\n";

		if ( Resist_Cryo > 0)
			display_description += "Resistance to Cryo damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Cryo*100)) + "%.\n";
		else if (Resist_Cryo < 0)
			display_description += "Resistance to Cryo damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Cryo*100)) + "%.\n";

		if ( Resist_Chemical > 0)
			display_description += "Resistance to Chemical damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Chemical*100)) + "%.\n";
		else if (Resist_Chemical < 0)
			display_description += "Resistance to Chemical damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Chemical*100)) + "%.\n";

		if ( Resist_Nanite > 0)
			display_description += "Resistance to Nanite damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Nanite*100)) + "%.\n";
		else if (Resist_Nanite < 0)
			display_description += "Resistance to Nanite damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Nanite*100)) + "%.\n";

		// The lines for Void and for the three types after it end without a newline, so those
		// sentences run on with no break.
		if ( Resist_Void > 0)
			display_description += "Resistance to Void damage and effects increased by " + Mathf.Abs(Mathf.Round(Resist_Void*100)) + "%.";
		else if (Resist_Void < 0)
			display_description += "Resistance to Void damage and effects decreased by " + Mathf.Abs(Mathf.Round(Resist_Void*100)) + "%.";

		if ( Resist_Corruption > 0)
			display_description += "Resistance to Corruption damage increased by " + Mathf.Abs(Mathf.Round(Resist_Corruption*100)) + "%.";
		else if (Resist_Corruption < 0)
			display_description += "Resistance to Corruption damage decreased by " + Mathf.Abs(Mathf.Round(Resist_Corruption*100)) + "%.";
		
		if ( Resist_Security > 0)
			display_description += "Resistance to Security damage increased by " + Mathf.Abs(Mathf.Round(Resist_Security*100)) + "%.";
		else if (Resist_Security < 0)
			display_description += "Resistance to Security damage decreased by " + Mathf.Abs(Mathf.Round(Resist_Security*100)) + "%.";
		
		if ( Resist_Deception > 0)
			display_description += "Resistance to Deception damage increased by " + Mathf.Abs(Mathf.Round(Resist_Deception*100)) + "%.";
		else if (Resist_Deception < 0)
			display_description += "Resistance to Deception damage decreased by " + Mathf.Abs(Mathf.Round(Resist_Deception*100)) + "%.";


		origDescription = display_description;
		base.RefreshDescription();
	}
	
	/// <summary>
	/// This changes only the six elemental fields of this effect, not Corruption, Security or
	/// Deception. It does not touch the target, so the change reaches the character only when Init
	/// or Refresh pushes the fields.
	/// </summary>
	virtual
	public void ModResistanceToAll ( float mod ) {
		Resist_Energy += mod;
		Resist_Fire += mod;
		Resist_Cryo += mod;
		Resist_Chemical += mod;
		Resist_Nanite += mod;
		Resist_Void += mod;
	}

	virtual
	public void ModResistanceTo ( ElementType type, float mod ) {
		switch ( type ) {
		case ElementType.Energy:
			Resist_Energy += mod;
			break;
		case ElementType.Fire:
			Resist_Fire += mod;
			break;
		case ElementType.Cryo:
			Resist_Cryo += mod;
			break;
		case ElementType.Chemical:
			Resist_Chemical += mod;
			break;
		case ElementType.Nanite:
			Resist_Nanite += mod;
			break;
		case ElementType.Void:
			Resist_Void += mod;
			break;
		case ElementType.Corruption:
			Resist_Corruption += mod;
			break;
		case ElementType.Security:
			Resist_Security += mod;
			break;
		case ElementType.Deception:
			Resist_Deception += mod;
			break;
		}
	}
	
	override
	public float GetResistance ( ElementType type ) {
		// The effect reports no resistance of its own. Its values reach the character through
		// target.ModResistance instead.
		return 0;
	}
	
	
	override
	public void Start () {
		if ( !isHidden )
		{
			RefreshDescription();
			origDescription = display_description;
		}
		base.Start();
	}
	
	virtual
	public void Negate() {
		// Returning early once removed keeps the target from losing the same resistances twice.
		if (removed)
			return;
		
		CleanParticle();
		removed = true;
		
		// Each nonzero field is subtracted with its sign flipped, which undoes what Init or
		// Refresh added.
		if (target) {
			if (Resist_Energy != 0)
				target.ModResistance(ElementType.Energy, -Resist_Energy);
			if (Resist_Fire != 0)
				target.ModResistance(ElementType.Fire, -Resist_Fire);
			if (Resist_Cryo != 0)
				target.ModResistance(ElementType.Cryo, -Resist_Cryo);
			if (Resist_Chemical != 0)
				target.ModResistance(ElementType.Chemical, -Resist_Chemical);
			if (Resist_Nanite != 0)
				target.ModResistance(ElementType.Nanite, -Resist_Nanite);
			if (Resist_Void != 0)
				target.ModResistance(ElementType.Void, -Resist_Void);
			if (Resist_Corruption != 0)
				target.ModResistance(ElementType.Corruption, -Resist_Corruption);
			if (Resist_Security != 0)
				target.ModResistance(ElementType.Security, -Resist_Security);
			if (Resist_Deception != 0)
				target.ModResistance(ElementType.Deception, -Resist_Deception);
		}
		
		// A Shock effect also ends the shock on the target, but only while the target is alive.
		if (effectType == EffectType.Shock && target && target.GetIsAlive())
			target.ShockEnded();
	}
	
	override
	public void Refresh () {
		// This adds each nonzero field to the target again in the same way as Init. It does not
		// change duration or the removed flag.
		if (target) {
			if (Resist_Energy != 0)
				target.ModResistance(ElementType.Energy, Resist_Energy);
			if (Resist_Fire != 0)
				target.ModResistance(ElementType.Fire, Resist_Fire);
			if (Resist_Cryo != 0)
				target.ModResistance(ElementType.Cryo, Resist_Cryo);
			if (Resist_Chemical != 0)
				target.ModResistance(ElementType.Chemical, Resist_Chemical);
			if (Resist_Nanite != 0)
				target.ModResistance(ElementType.Nanite, Resist_Nanite);
			if (Resist_Void != 0)
				target.ModResistance(ElementType.Void, Resist_Void);
			if (Resist_Corruption != 0)
				target.ModResistance(ElementType.Corruption, Resist_Corruption);
			if (Resist_Security != 0)
				target.ModResistance(ElementType.Security, Resist_Security);
			if (Resist_Deception != 0)
				target.ModResistance(ElementType.Deception, Resist_Deception);
		}
	}
	
	override
	public void Init ( Character tar, Character cas, int amo, int dur ) {
		// The int amount is converted to float and passed to the float overload.
		Init (tar, cas, amo*1f, dur);
	}
	
	override
	public void Init ( Character tar, Character cas, float amo, int dur ) {
		duration = dur;
		amount = amo;
		target = tar;
		caster = cas;
		
		// Resistances here
		if (Resist_Energy != 0)
			target.ModResistance(ElementType.Energy, Resist_Energy);
		if (Resist_Fire != 0)
			target.ModResistance(ElementType.Fire, Resist_Fire);
		if (Resist_Cryo != 0)
			target.ModResistance(ElementType.Cryo, Resist_Cryo);
		if (Resist_Chemical != 0)
			target.ModResistance(ElementType.Chemical, Resist_Chemical);
		if (Resist_Nanite != 0)
			target.ModResistance(ElementType.Nanite, Resist_Nanite);
		if (Resist_Void != 0)
			target.ModResistance(ElementType.Void, Resist_Void);
		if (Resist_Corruption != 0)
			target.ModResistance(ElementType.Corruption, Resist_Corruption);
		if (Resist_Security != 0)
			target.ModResistance(ElementType.Security, Resist_Security);
		if (Resist_Deception != 0)
			target.ModResistance(ElementType.Deception, Resist_Deception);
	}
	
	override
	public float EffectUpdate () {
		// For a Shock effect on a mob, the shock is ended on every EffectUpdate call.
		if (effectType == EffectType.Shock && target != null && target.GetIsMob())
			target.ShockEnded();
		
		return 0;
	}
	
	override
	public void SM_EffectLateUpdate () {
		if (isPersistent)
			return;
		
		if (!isPersistent)
		{
			duration --;
			
			// When the duration reaches zero, the effect stays unless RefreshCheck returns true.
			// On later calls the duration keeps falling below zero.
			if ( duration <= 0 && !RefreshCheck())
				RemoveEffect ();
		}
	}

	override
	public void RemoveEffect () {
		// Negate undoes the resistances before the component is destroyed.
		Negate ();
		Destroy ( this );
	}
}
