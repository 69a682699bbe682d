/*
 * Runs a two-step attack that first charges and then strikes every enemy, with the phase field
 * deciding which step the next use performs. Execute starts Charge_Thunderclap in phase 1, which
 * moves the ability to phase 2, attaches a charging effect to the caster and completes without
 * spending the cooldown. In phase 2, Execute starts Prep_Thunderclap, which collects all mobs,
 * runs the malfunction check and then hands off to Use_Thunderclap to deal damage, interrupt
 * channeling, purge buffs and remove shields. Afterwards the phase drops back to 1 unless
 * IsThunderEnhanced holds. Using another ability while charged cancels the charge, and combat
 * start, combat end and the end of berserk reset the phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Ability_Thunderclap : Ability
{
	/// <summary>
	/// Rich-text tags used to colour parts of the menu strings.
	/// </summary>
	private string colorOrange = "<color=#feaf35>";
	private string colorEnd = "</color>";
	private string colorGrey = "<color=grey>";
	/// <summary>
	/// Only raised when isUnitNine is set: it goes true in Execute and false when the attack
	/// finishes or a charge is cancelled.
	/// </summary>
	public bool isChanneling = false;
	public bool isUnitNine = false;
	public Ability_ArmCannon unitNineArmCannon;
	public GameObject Thunderclap_Icon_Particle;

	private float _dmgMod_base = 0f;
	private float _dmgMod_perPoint = 1.0f;

	/// <summary>
	/// Time unit multipliers for the charge and unleash steps; at 1.0 both cost full weapon speed.
	/// </summary>
	private float _chargeTuMod = 1.0f;
	private float _shootTuMod = 1.0f;
	/// <summary>
	/// Number of shields removed from each target that is hit; set by SetLeveledStats.
	/// </summary>
	private int _shieldDmg = 1;
	
	private EFFECT_ThunderclapCharging charger;
	public GameObject thunderParticle;
	
	/// <summary>
	/// 1 means the next use charges; 2 means the next use unleashes.
	/// </summary>
	private int phase = 1;
	
	private PASSIVE_Prototype prototype;
	
	public override void Init ()
	{		
		_name = "Thunderclap";
		_internalName = "PROTO_THUNDERCLAP";
		_cooldown = 1;
		_dmgMod = 0;
		
		_tuMod = _chargeTuMod;
		
		_baseErrorChance = 5;
		
		_abilityCanCrit = false;
		
		TargetsAllEnemies = true;
		
		// Overrides the _dmgMod of 0 set above, but only for 0 to 3 points; any other count
		// matches no case and leaves it at 0.
		SetLeveledStats(PointsInvested());
	}
	
	public override string GetMenuTuText()
	{
		return "Charge : " + GetTuCost(_chargeTuMod) + " Time Units (" + Mathf.Round(_chargeTuMod * 100) + "% weapon speed)\nAttack : " + GetTuCost(_shootTuMod) + " Time Units (" + Mathf.Round(_shootTuMod * 100) + "% weapon speed)";
	}
	
	public override void RefreshDisplay()
	{
		// Enhanced thunder skips the charge step. This method only ever raises the phase and never
		// lowers it.
		if (IsThunderEnhanced())
			phase = 2;
	
		if (phase == 1)
		{
			_name = "Charge Thunderclap";	
			_iconSprite = _defaultSprite;
			_tuMod = _chargeTuMod;
			_abilityCanCrit = false;
		}
		
		if (phase == 2)
		{
			_name = "Unleash Thunderclap";
			_iconSprite = _iconSpriteAlt;
			_tuMod = _shootTuMod;
			_abilityCanCrit = true;
		}
	}
	
	/// <summary>
	/// For example, 2 points gives 150% weapon damage and 3 shields; 0 and 1 points share the base
	/// values.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
				_dmgMod = 1f;
				_shieldDmg = 1;
				break;
				
			case 1:
				_dmgMod = 1f;
				_shieldDmg = 1;
				break;
				
			case 2:
				_dmgMod = 1.5f;		
				_shieldDmg = 3;
				break;
				
			case 3:
				_dmgMod = 2f;
				_shieldDmg = 5;
				break;
		}
	}
	
	public override void AbilityIcon_Exit (AbilityIcon aI)
	{
		if (Proto())
			Proto().UpdateMeter();
	}
	
	public override void AbilityIcon_Enter (AbilityIcon aI)
	{	
		if (Proto())
			Proto().UpdateMeter(_baseErrorChance);
	}
	
	public override void AbilityIcon_Enable (AbilityIcon aI)
	{
		if (phase == 2)
			aI.SpawnParticle(Thunderclap_Icon_Particle);
	}
	
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	
	public override string GetMenuText()
	{
		string text = string.Empty;
		text += "<color=#72caee>1st use:</color> Charge a Thunderclap attack. If Thunderclap is not used next turn, it will reset. \n\n";
		text += "<color=#72caee>2nd use:</color> Unleash a Thunderclap, dealing "+colorOrange+ Mathf.Round(_dmgMod * 100)+"%"+colorEnd+" weapon damage to each enemy, ";
		text += "interrupting channeled attacks, ";
		
		if (_shieldDmg == 1)
			text += "and removing "+colorOrange+_shieldDmg+colorEnd+" shield.";
		else
			text += "and removing "+colorOrange+"1 - "+_shieldDmg+colorEnd+" shields.";
		
		// Covers rank 2 only, because the rank 3 branch repeats the purge line and adds Shock.
		if (PointsInvested() >= 2 && PointsInvested() < 3)
			text += "\n\nThunderclap purges "+colorGrey+"1"+colorEnd+" buff effect from targets. ";
		
		if (PointsInvested() >= 3)
		{
			text += "\n\nThunderclap purges "+colorGrey+"1"+colorEnd+" buff effect from targets. If a buff is purged it will "+shockWord+", reducing Energy ";
			text += "resistance "+colorOrange+Mathf.Round(shockAmount * 100)+"%"+colorEnd+" for "+shockDuration+" turns.";	
		}
		
		
		text += "\n";
		text += errorDisclaimer+_baseErrorChance+"%. ";
		
		// Previews of ranks not yet unlocked, shown in grey.
		if (PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + colorGrey + "Thunderclap purges 1 buff effect from targets. " + colorEnd;
		
		if (PointsInvested() < 2)
		{
			text += "\n" + _rankThreeTextPreview + colorGrey + "If Thunderclap purges a buff it inflicts Shock, reducing Energy ";
			text += "resistance "+Mathf.Round(shockAmount * 100)+"% for "+shockDuration+" turns." + colorEnd;
		}
		
		return text;		
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Deal "+colorOrange+ Mathf.Round(_dmgMod * 100)+"%"+colorEnd+" weapon damage. ";
		text += "Removes up to "+colorOrange+_shieldDmg+colorEnd+" shields.";
		
		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + colorOrange + "Thunderclap purges 1 buff effect from targets. " + colorEnd;
		
		if (PointsInvested() == 2)
		{
			text += "\n" + _rankThreeText + colorOrange + "If Thunderclap purges a buff it inflicts Shock, reducing Energy ";
			text += "resistance "+Mathf.Round(shockAmount * 100)+"% for "+shockDuration+" turns." + colorEnd;
		}
		
		return text;		
	}
	
	public override int GetTuCost(float mod)
	{
		// Divides the weapon's cost into units of 5, scales and rounds them, and then adds the
		// caster modifier. For example, a cost of 40 with mod 0.5 gives 4 units, which is 20 plus
		// the caster modifier. Any result below 5 is raised to 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 + _casterTuMod);
		if (cost < 5)
			cost = 5;
		
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{	
		var t = this;
		int cost = -1;
		
		// Applies the same phase promotion as RefreshDisplay so the cost and text match the
		// enhanced state.
		if (IsThunderEnhanced())
			phase = 2;
	
		if (phase == 1)
			cost = GetTuCost(_chargeTuMod);

		if (phase == 2)
			cost = GetTuCost(_shootTuMod);
		
		// Fills dmgMin and dmgMax, which are shown only in phase 2.
		CalculateDamageRange(_dmgMod);
		
		hC = GetHitChance();
		string hS = GetHitString(hC);
		
		tooltip.text_TU.text = cost.ToString () + " Time Units";
		tooltip.text_title.text = _name;
		
		// Looks up the caster's PASSIVE_Prototype component once and keeps it.
		if (!prototype) prototype = _caster.gameObject.GetComponent <PASSIVE_Prototype>();
		
		tooltipCreated = tooltip;
		
		if (phase == 1)
		{
			tooltip.text_special.text = "Charge Thunderclap. Use next turn to damage enemies, interrupt channeled attacks, and remove shields. ";
			
			if (PointsInvested() >= 2)
			{
				tooltip.text_special.text += "Purges 1 buff";
				if (PointsInvested() >= 3)
					tooltip.text_special.text += " and Shocks on purge.";
				else
					tooltip.text_special.text += ".";
			}
		}		
		
		if (phase == 2)
		{	
			tooltip.text_special.text = "Damage enemies, interrupt channeled attacks, and remove shields. ";
			if (PointsInvested() >= 2)
			{
				tooltip.text_special.text += "Purges 1 buff";
				if (PointsInvested() >= 3)
					tooltip.text_special.text += " and Shocks on purge.";
				else
					tooltip.text_special.text += ".";
			}
			
				
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.SetDamageHeader("DAMAGE PER TARGET");
			tooltip.text_hit.text = hS;
			
			// Marks every mob, which matches TargetsAllEnemies.
			t.CalculateTargets();
		}
		
		return cost;
	}
	
	private void CalculateTargets()
	{
		// Clears earlier ellipses so only the current mobs are marked.
		CombatTargetingScript.ClearElipseArray();
		
		Character[] mobArray = CombatManagerScript.GetMobArray();
		
		for (int i = 0, count = mobArray.Length; i < count; ++i)
			CombatTargetingScript.CreateElipse(mobArray[i], false);

	}
	
	public override IEnumerator Execute ()
	{
		var t = this;
		
		if (isUnitNine)
			isChanneling = true;
		
		if (phase == 1)
		{
			StartCoroutine(Charge_Thunderclap());
			DoChromaEffect(0);
		}
		else if (phase == 2)
		{
			StartCoroutine(t.Prep_Thunderclap());
			DoChromaEffect(1);
		}
			
		// Returns an empty enumerator at once. The started coroutines do the work and call
		// Complete themselves.
		return new object[0].GetEnumerator();
	}
	
	IEnumerator Prep_Thunderclap ()
	{
		// Takes a snapshot of the mobs when the attack starts, so targets that die during the loop
		// stay in the list.
		_targets = new List<Character>();
		_targets.AddRange(CombatManagerScript.GetMobArray());
		
		if (MalfunctionCheck(_baseErrorChance))
		{
			// When the resolution returns true, the attack is dropped before Use_Thunderclap runs,
			// so the phase stays 2 and the charger stays attached.
			if (MalfunctionResolution(this))
			{
				yield return null;
				yield break;
			}
			else
				yield return new WaitForSeconds(GetErrorResolveTime());
		}

		StartCoroutine(Use_Thunderclap());
	}
	
	public virtual IEnumerator Charge_Thunderclap ()
	{
		// The phase is set before the wait, so the next Execute unleashes.
		phase = 2;
		
		CreateMessage(_caster.GetName() + " is charging their Thunderclap attack... ", 1f);
		PlaySound("event:/abilities/prototype/thunderclap_charge");
		
		// The effect is removed again by RemoveEffect, either after the strike or in
		// SM_AbilityUse.
		charger = _caster.gameObject.AddComponent<EFFECT_ThunderclapCharging>();
		charger.reference = this;
		
		yield return new WaitForSeconds(1);	
		
		// Charging skips the cooldown so the strike can follow right away.
		Override_IgnoreCooldown = true;
		Complete(0.1f);
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{		
		// Blocked while the linked arm cannon is channeling.
		if (unitNineArmCannon)
			if (unitNineArmCannon.isChanneling)
				return false;
		
		return true;
	}
	
	public virtual IEnumerator Use_Thunderclap ()
	{	
		var t = this;
		float damage = 0f;
		
		PlaySound("event:/abilities/prototype/thunderclap_atk");
		Game.PlayBattleCamAnim("BattleCam_Prototype_Thunderclap");
		// The particle is spawned at the world origin and is not destroyed here.
		GameObject particle = Instantiate(thunderParticle, new Vector3(0, 0, 0), Quaternion.identity);
		
		yield return new WaitForSeconds(1.5f);
		
		CalculateDamageRange(_dmgMod);
		DoScreenShake(0.05f, 1f);
		
		int shieldCount = 0;		
		foreach (Character newChar in _targets)
		{
			if (CombatManagerScript.HitCheck(_caster, newChar, _hitMod) == true)
			{		
				// The damage roll is uniform between the two bounds of the range.
				damage = UnityEngine.Random.Range(t.dmgMin, t.dmgMax);
				InflictDamage(newChar, _caster, damage, true, true, true);
				newChar.InterruptChanneledAbility();
				// Checked again because InflictDamage can kill the target.
				if (newChar && newChar.GetIsAlive())
				{
					// Purging starts at 2 points. Shock needs 3 points and a purge that actually
					// succeeded.
					if (PointsInvested() >= 2)
						if (newChar.PurgeBuff() && PointsInvested() >= 3)
							ApplyShock(newChar, _caster);
									
					// The integer Random.Range excludes its upper bound, so this always gives
					// exactly _shieldDmg; for example, 3 points means 5 calls.
					shieldCount = UnityEngine.Random.Range(t._shieldDmg, t._shieldDmg + 1);
					while (shieldCount > 0)
					{
						ApplyShieldDamage(newChar);					
						shieldCount--;
					}
				}
				// Waits one frame after each hit target; misses do not wait.
				yield return null;
			}
			else
				DoAbility_Miss(newChar, (int)damage);
		}
		
		
		// Enhanced thunder stays in phase 2 with no cooldown, so the attack can be repeated
		// without charging.
		phase = 1;
		if (IsThunderEnhanced())
		{
			Override_IgnoreCooldown = true;
			phase = 2;
		}
		
		if (charger)
			charger.RemoveEffect();

		
		if (isUnitNine)
			isChanneling = false;
			
		Complete(0.1f);
	}

	/// <summary>
	/// Using any other ability while charged cancels the charge, unless thunder is enhanced.
	/// </summary>
	public override void SM_AbilityUse (Ability ability)
	{
		if (!IsThunderEnhanced())
			if (ability != this)
				if (phase == 2)
				{	
					phase = 1;
					
					if (charger)
						charger.RemoveEffect();
					
					if (isUnitNine)
						isChanneling = false;
				}
	}
	
	/// <summary>
	/// The reset hooks below make every combat begin in the charge step.
	/// </summary>
	public override void SM_CombatStart()
	{
		phase = 1;
	}
	
	public override void SM_CombatOver()
	{		
		base.SM_CombatOver();
		phase = 1;
	}
	
	/// <summary>
	/// Ending berserk also drops any charge that is held.
	/// </summary>
	public override void BerserkEnded ()
	{
		phase = 1;
	}
}
