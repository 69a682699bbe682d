/*
 * An engineer ability that banks charges from junk gains and spends them all in one cast. GotJunk
 * adds charges once points are invested, and CombatStart finds the first engineer in the party and
 * hands this instance to its PASSIVE_EngineerJunk component. Execute spends junk and adds an
 * EFFECT_EngineerOvershield whose resistance scales with the stored charges. EffectEnded grants a
 * one-turn damage boost, heals at rank 3 or for isRiggo, and zeroes the charges. With isRiggo set,
 * the junk lookups are skipped and fixed counts are used.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Overshield : Ability
{
	/// <summary>
	/// These starting values hold only until SetLeveledStats overwrites resist and dmgBoost.
	/// </summary>
	private float dmgBoost = 0.5f;
	private float crit = 0.02f;
	private float resist = 0.1f;

	private int _junkCost = 3;
	private int junkCount;
	private PASSIVE_EngineerJunk junkScript;

	/// <summary>
	/// Kept within 0 to chargeMax by GotJunk, and reset to zero in EffectEnded.
	/// </summary>
	private int charges;
	private int chargeMax = 30;

	/// <summary>
	/// The share of resistance that persists, passed to the shield only from 2 points.
	/// </summary>
	private float linger = 0.3f;

	public bool isRiggo;


	public override void GotJunk(int amount)
	{
		if(PointsInvested() <= 0)
			return;

		charges += amount;
		// Example: 28 stored plus 5 gained gives 33, which clamps to 30.
		charges = Mathf.Clamp(charges, 0, chargeMax);
	}


	public override void Init()
	{
		_name = "Overshield";

		_cooldown = 8;
		if(isRiggo) _cooldown = 5;
		
		_tuMod = 2.0f;

		_duration = 1;

		_abilityCanCrit = false;

		SetLeveledStats(PointsInvested());
	}



	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the lowest tier. Any other value leaves the current resist and
		// dmgBoost as they are.
		switch(points)
		{
		case 0:
		case 1:
			resist = 0.01f;
			dmgBoost = 0.3f;
			break;

		case 2:
			resist = 0.02f;
			dmgBoost = 0.6f;
			break;

		case 3:
			resist = 0.03f;
			dmgBoost = 1.0f;
			break;
		}
	}

	public override void CombatStart()
	{
		// The isRiggo variant skips the engineer search and keeps whatever _caster it already has.
		if(PointsInvested() <= 0 || isRiggo == true)
			return;

		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();

		// Cleared first so that a party with no engineer leaves _caster null.
		_caster = null;

		if(CombatManagerScript)
		{
			Character[] playerArray = CombatManagerScript.GetPlayerArray();
			foreach(Character c in playerArray)
			{
				if(c && (c as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					_caster = c;
					break;
				}
			}
		}

		// If the engineer is dead, no junk component is bound.
		if(_caster && _caster.GetIsAlive() == true)
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkScript.abil_overshield = this;
		}
	}


	public override string GetDescriptiveText()
	{
		string str = string.Empty;
		str += "Generate " + jigaWord + " to charge this ability. Use " + _junkCost + " " + jigaWord + " and all charges to activate Overshield, ";
		str += "boosting elemental resistance for allies " + lC + Mathf.Round(resist * 100) + "%" + lCe + " for each charge until your next turn.";
		str += "\n\nWhen Overshield ends, you deal " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + " extra damage for " + lC + "1" + lCe + " turn";
		if(PointsInvested() >= 2)
		{
			if(PointsInvested() >= 3)
				str += ", heal allies for " + lC + "0.5%" + lCe + " of their max health for each charge used,";
			
			str += " and " + lC + Mathf.Round(linger * 100) + "%" + lCe + " of elemental resistance persists for " + lC + "3" + lCe + " turns.";
		}
		else
			str += ".";
		
		str += "\n\n" + _name + " stores up to " + lC + chargeMax + lCe + " charges.";


		return str;
	}

	public override string GetMenuText()
	{
		string str = GetDescriptiveText();
		
		if(PointsInvested() < 1)
			str += "\n" + _rankTwoTextPreview + lG + "When Overshield ends, " + Mathf.Round(linger * 100) + "% of elemental resistance persists for 3 turns." + lCe;
		if(PointsInvested() < 2)
			str += "\n" + _rankThreeTextPreview + lG + "When Overshield ends, heal allies for 0.5% of their max health for each charge used." + lCe;
		
		return str;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string str = string.Empty;
		
		str += "Boost elemental resitances " + lC + Mathf.Round(resist * 100) + "%" + lCe + " for each charge and you ";
		str += "deal " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + " extra damage.";
		
		if(PointsInvested() == 1)
			str += "\n" + _rankTwoText + lC + "When Overshield ends, " + Mathf.Round(linger * 100) + "% of elemental resistance persists for 3 turns." + lCe;
		if(PointsInvested() == 2)
			str += "\n" + _rankThreeText + lC + "When Overshield ends, heal allies for 0.5% of their max health for each charge used." + lCe;
		
		return str;
	}

	public override int GetTuCost()
	{
		// The weapon cost is scaled by _tuMod and rounded to a multiple of 5 before _casterTuMod
		// is added. Example: TUCost 20 gives 20/5*2 = 8, then 8*5 = 40, plus the modifier.
		int tuCost = (int)((Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5) + _casterTuMod);
		
		// The result is never below 5.
		if(tuCost < 5)
			tuCost = 5;
		
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		
		tuCost = GetTuCost();

		//grabbing this out of character's junk script
		if(!isRiggo)
		{
			if(!junkScript)
				junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			
			junkCount = junkScript.GetJunk();
		}
		else
		{
			// These fixed values overwrite the real charges field, so a later Execute and
			// EffectEnded use 15 charges.
			junkCount = 5;
			charges = 15;
		}


		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = charges.ToString();
		tooltip.SetDamageHeader("CHARGES");


		string specialText = null;

		if(charges > 0)
		{
			specialText = string.Empty;

			// The total scales with charges. Example: resist 0.03 with 10 charges gives 30%.
			specialText += "Boost elemental resistance for allies " + (Mathf.Round(resist * charges * 100)) + "%.";

			if(PointsInvested() >= 2)
			{
				specialText += "\nWhen Overshield ends, boost your damage " + Mathf.Round(dmgBoost * 100) + "%";
			
				if(PointsInvested() >= 3)
					specialText += " and heal allies " + Mathf.Ceil(0.005f * charges * 100) + "% of health.";
				else
					specialText += ".";
			}
		}


		if(!isRiggo)
			tooltip.ShowJunkCost(_junkCost);
		
		tooltip.text_special.text = specialText;
		
		tooltipCreated = tooltip;

		// Both checks can flag a failure on the same tooltip.
		if(junkCount < _junkCost)
			AbilityFail(_useReqMetText);

		if(charges <= 0)
			AbilityFail("Requires at least 1 charge");
		
		return tuCost;
	}



	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Charges are checked before any junk lookup.
		if(charges <= 0)
			return false;



		//grabbing this out of character's junk script
		if(!isRiggo)
		{
			if(!junkScript)
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			
			junkCount = junkScript.GetJunk();
		}
		else
			junkCount = 5;



		if(junkCount < _junkCost)
			return false;
		
		return true;
	}

	public override IEnumerator Execute()
	{
		// With no bound junk script, as with isRiggo, no junk is spent.
		if(junkScript)
			junkScript.SM_LoseJunk(_junkCost);

		yield return new WaitForSeconds(0.5f);

		DoScreenShake(.025f, 1.0f);
		PlaySound("event:/abilities/engineer/overshield");
		DoChromaEffect();


		EFFECT_EngineerOvershield shield = _caster.gameObject.AddComponent<EFFECT_EngineerOvershield>();
		shield.caster = _caster;
		shield.target = _caster;
		shield.duration = 1;
		shield.isPersistent = true;

		// The total resistance is the per-charge amount times charges. Example: 0.02 × 20 gives
		// 0.4.
		shield.resist = resist * charges;
		
		if(PointsInvested() >= 2)
			shield.linger = linger;
		
		// The shield keeps this ability as its reference.
		shield.reference = this;

		shield.Init();





		if(!isRiggo)
		{
			// Adds a junk effect on the caster worth _junkCost, the same amount spent above.
			EFFECT_GiveJunk junk = _caster.gameObject.AddComponent<EFFECT_GiveJunk>();
			junk.caster = _caster;
			junk.target = _caster;
			junk.amount = _junkCost;
		}

		Complete(0.1f);
	}


	public override void EffectEnded()
	{
		PlaySound("event:/abilities/engineer/overshield_expire");

		if(_caster && _caster.GetIsAlive() == true)
		{
			EFFECT_ModDamageCaused dmgMod = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			dmgMod.display_name = "Overshield Fury";
			// Adds dmgBoost as extra damage for one turn.
			dmgMod.Init(_caster, _caster, dmgBoost, 1);

			if(PointsInvested() >= 3 || isRiggo == true)
			{
				// NPCs are included. Each is healed ceil(maxHealth × 0.005 × charges). Example:
				// 1000 max health with 30 charges restores 150.
				Character[] players = CombatManager.GetInstance().GetPlayerAndNpcArray();
				foreach(Character c in players)
				{
					if(c)
					{
						Debug.Log(this + " restores " + Mathf.Ceil(c.GetMaxHealth() * (0.005f * charges)) + " health to " + c.GetName());
						c.RestoreHealth((int)Mathf.Ceil(c.GetMaxHealth() * (0.005f * charges)), _name);    
					}
				}
			}
		}

		// Charges are cleared even when the caster is dead, so the next cast needs fresh junk
		// gains.
		charges = 0;
	}
}
