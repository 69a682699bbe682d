/*
 * A combat ability that charges up from critical hits and, once charged, performs an attack that
 * depends on the caster's ranged weapon category. CombatStart attaches a PASSIVE_CriticalHit
 * component that points back to this ability, and SM_CriticalDamage counts charges until
 * chargesNeeded is reached. SetLeveledStats fills the per-rank numbers, which the text builders,
 * GetTooltip and Execute then read. GetTooltip also sets state that Execute uses: the name, hit
 * and crit modifiers, and, for shotguns, the neighbour targets. The tooltip must therefore be
 * built for the current target before Execute runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_WeaponSpecialist : Ability
{
	/// <summary>
	/// Only the names keep these initial values; Init calls SetLeveledStats, which replaces the
	/// numeric per-weapon values below.
	/// </summary>
	private string pistol_name = "Snap Shot";

	/// <summary>
	/// Fraction of the weapon's TU cost charged for the pistol variant; GetTuCost applies it only
	/// to pistols.
	/// </summary>
	private float pistol_tuMod = 0.25f;

	private float pistol_dmg = 0.2f;

	private string shotgun_name = "Kill Cone";

	/// <summary>
	/// Damage multiplier for the shotgun's neighbours; the centre target uses _dmgMod instead.
	/// </summary>
	private float shotgun_dmg = 0.5f;

	/// <summary>
	/// Time Units pushed onto each shotgun target that is hit.
	/// </summary>
	private int shotgun_daze = 50;

	/// <summary>
	/// Filled by CalculateSecondaryTargets during the shotgun tooltip and read later by
	/// ShotgunAttack, so the two must see the same target.
	/// </summary>
	private Character target_center;

	private Character target_left;

	private Character target_right;

	private string heavy_name = "Supression";

	/// <summary>
	/// Heavy weapons use this in place of _dmgMod, in both the tooltip range and the per-mob
	/// attacks.
	/// </summary>
	private float heavy_dmg = 0.5f;

	private int heavy_acc = 15;

	/// <summary>
	/// Stun length passed to EFFECT_Stun for each mob a heavy attack hits.
	/// </summary>
	private int heavy_stun = 100;

	private string rifle_name = "Double Tap";

	private float rifle_crit = 0.25f;

	private float rifle_dmg = 0.3f;

	private string smg_name = "Spray";

	private int smg_acc = 15;

	private float smg_dmg = 1.0f;

	private float baseTuMod = 1f;

	/// <summary>
	/// GetTooltip restores _name to this on every call, because the charged branches overwrite it
	/// with the weapon-specific name.
	/// </summary>
	private string defaultName = "The Specialist";

	/// <summary>
	/// Passed to AbilityFail by GetTooltip whenever charges are below chargesNeeded.
	/// </summary>
	private string _useReqMetTextAlt = "Requires 5 charges to activate";

	/// <summary>
	/// Reset by MissionStart and Execute and raised by SM_CriticalDamage; nothing caps it above
	/// chargesNeeded.
	/// </summary>
	private int charges;

	private int chargesNeeded = 5;

	/// <summary>
	/// Added to the caster in CombatStart, with its reference set to this ability.
	/// </summary>
	private PASSIVE_CriticalHit _passiveEffect;

	/// <summary>
	/// Non-pistol weapons cost their full TU because _tuMod is 1; the leveled stats then overwrite
	/// the field defaults.
	/// </summary>
	public override void Init()
	{
		_name = "The Specialist";
		_cooldown = 8;
		_tuMod = 1f;
		_useReqMetText = "Requires Ranged Weapon";
		_useCasterWeapon = true;
		SetLeveledStats(PointsInvested());
	}

	/// <summary>
	/// Ranks 0 and 1 set identical values. Any other count falls to default and keeps whatever was
	/// set before. Example: at 3 points _dmgMod becomes 2.0, which the texts show as "200%".
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
			{
				_dmgMod = 1.5f;
				pistol_tuMod = 0.75f;
				pistol_dmg = 1.15f;
				shotgun_dmg = 0.5f;
				shotgun_daze = 25;
				heavy_dmg = 0.3f;
				heavy_acc = 15;
				heavy_stun = 50;
				rifle_crit = 0.25f;
				rifle_dmg = 0.5f;
				smg_acc = 10;
				smg_dmg = 1.0f;
				return;
			}
            case 1:
			{
				_dmgMod = 1.5f;
				pistol_tuMod = 0.75f;
				pistol_dmg = 1.15f;
				shotgun_dmg = 0.5f;
				shotgun_daze = 25;
				heavy_dmg = 0.3f;
				heavy_acc = 15;
				heavy_stun = 50;
				rifle_crit = 0.25f;
				rifle_dmg = 0.5f;
				smg_acc = 10;
				smg_dmg = 1.0f;
				return;
			}
            case 2:
			{
				_dmgMod = 1.75f;
				pistol_tuMod = 0.50f;
				pistol_dmg = 1.25f;
				shotgun_dmg = 0.75f;
				shotgun_daze = 35;
				heavy_dmg = 0.4f;
				heavy_acc = 25;
				heavy_stun = 75;
				rifle_crit = 0.35f;
				rifle_dmg = 0.75f;
				smg_acc = 15;
				smg_dmg = 1.25f;
				return;
			}
            case 3:
			{
				_dmgMod = 2.0f;
				pistol_tuMod = 0.25f;
				pistol_dmg = 1.3f;
				shotgun_dmg = 1.0f;
				shotgun_daze = 50;
				heavy_dmg = 0.5f;
				heavy_acc = 30;
				heavy_stun = 100;
				rifle_crit = 0.50f;
				rifle_dmg = 1.0f;
				smg_acc = 20;
				smg_dmg = 1.5f;
				return;
			}
			default:
			{
				return;
			}
		}
	}

	/// <summary>
	/// Builds the full description from the current leveled values; Mathf.Round(x * 100) turns a
	/// factor into a percent, so 0.75 becomes "75%".
	/// </summary>
	public override string GetDescriptiveText()
	{
		string empty = string.Empty;
		empty = empty + "Score crits to charge this ability. At " + chargesNeeded + " charges, activate to ";
		empty = empty + "deal " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage and :\n";
		empty = empty + "\n" + pistolText + " Shoot twice at " + lC + Mathf.Round(pistol_tuMod * 100f) + "%" + lCe + " Time Unit cost.";
		empty = empty + "\n" + smgText + " Shoot all foes with " + lC + "+" + smg_acc + "%" + lCe + " bonus hit chance.";
		empty = empty + "\n" + rifleText + " Shoot twice with " + lC + Mathf.Round(rifle_crit * 100f) + "%" + lCe + " crit chance.";
		empty = empty + "\n" + shotgunText + " Hit adjacent foes for " + lC + Mathf.Round(shotgun_dmg * 100f) + "%" + lCe + " weapon damage and " + dazeWord + " for " + lC + shotgun_daze + lCe + " Time Units.";
		empty = empty + "\n" + heavyText + " Hit all foes for " + lC + Mathf.Round(heavy_dmg * 100f) + "%" + lCe + " weapon damage and " + stunWord + " for " + lC + heavy_stun + lCe + " Time Units.";
		// The rank bonus lines are added from 2 points and extended at 3, so a rank-1 description
		// ends after the heavy line.
		if (PointsInvested() >= 2)
		{
			empty = empty + "\n\nKilling blows by " + _name + " reset its cooldown";
			if (PointsInvested() >= 3)
				empty = empty + " and you Cleanse debuffs when activated.";
			else
				empty = empty + ".";
		}
		return empty;
	}

	/// <summary>
	/// Adds greyed previews of the rank bonuses. The thresholds here are below 1 and below 2, which
	/// differ from the 2 and 3 used in GetDescriptiveText.
	/// </summary>
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text = text + "\n" + _rankTwoTextPreview + lG + "Killing blows reset cooldown on " + _name + "." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + "Cleanse debuffs when activating " + _name + "." + lCe;
		}
		return text;
	}

	/// <summary>
	/// Lists the stat values currently held in the fields. It adds exactly one rank line, chosen by
	/// an exact points match of 1 or 2.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Deal " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage.";
		text = text + "\n" + pistolText + " Shoot twice at " + lC + Mathf.Round(pistol_tuMod * 100f) + "%" + lCe + " Time Unit cost.";
		text = text + "\n" + smgText + " Shoot all foes with " + lC + "+" + smg_acc + "%" + lCe + " bonus hit chance.";
		text = text + "\n" + rifleText + " Shoot twice with " + lC + Mathf.Round(rifle_crit * 100f) + "%" + lCe + " crit chance.";
		text = text + "\n" + shotgunText + " Hit adjacent foes for " + lC + Mathf.Round(shotgun_dmg * 100f) + "%" + lCe + " weapon damage and " + dazeWord + " for " + lC + shotgun_daze + lCe + " Time Units.";
		text = text + "\n" + heavyText + " Hit all foes for " + lC + Mathf.Round(heavy_dmg * 100f) + "%" + lCe + " weapon damage and " + stunWord + " for " + lC + heavy_stun + lCe + " Time Units.";
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "Killing blows reset cooldown on " + _name + "." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "Cleanse debuffs when activating " + _name + "." + lCe;
		}
		return text;
	}

	/// <summary>
	/// The weapon cost is scaled in steps of 5 and then rounded. Example: TUCost 40 with
	/// pistol_tuMod 0.25 gives 40/5 = 8, 8 × 0.25 = 2, and 2 × 5 = 10, plus _casterTuMod. The
	/// result never drops below 5.
	/// </summary>
	public override int GetTuCost()
	{
		int tuCost = 0;
		if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Pistol)
		{
			tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * pistol_tuMod) * 5 + _casterTuMod);
		}
		else
		{
			tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		}
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	/// <summary>
	/// The result starts at 0 and is raised to the floor of 5, so this always returns 5.
	/// </summary>
	public virtual int GetTuReduction()
	{
		int result = 0;
		if (result < 5)
		{
			result = 5;
		}
		return result;
	}

	/// <summary>
	/// Returns the TU cost even when the ability cannot be used. Along the way it sets _name,
	/// _hitMod, _critChanceMod, dmgMin and dmgMax, which later hit and attack code reads.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
        int result = -1;
        CombatTargetingScript.ClearElipseArray();

        result = GetTuCost();
		tooltip.SetDamageHeader("DAMAGE");
		_name = defaultName;
		_hitMod = 0;
		_critChanceMod = 0;
		// Example: a weapon doing 10–20 with _dmgMod 2 and _casterDmgMod 0.1 gives 20–40 and then
		// 22–44. Pistol and rifle double this to 44–88 because they fire two shots.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
		// Below the charge threshold none of the weapon branches run, so the tooltip only shows
		// progress, such as "3 / 5".
		if (charges >= chargesNeeded)
		{
			if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Pistol)
			{
				_name = pistol_name;
				dmgMin *= 2;
				dmgMax *= 2;
				tooltip.text_special.text = pistolText + " Shoot twice at " + Mathf.Round(pistol_tuMod * 100f) + "% Time Unit cost.";
				CombatTargetingScript.CreateElipse(_target, true);
			}
			// _hitMod set here stays on the ability, so Execute's SMG shots use the same bonus.
			if (_casterWeapon.Category == Item_Weapon.WeaponCategory.SMG)
			{
				_name = smg_name;
				tooltip.SetDamageHeader("DAMAGE PER TARGET");
				_hitMod = smg_acc;
				TargetAllMobs();
				tooltip.text_special.text = smgText + " Shoot all foes with " + smg_acc + "% bonus hit chance.";
			}
			// This call records the centre and neighbour targets that ShotgunAttack later hits.
			if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Shotgun)
			{
				_name = shotgun_name;
				tooltip.text_special.text = shotgunText + " Hit adjacent foes for " + Mathf.Round(shotgun_dmg * 100f) + "% weapon damage and Daze for " + shotgun_daze + " Time Units.";
				tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
                CalculateSecondaryTargets();
			}
			if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Rifle)
			{
				_name = rifle_name;
				dmgMin *= 2;
				dmgMax *= 2;
				_critChanceMod = rifle_crit;
				tooltip.text_special.text = rifleText + " Shoot twice with " + Mathf.Round(rifle_crit * 100f) + "% crit chance.";
				CombatTargetingScript.CreateElipse(_target, true);
			}
			// Heavy damage is recomputed from the raw weapon range with heavy_dmg, discarding the
			// _dmgMod scaling applied above.
			if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Heavy)
			{
				_name = heavy_name;
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				dmgMin *= heavy_dmg;
				dmgMax *= heavy_dmg;
				dmgMin += dmgMin * _casterDmgMod;
				dmgMax += dmgMax * _casterDmgMod;
				tooltip.SetDamageHeader("DAMAGE PER TARGET");
				TargetAllMobs();
				tooltip.text_special.text = heavyText + " Hit all foes for " + Mathf.Round(heavy_dmg * 100f) + "% weapon damage and Stun for " + heavy_stun + " Time Units.";
			}
			if (PointsInvested() >= 3)
				tooltip.text_special.text = tooltip.text_special.text + "\nCleanse all debuffs when activated.";
			// The hit chance is read only after the branch has set _hitMod and _critChanceMod, so
			// it reflects the weapon variant.
			hC = GetHitChance();
			string hitString = GetHitString(hC);
			
			tooltip.text_TU.text = result + " Time Units";
			tooltip.text_title.text = _name;
			tooltip.text_hit.text = hitString;
			tooltip.text_damage.text = (Mathf.Round(dmgMin).ToString() + " - ") + Mathf.Round(dmgMax);
		}
		else
		{
			tooltip.text_title.text = _name;
			tooltip.text_damage.text = charges + " / " + chargesNeeded;
			tooltip.text_damage_header.text = "CHARGES";
			tooltip.text_special.text = "Insufficient charges to activate. Score critical hits to add charges!";
		}
						
		tooltipCreated = tooltip;


		// Both checks run, so an uncharged ability held with a melee weapon reports both failures.
		if (!_casterWeapon.isRanged)
			AbilityFail(_useReqMetText);
		
		if (charges < chargesNeeded)
			AbilityFail(_useReqMetTextAlt);
		
		return result;
	}

	/// <summary>
	/// Charges do not carry over between missions.
	/// </summary>
	public override void MissionStart()
	{
		charges = 0;
	}

	/// <summary>
	/// The particle shows only while the ability is fully charged.
	/// </summary>
	public override void AbilityIcon_Enable(AbilityIcon aI)
	{
		if (charges >= chargesNeeded)
		{
			aI.SpawnParticle(Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle") as GameObject);
		}
	}

	/// <summary>
	/// Sets _caster only once charged; the weapon check uses the caster's current inventory weapon.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (charges < chargesNeeded)
		{
			return false;
		}
		_caster = caster;
		return caster.Inventory.GetWeapon().isRanged;
	}

	/// <summary>
	/// At rank 0 no passive is attached, so no critical hits are counted. Otherwise the first
	/// non-null Soldier in the player array becomes the caster. The component is added only if that
	/// caster is alive, because the check compares GetIsAlive() with true.
	/// </summary>
	public override void CombatStart()
	{
        bool criticalHitCheck = true;
        if (PointsInvested() <= 0)
		{
			return;
		}
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		_caster = null;
		if ((bool)CombatManagerScript)
		{
			Character[] playerArray = CombatManagerScript.GetPlayerArray();
			for (int i = 0; i < playerArray.Length; i++)
			{
				if ((bool)playerArray[i] && (playerArray[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Soldier)
				{
					_caster = playerArray[i];
					break;
				}
			}
		}
        if ((bool)_caster && _caster.GetIsAlive() == criticalHitCheck)
		{
			_passiveEffect = _caster.gameObject.AddComponent<PASSIVE_CriticalHit>();
			_passiveEffect.reference = this;
			_passiveEffect.caster = _caster;
		}
	}

	/// <summary>
	/// Each call adds exactly one charge at rank 1 or higher, so five calls make the ability
	/// usable. The character argument is ignored.
	/// </summary>
	public virtual void SM_CriticalDamage(Character c)
	{
		if (PointsInvested() <= 0)
		{
			return;
		}
		charges++;
	}

	/// <summary>
	/// Spending the ability clears all charges first. At rank 3 every debuff on the caster is
	/// cleansed before the attack.
	/// </summary>
	public override IEnumerator Execute()
	{
		charges = 0;
		if (PointsInvested() >= 3)
		{
			IEnumerator debuffEnumerator = UnityRuntimeServices.GetEnumerator(_caster.GetDebuffs());
			while (debuffEnumerator.MoveNext())
			{
				object debuffObject = debuffEnumerator.Current;
				Effect debuff = debuffObject as Effect ?? (Effect)RuntimeServices.Coerce(debuffObject, typeof(Effect));
				if ((bool)debuff)
				{
					debuff.Cleanse();
					UnityRuntimeServices.Update(debuffEnumerator, debuff);
				}
			}
		}
		DoChromaEffect();
		// Pistol and rifle fire two full-damage shots at the same target. Each shot waits its
		// computed delay plus 0.2 seconds before the next step.
		if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Pistol)
		{
			_completeDelay = CalculateCompleteDelay();
			DoWeaponAttack(_dmgMod, true);
			yield return new WaitForSeconds(_completeDelay + 0.2f);
			_completeDelay = CalculateCompleteDelay();
			DoWeaponAttack(_dmgMod, true);
			yield return new WaitForSeconds(_completeDelay + 0.2f);
			Complete(0.3f);
		}
		else if (_casterWeapon.Category == Item_Weapon.WeaponCategory.SMG)
		{
			// Random.Range(0, 100) returns 0–99, so "<= 50" covers 51 of 100 values. Left-to-right
			// order is chosen slightly more often.
			if (UnityEngine.Random.Range(0, 100) <= 50)
			{
				MobsLeftToRight();
			}
			else
			{
                MobsRightToLeft();
			}
			IEnumerator mobEnumerator = UnityRuntimeServices.GetEnumerator(_targets);
			while (mobEnumerator.MoveNext())
			{
				object mobObject = mobEnumerator.Current;
				Character mob = mobObject as Character ?? (Character)RuntimeServices.Coerce(mobObject, typeof(Character));
				if ((bool)mob)
				{
					_target = mob;
					UnityRuntimeServices.Update(mobEnumerator, mob);
					_completeDelay = CalculateCompleteDelay();
					// Each mob in order takes one _dmgMod shot, and the coroutine waits between
					// shots.
					DoWeaponAttack(_dmgMod, false);
					yield return new WaitForSeconds(_completeDelay);
				}
			}
			Complete(0.5f);
		}
		else if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Rifle)
		{
			_completeDelay = CalculateCompleteDelay();
			DoWeaponAttack(_dmgMod, true);
			yield return new WaitForSeconds(_completeDelay + 0.2f);
			_completeDelay = CalculateCompleteDelay();
			DoWeaponAttack(_dmgMod, true);
			yield return new WaitForSeconds(_completeDelay + 0.2f);
			Complete(0.3f);
		}
		else if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Shotgun)
		{
			// ShotgunAttack does not yield, so its three hits resolve in the same frame.
			ShotgunAttack();
		}
		else if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Heavy)
		{
			// The primary target is hit at full _dmgMod. The following loop covers every occupied
			// slot, which can include that target again at heavy_dmg.
			DoWeaponAttack(_dmgMod, true);
			yield return new WaitForSeconds(_completeDelay + 0.2f);
			if (UnityEngine.Random.Range(0, 100) <= 50)
			{
				MobsLeftToRight();
			}
			else
			{
                MobsRightToLeft();
			}
			IEnumerator mobEnumerator = UnityRuntimeServices.GetEnumerator(_targets);
			while (mobEnumerator.MoveNext())
			{
				object mobObject = mobEnumerator.Current;
				Character mob = mobObject as Character ?? (Character)RuntimeServices.Coerce(mobObject, typeof(Character));
				if ((bool)mob)
				{
					_target = mob;
					UnityRuntimeServices.Update(mobEnumerator, mob);
					_completeDelay = CalculateCompleteDelay();
					DoWeaponAttack(heavy_dmg, false);
					yield return new WaitForSeconds(_completeDelay);
					// The stun is applied after the wait, and only if that mob's attack set
					// _hitTarget.
					if (_hitTarget)
					{
						ApplyEffect(_target);
					}
				}
			}
			Complete(0.5f);
		}
		else
		{
			// Other weapon categories only finish the action, with no attack.
			Complete(0.1f);
		}
	}

	/// <summary>
	/// Each successful heavy hit adds a new EFFECT_Stun component to the target.
	/// </summary>
	private void ApplyEffect(Character t)
	{
		EFFECT_Stun eFFECT_Stun = t.gameObject.AddComponent<EFFECT_Stun>();
		eFFECT_Stun.Init(t, _caster, heavy_stun);
	}

	/// <summary>
	/// Orders the occupied slots 4, 2, 0, 1, 3, the same row order implied by the neighbour table
	/// in CalculateSecondaryTargets. Empty slots are skipped.
	/// </summary>
	private void MobsLeftToRight()
	{
		_targets = new List<Character>();
		if ((bool)CombatManagerScript.GetMobInSlot(4))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(4));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(2))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(2));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(0))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(0));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(1))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(1));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(3))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(3));
		}
	}

	/// <summary>
	/// Produces the reverse of MobsLeftToRight: 3, 1, 0, 2, 4.
	/// </summary>
	private void MobsRightToLeft()
	{
		_targets = new List<Character>();
		if ((bool)CombatManagerScript.GetMobInSlot(3))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(3));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(1))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(1));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(0))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(0));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(2))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(2));
		}
		if ((bool)CombatManagerScript.GetMobInSlot(4))
		{
			_targets.Add(CombatManagerScript.GetMobInSlot(4));
		}
	}

	/// <summary>
	/// Neighbours are assigned by slot. Slot 3 gets only a left neighbour and slot 4 only a right
	/// one, because they sit at the ends of the row. Any other slot id leaves both neighbours null.
	/// </summary>
	private void CalculateSecondaryTargets()
	{
        CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		int slotId = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		switch (slotId)
		{
            case 0:
            {
                CombatTargetingScript.CreateElipse(m1, false);
                target_right = m1;
                CombatTargetingScript.CreateElipse(m2, false);
                target_left = m2;
                break;
            }

            case 1:
            {
                CombatTargetingScript.CreateElipse(m3, false);
                target_right = m3;
                CombatTargetingScript.CreateElipse(m0, false);
                target_left = m0;
                break;
            }

            case 2:
            {
                CombatTargetingScript.CreateElipse(m0, false);
                target_right = m0;
                CombatTargetingScript.CreateElipse(m4, false);
                target_left = m4;
                break;
            }

            case 3:
            {
                CombatTargetingScript.CreateElipse(m1, false);
                target_left = m1;
                break;
            }

            case 4:
            {
                CombatTargetingScript.CreateElipse(m2, false);
                target_right = m2;
                break;
            }
		}
		CombatTargetingScript.CreateElipse(_target, true);
	}

	/// <summary>
	/// The neighbours were recorded when the tooltip was built, so any that have died since are
	/// dropped before attacking.
	/// </summary>
	private void ShotgunAttack()
	{
		DoScreenShake(0.01f, 1f);
		int slotId = _target.GetSlotId();
		if (target_right != null && !target_right.GetIsAlive())
		{
			target_right = null;
		}
		if (target_left != null && !target_left.GetIsAlive())
		{
			target_left = null;
		}
		_target = target_center;
		// The centre target takes full _dmgMod damage and the neighbours take shotgun_dmg. Every
		// hit target is pushed back by shotgun_daze Time Units.
		DoWeaponAttack(_dmgMod, true);
		if (_hitTarget)
		{
			TuPushFast(_target, shotgun_daze);
		}
		if (target_left != null)
		{
			_target = target_left;
			DoWeaponAttack(shotgun_dmg, false);
			if (_hitTarget)
			{
				TuPushFast(_target, shotgun_daze);
			}
		}
		if (target_right != null)
		{
			_target = target_right;
			DoWeaponAttack(shotgun_dmg, false);
			if (_hitTarget)
			{
				TuPushFast(_target, shotgun_daze);
			}
		}
		Complete(0.5f);
	}
}
