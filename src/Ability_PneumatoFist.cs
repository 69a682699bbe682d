/*
 * Runs an Engineer fist attack that must be powered up by spending junk from the caster's
 * PASSIVE_EngineerJunk component before it fires. CombatStart finds the Engineer among the players
 * and registers this ability on its junk component. While locked, RequirementsAreMet and
 * GetTooltip check the junk balance. Execute pays the cost once, then rolls a malfunction that
 * stuns a random target, refunds the junk and sets a cooldown. Otherwise it deals weapon damage
 * and stacks a crit-resistance penalty through ApplyCrit. Unused refunds the junk and clears the
 * unlock and the accumulated hit bonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Ability_PneumatoFist : Ability
{
	/// <summary>
	/// Copied into _junkCost at every CombatStart, so the working cost restarts from this value
	/// each combat.
	/// </summary>
	private int _junkCostBase;

	private int _junkCost;

	private int junkCount;

	private PASSIVE_EngineerJunk junkScript;

	private int stun;

	private float crit;

	private int stack;

	private int malfunction;

	/// <summary>
	/// True once the junk has been paid, so later uses are free; malfunction, Unused and
	/// CombatStart set it back to false.
	/// </summary>
	private bool unlocked;

	private int malfunctionCool;

	private int hitBoost;

	/// <summary>
	/// Accumulated hit bonus, passed to HitCheck and shown in the tooltip through _hitMod; it grows
	/// by hitBoost after each Execute at rank 2 or higher.
	/// </summary>
	private int hitStack;

	private GameObject fistParticle;

	/// <summary>
	/// Defaults only; SetLeveledStats, called from Init, overwrites _dmgMod, crit and hitBoost for
	/// 0 to 3 points.
	/// </summary>
	public Ability_PneumatoFist()
	{
		_junkCostBase = 2;
		_junkCost = 2;
		stun = 50;
		crit = 0.02f;
		stack = 3;
		malfunction = 10;
		malfunctionCool = 3;
		hitBoost = 30;
	}

	public override void Init()
	{
		_name = "Pneumato Fist";
		_cooldown = 0;
		_tuMod = 0.75f;
		_dmgMod = 0f;
		_duration = 3;
		// Replaces the zero _dmgMod set above; with more than 3 points no branch matches and the
		// earlier values stay.
		SetLeveledStats(PointsInvested());
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate ";
		fistParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/PneumatoFist/Engineer_PneumatoFist_Attack");
	}

	public override void Unused()
	{
		if (unlocked)
		{
			junkScript.RegenJunk(_junkCost);
		}
		unlocked = false;
		hitStack = 0;
	}

	public override void CombatStart()
	{
		_junkCost = _junkCostBase;
		unlocked = false;
		hitStack = 0;
		// With no points the method returns early, so junkScript is never wired up here.
		if (PointsInvested() <= 0)
		{
			return;
		}
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		// The first non-null player whose class is Engineer becomes the caster; if that Engineer
		// is dead, _caster is still set but the junk component is not linked.
		_caster = null;
		if ((bool)CombatManagerScript)
		{
			Character[] playerArray = CombatManagerScript.GetPlayerArray();
			int i = 0;
			for (int length = playerArray.Length; i < length; i++)
			{
				if ((bool)playerArray[i] && (playerArray[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					_caster = playerArray[i];
					break;
				}
			}
		}
		if ((bool)_caster && _caster.GetIsAlive() == true)
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkScript.abil_pneumato = this;
		}
	}

	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the same stats.
		if (points == 0 || points == 1)
		{
			_dmgMod = 0.75f;
			crit = 0.02f;
			hitBoost = 15;
		}
		else if (points == 2)
		{
			_dmgMod = 0.9f;
			crit = 0.04f;
			hitBoost = 15;
		}
		else if (points == 3)
		{
			_dmgMod = 1f;
			crit = 0.05f;
			hitBoost = 30;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// The description quotes _junkCostBase, not the current _junkCost.
		text = text + "Use " + _junkCostBase + " " + jigaWord + " to power up and fire " + _name + " to deal " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage";
		if (PointsInvested() >= 2)
		{
			text = text + " and gain " + lC + "+" + hitBoost + "%" + lCe + " hit chance";
		}
		text = text + ". Damaged targets have a " + lC + Mathf.Round(crit * 100f) + "%" + lCe + " increased ";
		text = text + "chance to be crit for " + _duration + " turns, stacking up to " + stack + " times. ";
		text += "If not used it powers downs and resets all effects.";
		text = text + "\n\n" + oC + "Malfunction chance : " + malfunction + "%" + lCe + ".\n";
		text = text + "On malfunction, " + stunWord + " a random ";
		if (PointsInvested() >= 3)
		{
			text += "enemy";
		}
		else
		{
			text += "combatant";
		}
		text = text + " for " + stun + " Time Units and reset with a " + malfunctionCool + " turn cooldown.";
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text = text + "\n" + _rankTwoTextPreview + lG + _name + " gains +" + hitBoost + "% hit chance with each use." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + _name + " malfunction targets enemies only." + lCe;
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Deals " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage and ";
		text = text + "damaged targets have a " + lC + Mathf.Round(crit * 100f) + "%" + lCe + " increased chance to be critically hit. ";
		if (PointsInvested() >= 2)
		{
			text = text + "Hit chance boosted " + lC + "+" + hitBoost + "%" + lCe + ".";
		}
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + _name + " gains +" + hitBoost + "% hit chance with each use." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + _name + " malfunction targets enemies only." + lCe;
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Rounds to multiples of 5: TUCost 40 with _tuMod 0.75 gives 8 × 0.75 = 6, so 30. TUCost
		// 30 gives 4.5, which Mathf.Round takes to the even 4, so 20. _casterTuMod is then added
		// and the result is held at a minimum of 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5f * _tuMod) * 5f + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		if (!junkScript)
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		}
		junkCount = junkScript.GetJunk();
		// Set before GetHitChance below so the shown hit chance includes the stacked bonus.
		_hitMod = hitStack;
		CalculateDamageRange(_dmgMod);
		tooltip.text_title.text = _name;
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		if (!unlocked)
		{
			tooltip.ShowJunkCost(_junkCost);
			tooltip.text_special.text = "Power up and fire your " + _name + "!\n";
		}
		else
		{
			tooltip.text_special.text = "Fire your " + _name + "!\n";
		}
		tooltip.text_special.text = tooltip.text_special.text + "Targets have a " + Mathf.Round(crit * 100f) + "% increased chance to be crit.\n";
		tooltip.text_special.text = tooltip.text_special.text + oC + "Malfunction chance : " + malfunction + "%" + lCe + ".\n";
		tooltip.text_special.text = tooltip.text_special.text + oC + "Malfunction " + lCe + ": Stun a random ";
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text += "enemy";
		}
		else
		{
			tooltip.text_special.text += "combatant";
		}
		tooltip.text_special.text = tooltip.text_special.text + " and reset with a " + malfunctionCool + " turn cooldown.";
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_hit.text = hitString;
		tooltipCreated = tooltip;
		// A failure is flagged only while locked and short of junk; once unlocked, the attack
		// needs no junk.
		if (!unlocked && junkCount < _junkCost)
		{
			_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate ";
			AbilityFail(_useReqMetText);
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool result;
		if (!unlocked)
		{
			if (!junkScript)
			{
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			}
			junkCount = junkScript.GetJunk();
			if (junkCount < _junkCost)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		else
		{
			result = true;
		}
		return result;
	}

	private void DoAttackParticle(Character t, bool side)
	{
		// Mobs get a particle that follows their hit-effect transform, mirrored when the target is
		// left of x = 0, or at exactly 0 when side is true. Non-mobs get only the sound, with the
		// "side" parameter taken from the flag.
		if (t.GetIsMob() == true)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.fistParticle, t.myHitFx.transform.position, Quaternion.identity);
			gameObject.GetComponent<FollowTransform>().targetTransform = t.myHitFx.transform;
			if (!(t.transform.position.x >= 0))
			{
				Vector3 localScale = gameObject.transform.localScale;
				localScale.x = 0f - gameObject.transform.localScale.x;
				gameObject.transform.localScale = localScale;
				PlaySound("event:/abilities/engineer/pneumato_fist", "side", 1f);
			}
			else if (Mathf.Approximately(t.transform.position.x, 0f))
			{
				if (side)
				{
					PlaySound("event:/abilities/engineer/pneumato_fist", "side", 0f);
					Vector3 localScale = gameObject.transform.localScale;
					localScale.x = 0f - gameObject.transform.localScale.x;
					gameObject.transform.localScale = localScale;
				}
				else
				{
					PlaySound("event:/abilities/engineer/pneumato_fist", "side", 0f);
				}
			}
			else
			{
				PlaySound("event:/abilities/engineer/pneumato_fist", "side", 0f);
			}
		}
		else if (side)
		{
			PlaySound("event:/abilities/engineer/pneumato_fist", "side", 1f);
		}
		else
		{
			PlaySound("event:/abilities/engineer/pneumato_fist", "side", 0f);
		}
	}

	public override IEnumerator Execute()
	{
		bool hitBack = false;
		int rand;
		float damage;
		DoChromaEffect(0);
		// Junk is spent only on the first use while locked.
		if (!unlocked)
		{
			junkScript.SM_LoseJunk(_junkCost);
			unlocked = true;
		}
		hitBack = false;
		// Range with int bounds excludes 100, so this is 51 outcomes out of 100 (0 to 50).
		if (UnityEngine.Random.Range(0, 100) <= 50)
		{
			hitBack = true;
		}
		// Values run from 0 to 100, so with malfunction = 10 there are 11 matching results out of
		// 101, about 10.9%.
		rand = UnityEngine.Random.Range(0, 101);
		if (rand <= malfunction)
		{
			CreateMessage(_name + " malfunctions!", 1f);
			PlaySound("event:/abilities/engineer/bolty_malfunction");
			yield return new WaitForSeconds(1f);
			unlocked = false;
			// At rank 3 the stun target is drawn from all mobs; below that it can be any valid
			// target, including allies.
			if (PointsInvested() >= 3)
			{
				TargetAllMobs();
				_target = _targets[UnityEngine.Random.Range(0, _targets.Count)];
			}
			else
			{
				Character[] target = CombatManagerScript.GetAllValidTargets();
				_target = target[UnityEngine.Random.Range(0, target.Length)];
			}
			CreateMessage(_name + " targets " + _target.GetName() + "!", 2f);
			DoAttackParticle(_target, hitBack);
			yield return new WaitForSeconds(1f);
			// The malfunction hit check uses a zero hit modifier and ignores hitStack.
			if (CombatManagerScript.HitCheck(_caster, _target, 0f) == true)
			{
				ApplyEffect(_target);
				PlaySound("event:/abilities/engineer/bolty_rktelbow_hit");
				DoScreenShake(0.03f, 1f);
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
			}
			// The junk paid is refunded, and since unlocked was cleared above, the next use pays
			// again.
			junkScript.RegenJunk(_junkCost);
			SetCooldownRemaining(malfunctionCool);
		}
		else
		{
			DoAttackParticle(_target, hitBack);
			yield return new WaitForSeconds(1f);
			DoChromaEffect(1);
			if (CombatManagerScript.HitCheck(_caster, _target, hitStack) == true)
			{
				CalculateDamageRange(_dmgMod);
				damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				PlaySound("event:/abilities/engineer/bolty_rktelbow_hit");
				// A true result sends SM_RiggerCrit to the caster's object; DontRequireReceiver
				// avoids an error when nothing handles it.
				if (InflictDamage(_target, _caster, damage, true, true, true) == true)
				{
					_caster.gameObject.SendMessage("SM_RiggerCrit", _caster, SendMessageOptions.DontRequireReceiver);
				}
				ApplyShieldDamage(_target);
				ApplyCrit(_target);
				DoScreenShake(0.03f, 1f);
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
			}
		}
		// Applies after both branches, so a malfunction also raises the hit bonus.
		if (PointsInvested() >= 2)
		{
			hitStack += hitBoost;
		}
		Override_IgnoreCooldown = true;
		Complete(0.1f);
		yield return null;
	}

	public override void ApplyEffect(Character target)
	{
		EFFECT_Stun eFFECT_Stun = target.gameObject.AddComponent<EFFECT_Stun>();
		eFFECT_Stun.Init(target, _caster, stun);
	}

	/// <summary>
	/// Merges all "ENGINEER_FISTO" effects on the target into one. For example, with crit 0.04 and
	/// an existing stack-1 effect at -0.04, that effect is removed and a stack-2 effect at -0.08 is
	/// added with a fresh duration.
	/// </summary>
	public virtual void ApplyCrit(Character target)
	{
		EFFECT_ModCritResistance[] components = target.GetComponents<EFFECT_ModCritResistance>();
		float critPenalty = crit;
		int oldStack = 0;
		int i = 0;
		for (int length = components.Length; i < length; i++)
		{
			if ((bool)components[i] && components[i].internal_name == "ENGINEER_FISTO")
			{
				// At the stack cap, only the duration is refreshed and the method returns without
				// adding a new effect.
				if (components[i].effectStack >= stack)
				{
					components[i].duration = _duration;
					return;
				}
				critPenalty += Mathf.Abs(components[i]._critMod);
				oldStack = components[i].effectStack;
				components[i].RemoveEffect();
			}
		}
		EFFECT_ModCritResistance eFFECT_ModCritResistance = target.gameObject.AddComponent<EFFECT_ModCritResistance>();
		eFFECT_ModCritResistance.effectStack = oldStack + 1;
		eFFECT_ModCritResistance.display_name = "Pneumato Fisticuffs " + TextFormatter.IntToNumeral(eFFECT_ModCritResistance.effectStack);
		eFFECT_ModCritResistance.internal_name = "ENGINEER_FISTO";
		eFFECT_ModCritResistance.Init(target, _caster, 0f - critPenalty, _duration);
	}
}
