/*
 * Defines a melee strike whose damage grows with each consecutive use, and whose chance to
 * malfunction grows with it. SetLeveledStats turns the points invested into the damage multiplier,
 * the boost per use and the malfunction chance per use. GetTooltip applies these to the weapon's
 * damage range using the current _shotCount, and also looks up the caster's PASSIVE_Prototype that
 * MalfunctionCheck later reads. Execute only starts MalfunctionCheck, which may retarget a random
 * character, then completes and either resets _shotCount to 0 after a malfunction or raises it.
 */
using UnityEngine;
using System.Collections;

public class Ability_Thrash : Ability
{
	/// <summary>
	/// Damage multiplier is 0.5 plus 0.1 per point, so 0.8 at 3 points.
	/// </summary>
	float _dmgMod_base = .5f;
	float _dmgMod_perPoint = .1f;

	/// <summary>
	/// Extra damage per stacked use; _dmgBoost_base stays 0, so at 3 points this is 0.165, i.e.
	/// 16.5% more per use.
	/// </summary>
	float _dmgBoost;
	float _dmgBoost_base;
	float _dmgBoost_perPoint = .055f;

	/// <summary>
	/// Consecutive uses since the last reset; scales both damage and malfunction chance.
	/// </summary>
	int _shotCount;
	int _shotBoost = 1;

	/// <summary>
	/// Malfunction percentage added per use: 8 minus 1 per point, so 5 at 3 points.
	/// </summary>
	int _malfunctionChance;
	int _malfunctionChance_base = 8;
	int _malfunctionChance_perPoint = -1;

	// PROTOTYPE
	PASSIVE_Prototype		prototype;
	/// <summary>
	/// Set when this use malfunctioned, so MalfunctionCheck resets _shotCount after Complete.
	/// </summary>
	bool		resetAfterUse;

	// SOUND
	bool					isMalfunctioning			=	false;

