/*
 * Attacks every living mob in the combat manager's mob array in random order, fires the weapon's
 * full shot count at each and splits each hit's damage across the shots. A target gets a combo
 * point if any of its shots hit. GetTooltip computes the shown damage and calls CalculateTargets,
 * which fills validTargets and draws target ellipses. Execute then starts AoeAttack, which drains
 * that list, so the list must be built before Execute runs. SetLeveledStats scales damage and
 * comboReduction with invested points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_Whirlwind : Ability
{
	private Character target0;

	private Character target1;

	private Character target2;

	private Character target3;

	private Character target4;

	/// <summary>
	/// CalculateTargets rebuilds this list, and AoeAttack removes each entry as it handles it.
	/// </summary>
	private UnityScript.Lang.Array validTargets = new UnityScript.Lang.Array();

	private float _dmgMod_base;

	private float _dmgMod_perPoint = 0.1f;

	/// <summary>
	/// Used only in the tooltip text. AoeAttack adds the point on any hit.
	/// </summary>
	private int comboCreateChance = 80;

	private int comboReduction;

	private int comboReduction_base = 40;

	private int comboReduction_perPoint = -6;

	private int comboPointGain = 1;

	public override void Init()
	{
		_name = "Rising Wind";
		_tuMod = 2f;
		_dmgMod = 0.4f;
		_icon = "wind";
		_cooldown = 0;
		_useReqMetText = "Requires Melee Weapon";
		_useCasterWeapon = true;
		SetLeveledStats(base.PointsInvested());
	}

	/// <summary>
	/// _dmgMod_base is 0, so these values replace Init's 0.4.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
        switch (points)
		{
		case 0:
			// Zero points count as one point: _dmgMod 0.1 and comboReduction 40 − 6 = 34.
			_dmgMod = _dmgMod_base + _dmgMod_perPoint * 1f;
			comboReduction = comboReduction_base + comboReduction_perPoint * 1;
			break;
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			// Example: 3 points give _dmgMod 0.3 and comboReduction 22.
			_dmgMod = _dmgMod_base + _dmgMod_perPoint * points;
			comboReduction = comboReduction_base + comboReduction_perPoint * points;
			break;
		default:
			// Counts above 5 only log, so the previous values stay.
			Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = text + "Strike all enemy targets with your weapon for " + Mathf.Round(_dmgMod * 100f) + "% damage and add 1 Combo Point to each target damaged. ";
		_descriptionLineCount = 5;
		return text;
	}

	public override string GetMenuText()
	{
		string text = string.Empty;
		text = text + "Strike all enemy targets with your weapon for " + Mathf.Round(_dmgMod * 100f) + "% damage and add 1 Combo Point to each target damaged. \n";
		text += comboText;
        return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Strike all enemy targets with your weapon for " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " damage and add 1 Combo Point to each target damaged. ";
		return text;
	}

	public override int GetTuCost()
	{
		// Example: TUCost 20 with _tuMod 2 gives 40 plus _casterTuMod, and never less than 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{    
        int tuCost = -1;
		tuCost = GetTuCost();

        dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Shows the total over all shots. AoeAttack divides each hit by the shot count.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		if (_casterDmgMod != 0)
		{
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = comboCreateChance + "% to add " + comboPointGain + " Combo Point to each target ";
		tooltipCreated = tooltip;
		// This call is what prepares validTargets for Execute.
		CalculateTargets();
		if (!_casterWeapon.isMelee)
		{
			AbilityFail(_useReqMetText);
		}

		return tuCost;
	}

	public override IEnumerator Execute()
	{
		_completeDelay = 0.1f;
		StartCoroutine(AoeAttack());
		// StartCoroutine runs AoeAttack up to its first yield, so _completeDelay already includes
		// the attack estimate. Example: 3 targets, 2 shots and a 0.2 delay give 0.1 + 3 × (0.4 +
		// 0.2) = 1.9 seconds.
		yield return new WaitForSeconds(_completeDelay);
		Complete(0.1f);
	}

	private void CalculateTargets()
	{
		// Clears old ellipses and starts a fresh list, so repeated tooltip calls don't duplicate
		// targets.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		validTargets = new UnityScript.Lang.Array();
		Character[] mobArray = null;
		mobArray = CombatManagerScript.GetMobArray();
		int i = 0;
		for (int length = mobArray.Length; i < length; i++)
		{
			CombatTargetingScript.CreateElipse(mobArray[i], false);
			validTargets.Push(mobArray[i]);
		}
	}

	private IEnumerator AoeAttack()
	{
		float damage = default(float);
		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		_completeDelay += validTargets.length * (shotTimer * shotTotal + shotTimer);
		_damageCaused = 0;
		_hitTarget = false;
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		while (validTargets.length > 0)
		{
			int random = UnityEngine.Random.Range(0, validTargets.length);
			_target = validTargets[random] as Character;
			counter = _caster.Inventory.GetWeapon().ShotCount;
			bool targetHit = false;
			if (_target.GetIsAlive())
			{
				while (counter > 0)
				{
					if (CombatManagerScript.HitCheck(_caster, _target, _hitMod))
					{
						ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
						// Example: a roll of 15 with _dmgMod 0.3 gives 4.5. With no caster bonus
						// and 2 shots, that is 2.25, which rounds to 2.
						damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						damage *= _dmgMod;
						damage += damage * _casterDmgMod;
						damage = Mathf.Round(damage / shotTotal);
						// _damageCaused gets the value before the minimum of 1 is applied.
						_damageCaused += damage;
						if (!(damage >= 1f))
						{
							damage = 1f;
						}
						InflictDamage(_target, _caster, damage, true, true, true);
						_hitTarget = true;
						targetHit = true;
					}
					else
					{
						// This passes the last computed damage, which is 0 if no shot has hit yet.
						DoAbility_Miss(_target, (int)damage);
					}
					counter--;
					if (!(shotTimer <= 0f))
					{
						yield return new WaitForSeconds(shotTimer);
					}
				}
				// A living target gains a Combo Point only if at least one of its own shots hit.
				if (targetHit)
				{
					AddComboPoint(_target, _caster, comboPointGain);
				}
				validTargets.RemoveAt(random);
			}
			else
			{
				validTargets.RemoveAt(random);
			}
			// This wait follows every target, including dead ones that were skipped.
			yield return new WaitForSeconds(shotTimer);
		}
	}
}
