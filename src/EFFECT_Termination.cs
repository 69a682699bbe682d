/*
 * Termination Mode buff for the prototype. Init clears the caster's malfunctions through
 * PASSIVE_Prototype and, when improved, turns the count in mals into a damage-taken reduction kept
 * in shield. The first incoming death triggers the prototype shutdown and returns a heal scaled by
 * max health, and the late update counts the duration down to removal.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_Termination : Effect
{
	public float shutdownHeal;
	public float dmgShield;
	public int mals;
	public PASSIVE_Prototype proto;

	public bool isImproved;

	private float shield;
	private bool triggered;

	public override void Init()
	{
		internal_name = "PROTOTYPE_TERMINATION";
		if(!proto)
			proto = caster.gameObject.GetComponent(typeof(PASSIVE_Prototype)) as PASSIVE_Prototype;
		if (proto)
			proto.CleanseMalfunctions ();
		//Improvement is loss of Malfunctions for better damage taken mod.
		if (isImproved && mals > 0) {
			// mals 4 with dmgShield 0.05 gives shield -0.2, shown as 20% and subtracted back on
			// removal.
			shield = -(mals * dmgShield);
			caster.UpdateDamageTakenMod (shield);
		}
		Refresh ();
	}

	public override int IncomingStun (EFFECT_Stun e){
		if (!isImproved)
			return 0;
		return 1000000;
	}

	public override int IncomingDeath (Character c)
	{
		// triggered lets this fire only once per effect: shutdownHeal 0.25 on 400 max health
		// returns 100.
		if (!triggered && caster) {
			triggered = true;
			if (proto)
				proto.TriggerProtoShutdown ();
			int b = (int)Mathf.Round (shutdownHeal * caster.GetMaxHealth ());
			return b;
		}
		return 0;
	}

	public override void Start ()
	{
		Refresh ();
		base.Start ();
	}

	public override float EffectUpdate ()
	{
		return 0f;
	}

	public override void SM_EffectLateUpdate ()
	{
		duration -= 1;
		if (duration <= 0)
			RemoveEffect ();
	}
	
	public override void Refresh ()
	{
		showAsBuff = true;
		display_name = "Termination Mode";
		display_description = "You do not feel pity or remorse or fear and absolutely will not stop. Ever. ";
		if (isImproved) {
			display_description += "\nAll damage taken reduced " + Mathf.Round (Mathf.Abs (shield) * 100) + "%. ";
		}
	}

	public override void RemoveEffect() {
		if (isImproved && shield != 0)
			caster.UpdateDamageTakenMod (-shield);
		Destroy (this);
	}
}