	public override void Init()
	{
		_name = "Thrash";
		_icon = "Prototype_C3";
		_cooldown = 0;
		_dmgMod = 0;
		_tuMod = 1f;
		_shotCount = 0;
		_useReqMetText = "Requires Melee Weapon";

       // IMPORTANT: THIS MUST BE TRUE
        _useCasterWeapon = true;

		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
		// Points 0 and 1 both use the one-point values; 2 to 5 scale with points; any other count
		// only logs.
		case 0:
		case 1:
			_dmgMod = _dmgMod_base + (_dmgMod_perPoint * 1);
			_dmgBoost = _dmgBoost_base + (_dmgBoost_perPoint * 1);
			_malfunctionChance = _malfunctionChance_base + (_malfunctionChance_perPoint * 1);
			break;
		case 2:
		case 3:
		case 4:
		case 5:
			_dmgMod = _dmgMod_base + (_dmgMod_perPoint * points);
			_dmgBoost = _dmgBoost_base + (_dmgBoost_perPoint * points);
			_malfunctionChance = _malfunctionChance_base + (_malfunctionChance_perPoint * points);
            break;
		default:
			Debug.Log ("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string combo = string.Empty;
		combo = combo + "Strike a target with your weapon for " + Mathf.Round(_dmgMod * 100) + "% damage. ";
		combo = combo + "Each use of " + _name + " increases the damage caused by " +  Mathf.Round(_dmgBoost * 100) + "%, ";
		combo = combo + "and increases the malfunction chance by " + Mathf.Round(_malfunctionChance) + "%. ";
		combo = combo + "If " +  _name + " malfunctions, it will strike a random target and then reset. ";

		_descriptionLineCount = 6;

		return combo;
	}

	public override string GetMenuText()
	{
		string combo = string.Empty;
		combo = combo + "Strike a target with your weapon for " + Mathf.Round(_dmgMod * 100) + "% damage. ";
		combo = combo + "Each use of " + _name + " increases the damage caused by " +  Mathf.Round(_dmgBoost * 100) + "%, ";
		combo = combo + "and increases the malfunction chance by " + Mathf.Round(_malfunctionChance) + "%. ";
		combo = combo + "If " +  _name + " malfunctions, it will strike a random target and then reset. \n";
		return combo;
	}

	public override string GetMenuText_NextLevel()
	{
		string combo = string.Empty;
		combo = combo + "Strike a target with your weapon for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + "damage. ";
		combo = combo + "Each use of " + _name + " increases the damage caused by " + lC +  Mathf.Round(_dmgBoost * 100) + "%" + lCe+", ";
		combo = combo + "and increases the malfunction chance by " + lC + Mathf.Round(_malfunctionChance) + "%" + lCe + ". ";
		return combo;
	}

	public override int GetTuCost(float mod)
	{
        // With _tuMod 1 this keeps the weapon cost in steps of 5: 40 / 5 = 8, times 1, times 5 =
        // 40, plus _casterTuMod, with 5 as the floor.
        int realCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 + _casterTuMod);
        if (realCost < 5) realCost = 5;
		return realCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		//Called first when checking range

		//Create the initial TU Cost
		int TUCost = -1;
		TUCost = GetTuCost(_tuMod);

		dmgMin		=	_casterWeapon.DamageMin;
		dmgMax		=	_casterWeapon.DamageMax;
		// At 2 points with a 10-20 weapon and _shotCount 2: 0.7 gives 7-14, and the 0.11 boost
		// times 2 adds 22% for 8.54-17.08, shown as 9 - 17 when _casterDmgMod is 0.
		dmgMin		*=	_dmgMod;
		dmgMax		*=	_dmgMod;
		dmgMin		+=	(dmgMin * (_dmgBoost * _shotCount));
		dmgMax		+=	(dmgMax * (_dmgBoost * _shotCount));

		if (_casterDmgMod != 0){
			dmgMin		+=	(dmgMin*_casterDmgMod);
			dmgMax		+=	(dmgMax*_casterDmgMod);
		}

		//Create hit chance and hit string text
		hC			=	GetHitChance();
		string hitText = GetHitString(hC);

		tooltip.text_TU.text = TUCost + " Time Units";
		tooltip.text_title.text = _name;
		// Caches the prototype passive that MalfunctionCheck reads, so this tooltip must have run
		// before Execute.
		if (!prototype) prototype			=	_caster.gameObject.GetComponent<PASSIVE_Prototype>();
		tooltip.text_hit.text = hitText;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);

		tooltipCreated = tooltip;
		// Non-melee weapons mark the ability as failed, matching RequirementsAreMet.
		if (!_casterWeapon.isMelee)
			AbilityFail(_useReqMetText);

		CombatTargetingScript.CreateElipse (_target, true);
		return TUCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (caster.Inventory.GetWeapon().isMelee)
			return true;
		else return false;
	}
		
	public override IEnumerator Execute()
	{
		// Returns an empty enumerator, so a caller iterating Execute finishes at once while
		// MalfunctionCheck runs as its own coroutine.
		StartCoroutine (MalfunctionCheck());
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}

	IEnumerator MalfunctionCheck(){
		// The int overload of Random.Range excludes 100, so roll is 1 to 99.
		int roll = Random.Range (1, 100);
		// Threshold is the global value plus _shotCount times the chance per use; 5 + 3 × 6 = 23
		// means rolls of 1 to 23 malfunction, and on a first use only the global value applies.
		if (roll <= prototype.GetGlobalMalfunction () + (_shotCount * _malfunctionChance)) {
			CreateMessage (_name + " has malfunctioned! " , 1);
			print(roll + " <= " + (prototype.GetGlobalMalfunction() + (_shotCount * _malfunctionChance)));
			// On a malfunction the target is replaced with a random character, followed by a
			// one-second pause.
			_target = CombatManagerScript.GetRandomCharacter (_target);
			resetAfterUse = true;
			yield return new WaitForSeconds (1);
		}

		_completeDelay = 0.1f;
		yield return new WaitForSeconds (_completeDelay);
		Complete (.1f);
		// _shotCount changes only after Complete is called: a malfunction resets it to 0,
		// otherwise it grows by _shotBoost.
		if (resetAfterUse) {
			_shotCount = 0;
			resetAfterUse = false;
		}
		else _shotCount += _shotBoost;
	}
}
