/*
 * Gives every ally a damage boost and damage reduction that scale with how many buffs this
 * ability's caster already has on that ally, and from rank 2 also heals them. Execute removes the
 * previous cast's effects, plays the cast visuals, waits, then adds an EFFECT_MultiCore component
 * to each qualifying ally and records it in buffs. DestroyEffects removes those recorded effects
 * when the effect ends or the ability is cast again. SetLeveledStats maps invested points to
 * per-buff percentages, and the text and tooltip methods read those same fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



#region Class Definitions

[Serializable]
public class Ability_MultiCore : Ability {
	private float dmgBoost;
	private float dmgShield;
	private float heal;
	private List<EFFECT_MultiCore> buffs;
	public GameObject p_cast;
	private bool isChromaing;

	/// <summary>
	/// The heal fraction does not change with rank and is applied per counted buff, but only from
	/// rank 2 on.
	/// </summary>
	public Ability_MultiCore(){ heal = 0.01f;
		buffs = new List<EFFECT_MultiCore>();
	}

	public override void Init() {
		_name = "Multi Core";
		_cooldown = 7;
		
		_tuMod = 1.0f;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points) {
		// Points 0 and 1 share the lowest tier. Any other value leaves both fields unchanged,
		// which is 0 if they were never set.
		switch ( points ) {
		case 0:
		case 1:
			dmgShield = 0.03f;
			dmgBoost = 0.03f;
			break;
		case 2:
			dmgShield = 0.06f;
			dmgBoost = 0.06f;
			break;
		case 3:
			dmgShield = 0.10f;
			dmgBoost = 0.10f;
			break;
		}
	}

	public override string GetDescriptiveText() {
		string text = string.Empty;
		text += "All allies ";
		if (PointsInvested() >= 2)
			text += "heal for " + lC + Mathf.Round(heal*100) + "%" + lCe + " of their max health, ";
		text += "boost damage they deal " + lC + Mathf.Round(dmgBoost*100) + "%" + lCe;
		if (PointsInvested() >= 2)
			text += ", ";
		else
			text += " ";
		text += "and reduce damage taken " + lC + Mathf.Round(dmgShield*100) + "%" + lCe + " for every Hacker buff.";
		text += "\n\n" + _name + " lasts until the Hacker’s next turn. ";

		if (PointsInvested() >= 3)
			text += "\n\n" + optiText;
		return text;	
	}

	public override string GetMenuText() {
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "Heals all allies for " + Mathf.Round(heal*100) + "% of max health for every Hacker buff." + lCe;
		if (PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + optiTextPreview + lCe;
		return text;	
	}

	public override string GetMenuText_NextLevel() {
		string text = string.Empty;
		text += "Boost damage dealt " + lC + Mathf.Round(dmgBoost*100) + "%" + lCe;
		if (PointsInvested() >= 2)
			text += ", heal for " + lC + Mathf.Round(heal*100) + "%" + lCe + " of max health,";
		text += " and reduce damage taken " + lC + Mathf.Round(dmgShield*100) + "%" + lCe + " for every Hacker buff.";

		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "Heals all allies for " + Mathf.Round(heal*100) + "% of max health for every Hacker buff." + lCe;
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + optiText + lCe;
		return text;
	}

	public override int GetTuCost() {
		// The weapon cost is scaled by _tuMod, rounded to a multiple of 5, and then _casterTuMod
		// is added. Any result below 5 is raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (cost < 5)
			cost = 5;
		return cost;
	}

	public override void EffectEnded() {
		this.DestroyEffects();
	}

	public override int GetTooltip ( FloatingTooltipController tooltip ) {
		int cost = -1;
		cost = GetTuCost();
		tooltip.text_TU.text = cost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_special.text = "All allies boost damage dealt " + Mathf.Round(dmgBoost*100) + "%";
		if (PointsInvested() >= 2)
			tooltip.text_special.text += ", heal for " + lC + Mathf.Round(heal*100) + "%" + lCe + " of max health,";
		tooltip.text_special.text += " and reduce damage taken " + Mathf.Round(dmgShield*100) + "% for every Hacker buff.";
		tooltipCreated = tooltip;
		return cost;
	}

	#endregion

	private void DestroyEffects() {
		EFFECT_MultiCore eff;
		// Entries that are null or destroyed are skipped. The list is then replaced so no stale
		// references stay.
		foreach (var e_loopVariable in buffs) {
			eff = e_loopVariable;
			if (eff) {
				eff.RemoveEffect();
			}
		}
		buffs = new List<EFFECT_MultiCore>();
	}

	private void CreateParticle() {
		Game.PlayBattleCamAnim("BattleCam_Hacker_MultiCore");
		GameObject g;
		g = Instantiate<GameObject>(p_cast);
		g.transform.parent = CombatManagerScript.battleCanvas.transform;
		g.transform.localPosition = Vector3.zero;
		g.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Calls DoChromaEffect about every 0.03 seconds until Execute clears isChromaing.
	/// </summary>
	private IEnumerator DoChromaLoop() {
		while (isChromaing)
		{
			yield return new WaitForSeconds(0.03f);
			DoChromaEffect();
		}
	}

	public override IEnumerator Execute() {
		isChromaing = true;
		StartCoroutine(DoChromaLoop());
		// Removing the previous cast's effects first keeps the old stacks from adding to the new
		// ones.
		DestroyEffects();
		CreateParticle();

		PlaySound("event:/abilities/hacker/multicore");
		// Effects are applied only after this 2.5 second delay, once the cast visuals have played.
		yield return new WaitForSeconds(2.5f);
	
		Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();
		int i = 0;
		int allyCount = allies.Length;
		for ( ; i < allyCount; i++) {
			if ( allies[i] ) 
				DoBoost(allies[i]);
		}

		if ( PointsInvested() >= 3 )
			HackerOptimization();

		isChromaing = false;

		Complete(0.1f);
	}
	

	private void DoBoost(Character c) {
		bool visible = true;
		Effect[] effects = c.gameObject.GetComponents<Effect>();
		int numBuffs = 0;
		int i = 0;
		for (i = 0; i < effects.Length; i++) {
			// Only effects from this ability's caster count. An effect counts if either isBuff or
			// showAsBuff is true.
			if ( effects[i] && effects[i].caster && effects[i].caster == _caster ) {
				if ( effects[i].isBuff == visible || effects[i].showAsBuff == visible ) 
					numBuffs++;
			}
		}

		// Capping at 10 limits the result: at rank 3, ten buffs give a 100% boost and a shield
		// value of -1.0.
		if ( numBuffs > 10 )
			numBuffs = 10;

		// An ally with no counted buffs gets no effect and no heal.
		if ( numBuffs > 0 ) {
			EFFECT_MultiCore e = c.gameObject.AddComponent<EFFECT_MultiCore>();
			e.reference = this;
			e.stack = numBuffs;
			e.dmgBoost = dmgBoost * numBuffs;
			e.dmgShield = -dmgShield * numBuffs;

			SetHackerDurationRefresh (e);
			e.Init(c, _caster);
			buffs.Add(e);

			// The heal is rounded up per buff and then multiplied. For max health 250 with 4
			// buffs: ceil(2.5) = 3, and 3 × 4 = 12.
			if ( PointsInvested() >= 2 )
				c.RestoreHealth((int)(Mathf.Ceil(c.GetMaxHealth()*heal)*numBuffs), _name); 

			return;
		}
	}
}
