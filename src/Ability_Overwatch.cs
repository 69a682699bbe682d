/*
 * Runs a reactive covering-fire stance. Execute resets the per-use counters, tags every living
 * enemy with an EFFECT_Overwatched mark, adds a configured mark to the caster, and then completes
 * at once. Each later call to DoOverwatchShoot fires a reduced-damage weapon attack at the given
 * character and applies a side effect chosen by weapon category. At 2 or more invested points each
 * shot also grows a hit bonus, and at 3 points a Time Unit rebate. Once the shot count reaches
 * stackMax, EndOverwatch removes the enemy marks and turns any stacked rebate into one cost
 * reduction on the caster. SetLeveledStats sets the numbers that both the shooting and the text
 * builders read.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;


[Serializable]
public class Ability_Overwatch : Ability
{
	/// <summary>
	/// Shots fired since the last Execute; compared against stackMax to end the stance.
	/// </summary>
	private int triggerCount;
	/// <summary>
	/// Leveled cap on shots, set by SetLeveledStats; the SMG bonus is never added to it.
	/// </summary>
	private int _stackMax;
	/// <summary>
	/// Working cap for the current activation: _stackMax plus smg_atk when an SMG is equipped,
	/// recomputed in Execute.
	/// </summary>
	private int stackMax;
	/// <summary>
	/// Fraction removed from the target's damage by the pistol effect; only the constructor sets
	/// it, so it stays 0.1 at every level.
	/// </summary>
	private float pistol_dmg;
	private int pistol_duration;
	private int shotgun_slow;
	private float rifle_crit;
	private int smg_atk;
	private float heavy_dmg;
	/// <summary>
	/// Hit-chance bonus added to _hitMod after each shot at 2+ points, so it accumulates across the
	/// shots of one activation.
	/// </summary>
	private int acc;
	/// <summary>
	/// Time Units added to tuStack per shot at 3 points.
	/// </summary>
	private int tuBoost;
	/// <summary>
	/// Marks placed on enemies by the latest Execute, kept so EndOverwatch can remove them.
	/// </summary>
	private List<EFFECT_Overwatched> targets;
	/// <summary>
	/// Running rebate total; EndOverwatch turns it into a negative cost modifier on the caster and
	/// then zeroes it.
	/// </summary>
	private int tuStack;

	/// <summary>
	/// Defaults. smg_atk starts at 2 here, but SetLeveledStats sets it to 1 at 0 or 1 points once
	/// Init runs.
	/// </summary>
	public Ability_Overwatch()
	{
		this.pistol_dmg = 0.1f;
		this.pistol_duration = 2;
		this.shotgun_slow = 25;
		this.rifle_crit = 0.1f;
		this.smg_atk = 2;
		this.heavy_dmg = 0.05f;
		this.acc = 10;
		this.tuBoost = 50;
		this.targets = new List<EFFECT_Overwatched>();
	}

	public override void Init()
	{
		this._name = "Overwatch";
		this._cooldown = 6;
		this._duration = 1;
		this._tuMod = 1.5f;
		this._useReqMetText = "Requires Ranged Weapon";
		this._useCasterWeapon = true;
		this._dmgMod = 0.5f;
		// Leveled values depend on invested points, so they are applied last and overwrite the
		// _dmgMod set just above.
		this.SetLeveledStats(base.PointsInvested());
	}

	/// <summary>
	/// Each supported count from 0 to 3 sets all seven leveled values together, and 0 and 1 give
	/// identical stats. For example, 3 points give 70% damage, 5 shots, a 4-turn pistol debuff, a
	/// 50 TU slow, 20% crit, 3 extra SMG shots and 10% vulnerability.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		if (points == 0)
		{
			this._dmgMod = 0.5f;
			this._stackMax = 3;
			this.pistol_duration = 2;
			this.shotgun_slow = 25;
			this.rifle_crit = 0.1f;
			this.smg_atk = 1;
			this.heavy_dmg = 0.05f;
		}
		else if (points == 1)
		{
			this._dmgMod = 0.5f;
			this._stackMax = 3;
			this.pistol_duration = 2;
			this.shotgun_slow = 25;
			this.rifle_crit = 0.1f;
			this.smg_atk = 1;
			this.heavy_dmg = 0.05f;
		}
		else if (points == 2)
		{
			this._dmgMod = 0.6f;
			this._stackMax = 4;
			this.pistol_duration = 3;
			this.shotgun_slow = 40;
			this.rifle_crit = 0.15f;
			this.smg_atk = 2;
			this.heavy_dmg = 0.07f;
		}
		else
		{
			// Any other count, such as 4 or a negative, leaves every field as it was, so the
			// constructor defaults or the values from an earlier call remain.
			if (points != 3)
			{
				return;
			}
			this._dmgMod = 0.7f;
			this._stackMax = 5;
			this.pistol_duration = 4;
			this.shotgun_slow = 50;
			this.rifle_crit = 0.2f;
			this.smg_atk = 3;
			this.heavy_dmg = 0.1f;
		}
	}

	/// <summary>
	/// Clears any hit bonus stacked by earlier shots and sets the cap for this combat; Execute sets
	/// both again each time the stance is used.
	/// </summary>
	public override void CombatStart()
	{
		this._hitMod = 0;
		this.stackMax = this._stackMax;
	}

	/// <summary>
	/// Player-facing summary built from the current leveled fields. The shot cap shown is _stackMax
	/// without the SMG bonus, and the pistol line states a fixed 10% rather than reading
	/// pistol_dmg.
	/// </summary>
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Move into ", this._name), " to cover the team for 1 turn.\n"));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("If enemies act, shoot for ", this.lC), Mathf.Round(this._dmgMod * 100f)), "%"), this.lCe), " weapon damage.\n"));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("A maximum of ", this.lC), this._stackMax), this.lCe), " "), this._name), " attacks can be made.\n"));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.pistolText), "Targets deal 10% less damage for "), this.lC), this.pistol_duration), this.lCe), " turns."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.smgText), "Increase maximum number of attacks by "), this.lC), this.smg_atk), this.lCe), "."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.rifleText), "Increase attack crit chance "), this.lC), Mathf.Round(this.rifle_crit * 100f)), "%"), this.lCe), "."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.shotgunText), "Targets are Slowed by "), this.lC), this.shotgun_slow), this.lCe), " Time Units."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.heavyText), "Targets become "), this.vulnerableWord), ", boosting damage taken "), this.lC), Mathf.Round(this.heavy_dmg * 100f)), "%"), this.lCe), "."));
		// Rank lines appear only once unlocked. At 2 points the hit-chance sentence ends with a
		// period; at 3 or more it continues with the rebate, e.g. "...hit chance 10% and reduces
		// cost of your next action by 50 Time Units."
		if (base.PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nEach ", this._name), " attack boosts hit chance "), this.lC), this.acc), "%"), this.lCe));
			if (base.PointsInvested() >= 3)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and reduces cost of your next action by ", this.lC), this.tuBoost), this.lCe), " Time Units."));
			}
			else
			{
				text = RuntimeServices.op_Addition(text, ".");
			}
		}
		return text;
	}

	/// <summary>
	/// Extends the descriptive text with previews of ranks not yet reached. At 0 points both the
	/// rank-two and rank-three previews are appended, at 1 point only rank three, and from 2 points
	/// neither.
	/// </summary>
	public override string GetMenuText()
	{
		string text = this.GetDescriptiveText();
		if (base.PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankTwoTextPreview), this.lG), "Each "), this._name), " attack boosts hit chance "), this.acc), "%."), this.lCe));
		}
		if (base.PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankThreeTextPreview), this.lG), "When "), this._name), " ends, each attack made reduces the Time Unit cost of your next action by "), this.tuBoost), "."), this.lCe));
		}
		return text;
	}

	/// <summary>
	/// Compact stat list. The rank sentence added depends on the exact point count: rank two's text
	/// at 1 point and rank three's at 2, with nothing extra at 0 or 3.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deal ", this.lC), Mathf.Round(this._dmgMod * 100f)), "%"), this.lCe), " weapon damage. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Max of ", this.lC), this._stackMax), this.lCe), " attacks."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.pistolText), "Targets deal 10% less damage for "), this.lC), this.pistol_duration), this.lCe), " turns."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.smgText), "Increase maximum number of attacks by "), this.lC), this.smg_atk), this.lCe), "."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.rifleText), "Boost "), this._name), " crit chance "), this.lC), Mathf.Round(this.rifle_crit * 100f)), "%"), this.lCe), "."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.shotgunText), "Targets are Slowed by "), this.lC), this.shotgun_slow), this.lCe), " Time Units."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.heavyText), "Targets become Vulnerable, boosting damage taken "), this.lC), Mathf.Round(this.heavy_dmg * 100f)), "%"), this.lCe), "."));
		if (base.PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankTwoText), this.lC), "Each "), this._name), " attack boosts hit chance "), this.acc), "%."), this.lCe));
		}
		if (base.PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankThreeText), this.lC), "Each "), this._name), " attack reduces Time Unit cost of next action by "), this.tuBoost), "."), this.lCe));
		}
		return text;
	}

	/// <summary>
	/// The weapon's cost is scaled by _tuMod and snapped to a multiple of 5 before the caster
	/// modifier is added. With TUCost 40 and the 1.5 from Init: 40 / 5 = 8, 8 × 1.5 = 12, 12 × 5 =
	/// 60, then plus _casterTuMod.
	/// </summary>
	public override int GetTuCost()
	{
		int tuCost = (int)(Mathf.Round(this._casterWeapon.TUCost / 5 * this._tuMod) * 5 + this._casterTuMod);
		// A large negative caster modifier could push the cost to zero or below, so it is floored
		// at 5.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	/// <summary>
	/// Fills the tooltip with cost, damage range, hit text and one line for the equipped weapon
	/// category, then flags failure when a requirement is not met; the Time Unit cost is returned
	/// either way.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = this.GetTuCost();
		// Mirrors the crit setup in DoOverwatchShoot: only a rifle gets rifle_crit.
		this._critChanceMod = 0;
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Rifle)
		{
			this._critChanceMod = this.rifle_crit;
		}
		this.dmgMin = this._casterWeapon.DamageMin;
		this.dmgMax = this._casterWeapon.DamageMax;
		// The range scales by _dmgMod, then the caster modifier adds a proportional share. A 10–20
		// weapon with 0.5 gives 5–10, and a caster modifier of 0.2 raises that to 6–12.
		this.dmgMin *= this._dmgMod;
		this.dmgMax *= this._dmgMod;
		this.dmgMin += this.dmgMin * this._casterDmgMod;
		this.dmgMax += this.dmgMax * this._casterDmgMod;
		this.hC = base.GetHitChance();
		string hitString = base.GetHitString(this.hC);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = this._name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(this.dmgMin).ToString(), " - "), Mathf.Round(this.dmgMax).ToString());
		tooltip.text_hit.text = hitString;
		string text = string.Empty;
		text = "Enter Overwatch until your next turn.\n";
		text = RuntimeServices.op_Addition(text, "Automatically fire when enemies take action.");
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Pistol)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.pistolText), "Targets deal 10% less damage for "), this.pistol_duration), " turns."));
		}
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.SMG)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.smgText), "Increase maximum number of attacks by "), this.smg_atk), "."));
		}
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Rifle)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.rifleText), "Increase attack crit chance by "), Mathf.Round(this.rifle_crit * 100f)), "%."));
		}
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Shotgun)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.shotgunText), "Targets are Slowed by "), this.shotgun_slow), " Time Units."));
		}
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Heavy)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this.heavyText), "Targets become Vulnerable, boosting damage taken "), Mathf.Round(this.heavy_dmg * 100f)), "%."));
		}
		tooltip.text_special.text = text;
		this.tooltipCreated = tooltip;
		// These two checks match RequirementsAreMet: a non-ranged weapon or a player array of
		// exactly one character makes the stance unusable.
		if (!this._casterWeapon.isRanged)
		{
			this.AbilityFail(this._useReqMetText);
		}
		Character[] playerArray = this.CombatManagerScript.GetPlayerArray();
		if (playerArray.Length == 1)
		{
			this.AbilityFail("Requires at least 1 team member to cover.");
		}
		return tuCost;
	}

	/// <summary>
	/// Met only when the player array does not hold exactly one character and the caster's current
	/// inventory weapon is ranged. The combat manager is fetched when it is not yet assigned.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (!this.CombatManagerScript)
		{
			this.CombatManagerScript = CombatManager.GetInstance();
		}
		Character[] playerArray = this.CombatManagerScript.GetPlayerArray();
		return playerArray.Length != 1 && caster.Inventory.GetWeapon().isRanged;
	}

	/// <summary>
	/// Arms the stance and completes immediately; all shooting happens later through
	/// DoOverwatchShoot.
	/// </summary>
	public override IEnumerator Execute()
	{
		// Per-activation state is reset so a second use starts with zero shots, no hit or crit
		// bonus and an empty rebate. For example, with 2 points and an SMG the cap becomes 4 + 2 =
		// 6.
		this.stackMax = this._stackMax;
		this.tuStack = 0;
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.SMG)
		{
			this.stackMax += this.smg_atk;
		}
		base.DoChromaEffect();
		this._hitMod = 0;
		this._critChanceMod = 0f;
		this.triggerCount = 0;
		// A fresh list, so EndOverwatch only removes marks from this activation.
		this.targets = new List<EFFECT_Overwatched>();
		// A non-ranged weapon aborts after completing, without marking anyone.
		if (!this._casterWeapon.isRanged)
		{
			MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this._caster.ToString(), " is NOT using a ranged weapon and cannot use "), this._name), "!"));
			base.Complete(0.1f);
			return null;
		}
		base.PlaySound("event:/abilities/soldier/overwatch");
		Character[] mobArray = this.CombatManagerScript.GetMobArray();
		int i = 0;
		int length = mobArray.Length;
		while (i < length)
		{
			Character character = mobArray[i];
			// Null or dead enemies get no mark; each mark points back to this ability through
			// reference.
			if ((bool)character && character.GetIsAlive())
			{
				EFFECT_Overwatched mark = character.gameObject.AddComponent<EFFECT_Overwatched>();
				mark.caster = this._caster;
				mark.target = character;
				mark._effectDelay = base.CalculateCompleteDelay();
				mark.reference = this;
				this.targets.Add(mark);
			}
			i++;
		}
		// The caster's own mark carries the weapon and every category value. It is not added to
		// targets, so EndOverwatch does not remove it.
		EFFECT_Overwatched eFFECT_Overwatched = this._caster.gameObject.AddComponent<EFFECT_Overwatched>();
		eFFECT_Overwatched.caster = this._caster;
		eFFECT_Overwatched.target = this._caster;
		eFFECT_Overwatched.reference = this;
		eFFECT_Overwatched.weapon = this._casterWeapon;
		eFFECT_Overwatched.pistol_dmg = this.pistol_dmg;
		eFFECT_Overwatched.pistol_duration = this.pistol_duration;
		eFFECT_Overwatched.shotgun_slow = this.shotgun_slow;
		eFFECT_Overwatched.rifle_crit = this.rifle_crit;
		eFFECT_Overwatched.smg_atk = this.smg_atk;
		eFFECT_Overwatched.heavy_dmg = this.heavy_dmg;
		base.Complete(0.1f);
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Ends the stance: runs the EffectRemoved hook, removes each enemy mark still present, then
	/// grants the stacked rebate.
	/// </summary>
	public virtual void EndOverwatch()
	{
		this.EffectRemoved();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.targets);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			EFFECT_Overwatched eFFECT_Overwatched = (EFFECT_Overwatched)((!(current is EFFECT_Overwatched)) ? RuntimeServices.Coerce(current, typeof(EFFECT_Overwatched)) : current);
			// Marks that were already destroyed test false and are skipped.
			if ((bool)eFFECT_Overwatched)
			{
				eFFECT_Overwatched.RemoveEffect();
				UnityRuntimeServices.Update(enumerator, eFFECT_Overwatched);
			}
		}
		// For example, three shots at 3 points stack 150, so the caster gets a "Rapid Reload"
		// modifier of -150 with 1 as its last argument. The total is zeroed even when the caster
		// is dead, so nothing carries over to a later activation.
		if (this.tuStack > 0)
		{
			if ((bool)this._caster && this._caster.GetIsAlive())
			{
				EFFECT_ModTuCosts eFFECT_ModTuCosts = this._caster.gameObject.AddComponent<EFFECT_ModTuCosts>();
				eFFECT_ModTuCosts.display_name = "Rapid Reload";
				eFFECT_ModTuCosts.Init(this._caster, this._caster, -this.tuStack, 1);
			}
			this.tuStack = 0;
		}
	}

	/// <summary>
	/// Empty hook that EndOverwatch calls first; subclasses can override it.
	/// </summary>
	public virtual void EffectRemoved()
	{
	}

	/// <summary>
	/// Handles one triggered shot at tar. The count rises before the attack, so the shot that
	/// reaches stackMax still fires, and the stance ends after it.
	/// </summary>
	public virtual void DoOverwatchShoot(Character tar)
	{
		this.triggerCount++;
		this._target = tar;
		this._critChanceMod = 0;
		// The crit bonus is cleared first so a value left in _critChanceMod never carries over to
		// a non-rifle shot.
		if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Rifle)
		{
			this._critChanceMod = this.rifle_crit;
		}
		// Fires with the leveled damage fraction; _hitTarget is read afterwards to decide the
		// on-hit effects.
		base.DoWeaponAttack(this._dmgMod, true);
		// SMG and rifle have no on-hit effect here; their bonuses are the extra shots and the crit
		// chance.
		if (this._hitTarget)
		{
			if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Pistol)
			{
				this.Pistol_Effect(tar);
			}
			if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Shotgun)
			{
				this.Shotun_Effect(tar);
			}
			if (this._casterWeapon.Category == Item_Weapon.WeaponCategory.Heavy)
			{
				this.Heavy_Effect(tar);
			}
		}
		// Bonuses accrue per shot, hit or miss. At 2+ points the third shot gets +20 hit from the
		// two before it (10 each), and at 3 points each shot adds 50 to the rebate.
		if (base.PointsInvested() >= 2)
		{
			this._hitMod += this.acc;
			if (base.PointsInvested() >= 3)
			{
				this.tuStack += this.tuBoost;
			}
		}
		// On reaching the cap, the caster's mark gets TriggerCountRemove before the enemy marks
		// are removed.
		if (this.triggerCount >= this.stackMax)
		{
			EFFECT_Overwatched eFFECT_Overwatched = this._caster.gameObject.GetComponent<EFFECT_Overwatched>();
			if ((bool)eFFECT_Overwatched)
			{
				eFFECT_Overwatched.TriggerCountRemove();
			}
			this.EndOverwatch();
		}
	}

	/// <summary>
	/// Passes the leveled fraction, 0.05 to 0.1, to the base vulnerability helper.
	/// </summary>
	private void Heavy_Effect(Character t)
	{
		base.ApplyVulnerable(t, this._caster, this.heavy_dmg);
	}

	/// <summary>
	/// Replaces rather than stacks: any earlier debuff with the same internal name is removed, then
	/// a new one subtracts pistol_dmg for pistol_duration turns.
	/// </summary>
	private void Pistol_Effect(Character t)
	{
		EFFECT_ModDamageCaused[] components = t.gameObject.GetComponents<EFFECT_ModDamageCaused>();
		int i = 0;
		int length = components.Length;
		while (i < length)
		{
			EFFECT_ModDamageCaused eFFECT_ModDamageCaused = components[i];
			if ((bool)eFFECT_ModDamageCaused && RuntimeServices.EqualityOperator(eFFECT_ModDamageCaused.internal_name, "OVERWATCH_PISTOL"))
			{
				eFFECT_ModDamageCaused.RemoveEffect();
			}
			i++;
		}
		EFFECT_ModDamageCaused disablingShot = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		disablingShot.display_name = "Disabling Shot";
		disablingShot.internal_name = "OVERWATCH_PISTOL";
		disablingShot.Init(t, this._caster, 0f - this.pistol_dmg, this.pistol_duration);
	}

	/// <summary>
	/// Uses the same replace pattern for the slow: it adds shotgun_slow to the target's Time Unit
	/// costs, with the last argument fixed at 2 rather than a leveled value.
	/// </summary>
	private void Shotun_Effect(Character t)
	{
		EFFECT_ModTuCosts[] components = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
		int i = 0;
		int length = components.Length;
		while (i < length)
		{
			EFFECT_ModTuCosts eFFECT_ModTuCosts = components[i];
			if ((bool)eFFECT_ModTuCosts && RuntimeServices.EqualityOperator(eFFECT_ModTuCosts.internal_name, "OVERWATCH_SHOTGUN"))
			{
				eFFECT_ModTuCosts.RemoveEffect();
			}
			i++;
		}
		EFFECT_ModTuCosts kneecapper = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		kneecapper.display_name = "Kneecapper";
		kneecapper.internal_name = "OVERWATCH_SHOTGUN";
		kneecapper.Init(t, this._caster, this.shotgun_slow, 2);
	}
}
