/*
 * A combat ability that gives every ally a dodge-boost effect component and may put the caster
 * into stealth. Init sets fixed timing stats, then SetLeveledStats picks the boost, the loss per
 * dodge and the time-unit penalty from points invested; the text and tooltip methods build strings
 * from those fields. Execute removes previously tracked effects, spawns the mist object, waits a
 * second, then attaches a fresh effect to each ally and records it in the shared effects list.
 * AllyDodged, guarded by the adjusting flag, rebuilds every tracked effect with a boost lowered by
 * dodgeLoss and stops once the boost reaches zero. ConcealingMistsTriggered lowers the caster's
 * time units, never below 5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_ConcealingMists : Ability
{
	public Ability_ConcealingMists()

	{
		// SetLeveledStats overwrites stealthDodge for 0 to 3 points, but heal keeps this 0.03
		// value, which is 3% of max health.
		this.stealthDodge = 15;
		this.heal = 0.03f;
	}
	public override void  Init ()
	{
		this._cooldown = 8;
		this._duration = 5;
		this._dmgMod = 0;
		this._tuMod = 2.0f;
		this._name = "Concealing Mist";
		
		this._abilityCanCrit = false;
		
		// Points 0 and 1 share the same values, so an ability with no points still gets rank one
		// stats.
		SetLeveledStats (PointsInvested ());
	}
	
	public override void  SetLeveledStats (int points)
	{
		switch (points)
		{
			case 0:
			case 1:
				this.dodgeBoost = 60;					
				this.dodgeLoss = 10;			
				this.stealthDodge = 5;
				break;
			case 2:
				this.dodgeBoost = 75;					
				this.dodgeLoss = 13;
				this.stealthDodge = 10;
				break;
			case 3:
				this.dodgeBoost = 90;					
				this.dodgeLoss = 15;
				this.stealthDodge = 15;
				break;
			// Point counts above 3 leave the three fields at whatever values they already held.
			default://juuust in case
				break;
		}
	}
	
	public override string GetDescriptiveText ()
	{//the first section ofall text includes the common traits of this ability.
		string message = string.Empty;
		message += "All allies gain the " + this._name + " effect, boosting dodge chance "+lC+this.dodgeBoost+"%"+lCe+" for " + this._duration + " turns. ";
		message += "When an ally with " + this._name + " dodges, ";
		// The heal text only appears from 3 points, matching Execute, which only copies heal into
		// effects at that rank.
		if (this.PointsInvested()>=3)
		{
			message += "they heal for " +lC+ Mathf.Round(this.heal*100) +"%" +lCe+ " of their max health, the boost ";
			message += "is reduced "+lC+this.dodgeLoss+"%"+lCe+" for all allies, and the attacker gains a Combo Point.";
		}
		else
		{
			message += "the boost is reduced "+lC+this.dodgeLoss+"%"+lCe+" for all allies and the attacker gains a Combo Point.";
		}
		message+="\n\nWhen dodge boost is reduced to 0, the effect ends.";
		// The stealth line appears from 2 points, the same threshold at which Execute grants
		// stealth.
		if (this.PointsInvested() >= 2)
			message += "\nYou gain <color=#72caee>Stealth</color> when activating " + this._name + ". ";
		message += "\n" + inStealthText + "When an ally with " + this._name + " dodges, your Time Units are reduced by " + lC+this.stealthDodge+lCe+". ";
		return message;
	}
	
	public override string GetMenuText ()
	{//the first section of all text includes the common traits of this ability.
		string message = GetDescriptiveText ();
		// Preview lines are added below the matching thresholds, so a fully ranked ability shows
		// neither.
		if (this.PointsInvested() < 1)
			message += "\n"+_rankTwoTextPreview+lG+"You gain Stealth when activating " + this._name + ". "+lCe;
		if (this.PointsInvested() < 2)
			message += "\n"+_rankThreeTextPreview+lG+"When an ally with " + this._name + " dodges, they heal for " + Mathf.Round(this.heal*100) + "% of their max health."+lCe;
		return message;
	}
	
	public override string GetMenuText_NextLevel ()
	{//the first section of all text includes the common traits of this ability.
		string message = string.Empty;
		message += this._name + " boosts dodge chance "+lC+this.dodgeBoost+"%"+lCe+". ";		
		message += "On dodge, ";
		message += "the boost is reduced "+lC+this.dodgeLoss+"%"+lCe+". ";
		message += "\n"+inStealthText+"On ally dodge, your Time Units are reduced by " +lC+ this.stealthDodge +lCe+ ". ";
		// Exactly one next-rank line is added: the stealth line at 1 point, or the heal line at 2.
		if (this.PointsInvested() == 1)
			message += "\n"+_rankTwoText+lC+"You gain Stealth when activating " + this._name + ". "+lCe;
		if (this.PointsInvested() == 2)
			message += "\n"+ _rankThreeText +lC+"When an ally with " + this._name + " dodges, they heal for " + Mathf.Round(this.heal*100) + "% of their max health."+lCe;
		
		return message;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = 5;
		tuCost = GetTuCost ();
		
		tooltip.text_TU.text = tuCost.ToString()+" Time Units";
		
		tooltip.text_special.text = "All allies gain " + this.dodgeBoost + "% dodge";
		if (this.PointsInvested() >= 3)
			tooltip.text_special.text += " and you gain Stealth. ";
		else
			tooltip.text_special.text += ". ";
		tooltip.text_special.text += "When an ally dodges, ";
		// A vanished caster changes the title to "Blinding Mists" and adds the time-unit penalty
		// to the text.
		if (this._caster.GetIsVanish())
		{
			tooltip.text_special.text += "your Time Units are reduced, and ";
			tooltip.text_title.text = "Blinding Mists";
		}
		else
		{
			tooltip.text_title.text = this._name;
		}
		tooltip.text_special.text += "dodge decreases for all allies and the enemy gains a Combo Point. ";
		tooltipCreated = tooltip;
		return tuCost;
	}
	
	public override int GetTuCost ()
	{
		// Example: with TUCost 10 and _tuMod 2, 10 / 5 * 2 = 4, rounded to 4, times 5 gives 20,
		// then _casterTuMod is added; results under 5 are raised to 5.
		int tu = (int)(Mathf.Round(this._casterWeapon.TUCost / 5 * this._tuMod) * 5 + this._casterTuMod);
		if (tu < 5)
			tu = 5;
		return tu;
	}
	
	public override IEnumerator Execute()
	{
		this.DoChromaEffect();
		this.adjusting = false;

		// Captured once per cast; AllyDodged reuses it when it rebuilds effects.
		this.stealthMode = this._caster.GetIsVanish();

		if (this.effects != null)
		{
			foreach (EFFECT_ConcealingMists e in this.effects)
			{
				// Unity's boolean check on a component skips entries that were already destroyed.
				if (e)
				{
					e.RemoveEffect();
				}
			}
		}

		this.effects = new List<EFFECT_ConcealingMists>();
		this.PlaySound("event:/abilities/cyber_ninja/concealing_mists");
		
		GameObject attackFog = Instantiate(this.mists);
		
		yield return new WaitForSeconds(1);
		
		Character[] allies = this.CombatManagerScript.GetPlayerAndNpcArray();//has ally or player.
		int index = 0;
		int length = allies.Length;

		while(index < length )
		{
			if (allies[index] != null)
			{
				// Also removes an existing effect on the ally that may not be in this ability's
				// list.
				EFFECT_ConcealingMists effect = allies[index].gameObject.GetComponent<EFFECT_ConcealingMists>();
				if (effect != null)
					effect.RemoveEffect();
				effect = allies[index].gameObject.AddComponent<EFFECT_ConcealingMists>();
				effect.reference = this;
				effect.isBuff = true;
				effect.caster = this._caster;
				effect.target = allies[index];
				effect.duration = this._duration;
				effect.dodgeBoost = this.dodgeBoost;
				effect.dodgeLoss = this.dodgeLoss;
				effect.stealth = this.stealthMode;
				// Below 3 points the effect's heal is left at its own default.
				if (PointsInvested() >= 3)
				{
					effect.heal = this.heal;
				}
				effect.Init();
				effects.Add(effect);
			}
		index++;
		}

		if (this.PointsInvested() >= 2)
		{
			EFFECT_Stealth componentOrDefaultSTEALTH = null;
			// A caster who is not vanished gets a new 2-turn stealth that reports to this ability;
			// a vanished caster's existing stealth is extended by one turn.
			if ((!(this._caster.GetIsVanish())))
			{
				componentOrDefaultSTEALTH = _caster.gameObject.AddComponent<EFFECT_Stealth>();
				componentOrDefaultSTEALTH.duration = 2;
				componentOrDefaultSTEALTH.caster = this._caster;
				componentOrDefaultSTEALTH.target = this._caster;
				componentOrDefaultSTEALTH._dmgBoost = 0;
				componentOrDefaultSTEALTH.reference = this;
				componentOrDefaultSTEALTH.Init();
				componentOrDefaultSTEALTH.AddListener(this);
			}
			else
			{
				componentOrDefaultSTEALTH = _caster.gameObject.GetComponent<EFFECT_Stealth>();
				componentOrDefaultSTEALTH.duration++;
			}
		}
		this.Complete(0.1f);
	}
	
	public virtual void  ConcealingMistDodge(Character t)
	{
		this.AddComboPoint(t);
	}
	
	/// <summary>
	/// The adjusting flag makes calls that arrive while a rebuild is running do nothing, so each
	/// such call is ignored instead of reducing the boost again.
	/// </summary>
	public virtual IEnumerator  AllyDodged(int amount, int duration)
	{
		if ((!(this.adjusting)))
		{
			this.adjusting = true;
			// Waits one frame before tearing down the current effects.
			yield return null;
			if (this.effects != null)
			{
				foreach (EFFECT_ConcealingMists e in this.effects)
				{
					if (e)
					{
						e.RemoveEffect();
					}
				}
			}
			this.effects = new List<EFFECT_ConcealingMists>();
			// Example: a boost of 60 with dodgeLoss 10 becomes 50; at 10 it becomes 0, so no
			// effects are re-added and the mist ends after six reductions.
			amount -= this.dodgeLoss;
			if (amount <= 0)
			{
				this.adjusting = false;
				yield break;
			}
			// Fetches the combat manager if the reference is missing.
			if (!(this.CombatManagerScript))
			{
				this.CombatManagerScript = CombatManager.GetInstance();
			}
			Character[] allies = this.CombatManagerScript.GetPlayerAndNpcArray();
			int index = 0;
			int length = allies.Length;
			while (index < length)
			{
				if (allies[index] != null)
				{
					// Here no existing component is looked up first; only the tracked list was
					// cleared above.
					EFFECT_ConcealingMists effect = allies[index].gameObject.AddComponent<EFFECT_ConcealingMists>();
					effect.reference = this;
					effect.isBuff = true;
					effect.caster = this._caster;
					effect.target = allies[index];
					effect.duration = duration;
					effect.dodgeBoost = amount;
					effect.dodgeLoss = this.dodgeLoss;
					effect.stealth = this.stealthMode;
					if (PointsInvested() >= 3)
					{
						effect.heal = this.heal;
					}
					this.effects.Add(effect);
					effect.Init();
				}
				index++;
			}
			this.adjusting = false;
			yield break;
		}
	}
	
	public virtual void  ConcealingMistsTriggered()
	{
		// Example: 20 time units with stealthDodge 15 drop to 5, and 12 units are also held at 5.
		if (this._caster && this._caster.GetIsAlive())
		{
			int temp = this._caster.GetTu();
			temp-=stealthDodge;
			if (temp < 5)
				temp = 5;
			this._caster.SetTu(temp);
		}
	}
	
	private int dodgeBoost;
	
	private int dodgeLoss;
	
	private int stealthDodge;
	
	public GameObject mists;
	
	private float heal;
	
	/// <summary>
	/// Shared between Execute and AllyDodged; each replaces it with a new list after removing the
	/// old entries.
	/// </summary>
	private List<EFFECT_ConcealingMists> effects;
	
	private bool stealthMode;
	
	/// <summary>
	/// Cleared by Execute and at every exit of AllyDodged after a rebuild starts.
	/// </summary>
	private bool adjusting;
}
