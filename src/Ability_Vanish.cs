/*
 * Runs one ability in two modes, and the mode depends on whether the caster is already vanished
 * and holds its own combo points on the target. Plain Vanish adds a stealth effect, a next-attack
 * damage boost and combo points on the target. Stalk turns those points into a damage-taken debuff
 * on the target and extends the existing stealth. IsStalking caches the chosen mode in isStalking
 * and cp, which RefreshDisplay, GetTooltip and Execute read later, so RequirementsAreMet or
 * GetTuCost has to run for the current target first. Both modes skip the normal cooldown, and
 * BrokeStealth applies it instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_Vanish : Ability
{
	private int _stalkExtension = 1;

	/// <summary>
	/// Combo points that plain Vanish adds per use: 1, 1, 2 or 3 for 0 to 3 invested points.
	/// </summary>
	private int _cpAdd = 1;

	private string _nameVanish = "Vanish";

	private string _nameStalk = "Stalk";

	private int _stealthCooldown = 4;

	/// <summary>
	/// Stalk pays the weapon's full TU cost, while plain Vanish uses _tuMod of 0.5, which is half.
	/// </summary>
	private float _stalkTuMod = 1f;

	/// <summary>
	/// Cached result of the last IsStalking call. It stays valid only until the target or the
	/// caster's stealth changes.
	/// </summary>
	private bool isStalking;

	private int cp;

	private bool direc;

	public float _dmgBoost = 0.1f;

	public GameObject vanishMale;

	public GameObject vanishFemale;

	/// <summary>
	/// Stun length in Time Units, given to the Stalked debuff only at 3 or more invested points.
	/// </summary>
	private int stun = 200;

	public override void Init()
	{
		_name = "Vanish";
		_dmgMod = 1f;
		_tuMod = 0.5f;
		_cooldown = 0;
		_useReqMetText = "Requires Non-Heavy Weapon";
		_useCasterWeapon = true;
		_abilityCanCrit = false;
		// This overwrites the _dmgMod of 1 above for 0 to 3 points. Any other count matches no
		// case, so these values and the field defaults stay.
		SetLeveledStats(base.PointsInvested());
	}

	public override void RefreshDisplay()
	{
		// Reads the cached mode, so the icon follows whichever target IsStalking last checked.
		if (!isStalking)
		{
			_iconSprite = _defaultSprite;
		}
		else
		{
			_iconSprite = _iconSpriteAlt;
		}
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values. _dmgMod here is Stalk's per-combo-point boost, not a weapon
		// multiplier.
		switch (points)
		{
		case 0:
			_cpAdd = 1;
			_dmgMod = 0.2f;
			_dmgBoost = 0.3f;
			break;
		case 1:
			_cpAdd = 1;
			_dmgMod = 0.2f;
			_dmgBoost = 0.3f;
			break;
		case 2:
			_cpAdd = 2;
			_dmgMod = 0.35f;
			_dmgBoost = 0.6f;
			break;
		case 3:
			_cpAdd = 3;
			_dmgMod = 0.5f;
			_dmgBoost = 1f;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = text + "Slip into the shadows to gain <color=#72caee>Stealth</color> for 1 turn, \nadd " + lC + _cpAdd + lCe + " Combo Point";
		if (_cpAdd > 1)
		{
			text += "s";
		}
		text += " to the target, ";
		// Example: _dmgBoost 0.6 rounds to "60%".
		text = text + "and boost damage of your next attack " + lC + Mathf.Round(_dmgBoost * 100f) + "%" + lCe + ". ";
		if (base.PointsInvested() >= 2)
		{
			text = text + "\n" + inStealthText + "Consumes all Combo Points to Stalk the target, moving in front of them in the timeline, ";
		}
		else
		{
			text = text + "\n" + inStealthText + "Consumes all Combo Points to Stalk the target, ";
		}
		// The real Stalk boost is this percentage times the points consumed, for example 0.35 × 3
		// = 105%.
		text = text + "boost damage of your next attack on them " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " per Combo Point, and refresh <color=#72caee>Stealth</color>. ";
		if (base.PointsInvested() >= 3)
		{
			text = text + "When you damage a stalked target, " + stunWord + " for " + lC + stun + lCe + " Time Units.";
		}
        return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		text += "\n";
		text += comboText;
		// Each bonus preview shows only while the points are below the rank that unlocks it.
		if (base.PointsInvested() < 1)
		{
			text = text + "\n" + _rankTwoTextPreview + lG + "Stalking places you before the target in the timeline." + lCe;
		}
		if (base.PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + "Stalked targets are Stunned for " + stun + " Time Units." + lCe;
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Vanish adds " + lC + _cpAdd + lCe + " Combo Point";
		if (_cpAdd > 1)
		{
			text += "s";
		}
		text = text + " and boosts damage of next attack " + lC + Mathf.Round(_dmgBoost * 100f) + "%" + lCe + ". ";
		text = text + "Stalk boosts damage of your next attack on the target " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " per Combo Point.";
		// Only the bonus that the very next point unlocks is shown.
		if (base.PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "Stalking places you before the target in the timeline." + lCe;
		}
		if (base.PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "Stalked targets are Stunned for " + stun + " Time Units." + lCe;
		}
        return text;
	}

	private bool IsStalking(Character t)
	{
		// Unity's bool conversion is false for a null or destroyed object, and in that case the
		// cached state is left as it was.
		if ((bool)t)
		{
			isStalking = false;
			cp = 0;
			// Stalk mode needs both of these: at least one of this caster's combo points on t, and
			// the caster already vanished.
			cp = GetComboPointsOnTarget(t, _caster);
			if (cp > 0)
			{
				isStalking = true;
			}
			else
			{
				isStalking = false;
			}
			if (!_caster.GetIsVanish())
			{
				isStalking = false;
			}
			return isStalking;
		}
		return false;
	}

	public override int GetTuCost()
	{
		int tuCost = 5;
		float tuMod = _tuMod;
		int tuCap = 0;
		// Besides choosing the cost, this call refreshes isStalking and cp, and GetTooltip then
		// reads them.
		if ((bool)_target && IsStalking(_target))
		{
			if (base.PointsInvested() >= 2)
			{
				// At 2 or more points, Stalk costs no more than the target's TU minus 5, floored
				// at 0, so the caster lands before the target. Example: target at 12 TU and weapon
				// cost 20 gives 7.
				tuCap = _target.GetTu();
				tuCap -= 5;
				if (tuCap < 0)
				{
					tuCap = 0;
				}
				tuMod = _stalkTuMod;
				tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * tuMod) * 5f + _casterTuMod);
				if (tuCost < 0)
				{
					tuCost = 0;
				}
				return (tuCap >= tuCost) ? tuCost : tuCap;
			}
			// Below 2 points, Stalk takes the full-cost multiplier but has no target-based cap.
			tuMod = _stalkTuMod;
		}
		else
		{
			tuMod = _tuMod;
		}
		// Example: weapon TUCost 20 with plain Vanish gives 20/5 × 0.5 = 2, and 2 × 5 = 10, plus
		// _casterTuMod.
		tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * tuMod) * 5f + _casterTuMod);
		// Outside the rank-2 Stalk path the cost never drops below 5. That path only floors at 0.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = 5;
		int comboPoints = GetComboPointsOnTarget(_target, _caster);
         tuCost = GetTuCost();
		tooltip.text_TU.text = tuCost + " Time Units";
		// isStalking was just set inside GetTuCost, provided _target exists.
		if (isStalking)
		{
			tooltip.text_title.text = _nameStalk;
			tooltip.text_special.text = "Stalk the target, boosting damage of your next attack to them by ";
			// Example: 2 combo points × 0.35 gives "70%".
			tooltip.text_special.text = tooltip.text_special.text + Mathf.Round(cp * _dmgMod * 100f) + "%. ";
			if (cp > 0)
			{
				if (cp > 1)
				{
					tooltip.text_special.text = tooltip.text_special.text + "(" + cp + " COMBO POINTS) ";
				}
				else
				{
					tooltip.text_special.text = tooltip.text_special.text + "(" + cp + " COMBO POINT) ";
				}
			}
			tooltip.text_special.text += "Consumes all Combo Points on target";
			if (base.PointsInvested() >= 3)
			{
				tooltip.text_special.text += " and Stuns when you deal damage.";
			}
			else
			{
				tooltip.text_special.text += ".";
			}
		}
		else
		{
			tooltip.text_title.text = _name;
            tooltip.text_special.text = "Gain Stealth for 1 turn to boost damage of your next attack and add ";
			tooltip.text_special.text += _cpAdd + " Combo Point";
			if (_cpAdd > 1)
			{
				tooltip.text_special.text += "s";
			}
			tooltip.text_special.text += " to this target. ";
		}
		tooltipCreated = tooltip;
		// These failure checks match RequirementsAreMet: no heavy weapon, and no second Vanish
		// while in stealth without a stalk target.
		if (HeavyWeaponCheck(_casterWeapon))
		{
			AbilityFail(_useReqMetText);
		}
		if (!isStalking && _caster.GetIsVanish())
		{
			AbilityFail("Already in Stealth");
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		// Called for its side effect of setting isStalking and cp for this target.
		IsStalking(target);
		if (!isStalking && _caster.GetIsVanish())
		{
			return false;
		}
		if (HeavyWeaponCheck(caster.Inventory.GetWeapon()))
		{
			return false;
		}
		return true;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();
		EFFECT_Stealth sTEALTH = null;
		Game.PlayBattleCamAnim("BattleCam_Ninja_Vanish");
		// isStalking is whatever the last IsStalking or GetTuCost call left.
		if (!isStalking)
		{
			PlaySound("event:/abilities/cyber_ninja/vanish");
			sTEALTH = _caster.gameObject.AddComponent<EFFECT_Stealth>();
			sTEALTH.duration = 2;
			sTEALTH.caster = _caster;
			sTEALTH.target = _target;
			sTEALTH._dmgBoost = _dmgBoost;
			sTEALTH.reference = this;
			sTEALTH.Init();
			sTEALTH.AddListener(this);
			// Each point is added by a separate call, so _cpAdd of 3 means three calls.
			for (int i = 0; i < _cpAdd; i++)
			{
				AddComboPoint();
			}
			// The cooldown is skipped here and set later through BrokeStealth.
			Override_IgnoreCooldown = true;
		}
		else
		{
			PlaySound("event:/abilities/cyber_ninja/stealth");
			PlaySound("event:/abilities/cyber_ninja/stalk");
			GameObject vanishEffect = null;
			// The prefab follows the caster's Gender, and the male prefab is the fallback if
			// instantiation yields nothing.
			if (_caster.Gender == "Male")
			{
				vanishEffect = UnityEngine.Object.Instantiate(vanishMale);
            }
            else
			{
				vanishEffect = UnityEngine.Object.Instantiate(vanishFemale);
			}
			if (!vanishEffect)
			{
				vanishEffect = UnityEngine.Object.Instantiate(vanishMale);
			}
			// Random.Range with ints returns 0 to 99, so 51 of the 100 values mirror the effect
			// horizontally.
			if ((bool)vanishEffect && UnityEngine.Random.Range(0, 100) <= 50)
			{
				Vector3 localScale = vanishEffect.transform.localScale;
				localScale.x = -1f;
				vanishEffect.transform.localScale = localScale;
			}
			// cp is re-read just before consumption so the debuff matches the points actually
			// present.
			cp = GetComboPointsOnTarget(_target, _caster);
			EFFECT_ModDamageTaken_Stalked eFFECT_ModDamageTaken_Stalked = _target.gameObject.AddComponent<EFFECT_ModDamageTaken_Stalked>();
			eFFECT_ModDamageTaken_Stalked.display_name = "Stalked";
			eFFECT_ModDamageTaken_Stalked.target = _target;
			eFFECT_ModDamageTaken_Stalked.caster = _caster;
			eFFECT_ModDamageTaken_Stalked.display_description = _caster.GetName() + " is stalking this target... ";
			eFFECT_ModDamageTaken_Stalked.internal_name = "Stalked_" + _caster.GetName();
			eFFECT_ModDamageTaken_Stalked.showAsDebuff = true;
			// Example: rank 3 with 3 points gives 0.5 × 3 = 1.5.
			eFFECT_ModDamageTaken_Stalked.amount = _dmgMod * cp;
			if (base.PointsInvested() >= 3)
			{
				// The stun and the back-reference are set only at 3 or more points.
				eFFECT_ModDamageTaken_Stalked.stun = stun;
				eFFECT_ModDamageTaken_Stalked.reference = this;
			}
			// A second effect sits on the caster and targets the caster. It keeps a link to the
			// target's Stalked effect through removeThisEffect.
			EFFECT_ModDamageTaken_Stalked casterStalkedEffect = _caster.gameObject.AddComponent<EFFECT_ModDamageTaken_Stalked>();
			casterStalkedEffect.caster = _caster;
			casterStalkedEffect.target = _caster;
			casterStalkedEffect.removeThisEffect = eFFECT_ModDamageTaken_Stalked;
			// Stalk only runs while the caster is vanished, and it lengthens the existing stealth
			// by one.
			sTEALTH = _caster.gameObject.GetComponent<EFFECT_Stealth>();
			sTEALTH.duration++;
			ConsumeComboPoint(_target, _caster, 5);
			Override_IgnoreCooldown = true;
		}
		Complete(0.1f);
		// All the work above happens at once, so an empty enumerator is enough.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void BrokeStealth()
	{
		SetCooldownRemaining(_stealthCooldown);
	}
}
