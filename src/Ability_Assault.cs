/*
 * Implements a repeatable weapon attack that grows stronger and riskier with each successful use
 * in a combat. attackMax counts the weapon attacks made per Execute, and _baseErrorChance is the
 * malfunction chance. CombatStart and the failure branch of Execute both return these two values
 * to their base through Reset. Execute rolls a malfunction and makes attackMax attacks. It then
 * either raises both values and sets Override_IgnoreCooldown, or, when MalfunctionConfirmed
 * flagged a malfunction, resets them under a cooldown. The tooltip and menu texts read the same
 * fields, so they show the current stacked state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Assault : Ability
{
	//VARIABLES
	
	int attackMax = 1;
	/// <summary>
	/// Added to _baseErrorChance after each successful use; its value per rank is chosen in
	/// SetLeveledStats.
	/// </summary>
	int _malfunctionBoost;
	
	
	PASSIVE_Prototype prototype;
	
	/// <summary>
	/// Set by MalfunctionConfirmed and read at the end of Execute to choose between growing the
	/// stack and resetting it.
	/// </summary>
	bool wasMalfunctioned;
	
	//INIT
	
	public override void Init ()
	{
		_name 								= "Assault";
		
		_dmgMod 							= 0.5f;
		_tuMod 								= 1.0f;
		
		_cooldown 							= 0;
		
		_useCasterWeapon					= true;
		
		this.TargetsSingleEnemy				= true;

		// Overwrites the 0.5 damage modifier set above with the rank's value, and runs before
		// errorBase is assigned below.
		SetLeveledStats (PointsInvested ());
		
		errorBase = 5;
		_baseErrorChance = errorBase;
	}
	
	//POINTS
	
	public override void CombatStart ()
	{
		// Starts every combat from one attack and the base malfunction chance, discarding growth
		// from an earlier fight.
		Reset ();

		wasMalfunctioned = false;
		
		if (PointsInvested () >= 2) //OPTIONAL ADD MODIFIER
		{
			// Random.Range with integer bounds excludes the upper bound, so this yields 1 or 2
			// attacks.
			attackMax = 1 + Random.Range (0,2);
		}
	}
	
	public override void SetLeveledStats (int points)
	{
		// Ranks 0 and 1 share values, and any other count leaves both fields as they were; higher
		// ranks raise damage per attack and lower the malfunction increase per use.
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod 							= 0.4f;
			_malfunctionBoost					= 10;
			break;
			
		case 2:
			_dmgMod 							= 0.45f;
			_malfunctionBoost					= 7;
			break;
			
		case 3:
			_dmgMod 							= 0.5f;
			_malfunctionBoost					= 5;
			break;
			
		}
	}
	
	//TEXT
	
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	
	public override string GetMenuText()
	{
		bool check = true;
		string value = string.Empty;

		// The two checks run independently, so a weapon flagged both melee and ranged yields
		// "Strike Shoot ".
		if (_owner.Inventory.GetWeapon().isMelee == check)
		{
			value += "Strike ";
		}
		if (_owner.Inventory.GetWeapon().isRanged == check)
		{
			value += "Shoot ";
		}

		if (PointsInvested () >= 2)
		{
			value += "a target " + lC + "1 - 3" + lCe + " times ";
		}
		else
		{
			value += "a target " + lC + "1" + lCe + " time ";
		}
		
		value += "to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and boost max attacks ";
		
		if (PointsInvested () < 3)
		{
			value += "by " + lC + "1" + lCe + ".";
		}
		else
		{
			value += "by " + lC + "1 - 2" + lCe + ".";
		}
		
		value += "\n\nEach use increases malfunction chance " + lC + Mathf.Round(_malfunctionBoost) + "%" + lCe + ", and ";
	
		value += "on Malfunction, " + _name + " resets with a " + lC + _cooldownFail + lCe + " turn cooldown.";

		value += "\n";
		value += errorDisclaimer + _baseErrorChance + "%. ";
		
		if (PointsInvested () < 1)
		{
			value += "\n" + _rankTwoTextPreview + lG + "On combat start, boost base attacks by 0 - 2." + lCe;
		}
		if (PointsInvested () < 2)
		{
			value += "\n" + _rankThreeTextPreview + lG + "Each use increases max attacks by 1 - 2." + lCe;
		}
		
		return value;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string value = string.Empty;
		
		value += "Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage per attack ";
		value += "and increase malfunction chance " + lC + Mathf.Round(_malfunctionBoost) + "%" + lCe + ". ";
		
		if (PointsInvested () == 1)
		{
			value += "\n" + _rankTwoText + lC + "On combat start, boost base attacks by 0 - 2." + lCe;
		}
		
		if (PointsInvested () == 2)
		{
			value += "\n" + _rankThreeText + lC + "Each use increases max attacks by 1 - 2." + lCe;
		}
		
		return value;
	}
	
	//TU
	
	public override int GetTuCost ()
	{
		// Rounds the weapon's scaled cost to a multiple of five before adding the caster's
		// modifier, then floors the result at 5, so a 40 cost with a caster modifier of -40 gives
		// 5, not 0.
		int value = (int)((Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5) + _casterTuMod);
		
		if (value < 5)
		{
			value = 5;
		}
		
		return value;
	}
	
	//CHROMA
	
	public override void AbilityIcon_Exit (AbilityIcon aI)
	{
		// Hovering shows the current stacked malfunction chance on the meter; leaving calls
		// UpdateMeter with no value.
		Proto ().UpdateMeter ();
	}
	
	public override void AbilityIcon_Enter (AbilityIcon aI)
	{
		Proto ().UpdateMeter (_baseErrorChance);
	}
	
	//TOOLTIP
	
	public override int GetTooltip (FloatingTooltipController tooltip)
	{
		int value = 5;
		
		_cooldown = 0;
		
		value = GetTuCost ();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// The damage shown is the total over all current attacks: a 10 - 20 weapon at 0.5 with 2
		// attacks gives 10 - 20, and a caster modifier of 0.1 then makes it 11 - 22.
		dmgMin = dmgMin * _dmgMod;
		dmgMax = dmgMax * _dmgMod;
		
		dmgMin = dmgMin * attackMax;
		dmgMax = dmgMax * attackMax;
		
		dmgMin = dmgMin + (dmgMin * _casterDmgMod);
		dmgMax = dmgMax + (dmgMax * _casterDmgMod);
		
		
		hC = GetHitChance ();
		string hit = GetHitString (hC);
		
		tooltip.text_TU.text = value.ToString () + " Time Units";
		tooltip.text_title.text = _name;
		
		// The component is fetched once and cached for later calls.
		if (!prototype)
		{
			prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
		}
		
		tooltip.text_hit.text 		= hit;
		tooltip.text_damage.text 	= Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		
		if (attackMax == 1)
		{
			tooltip.SetDamageHeader ("DAMAGE ( " + attackMax + " ATTACK )");
		}
		else
		{
			tooltip.SetDamageHeader ("DAMAGE ( " + attackMax + " ATTACKS )");
		}
		
		tooltip.text_special.text 	= "Each use increases number of attacks and increases malfunction chance.";
		tooltip.text_special.text 	+= "If you Malfunction, these effects reset. ";

		tooltipCreated = tooltip;
		
		CombatTargetingScript.CreateElipse (_target, true);
		
		return value;
	}
	
	//////EXECUTE
	
	bool isChromaing;
	IEnumerator ChromaLoop ()
	{
		while (isChromaing)
		{
			DoChromaEffect ();
			yield return new WaitForSeconds (0.03f);
		}
	}

	int _cooldownFail = 5;
	public override IEnumerator Execute ()
	{
		_completeDelay = 0;
		
		_cooldown = 0;

		bool check = true;

		wasMalfunctioned = false;
		// The roll uses the chance as stacked by earlier uses; if MalfunctionResolution returns
		// true, the coroutine ends here before any attack, otherwise it waits out the resolve time
		// and attacks anyway.
		if (MalfunctionCheck (_baseErrorChance) == check)
		{
			bool erored = MalfunctionResolution (this);
			if (erored == check)
			{
				yield return null;
				yield break;
			}
			else
			{
				yield return new WaitForSeconds (GetErrorResolveTime ());
			}
		}
		
		isChromaing = true;
		// Repeats every 0.03 seconds until isChromaing is cleared at the end of Execute.
		StartCoroutine (ChromaLoop ());
		
		_damageCaused = 0;
		_hitTarget = false;
		_critTarget = false;
		
		int counter = attackMax;
		
		while (counter > 0)
		{
			// Cleared before each attack so each wait uses only the delay _completeDelay holds
			// after that DoWeaponAttack.
			_completeDelay = 0;
			counter--;
			
			DoWeaponAttack (_dmgMod, true);
			
			yield return new WaitForSeconds (_completeDelay);
		}
		
		// On success the stack grows: at rank 1, successive uses make 1, 2, 3 attacks at 5, 15, 25
		// percent malfunction chance, and at rank 3 Random.Range(1,3) adds 1 or 2 attacks.
		if (wasMalfunctioned == false)
		{
			if (PointsInvested () >= 3)
			{
				attackMax += Random.Range(1,3);
			}
			else
			{
				attackMax++;
			}
			_baseErrorChance += _malfunctionBoost;
			
			_cooldown = 0;
			
			Override_IgnoreCooldown = check;
		}
		else
		{
			// A malfunction wipes the stack through Reset and sets the cooldown to _cooldownFail
			// turns.
			_cooldown = _cooldownFail;
			
			wasMalfunctioned = false;
			Reset (); 
		}
		
		// The last attack's delay is folded into the completion time.
		Complete (0.1f + _completeDelay);

		isChromaing = false;
	}
	
	public override void MalfunctionConfirmed ()
	{
		bool check = true;
		
		wasMalfunctioned = check;
	}
	
	int errorBase;
	void Reset ()
	{
		attackMax = 1;
		_baseErrorChance = errorBase;
	}
}
