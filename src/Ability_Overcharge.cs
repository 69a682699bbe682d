/*
 * Casts a team buff: Execute plays the visual and sound, waits, then starts one coroutine per
 * ally. Each coroutine gives the ally a fresh overshield effect and refills shield pips one at a
 * time. Rank sets the restore fraction, absorb boost and damage boost, and rank 3 also runs
 * HackerOptimization. The buffs list holds the effects from the latest cast, so a new cast or
 * EffectEnded removes them all, and delay sums the pip animation time that is passed to Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Ability_Overcharge : Ability
{
	private float shieldRestore;
	private float shieldBoost;
	private float dmgBoost;
	private float delay;
	/// <summary>
	/// Filled by DoShieldRecharge and emptied by DestroyEffects.
	/// </summary>
	private List<EFFECT_Hacker_Overshield> buffs;
	
	public GameObject p_overcharge;
	
	public Ability_Overcharge()
	{
		buffs = new List<EFFECT_Hacker_Overshield>();
	}
	
	public override void Init()
	{
		_name = "Overcharge";
		_cooldown = 6;
		_tuMod = 1f;
		_abilityCanCrit = false;
		_abilityCanMiss = false;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share stats, and values above 3 match no case and keep the previous
		// numbers.
		switch (points)
		{
			case 0: case 1:
				shieldRestore = 0.3f;
				shieldBoost = 0.5f;
				dmgBoost = 0.1f;
				break;
			case 2:
				shieldRestore = 0.45f;
				shieldBoost = 0.75f;
				dmgBoost = 0.15f;
				break;
			case 3:
				shieldRestore = 0.5f;
				shieldBoost = 1f;
				dmgBoost = 0.2f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		var text = string.Empty;
		text += "All allies ";
		if (PointsInvested() >= 2) text += "boost damage dealt " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + ", ";
		text += "regenerate " + lC + Mathf.Round(shieldRestore * 100) + "%" + lCe + " of their shields";
		if (PointsInvested() >= 2) text += ", "; else text += " ";
		text += "and damage absorbed by shields is boosted " + lC + Mathf.Round(shieldBoost * 100) + "%" + lCe + ". ";
		text += "\n\n" + _name + " lasts until the Hacker’s next turn. ";
		if (PointsInvested() >= 3) text += "\n\n" + optiText;
		return text;
	}
	
	public override string GetMenuText()
	{
		var text = GetDescriptiveText();
		if (PointsInvested() < 1) text += "\n" + _rankTwoTextPreview + lG + "Boost damage allies deal " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
		if (PointsInvested() < 2) text += "\n" + _rankThreeTextPreview + lG + optiTextPreview + lCe;
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		var text = string.Empty;
		text += "Allies regenerate " + lC + Mathf.Round(shieldRestore * 100) + "%" + lCe + " shields";
		if (PointsInvested() >= 2) text += ", boost damage dealt " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + ",";
		text += " and boost damage absorbed " + lC + Mathf.Round(shieldBoost * 100) + "%" + lCe + ". ";
		if (PointsInvested() == 1) text += "\n" + _rankTwoText + lC + "Boost damage allies deal " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
		if (PointsInvested() == 2) text += "\n" + _rankThreeText + lC + optiText + lCe;
		return text;
	}
	
	public override int GetTuCost()
	{
		// The weapon cost is scaled by _tuMod and rounded to steps of five before the caster
		// modifier is added, e.g. cost 50 with mod 1 gives 10*5=50; the result is floored at 5.
		var tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tu < 5) tu = 5;
		return tu;
	}
	
	private float GetShieldBoost()
	{
		return shieldBoost;
	}
	
	private int GetShieldRecharge(Character c)
	{
		var restore = 1;
		// Restores a fraction of the maximum, e.g. max 12 at 0.3 gives 3.6, rounded to 4, and
		// never less than 1.
		restore = (int)Mathf.Round(c.Inventory.GetShield().MaxCapacity * shieldRestore);
		if (restore < 1) restore = 1;
		return restore;
	}
	
	private IEnumerator DoShieldRecharge(Character c)
	{
		var shield = c.Inventory.GetShield();
		var restore = GetShieldRecharge(c);
		// Clamped to the missing capacity, e.g. current 8, max 10 and restore 4 give 2, which can
		// also give 0 on a full shield.
		if (shield.CurrentCapacity + restore > shield.MaxCapacity) restore = shield.MaxCapacity - shield.CurrentCapacity;

		// This runs before the first yield, and StartCoroutine runs the body up to that point at
		// once, so every ally's time is added before Execute calls Complete(delay).
		delay += restore * .2f;
		
		var e = c.gameObject.GetComponent<EFFECT_Hacker_Overshield>();
		// Any existing overshield on the ally is removed so effects don't stack.
		if (e) e.RemoveEffect();
		
		e = c.gameObject.AddComponent<EFFECT_Hacker_Overshield>();
		// The damage boost is set only from rank 2.
		if (PointsInvested() >= 2) e.dmgBoost = dmgBoost;
		e.reference = this;
		SetHackerDurationRefresh(e);
		e.Init(c, _caster, GetShieldBoost());
		if (e) buffs.Add(e);
		
		// One pip every 0.2 s matches the 0.2 per pip added to delay, and the loop also stops
		// early if the shield fills another way.
		while (restore > 0 && shield.CurrentCapacity < shield.MaxCapacity)
		{
			shield.RestorePip(1);
			restore--;
			c.UpdateTab();
			yield return new WaitForSeconds(.2f);
		}
	}
	
	public override void EffectEnded()
	{
		DestroyEffects();
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		var tu = -1;
		
		tu = GetTuCost();
		
		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;
		
		tooltip.text_special.text = "Allies ";
		if (PointsInvested() >= 2) tooltip.text_special.text +=  "boost damage dealt " + Mathf.Round(dmgBoost * 100) + "%, ";
		tooltip.text_special.text += "regenerate " + Mathf.Round(shieldRestore * 100) + "% of their shields";
		if (PointsInvested() >= 2) tooltip.text_special.text += ",";
		tooltip.text_special.text += " and damage absorbed by shields is boosted " + Mathf.Round(GetShieldBoost() * 100) + "%. ";
		
		tooltipCreated = tooltip;
		return tu;
	}
	
	private void DestroyEffects()
	{
		foreach (var e in buffs)
		{
			if (e)
			{
				e.RemoveEffect();
			}
		}
		// A new list replaces the old one after removal.
		buffs = new List<EFFECT_Hacker_Overshield>();
	}
	
	public override IEnumerator Execute()
	{
		DoChromaEffect();
		PlaySound("event:/abilities/hacker/overcharge");
		
		DestroyEffects();
		DoParticle();
		
		// The pause lets the particle play before shields change, and delay is reset so only this
		// cast's pips count.
		yield return new WaitForSeconds(3.6f);
		delay = 0;
		
		var allies = CombatManagerScript.GetPlayerAndNpcArray();
		for (var z = 0; z < allies.Length; z++)
		{
			if (allies[z]) StartCoroutine(DoShieldRecharge(allies[z]));
		}

		if (PointsInvested() >= 3) HackerOptimization();
		Complete(delay);
	}
	
	private void DoParticle()
	{
		var c = Instantiate(p_overcharge);
	}
}
