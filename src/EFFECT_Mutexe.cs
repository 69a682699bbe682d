/*
 * Timed buff holding the same stat modifiers and flags as the malfunction effect. Init applies any
 * nonzero modifiers to the caster, the late update counts the duration down and rebuilds the
 * description, and removal reverses the modifiers through NegateBuffs while the caster is alive.
 * Its Malfunction_Mod overrides subtract the current total from the caster and change the stored
 * field, without applying the new total.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_Mutexe : Effect
{
	/// <summary>
	/// Nonzero values present at Init are applied to the caster there and reversed by NegateBuffs.
	/// </summary>
	public float mal_dmgMod;
	public float mal_dmgTakenMod;
	public int mal_tuMod;
	public int mal_accMod;
	public float mal_critMod;
	public float mal_dodgeMod;
	public bool mal_CascadingErrors = false;
	public bool mal_RandomStealth = false;
	public bool mal_CannibalizeCode = false;

	private PASSIVE_Prototype proto;

	public bool isImproved;

	public override void Init()
	{
		internal_name = "PROTOTYPE_MUTEXE";
		// caster must be set before Init; proto stays null if the caster lacks PASSIVE_Prototype.
		proto = caster.gameObject.GetComponent(typeof(PASSIVE_Prototype)) as PASSIVE_Prototype;
		//Handle any pre-build malfunctions as they will not call Malfunction_Other
		if (mal_dmgMod != 0)
			caster.UpdateDamageMod (mal_dmgMod);
		if (mal_dmgTakenMod != 0)
			caster.UpdateDamageTakenMod (mal_dmgTakenMod);
		if (mal_accMod != 0)
			caster.UpdateHitChanceMod (mal_accMod);
		if (mal_tuMod != 0)
			caster.UpdateTuCostMod (mal_tuMod);
		if (mal_critMod != 0)
			caster.UpdateCritMod (mal_critMod);
		if (mal_dodgeMod != 0)
			caster.UpdateDodgeMod (mal_dodgeMod);
		Refresh ();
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
		// At zero the modifiers are reversed and the effect is destroyed; otherwise the text shows
		// the new count.
		duration -= 1;
		if (duration <= 0)
			RemoveEffect ();
		else
			Refresh ();
	}
	
	public override void Refresh ()
	{
		showAsBuff = true;
		display_name = "Mut.exe";
		// Rebuilt from scratch on each call, so only nonzero modifiers and set flags are listed.
		display_description = "What have you become?! " + duration + " turn duration. ";
		//Buffs
		if (mal_dmgMod != 0)
			display_description += "\nAll damage caused increased by " + Mathf.Round (mal_dmgMod * 100) + "%. ";
		if (mal_dmgTakenMod != 0)
			display_description += "\nAll damage taken decreased by " + Mathf.Round (Mathf.Abs (mal_dmgTakenMod) * 100) + "%. ";
		if (mal_accMod != 0)
			display_description += "\nHit chance increased by " + Mathf.Round (Mathf.Abs(mal_accMod)) + "%. ";
		if (mal_tuMod != 0)
			display_description += "\nCost of all actions reduced by " + Mathf.Round (Mathf.Abs(mal_tuMod)) + " Time Units. ";
		if (mal_critMod != 0)
			display_description += "\nChance of critical hit increased by " + Mathf.Round (Mathf.Abs (mal_critMod * 100)) + "%. ";
		if (mal_dodgeMod != 0)
			display_description += "\nChance to dodge increased by " + Mathf.Round (Mathf.Abs (mal_dodgeMod)) + "%. ";
		//Flags
		if (mal_RandomStealth)
			display_description += "\nChance to randomly enter Stealth at the end of your turn. ";
		if (mal_CannibalizeCode)
			display_description += "\nChance to heal when enemies are killed. ";
	}

	public virtual void NegateBuffs ()
	{
		bool alive = true;
		// Each nonzero total is subtracted and zeroed, so a repeat call changes nothing; nothing
		// happens with a missing or dead caster.
		if(caster && caster.GetIsAlive() == alive){
			if (mal_dmgMod != 0) {
				caster.UpdateDamageMod (-mal_dmgMod);
				mal_dmgMod = 0;
			}
			if (mal_dmgTakenMod != 0) {
				caster.UpdateDamageTakenMod (-mal_dmgTakenMod);
				mal_dmgTakenMod = 0;
			}
			if (mal_accMod != 0) {
				caster.UpdateHitChanceMod (-mal_accMod);
				mal_accMod = 0;
			}
			if (mal_tuMod != 0) {
				caster.UpdateTuCostMod (-mal_tuMod);
				mal_tuMod = 0;
			}
			if (mal_critMod != 0) {
				caster.UpdateCritMod (-mal_critMod);
				mal_critMod = 0;
			}
			if (mal_dodgeMod != 0) {
				caster.UpdateDodgeMod (-mal_dodgeMod);
				mal_dodgeMod = 0;
			}
		}
	}

	public override void RemoveEffect() {
		bool alive = true;
		if(caster && caster.GetIsAlive() == alive)
			NegateBuffs ();
		// Destroy runs even with a dead caster, leaving its modifiers as they are.
		Destroy (this);
	}

	//Malfunction Bonuses and Penalties
	//Damage Given
	public override void Malfunction_ModDamage (float a)
	{
		if (mal_dmgMod != 0)
			caster.UpdateDamageMod (-mal_dmgMod);
		// For example, from 0.1 with a of 0.05, the caster loses 0.1 and the field becomes 0.15.
		mal_dmgMod += a;
	}
	//Damage Taken
	public override void Malfunction_ModDamageTaken (float a)
	{
		if (mal_dmgTakenMod != 0)
			caster.UpdateDamageTakenMod (-mal_dmgTakenMod);
		mal_dmgTakenMod += a;
	}
	//Hit Chance/Accuracy 
	public override void Malfunction_ModAccuracy (float a)
	{
		if (mal_accMod != 0)
			caster.UpdateHitChanceMod (-mal_accMod);
		// The float sum truncates toward zero when stored as an int: 3 + 2.7 gives 5.
		mal_accMod = (int)(mal_accMod + a);
	}
	//TU Cost
	public override void Malfunction_ModTuCost (int a)
	{
		if (mal_tuMod != 0)
			caster.UpdateTuCostMod (-mal_tuMod);
		mal_tuMod += a;
	}
	//Crit Chance
	public override void Malfunction_ModCrit (float a)
	{
		if (mal_critMod != 0)
			caster.UpdateCritMod (-mal_critMod);
		mal_critMod += a;
	}
	//Dodge Chance
	public override void Malfunction_ModDodge (float a)
	{
		if (mal_dodgeMod != 0)
			caster.UpdateDodgeMod (-mal_dodgeMod);
		mal_dodgeMod += a;
	}

	public override void Malfunction_Set_Flag(string s, bool a){
		// Unknown names change nothing.
		switch (s) {
			//Unstable Code
		case "CascadingErrors":
			mal_CascadingErrors = a;
			break;
			//Anomaly Detected
		case "RandomStealth":
			mal_RandomStealth = a;
			break;
			//Code Cannibalizer
		case "CannibalizeCode":
			mal_CannibalizeCode = a;
			break;
		default:
			break;
		}
	}
}
