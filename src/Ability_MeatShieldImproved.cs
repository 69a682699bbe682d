/*
 * An upgradable attack ability: the caster strikes the chosen target and up to two neighbouring
 * slots, taunts each one it hits, then gains a shield effect. GetTooltip works out the neighbours
 * into target_left and target_right and marks them, and Execute later reads those fields through
 * AoeAttack, so the tooltip path must run before Execute. The number of points invested decides
 * the damage multiplier, whether the shield carries a barrier (two or more points) and whether it
 * can regenerate (three points). The text methods build their strings from the same fields that
 * Execute uses.
 */
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;

[Serializable]
public class Ability_MeatShieldImproved : Ability
{
	/// <summary>
	/// Defaults that hold for every rank; SetLeveledStats later sets weaponDamageBarrier again but
	/// does not touch shieldDuration or shieldRegenChance.
	/// </summary>
	public Ability_MeatShieldImproved() {
		this._critResistance = 0.5f;
		this.shieldDuration = 3;
		this.shieldRegenChance = 40;
		this.weaponDamageBarrier = 0.2f;
	}

	public override void Init()
	{
		this._name = "Meat Shield";
		this._cooldown = 4;
		this._tuMod = 0.5f;
		this._duration = 1;
		this._useCasterWeapon = true;
		// Sets _dmgMod, which the damage, text and tooltip methods all read, so Init has to run
		// before any of them.
		this.SetLeveledStats(this.PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// A point count outside 0 to 3 matches no case, so the fields keep their earlier values.
		// For example, 2 points gives _dmgMod 0.45, which the text shows as 45%.
		switch (points)
		{
		case 0:
		case 1:
			this.weaponDamageBarrier = 0.2f;
			this._dmgMod = 0.4f;
			break;
		case 2:
			this.weaponDamageBarrier = 0.2f;
			this._dmgMod = 0.45f;
			break;
		case 3:
			this.weaponDamageBarrier = 0.2f;
			this._dmgMod = 0.5f;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		string verb = "attacking";
		if (this._owner.Inventory.GetWeapon().isMelee == true)
		{
			verb = "swinging";
		}
		// This check runs after the melee one, so a weapon that is both melee and ranged is
		// described as "firing".
		if (this._owner.Inventory.GetWeapon().isRanged == true)
		{
			verb = "firing";
		}

		text = ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "Charge forward " + verb + " wildly at up to 3 targets, dealing " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage to each and ") : ("Charge forward " + verb + " wildly at up to 3 targets, dealing " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage to each and "));
		text = ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "do some yelling to " + this.tauntWord + " damaged enemies for 1 turn.") : ("do some yelling to " + this.tauntWord + " damaged enemies for 1 turn."));
		// The shield paragraph appears from 2 points; the regeneration clause is added only at 3
		// points.
		if (this.PointsInvested() >= 2)
		{
			text = ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "\n\nYou also gain an overshield that absorbs " + lC + Mathf.Round(this.weaponDamageBarrier * 100f) + "%" + lCe + " of your weapon damage for " + this.shieldDuration + " turns") : ("\n\nYou also gain an overshield that absorbs " + lC + Mathf.Round(this.weaponDamageBarrier * 100f) + "%" + lCe + " of your weapon damage for " + this.shieldDuration + " turns"));
			// At 2 points the sentence ends with a period. At 3 points the regen chance is added
			// instead, so 40 shows as "40% chance".
			text = ((this.PointsInvested() < 3) ? (text + ".") : ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + " and a " + lC + Mathf.Round(this.shieldRegenChance) + "%" + lCe + " chance to regenerate shields when damaged.") : (" and a " + lC + Mathf.Round(this.shieldRegenChance) + "%" + lCe + " chance to regenerate shields when damaged.")));
		}

		return text;
	}

	public override string GetMenuText()
	{
		string text = this.GetDescriptiveText();
		// Previews of ranks not yet reached: with 0 points both the rank-two and rank-three lines
		// are added, with 1 point only rank three, and from 2 points neither.
		text = ((this.PointsInvested() < 1) ? ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "\n" + this._rankTwoTextPreview + lG + "Gain an overshield that absorbs up to " + Mathf.Round(this.weaponDamageBarrier * 100f) + "% of your weapon damage for " + this.shieldDuration + " turns." + lCe) : ("\n" + this._rankTwoTextPreview + lG + "Gain an overshield that absorbs up to " + Mathf.Round(this.weaponDamageBarrier * 100f) + "% of your weapon damage for " + this.shieldDuration + " turns." + lCe)) : text);
		text = ((this.PointsInvested() < 2) ? ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "\n" + this._rankThreeTextPreview + lG + "Gain a " + Mathf.Round(this.shieldRegenChance) + "% chance to regenerate a shield charge when damaged." + lCe) : ("\n" + this._rankThreeTextPreview + lG + "Gain a " + Mathf.Round(this.shieldRegenChance) + "% chance to regenerate a shield charge when damaged." + lCe)) : text);
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "Deal " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage to each target.") : ("Deal " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage to each target."));
		// The next-rank line is chosen by the current points: 1 point shows the rank-two shield,
		// and 2 points shows the rank-three regen. The damage line uses the _dmgMod already set
		// for the current level.
		text = ((this.PointsInvested() == 1) ? ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "\n" + this._rankTwoText + lC + "Gain an overshield that absorbs up to " + Mathf.Round(this.weaponDamageBarrier * 100f) + "% of your weapon damage for " + this.shieldDuration + " turns." + lCe) : ("\n" + this._rankTwoText + lC + "Gain an overshield that absorbs up to " + Mathf.Round(this.weaponDamageBarrier * 100f) + "% of your weapon damage for " + this.shieldDuration + " turns." + lCe)) : text);
		text = ((this.PointsInvested() != 2) ? text : ((!UnityRuntimeServices.Equals(text, string.Empty)) ? (text + "\n" + this._rankThreeText + lC + "Gain a " + Mathf.Round(this.shieldRegenChance) + "% chance to regenerate a shield charge when damaged." + lCe) : ("\n" + this._rankThreeText + lC + "Gain a " + Mathf.Round(this.shieldRegenChance) + "% chance to regenerate a shield charge when damaged." + lCe)));
		return text;
	}

	public override int GetTuCost()
	{
		// The cost is rounded to a multiple of 5 before the caster modifier is added. For example,
		// TUCost 40 and _tuMod 0.5 give 40/5 = 8, then 8 × 0.5 = 4, then 4 × 5 = 20, plus
		// _casterTuMod.
		int tuCost = (int)(Mathf.Round(this._casterWeapon.TUCost / 5 * this._tuMod) * 5 + this._casterTuMod);
		// The cost never goes below 5, whatever the modifiers are.
		if (tuCost < 5)
		{
			tuCost = 5;
		}

		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		Ability_MeatShieldImproved _MeatShieldImproved = this;
		int tuCost = -1;
		tuCost = this.GetTuCost();
		// This runs before dmgMin and dmgMax are shown on the damage line below.
		this.CalculateDamageRange(this._dmgMod);
		this.hC = this.GetHitChance();
		string hitString = this.GetHitString(this.hC);
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = this._name;
		tooltip.text_damage.text = Mathf.Round(this.dmgMin) + " - " + Mathf.Round(this.dmgMax);
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Taunt up to 3 enemies";
		tooltip.text_special.text = ((this.PointsInvested() < 2) ? (tooltip.text_special.text + ".") : ((this.PointsInvested() < 3) ? (tooltip.text_special.text + " and gain a damage barrier.") : (tooltip.text_special.text + " and gain a damage barrier" + " and a chance to regenerate shields.")));
		this.tooltipCreated = tooltip;
		// Fills target_center, target_left and target_right, and redraws the target ellipses;
		// AoeAttack later attacks these targets.
		_MeatShieldImproved.CalculateSecondaryTargets();
		return tuCost;
	}

	public override IEnumerator Execute()
	{
		// Cleared so that a taunt from an earlier use does not trigger the sound.
		this.taunted = false;

		yield return new WaitForSeconds(0.5f);

		// AoeAttack runs as its own coroutine, and Execute only waits a fixed 0.5 seconds, so
		// taunted reflects only the hits AoeAttack has recorded by that time.
		this.StartCoroutine(this.AoeAttack());

		yield return new WaitForSeconds(0.5f);

		if (this.taunted)
		{
			this.PlaySound("event:/abilities/soldier/as_one");
		}

		this.DoChromaEffect();
		this.DoScreenShake(0.025f, 1);
		EFFECT_MeatShield e = this._caster.gameObject.AddComponent<EFFECT_MeatShield>();
		e.reference = this;
		this.StartCoroutine(e.SpawnParticle(this.meatShieldParticle, this._caster.GetTab()));
		if (this.PointsInvested() >= 2)
		{
			// Barrier equals the weapon's average damage times weaponDamageBarrier; for example,
			// an average of 50 with 0.2 gives 10.
			e.barrierAmount = this._caster.Inventory.GetWeapon().GetAverageDamage() * this.weaponDamageBarrier;
		}
		if (this.PointsInvested() >= 3)
		{
			e.shieldRegenChance = this.shieldRegenChance;
		}
		// _dmgReduction is passed negated, and shieldDuration is passed as the last argument.
		e.Init(this._caster, this._caster, -this._dmgReduction, this.shieldDuration);

		this.Complete(0.1f);
	}

	/// <summary>
	/// The ability reference set in Execute ties the effect back here. The null check also catches
	/// a destroyed component, through Unity's object comparison.
	/// </summary>
	public virtual void MeatRegen(EFFECT_MeatShield e)
	{
		if (!e)
		{
			return;
		}
		this.StartCoroutine(e.SpawnParticle(this.meatShieldParticle, e.caster.GetTab()));
	}

	private IEnumerator AoeAttack()
	{
		int target_center_id = this._target.GetSlotId();

		// Neighbours that died after the tooltip chose them are dropped. The centre target is not
		// checked here.
		if (this.target_right != null && !this.target_right.GetIsAlive())
		{
			this.target_right = null;
		}
		if (this.target_left != null && !this.target_left.GetIsAlive())
		{
			this.target_left = null;
		}

		this._completeDelay = 0.1f;
		// _target is reassigned for each strike, so after this coroutine it holds the last target
		// attacked.
		this._target = this.target_center;
		this.DoWeaponAttack(this._dmgMod, false);
		// _hitTarget is read only after the 0.2-second wait (_completeDelay 0.1 plus 0.1).
		yield return new WaitForSeconds(this._completeDelay + 0.1f);
		if (this._hitTarget)
		{
			this.ApplyTaunt(this._target, this._caster, 1);
			this.taunted = true;
		}
		if (this.target_left != null)
		{
			this._completeDelay = 0.1f;
			this._target = this.target_left;
			this.DoWeaponAttack(this._dmgMod, false);
			yield return new WaitForSeconds(this._completeDelay + 0.1f);
			if (this._hitTarget)
			{
				this.ApplyTaunt(this._target, this._caster, 1);
				this.taunted = true;
			}
		}
		if (this.target_right != null)
		{
			this._completeDelay = 0.1f;
			this._target = this.target_right;
			this.DoWeaponAttack(this._dmgMod, false);
			yield return new WaitForSeconds(this._completeDelay + 0.1f);
			if (this._hitTarget)
			{
				this.ApplyTaunt(this._target, this._caster, 1);
				this.taunted = true;
			}
		}
	}

	/// <summary>
	/// Slot layout: slot 0 pairs with m1 on the right and m2 on the left, slot 1 with m3 and m0,
	/// and slot 2 with m0 and m4. Slot 3 gets only m1 on the left, slot 4 only m2 on the right, and
	/// any other slot gets no neighbours.
	/// </summary>
	private void CalculateSecondaryTargets()
	{
		// The old ellipses are cleared first so that markers from a previous target do not linger.
		CombatTargetingScript.ClearElipseArray();
		this.UpdateMobSlots();
		int slotId = this._target.GetSlotId();
		this.target_center = this._target;
		this.target_left = null;
		this.target_right = null;
		if (slotId == 0)
		{
			CombatTargetingScript.CreateElipse(this.m1, false);
			this.target_right = this.m1;
			CombatTargetingScript.CreateElipse(this.m2, false);
			this.target_left = this.m2;
		}
		else if (slotId == 1)
		{
			CombatTargetingScript.CreateElipse(this.m3, false);
			this.target_right = this.m3;
			CombatTargetingScript.CreateElipse(this.m0, false);
			this.target_left = this.m0;
		}
		else if (slotId == 2)
		{
			CombatTargetingScript.CreateElipse(this.m0, false);
			this.target_right = this.m0;
			CombatTargetingScript.CreateElipse(this.m4, false);
			this.target_left = this.m4;
		}
		else if (slotId == 3)
		{
			CombatTargetingScript.CreateElipse(this.m1, false);
			this.target_left = this.m1;
		}
		else if (slotId == 4)
		{
			CombatTargetingScript.CreateElipse(this.m2, false);
			this.target_right = this.m2;
		}

		// The main target's ellipse is created last, with true, unlike the neighbours' ellipses.
		CombatTargetingScript.CreateElipse(this._target, true);
	}

	/// <summary>
	/// Passed negated to the effect's Init in Execute.
	/// </summary>
	private float _dmgReduction;

	private float _critResistance;

	/// <summary>
	/// Used for the shield effect's length and in every text that mentions the shield's duration in
	/// turns.
	/// </summary>
	private int shieldDuration;

	public int shieldRegenChance;


	public GameObject meatShieldParticle;

	public float weaponDamageBarrier;

	private Character target_center;

	private Character target_left;

	private Character target_right;

	/// <summary>
	/// Set by AoeAttack on any hit and read by Execute to decide whether to play the taunt sound.
	/// </summary>
	private bool taunted;
}
