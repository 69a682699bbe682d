/*
 * Tracks a prototype caster's accumulated malfunctions: each one adds to errorCount and the
 * displayed list, and the Malfunction_Mod methods keep running stat modifiers on the caster. Each
 * modifier is held as one total; the old total is subtracted, the delta added and the new total
 * reapplied, so ResetMalfunction can undo it with a single opposite call. The HunterKiller,
 * Relentless and ChaosModel passives are looked up lazily on the caster and are given the error
 * count or told to shut down. Shutdown resets everything and destroys the effect a frame later,
 * while RemoveEffect does nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_Malfunction : Effect
{
	public List<MalfunctionItem> malfunctions = new List<MalfunctionItem> ();
	/// <summary>
	/// Base shutdown stun in Time Units before the ChaosModel modifier; the description shows this
	/// base value.
	/// </summary>
	public int stunAmount = 300;
	public int errorCount;
	/// <summary>
	/// ShutdownCheck reports true once errorCount reaches this value.
	/// </summary>
	public int errorMax = 5;
	public float mal_dmgMod;
	public float mal_dmgTakenMod;
	public int mal_tuMod;
	public int mal_accMod;
	public float mal_critMod;
	public float mal_dodgeMod;
	public bool mal_CascadingErrors = false;
	public bool mal_RandomStealth = false;
	public bool mal_CannibalizeCode = false;
	public PASSIVE_HunterKiller hk;
	public PASSIVE_Relentless rl;
	public PASSIVE_ChaosModel cm;

	/// <summary>
	/// When nonzero, Refresh copies it over errorMax.
	/// </summary>
	public int DEBUG_errorMax;

	private PASSIVE_Prototype proto;

	/// <summary>
	/// Base stun plus the ChaosModel modifier; a caster with no PASSIVE_ChaosModel has no
	/// modifier.
	/// </summary>
	public virtual int GetStunAmount()
	{
		// For example, a base of 300 with a modifier of -50 gives 250.
		return stunAmount + (CM() ? CM().GetStunMod() : 0);
	}

	public virtual int GetMalfunctionCount()
	{
		return errorCount;
	}

	public override void Init()
	{
		internal_name = "PROTOTYPE_MALFUNCTION";
		// caster must be set before Init, since this lookup and each stat update go through it;
		// proto stays null when the caster lacks PASSIVE_Prototype.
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
		StartCoroutine (ChaosModelCheck ());
	}

	/// <summary>
	/// Make sure the Chaos Model Buff is active even if it was acquired after these errors.
	/// </summary>
	/// <returns>The chaos model check.</returns>
	private IEnumerator ChaosModelCheck (){
		bool alive = true;
		// Waits one frame before checking the caster, so the buff receives the count as it stands
		// then.
		yield return null;
		if (caster && caster.GetIsAlive () == alive && CM ())
			CM ().ApplyBuff (errorCount);
	}

	private PASSIVE_ChaosModel CM(){
		// Caches the component once found; while it is missing, each call searches again.
		if (!cm)
			cm = caster.gameObject.GetComponent(typeof(PASSIVE_ChaosModel)) as PASSIVE_ChaosModel;
		return cm;
	}

	private PASSIVE_HunterKiller HK(){
		if (!hk)
			hk = caster.gameObject.GetComponent(typeof(PASSIVE_HunterKiller)) as PASSIVE_HunterKiller;
		return hk;
	}

	private PASSIVE_Relentless RL(){
		if (!rl)
			rl = caster.gameObject.GetComponent(typeof(PASSIVE_Relentless)) as PASSIVE_Relentless;
		return rl;
	}

	public override void Start ()
	{
		Refresh ();
		base.Start ();
	}

	public virtual bool ShutdownCheck ()
	{
		// With errorMax 5, four errors return false and the fifth returns true.
		if (errorCount >= errorMax)
			return true;
		return false;
	}

	public override void SM_CombatOver ()
	{
		bool alive = true;
		// Hands the current malfunctions to the prototype passive after combat, only while its
		// character is alive.
		if (proto && proto.character && proto.character.GetIsAlive () == alive)
			proto.CopyMalfunctions (this);
	}

	public override void Refresh ()
	{
		if (DEBUG_errorMax != 0)
			errorMax = DEBUG_errorMax;
		display_name = "MALFUNCTION";
		if (errorCount == 1)
			display_description = "You have 1 malfunction. ";
		else
			display_description = "You have " + errorCount + " malfunctions. ";
		display_description += "After " + errorMax + " malfunctions, you must shutdown to recover.";
		display_description += "\nShutdown will Stun you for " + stunAmount + " Time Units while you reboot. " ;
		display_description += "\n\n";
		for (int i = 0; i < malfunctions.Count; i++) {
			MalfunctionItem mi = malfunctions [i];
			if (mi != null) {
				// Titles get a rich-text color tag; null entries are skipped.
				display_description += "<color=#feaf35>" + mi.Title + "</color> : " + mi.Description + "\n";
			}
		}
		// Keeps the prototype's count in step with errorCount.
		if (proto)
			proto.malfunctionCount = errorCount;
	}

	public virtual void AddMalfunction_Display (string t, string d){
		// Relentless and, when present, ChaosModel receive the new count, so the third call passes
		// 3.
		errorCount += 1;
		MalfunctionItem m = new MalfunctionItem ();
		m.Title = t;
		m.Description = d;
		malfunctions.Add (m);
		RL ().ApplyBuff (errorCount);
		if (CM ())
			CM ().ApplyBuff (errorCount);
		Refresh ();
	}

	public override void TargetDied (Character t)
	{
		Shutdown ();
	}

	/// <summary>
	/// Clears the stats before the three passives shut down; the effect itself is destroyed a frame
	/// later.
	/// </summary>
	public override void Shutdown() {
		ResetMalfunction ();
		HK ().Shutdown ();
		RL ().Shutdown ();
		CM ().Shutdown ();
		StartCoroutine (WipeEffect ());
	}
	public virtual IEnumerator WipeEffect() {
		yield return null;
		Destroy (this);
	}

	public virtual void ResetMalfunction ()
	{
		// Each applied total is subtracted and zeroed, so stats are reversed only once. Stats and
		// flags are cleared only while the caster is alive, but the list and count are cleared
		// either way and destruction is queued.
		bool alive = true;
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
			mal_CascadingErrors = false;
			mal_RandomStealth = false;
			mal_CannibalizeCode = false;
		}
		malfunctions = new List<MalfunctionItem> ();
		errorCount = 0;
		StartCoroutine (ChaosModelCheck ());
		if (this)
			StartCoroutine(WipeEffect());
	}

	public override void RemoveEffect() {}//Malfunctions do not get cleared in combat so do not remove it in this way.

	//Malfunction Bonuses and Penalties
	//Damage Given
	public override void Malfunction_ModDamage (float a)
	{
		// Removes the old total, adds a and applies the new total: from 0.1 with a of 0.05 the
		// caster gets -0.1 then +0.15, a net change of 0.05.
		if (mal_dmgMod != 0)
			caster.UpdateDamageMod (-mal_dmgMod);
		mal_dmgMod += a;
		caster.UpdateDamageMod (mal_dmgMod);
	}
	//Damage Taken
	public override void Malfunction_ModDamageTaken (float a)
	{
		if (mal_dmgTakenMod != 0)
			caster.UpdateDamageTakenMod (-mal_dmgTakenMod);
		mal_dmgTakenMod += a;
		caster.UpdateDamageTakenMod (mal_dmgTakenMod);
	}
	//Hit Chance/Accuracy 
	public override void Malfunction_ModAccuracy (float a)
	{
		if (mal_accMod != 0)
			caster.UpdateHitChanceMod (-mal_accMod);
		// Kept as an int, so the float sum truncates toward zero: 3 + 2.7 gives 5.
		mal_accMod = (int)(mal_accMod + a);
		caster.UpdateHitChanceMod (mal_accMod);
	}
	//TU Cost
	public override void Malfunction_ModTuCost (int a)
	{
		if (mal_tuMod != 0)
			caster.UpdateTuCostMod (-mal_tuMod);
		mal_tuMod += a;
		caster.UpdateTuCostMod (mal_tuMod);
	}
	//Crit Chance
	public override void Malfunction_ModCrit (float a)
	{
		if (mal_critMod != 0)
			caster.UpdateCritMod (-mal_critMod);
		mal_critMod += a;
		caster.UpdateCritMod (mal_critMod);
	}
	//Dodge Chance
	public override void Malfunction_ModDodge (float a)
	{
		if (mal_dodgeMod != 0)
			caster.UpdateDodgeMod (-mal_dodgeMod);
		mal_dodgeMod += a;
		caster.UpdateDodgeMod (mal_dodgeMod);
	}

	public override void Malfunction_Set_Flag(string s, bool a){
		// Unknown names fall to the default case and change nothing.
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
