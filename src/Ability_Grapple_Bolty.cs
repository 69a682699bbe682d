/*
 * Runs a two-phase ability that lets Bolty intercept a target's single-target attacks. In phase 1
 * a use spends junk through the junk passive, switches to phase 2 and then rolls for malfunction;
 * in phase 2, or whenever Autoroboto is set, it rolls straight away. A malfunction retargets to a
 * random character, refunds the junk and drops back to phase 1. Use then clears the previous block
 * and attaches damage, dodge and grapple effects, keeping them in fields so BlockEnded and
 * ApplyEffect can remove them on the next activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]

public class Ability_Grapple_Bolty : Ability
{
	private PASSIVE_SummonBolty boltyEffect;
	/// <summary>
	/// Junk is paid once when moving to phase 2 and refunded on a malfunction, or if Bolty dies
	/// while phase is 2, unless Autoroboto is set.
	/// </summary>
	private int _junkCost = 1;
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;

	// Abilities
	private int malfunction = 20;
	/// <summary>
	/// Failure text shown by GetTooltip when BoltyCheck returns false.
	/// </summary>
	private string _useReqMetText_a = "Requires Bolty active";

	// Mitigation
	private float dmgReduction = 0.3f;

	// Effects
	private EFFECT_ModDamageTaken dmgReductionEffect;
	private EFFECT_ModDamageCaused dmgNerfEffect;
	private EFFECT_ModDodge dodgeEffect;
	private int dodge = 15;
	private float heal = 0.1f;
	/// <summary>
	/// Fraction of damage taken removed from Bolty, set per rank by SetLeveledStats and applied
	/// negated in ApplyEffect.
	/// </summary>
	private float dmgShield = 0f;

	/// <summary>
	/// 1 means junk must still be paid to unlock; 2 means unlocked, so the next use only rolls for
	/// malfunction.
	/// </summary>
	private int phase = 1;
	/// <summary>
	/// Set by MalfunctionCheck and read by Use to choose which side's array receives the hidden
	/// grapple effects.
	/// </summary>
	private bool isMalfunction;

	// Effect tracking
	private List<EFFECT_Grapple_Bolty> effects = new List<EFFECT_Grapple_Bolty>();

	// Block FX
	public GameObject shotblocker;
	/// <summary>
	/// Prefabs instantiated into shotblocker; blockSide is also mirrored for one of the three
	/// random picks in BlockTheShot.
	/// </summary>
	public GameObject blockCenter;
	public GameObject blockSide;
	
	// Special
	public bool Autoroboto;
	
	// ------------------------------------------------------------------
	// Setup / Initing 
	// ------------------------------------------------------------------

	public override void CombatStart()
	{
		// CombatStart resets the phase, malfunction flag and effect list and destroys any leftover
		// shotblocker, but does not call Init.
		phase = 1;
		isMalfunction = false;
		effects = new List<EFFECT_Grapple_Bolty>();
		if(shotblocker)
		{
			Destroy(shotblocker);
		}
	}
	public override void CombatOver()
	{
		base.CombatOver();
		Init();
		RefreshDisplay();
	}
	
	public override void SetAutoroboto(bool on)
	{
		Autoroboto = on;
		return;
	}
	
	public override void Init()
	{
		_name = "Shotblocker";
		// SetLeveledStats below sets _duration and _cooldown again for points 0 to 3, so these
		// earlier assignments only last for other point values.
		_cooldown = _duration;
		_tuMod = 0.5f;
        _duration = 3;
		_abilityCanCrit = false;
		SetLeveledStats(PointsInvested());

		// Messages
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate";
	}

	public override void RefreshDisplay()
	{
		if(phase == 1)
		{
			_name = "Activate: Shotblocker";
			_iconSprite = _defaultSprite;
		}
		if(phase == 2)
		{
			_name = "Shotblocker";
			_iconSprite = _iconSpriteAlt;
		}
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the lowest tier. Any value outside 0 to 3 matches no case and
		// leaves the previous stats in place.
		switch(points)
		{
			case 0:
			case 1:
			{
				_dmgMod = 0.2f;
				malfunction = 20;
				_duration = 2;
				dmgShield = 0.10f;
				break;
			}
			case 2:
			{
				_dmgMod = 0.15f;
				malfunction = 15;
				_duration = 3;
				dmgShield = 0.15f;
				break;
			}
			case 3:
			{
				_dmgMod = 0.1f;
				malfunction = 10;
				_duration = 4;
				dmgShield = 0.20f;
				break;
			}
		}
		// The cooldown always matches the intercept duration, e.g. 4 turns at 3 points.
		_cooldown = _duration;
	}

	public override string GetDescriptiveText()
	{
		return(GetMenuText());
	}

	public override string GetMenuText()
	{
		string strb = string.Empty;
		strb += "Use " + _junkCost + " " + jigaWord + " to energize Bolty's Shotblocker. ";
		strb += "Bolty will intercept single-target attacks by the target for " + lC + _duration + lCe + " turns, directing damage to himself. ";
		strb += "\n\n";
		strb += "While intercepting, Bolty ";
		// The dodge effect is applied from 2 points, as this text and the rank previews
		// advertise.
		if(PointsInvested() >= 3)strb += "gains " + lC + dodge + "%" + lCe + " dodge, heals " + lC + Mathf.Round(heal * 100f) + "%" + lCe + " health each turn, "; 
		else if(PointsInvested () >= 2)strb += "gains " + lC + dodge + "%" + lCe + " dodge, ";
		// Percentages are rounded for display, e.g. _dmgMod 0.15 shows as 15%.
		strb += "deals " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " less damage";
		if(PointsInvested () >= 2)strb += ",";
		strb += " and takes " + lC + Mathf.Round(dmgShield * 100f) + "%" + lCe + " less damage.";
		strb += "\n\n";
		strb += oC + "Malfunction chance : " + malfunction + "%" + lCe + ".\n";
		strb += "On malfunction, Bolty will attempt to intercept a random target and Shotblocker resets.";
		if(PointsInvested() < 1)strb += "\n" + _rankTwoTextPreview + lG + "While intercepting Bolty gains " + dodge + "% dodge." + lCe;
		if(PointsInvested() < 2)strb += "\n" + _rankThreeTextPreview + lG + "While intercepting Bolty heals " + Mathf.Round(heal * 100f) + "% health each turn." + lCe;
		return(strb);
	}
	/// <summary>
	/// Describes the current rank's stats plus the unlock text for the next rank when points are
	/// exactly 1 or 2.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string strb = string.Empty;
		strb += "Bolty intercepts for " + lC + _duration + lCe + " turns, ";
		strb += "deals " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " less damage and takes " + lC + Mathf.Round(dmgShield * 100f) + "%" + lCe + " less damage.";
		if(PointsInvested() == 1)strb += "\n" + _rankTwoText + lC + "While intercepting Bolty gains " + dodge + "% dodge." + lCe;
		if(PointsInvested() == 2)strb += "\n" + _rankThreeText + lC + "While intercepting Bolty heals " + Mathf.Round(heal * 100f) + "% health each turn." + lCe;
		return(strb);
	}

	public override int GetTuCost(float mod)
	{	
		// Rounds to a multiple of five before adding the caster modifier, e.g. weapon TUCost 40
		// with mod 0.5: 40/5 = 8, times 0.5 = 4, times 5 = 20, plus _casterTuMod. Results under 5
		// are raised to 5.
		int cost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * mod) * 5f + _casterTuMod);
		if(cost < 5)
		{
			cost = 5;
		}
		return cost;
	}

	public override void BoltyDied()
	{
		// Junk paid to reach phase 2 is returned when Bolty dies, and the ability must be unlocked
		// again.
		if(phase == 2 && !Autoroboto)
		{
			junkScript.RegenJunk(_junkCost);
		}
		phase = 1;
	}

	public override bool BoltyCheck()
	{
		return(boltyEffect.BoltyCheck());
	}
	// ------------------------------------------------------------------
	// Tooltips and Requirements
	// -----------------------------------------------------------------
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// Looks up the junk and Bolty passives on first use so the junk count and Bolty check
		// below have current data.
		int cost = GetTuCost(_tuMod);
		if(!Autoroboto)
		{
			if(!junkScript)
			{
				junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			}
			junkCount = junkScript.GetJunk();
			if(!boltyEffect)
			{
				boltyEffect = _caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
				boltyEffect.GR = this;
			}
		}
		// -----
		tooltip.text_TU.text = cost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltipCreated = tooltip;
		tooltip.text_special.text = "Activate to block the target's attacks.\n";
		if(phase == 1) tooltip.ShowJunkCost(_junkCost);
		tooltip.text_special.text += "Shotblocker malfunction chance : " + oC + malfunction + "%" + lCe + ".\n";
		tooltip.text_special.text += "Malfunction : Bolty intercepts a random target.";
		// Reqs
		if(!Autoroboto)
		{
			// Junk is only required in phase 1, because phase 2 is already paid for.
			if(phase == 1 && junkCount < _junkCost) AbilityFail(_useReqMetText);
			if(BoltyCheck() == false) AbilityFail(_useReqMetText_a);
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return(cost);
	}
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		RefreshDisplay();
		if(!Autoroboto)
		{
			// Unity's object comparison treats a missing or destroyed component as false.
			// Registering this ability as GR happens only when the component is first fetched.
			if(boltyEffect == false)
			{
				boltyEffect = caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
				boltyEffect.GR = this;
			}
			if(junkScript == false)
			{
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			}
			junkCount = junkScript.GetJunk();
			// Required amt of Junk ?
			if(!Autoroboto && phase == 1 && this.junkCount < _junkCost)
			{
				return(false);
			}
			// Has Bolty?
			if(BoltyCheck() == false)
			{
				return(false);
			}
		}
		return(true);
	}
	
	// ------------------------------------------------------------------
	// Execution 
	// -----------------------------------------------------------------
	public override IEnumerator Execute()
	{
		DoChromaEffect();
		// From here on _caster is Bolty, so the random malfunction target, the effects and the
		// exclusion checks in Use all refer to Bolty.
		_caster = EFFECT_Bolty.GetInstance().GetBolty();
		if(shotblocker)
		{
			Destroy(shotblocker);
		}
		// Activate first time
		if(Autoroboto)
		{
			StartCoroutine(MalfunctionCheck());
		}
		else
		{
			switch(phase)
			{
				case 1:
				{
					StartCoroutine(Unlock());
					break;
				}
				case 2:
				{
					StartCoroutine(MalfunctionCheck());
					break;
				}
			}
		}
		// Returns an empty enumerator at once; the actual sequence runs in the coroutines started
		// above.
		return new object[0].GetEnumerator();
	}

	private IEnumerator MalfunctionCheck()
	{
		// The integer overload of Random.Range excludes the max, so rolls are 1 to 99; with
		// malfunction 20, rolls 1 to 20 trigger it.
		int roll = Random.Range(1,100);
		isMalfunction = false;
		if(roll <= malfunction)
		{
			isMalfunction = true;
			CreateMessage("Shotblocker has malfunctioned! ", 1);
			PlaySound("event:/abilities/engineer/bolty_malfunction");
			// The chosen character replaces the player's target, and phase returns to 1 so the
			// next use costs junk again.
			_target = CombatManagerScript.GetRandomCharacter(_caster);
			phase = 1;
			yield return new WaitForSeconds(1f);
			if(_target == true)
			{
				CreateMessage("Bolty is blocking " + _target.GetName() + "!", 2);
				yield return new WaitForSeconds(0.5f);
			}
			if(!Autoroboto)
			{
				junkScript.RegenJunk(_junkCost);
			}
		}
		// Reached with or without a malfunction; without one, the target chosen when the ability
		// was used is kept.
		Use();
	}
	
	public virtual IEnumerator Unlock()
	{
		// Phase changes before the coroutine yields, so RefreshDisplay shows the unlocked name and
		// icon from this point on.
		phase = 2;
		PlaySound("event:/abilities/engineer/bolty_shotblocker");
		if(!Autoroboto)
		{
			junkScript.SM_LoseJunk(_junkCost);
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(MalfunctionCheck());
	}

	// Apply effects
	public virtual void Use()
	{
		// Remove old effect
		BlockEnded();
		// A malfunction may find no character; any earlier block has already been cleared, so the
		// ability just completes.
		if(_target == false)
		{
			Complete(0.5f);
			return;
		}
		// Create initial shotblocker
		shotblocker = Instantiate(blockCenter);
		PlaySound("event:/abilities/engineer/bolty_shotblocker_react", "side", 0f);		
		ApplyEffect();
		// Other Targets	
		EFFECT_Grapple_Bolty effect = null;
		Character[] targArray = CombatManagerScript.GetPlayerArray();
		// The player array is used unless a malfunction picked a player target, in which case the
		// mob array is used.
		if(isMalfunction == true && _target.GetIsPlayer() == true)
		{
			targArray = CombatManagerScript.GetMobArray();
		}
		effects = new List<EFFECT_Grapple_Bolty>();
		foreach(Character cr in targArray)
		{
			// Skips empty slots, Bolty and the target, which receive their own effects below.
			if(cr && cr != _caster && cr != _target)
			{
				effect = cr.gameObject.AddComponent<EFFECT_Grapple_Bolty>();
				effect.caster = _caster;
				effect.target = _target;
				effect.reference = this;
				effect.duration = _duration;
				effect.isHidden = true;
				effect.Init();
				effects.Add(effect);
			}
		}
		// Caster
		effect = _caster.gameObject.AddComponent<EFFECT_Grapple_Bolty>();
		effect.caster = _caster;
		effect.target = _target;
		effect.reference = this;
		// Only Bolty's copy of the effect carries the heal, and only at 3 points.
		if(PointsInvested() >= 3)effect.heal = heal;
		effect.duration = _duration;
		effect.Init();
		effects.Add(effect);
		// Target
		effect = _target.gameObject.AddComponent<EFFECT_Grapple_Bolty>();
		effect.caster = _caster;
		effect.target = _target;
		effect.reference = this;
		effect.duration = _duration;
		effect.Init();
		effects.Add(effect);

		Complete(0.5f);
	}
	

	public virtual IEnumerator BlockTheShot()
	{
		yield return new WaitForSeconds(0.25f);
		// A shotblocker object that still exists blocks a new one from spawning, so overlapping
		// interceptions do not stack visuals.
		if(shotblocker)
		{
			yield break;
		}
		// Picks 1 to 3 (max excluded): centre, side, or side mirrored by setting x scale to -1,
		// each with its own "side" sound value.
		int roll = Random.Range(1,4);
		switch(roll)
		{
			case 1:
				shotblocker = Instantiate(blockCenter);
				PlaySound("event:/abilities/engineer/bolty_shotblocker_react", "side", 0.5f);
				break;
			case 2:
				shotblocker = Instantiate(blockSide);
				PlaySound("event:/abilities/engineer/bolty_shotblocker_react", "side", 0f);
				break;
			case 3:
				shotblocker = Instantiate(blockSide);
				shotblocker.transform.localScale = new Vector3(-1, shotblocker.transform.localScale.y, shotblocker.transform.localScale.z);
				PlaySound("event:/abilities/engineer/bolty_shotblocker_react", "side", 1f);
				break;
		}
	}
	
	// Clear effects
	public virtual void BlockEnded()
	{
		// Unity objects compare as false once destroyed, so effects already removed elsewhere are
		// skipped.
		if(dmgReductionEffect)
		{
			dmgReductionEffect.RemoveEffect();
		}
		if(dmgNerfEffect)
		{
			dmgNerfEffect.RemoveEffect();
		}
		if(dodgeEffect)
		{
			dodgeEffect.RemoveEffect();
		}
		foreach(EFFECT_Grapple_Bolty effect in effects)
		{
			if(effect)
			{
				effect.DestroyEffect();
			}
		}
		// Replacing the list drops references to effects that were just destroyed, so a second
		// call does nothing more.
		effects = new List<EFFECT_Grapple_Bolty>();
	}
	
	private void ApplyEffect()
	{
		// Stop old
		if(dmgReductionEffect)
		{
			dmgReductionEffect.RemoveEffect();
		}
		if(dmgNerfEffect)
		{
			dmgNerfEffect.RemoveEffect();
		}
		if(dodgeEffect)
		{
			dodgeEffect.RemoveEffect();
		}
		// Apply
		Character bolty = null;
		// With Autoroboto the _caster set in Execute is used directly instead of asking the Bolty
		// passive.
		if(!Autoroboto)
		{
			bolty = boltyEffect.GetBolty(this);
		}
		else
		{
			bolty = _caster;
		}
		dmgReductionEffect = bolty.gameObject.AddComponent<EFFECT_ModDamageTaken>();
		// The negated value lowers damage taken, e.g. dmgShield 0.20 at 3 points gives -0.20.
		dmgReductionEffect.Init(bolty, _caster, -(dmgShield), 1);
		dmgReductionEffect.isPersistent = true;
		dmgReductionEffect.display_name = "Tenacious Defense";
		dmgReductionEffect.display_description = "This is Bolty's house!\n";
		dmgReductionEffect.display_description += "Attempting to block all attacks made by " + _target.GetName();
		dmgReductionEffect.showAsBuff = true;
		
		dmgNerfEffect = bolty.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		dmgNerfEffect.isHidden = true;
		dmgNerfEffect.Init(bolty, _caster, -(_dmgMod), 1);
		dmgNerfEffect.isPersistent = true;
		
		// Dodge is added only from 2 points, matching the existing rank check in GetMenuText.
		if(PointsInvested() >= 2)
		{
			dodgeEffect = bolty.gameObject.AddComponent<EFFECT_ModDodge>();
			dodgeEffect.isHidden = true;
			dodgeEffect.Init(bolty, _caster, dodge, 1);
			dodgeEffect.isPersistent = true;
		}
	}

}
