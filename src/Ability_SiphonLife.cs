/*
 * Implements a void-energy ability that spends void energy and puts a damage-over-time effect on
 * one enemy, or on every enemy while the caster has a PowerOverwhelming effect. SetLeveledStats
 * sets damage, healing, duration and cost from the invested points. GetTooltip and
 * RequirementsAreMet check the void cost and shields. Execute spends the energy, rolls hits and
 * calls ApplyEffect, which replaces any existing siphon effect on the target. VictimDied and
 * ApplyRegen are public entry points that spread the effect to neighbouring slots and grant
 * regeneration. ApplyEffect reads the ve value cached by Execute, so its damage scales with the
 * energy held before the cost was paid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_SiphonLife : Ability {

	/// <summary>
	/// Regeneration given by the effect, as a fraction of health; 0.02 is shown as 2% in the text.
	/// </summary>
	private float heal;
	private int voidGain;

	public GameObject p_siphon;

	/// <summary>
	/// Passed to the effect only at rank 3 or higher.
	/// </summary>
	private float detonate;

	/// <summary>
	/// Cached void energy; GetTooltip, RequirementsAreMet and Execute overwrite it before damage is
	/// calculated.
	/// </summary>
	private int ve;
	private string _useReqMetTextA;
	private EFFECT_PowerOverwhelming PO;



	public Ability_SiphonLife () {
		heal = 0.02f;
		detonate = 2;
	}

	public override void Init () {
		_name = "Siphon Life";
		_tuMod = 1.0f;
		_dmgMod = 0;
		_cooldown = 3;
		_duration = 5;
		voidCost = 30;
		// Runs after the base values above, so the leveled damage, cost and duration replace them.
		SetLeveledStats (PointsInvested ());

		_abilityCanCrit = false;

		_useReqMetTextA = _name + " cannot penetrate shields";
		// Uses the cost set by SetLeveledStats, so the requirement text follows the rank.
		_useReqMetText = "Requires " + voidCost + " Void Energy";
	}

	public override void SetLeveledStats (int points) {
		// Ranks 0 and 1 share the same values. A point count outside 0 to 3 leaves the previous
		// values in place.
		switch (points) {
		case 0:
			_dmgMod = 0.03f;
			heal = 0.02f;
			_duration = 3;
			voidGain = 3;
			voidCost = 30;
			break;
		case 1:
			_dmgMod = 0.03f;
			heal = 0.02f;
			_duration = 3;
			voidGain = 3;
			voidCost = 30;
			break;
		case 2:
			_dmgMod = 0.04f;
			heal = 0.03f;
			voidGain = 4;
			_duration = 4;
			voidCost = 25;
			break;
		case 3:
			_dmgMod = 0.05f;
			heal = 0.05f;
			voidGain = 5;
			_duration = 3;
			voidCost = 20;
			break;
		}
	}



	public override string GetDescriptiveText () {
		string desc = string.Empty;
		desc += "Consume " + vC + VoidCost () + lCe + " " + voidWord + " to deal " + lC + Mathf.Round (_dmgMod * 100) + "%" + lCe + " weapon damage for ";
		desc += "each point of stored " + voidWord + ".\n";
		desc += "Damage from " + _name + " is dealt over " + lC + _duration + lCe +  " turns.\n\n";
		desc += "When " + _name + " deals damage, gain " + vC + voidGain + lCe + " " + voidWord + " and ";
		if (PointsInvested () >= 3)
			desc += "all allies gain ";
		desc += regenWord + ", healing " + lC + Mathf.Round (heal * 100) + "%" + lCe + " health at the start of ";
		if (PointsInvested () >= 3)
			desc += "their turn.";
		else
			desc += "your turn.";
		desc += " " + _name + " cannot penetrate shields.";
		if (PointsInvested () >= 2)
			desc += "\n\nTargets that die while affected by " + _name + " infect adjacent enemies.";

		return desc;
	}


	public override string GetMenuText () {
		string desc = GetDescriptiveText ();
		if (PointsInvested () < 1)
			desc += "\n" + _rankTwoTextPreview + lG + "Targets that die while affected by " + _name + " infect adjacent enemies." + lCe;
		if (PointsInvested () < 2)
			desc += "\n" + _rankThreeTextPreview + lG + "Regeneration effect also applies to allies." + lCe;

		return desc;
	}

	public override string GetMenuText_NextLevel () {
		string desc = string.Empty;

		desc += "Use " + lC + VoidCost () + lCe + " to deal " + lC + (_dmgMod * 100) + "%" + lCe + " weapon damage for ";
		desc += "each point of energy. ";
		desc += "Regenerate " + lC + Mathf.Round (heal * 100) + "%" + lCe + " of max health and gain " + lC + voidGain + lCe + " " + voidWord + ".";

		if (PointsInvested () == 1)
			desc += "\n\n" + _rankTwoText + lC + "Targets that die while affected by " + _name + " infect adjacent enemies." + lCe;
		if (PointsInvested () == 2)
			desc += "\n\n" + _rankThreeText + lC + "Regeneration effect also applies to allies." + lCe;
		
		return desc;
	}

	public override int GetTuCost () {
		// With a weapon TU cost of 20, a _tuMod of 1 and no caster modifier, 20 / 5 = 4, times 5
		// gives 20 TU; any result below 5 is raised to 5.
		int tuCost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		return tuCost;
	}

	public override int GetTooltip (FloatingTooltipController tooltip) {
		int tuCost = -1;
		tuCost = GetTuCost ();
		PO = _caster.gameObject.GetComponent <EFFECT_PowerOverwhelming>();
		ve = GetVoidEnergy (_caster).GetVoidEnergy ();
		tooltip.text_TU.text = tuCost.ToString () + " " + "Time Units";
		tooltip.text_title.text = _name;
		// Damage figures are shown only when the caster can pay; otherwise the void failure below
		// still runs.
		if (ve >= VoidCost ()) {
			CalculateDamageRange (_dmgMod * ve);
			// The range is split across the duration so the tooltip shows a per-turn value,
			// matching the per-turn division in ApplyEffect.
			dmgMin = dmgMin / _duration;
			dmgMax = dmgMax / _duration;
			tooltip.SetDamageHeader ("DAMAGE PER TURN (" + _duration + " TURNS)");
			if (PO) {
				dmgMin += PO.Calculate_DmgMin (_caster);
				dmgMax += PO.Calculate_DmgMax (_caster);
				// With PowerOverwhelming, that effect's extra damage is added and the header
				// switches to a per-target total.
				tooltip.SetDamageHeader ("TOTAL DAMAGE PER TARGET");
			}
			hC = GetHitChance ();
			string hS = GetHitString (hC);
			tooltip.text_damage.text = Mathf.Round (dmgMin).ToString () + " - " + Mathf.Round (dmgMax).ToString ();
			tooltip.text_hit.text = hS;
			tooltip.text_special.text = "Deals damage over " + _duration + " turns. Grants Regeneration and Void Energy.";
		}
		tooltipCreated = tooltip;
		tooltip.ShowVoidCost (VoidCost ());

		// A single target fails if its shield has any capacity. Under PowerOverwhelming the
		// ability fails only when every target is shielded or missing.
		if (!PO) {
			CombatTargetingScript.CreateElipse (_target, true);
			if (_target.Inventory.GetShield ().CurrentCapacity > 0)
				AbilityFail (_useReqMetTextA);
		} else {
			TargetAllMobs ();
			bool targetable = false;
			foreach (Character c in _targets) {
				if (c && !c.GetIsShielded ()) {
					targetable = true;
					break;
				}
			}
			if (!targetable)
				AbilityFail (_useReqMetTextA);
		}

		// The void check comes last, so its message is the final AbilityFail call when several
		// checks fail.
		if (ve < VoidCost ())
			AbilityFail (_useReqMetText);



		return tuCost;
	}

	public override bool RequirementsAreMet (Character caster, Character target) {
		// Stores the caster so that later calls work with this character.
		_caster = caster;
		ve = GetVoidEnergy (caster).GetVoidEnergy ();
		if (ve < VoidCost ())
			return false;
		else if (target.Inventory.GetShield ().CurrentCapacity > 0)
			return false;
		else
			return true;
	}


	public override IEnumerator Execute () {
		bool hit = true;
		
		// Read before the cost is deducted, so damage scales with the full stored energy.
		ve = GetVoidEnergy (_caster).GetVoidEnergy ();
		GetVoidEnergy (_caster).SM_LoseVoidEnergy (VoidCost ());
		PO = _caster.gameObject.GetComponent <EFFECT_PowerOverwhelming>();
		// TargetAllMobs fills _targets; otherwise a one-item list holds the chosen target.
		if (PO)
			TargetAllMobs (true);
		else {
			_targets = new List <Character>();
			_targets.Add (_target);
		}
		
		PlaySound ("event:/abilities/void_psyker/siphon_life", _target);
		Game.PlayBattleCamAnim ("BattleCam_VoidPsyker_SiphonLife");
		DoChromaEffect ();
		
		yield return new WaitForSeconds (1.5f);

		foreach (Character t in _targets) {
			if (t) {
				// _target is reassigned so each target gets its own hit check and effect. Shielded
				// targets are skipped with no miss.
				_target = t;
				if (!_target.GetIsShielded ()) {
					if (CombatManagerScript.HitCheck (_caster, _target, _hitMod) == hit)
						ApplyEffect (_target);
					else
						DoAbility_Miss (_target, 0);
				}
			}
		}
		
		yield return new WaitForSeconds (0.5f);

		if (PO) {
			// The PowerOverwhelming effect is consumed only after all targets are resolved.
			PO.Consumed ();
			yield return new WaitForSeconds (1);
		}

		Complete (0.1f);
	}

	public virtual void VictimDied (Character t, int damage) {
		if (PointsInvested () < 2)
			return;

		if (!_caster)
			return;
		if (!t)
			return;

		if (!_caster.GetIsAlive ())
			return;

		Character victim = null;
		Character neighbourB = null;
		Character neighbourA = null;

		UpdateMobSlots ();
		victim = t;
		int slot = t.GetSlotId ();
		victim = t;
		neighbourB = null;
		neighbourA = null;

		// Slots 3 and 4 have only one listed neighbour. Other slot numbers infect no one.
		switch (slot) {
		case 0:
			neighbourA = m1;
			neighbourB = m2;
			break;
		case 1:
			neighbourA = m3;
			neighbourB = m0;
			break;
		case 2:
			neighbourA = m0;
			neighbourB = m4;
			break;
		case 3:
			neighbourB = m1;
			break;
		case 4:
			neighbourA = m2;
			break;
		}

		// Dead or shielded neighbours are skipped. Living ones receive the damage passed in, not a
		// new roll.
		if (neighbourA != null && !neighbourA.GetIsAlive ())
			neighbourA = null;
		if (neighbourB != null && !neighbourB.GetIsAlive ())
			neighbourB = null;
		if (neighbourB != null && !neighbourB.GetIsShielded ())
			ApplyEffect (neighbourB, damage);
		if (neighbourA != null && !neighbourA.GetIsShielded ())
			ApplyEffect (neighbourA, damage);
	}

	public virtual void ApplyRegen () {
		// At rank 3, every character in the player and NPC array is healed, with the caster as the
		// source. Below that, only the living caster is healed.
		if (PointsInvested () >= 3) {
			Character[] chars = CombatManagerScript.GetPlayerAndNpcArray ();
			for (var i = 0; i < chars.Length; i++) {
				if (chars [i])
					ApplyRegen (chars [i], _caster, heal);
			}
		} else if (_caster && _caster.GetIsAlive ())
			ApplyRegen (_caster, _caster, heal);
	}

	private void ApplyEffect (Character t) {
		ApplyEffect (t, 0);
	}

	private void ApplyEffect (Character t, int dmg) {
		t.DoFlinch ();
		EFFECT_SiphonLife p = t.GetComponent < EFFECT_SiphonLife >();

		DoScreenShake (0.02f, 0.5f);

		// Any existing siphon effect is removed first, so reapplying refreshes the effect rather
		// than stacking it.
		if (p != null)
			p.RemoveEffect ();

		float d = 0;
		// With a weapon roll of 10, _dmgMod 0.03, 60 void and a caster modifier of 0.5: 10 × 0.03
		// × 60 = 18, plus 9 gives 27, divided over 3 turns gives 9 per turn, with a minimum of 1.
		if (dmg <= 0) {
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			d = Random.Range (dmgMin, dmgMax);
			d = d * _dmgMod * ve;
			d = d + (d * _casterDmgMod);
			d = d / _duration;
			if (d < 1)
				d = 1;
		} else
			d = (dmg);
		p = t.gameObject.AddComponent < EFFECT_SiphonLife >();
		p.cms = CombatManagerScript;
		if (PointsInvested () >= 3)
			p.detonate = detonate;
		// Gives the new effect a reference to this ability instance.
		p.reference = this;
		p.Init (t, _caster, d, _duration, voidGain, heal);
		if (p_siphon)
			p.SpawnParticle (p_siphon, t);
	}




}
