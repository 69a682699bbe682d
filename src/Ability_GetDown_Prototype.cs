/*
 * Runs a combat ability that stuns the caster's lowest-health ally, cuts every mob's threat on
 * that ally and gives them a damage-reduction effect; from rank 2 it also attacks the mob that
 * last hit the ally, and at rank 3 may blind it. Init sets base stats and then applies the
 * per-rank values through SetLeveledStats. GetTooltip calls SetLowestHealthAlly to fill
 * lowestAlly, and Execute reads that field as its target, so the tooltip must be built before
 * Execute runs. When isRiggo is false, hovering the icon updates a meter and Execute rolls a
 * malfunction that can end the ability early.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[global::System.Serializable]
public class Ability_GetDown_Prototype : Ability
{
	public EFFECT_TargetAcquired _targetEffect;
	
	/// <summary>
	/// Set by SetLeveledStats from the invested rank; they stay at zero if the rank falls outside
	/// the handled cases.
	/// </summary>
	private int _stunPenalty;
	private float _threatReduction;
	private float _dmgReduction;
	private float _threatBoost;
	
	/// <summary>
	/// Filled by SetLowestHealthAlly during GetTooltip and read by Execute; it is null when no
	/// player other than the caster exists.
	/// </summary>
	public Character lowestAlly;
	
	private bool isMalfunction;
	
	public bool isRiggo;
	
	public Ability_GetDown_Prototype()
	{
		_threatBoost = 1f;
	}
	
	public override void Init()
	{
		if (isRiggo)
		{
			_name = "Get Down!";
		}
		else
		{
			_name = "Get Down.";
		}
		_cooldown = 3;
		_dmgMod = 1f;
		_tuMod = 0.5f;
		_duration = 2;
		TargetsOpponents = true;
		TargetsSingleEnemy = true;
		TargetsAllies = true;
		_useCasterWeapon = true;
		_abilityCanCrit = false;
		_baseErrorChance = 5;
		// Rank values also overwrite DamageType and DealsDamage, so this must follow the base
		// settings above; crits are enabled separately once three points are invested.
		SetLeveledStats(PointsInvested());
		if (PointsInvested() >= 3)
		{
			_abilityCanCrit = true;
		}
	}
	
	public override void SetLeveledStats(int points)
	{
		// Only ranks 0 to 3 are handled; any other value leaves the previous stats unchanged.
		switch (points)
		{
		case 0:
		case 1:
			_stunPenalty = 50;
			_threatReduction = 0.1f;
			_dmgReduction = 0.25f;
			DamageType = ElementType.Null;
			DealsDamage = false;
			break;
		case 2:
			_stunPenalty = 35;
			_threatReduction = 0.15f;
			_dmgReduction = 0.35f;
			DamageType = ElementType.Null;
			DealsDamage = false;
			break;
		case 3:
			_stunPenalty = 20;
			_threatReduction = 0.25f;
			_dmgReduction = 0.5f;
			DamageType = ElementType.Weapon;
			DealsDamage = true;
			break;
		}
	}
	
	public override void AbilityIcon_Exit(AbilityIcon aI)
	{
		if (isRiggo)
		{
			return;
		}
		Proto().UpdateMeter();
	}
	
	/// <summary>
	/// Hovering shows the malfunction chance on the meter; leaving the icon calls the parameterless
	/// form to reset it.
	/// </summary>
	public override void AbilityIcon_Enter(AbilityIcon aI)
	{
		if (isRiggo)
		{
			return;
		}
		Proto().UpdateMeter(_baseErrorChance);
	}
	
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	
	public override string GetMenuText()
	{
		string text = string.Empty;
		text = text + "Shove your lowest health ally to the ground, " + stunWord + " them for " + lC + global::UnityEngine.Mathf.Round(_stunPenalty) + lCe + " Time Units, ";
		text = text + "reduce their threat " + lC + global::UnityEngine.Mathf.Round(_threatReduction * 100f) + "%" + lCe + ", ";
		text = text + "and reduce all damage they take " + lC + global::UnityEngine.Mathf.Round(_dmgReduction * 100f) + "%" + lCe + " for " + _duration + " turns. ";
		if (PointsInvested() >= 2)
		{
			text = text + "\n\nYou blast the last enemy that attacked your ally for " + lC + global::UnityEngine.Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage and " + lC + "100%" + lCe + " bonus " + threatWord;
			if (PointsInvested() >= 3)
			{
				text = text + " and " + blindWord + " them, reducing hit chance " + lC + blindAmount + "%" + lCe + " for " + blindDuration + " turns.";
			}
			else
			{
				text += ".";
			}
		}
		if (!isRiggo)
		{
			text += "\n";
			text = text + errorDisclaimer + _baseErrorChance + "%. ";
		}
		// Previews for ranks not yet reached are appended in green after the current effects.
		if (PointsInvested() < 1)
		{
			text = text + "\n" + _rankTwoTextPreview + lG + "You blast the last enemy that attacked your ally for " + global::UnityEngine.Mathf.Round(_dmgMod * 100f) + "% weapon damage and 100% bonus Threat." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + "Blind the last enemy that attacked your ally, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe;
		}
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + stunWord + " for " + lC + global::UnityEngine.Mathf.Round(_stunPenalty) + lCe + " Time Units, ";
		text = text + "reduce threat " + lC + global::UnityEngine.Mathf.Round(_threatReduction * 100f) + "%" + lCe + ", ";
		text = text + "and reduce damage taken " + lC + global::UnityEngine.Mathf.Round(_dmgReduction * 100f) + "%" + lCe + ".";
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "You blast the last enemy that attacked your ally for " + lC + global::UnityEngine.Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage and 100% bonus Threat." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "Blind the last enemy that attacked your ally, reducing hit chance " + blindAmount + "% for " + blindDuration + " turns." + lCe;
		}
		return text;
	}
	
	public override int GetTuCost()
	{
		// Example with TUCost 45 and no caster modifier: 45/5 is 9, times 0.5 is 4.5, Mathf.Round
		// gives 4 because halves round to the even number, and times 5 gives 20.
		int tuCost = (int)(global::UnityEngine.Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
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
		SetLowestHealthAlly();
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		if (lowestAlly)
		{
			tooltip.text_damage.text = hiC + lowestAlly.GetName() + "</color>";
			tooltip.SetDamageHeader("IS TARGETED");
			tooltip.text_special.text = "Stun " + lowestAlly.GetName() + " to reduce Threat and damage taken.";
			// The hit chance and target ellipse appear only at rank 2 or higher, and only when the
			// ally's last attacker exists and is a mob.
			if (lowestAlly.lastAttacker && lowestAlly.lastAttacker.GetIsMob() && PointsInvested() >= 2)
			{
				tooltip.text_special.text = "Stun " + lowestAlly.GetName() + " to reduce Threat and damage taken, and attack " + lowestAlly.lastAttacker.GetName() + ".";
				if (PointsInvested() >= 3)
				{
					tooltip.text_special.text = "Stun " + lowestAlly.GetName() + " to reduce Threat and damage taken, and attack and Blind " + lowestAlly.lastAttacker.GetName() + ".";
				}
				hC = GetHitChance();
				string text = GetHitString(hC);
				tooltip.text_hit.text = text;
				CombatTargetingScript.CreateElipse(lowestAlly.lastAttacker, true);
			}
		}
		else
		{
			tooltip.text_special.text = "No valid targets for " + _name + ".";
		}
		tooltipCreated = tooltip;
		Character[] playerArray = CombatManagerScript.GetPlayerArray();
		// A lone player has no ally to shove; RequirementsAreMet rejects the same case.
		if (playerArray.Length == 1)
		{
			AbilityFail("Cannot target self. ");
		}
		return tuCost;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// The combat manager is fetched lazily because this check can run before any other method
		// has set it.
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		Character[] playerArray = CombatManagerScript.GetPlayerArray();
		int met;
		if (playerArray.Length == 1)
		{
			met = 0;
		}
		else
		{
			met = 1;
		}
		return met != 0;
	}
	
	private void SetLowestHealthAlly()
	{
		// Ties keep the first matching player in array order, because the comparison is strict.
		int lowestHp = 10000000;
		lowestAlly = null;
		Character[] playerArray = CombatManagerScript.GetPlayerArray();
		int i = 0;
		int length = playerArray.Length;
		for (; i < length; i++)
		{
			if (playerArray[i] != _caster && playerArray[i].hP_current < lowestHp)
			{
				lowestAlly = playerArray[i];
				lowestHp = playerArray[i].hP_current;
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		// Uses the ally chosen while the tooltip was built, not a fresh search.
		_target = lowestAlly;
		if (!isRiggo && MalfunctionCheck(_baseErrorChance))
		{
			// If the resolution returns true the ability ends here; otherwise it waits out the
			// error animation and still carries on.
			if (MalfunctionResolution(this))
			{
				yield return null;
				yield break;
			}
			yield return new global::UnityEngine.WaitForSeconds(GetErrorResolveTime());
			isMalfunction = true;
		}
		DoChromaEffect();
		// The effect runs in its own coroutine, so Execute returns before the shove resolves.
		StartCoroutine(DoGetDown());
	}
	
	public virtual IEnumerator DoGetDown()
	{
		PlaySound("event:/abilities/prototype/get_down");
		DoShout();
		yield return new global::UnityEngine.WaitForSeconds(0.2f);
		CreateMessage(_caster.GetName() + " knocks " + _target.GetName() + " to the ground! ", 1);
		yield return new global::UnityEngine.WaitForSeconds(0.3f);
		DoScreenShake(0.02f, 1);
		Character[] mobArray = CombatManagerScript.GetMobArray();
		float threat = 0f;
		float reduction = 0f;
		int i = 0;
		int length = mobArray.Length;
		while (i < length)
		{
			reduction = 0f;
			threat = mobArray[i].mobBattleAi.GetThreatTracker().GetThreatForTarget(_target);
			// Mobs with zero or negative threat on the ally are skipped. Example: 200 threat with
			// a 0.1 reduction gives -20, which the int cast truncates toward zero.
			if (!(threat <= 0f))
			{
				reduction = threat * (0f - _threatReduction);
				mobArray[i].mobBattleAi.GetThreatTracker().AdjustThreat(_target, (int)reduction);
			}
			i++;
		}
		EFFECT_GetDown_Prototype effect = null;
		effect = _target.gameObject.AddComponent<EFFECT_GetDown_Prototype>();
		effect.showAsBuff = true;
		effect.caster = _caster;
		// The reduction is passed to the effect as a negative value.
		effect._dmgReduction = 0f - _dmgReduction;
		effect.duration = _duration;
		effect.target = _target;
		effect.Init();
		EFFECT_Stun stun = null;
		stun = _target.gameObject.AddComponent<EFFECT_Stun>();
		stun.Init(_target, _caster, _stunPenalty);
		if (PointsInvested() >= 2 && _target.lastAttacker && _target.lastAttacker.GetIsMob())
		{
			// From here on _target is the attacker, so the weapon attack and the blind both land
			// on the attacker, not on the ally.
			_target = _target.lastAttacker;
			_target.ThreatBoost(1f);
			DoWeaponAttack(_dmgMod, true);
			// Blind needs rank 3 and a hit on the attack just made.
			if (PointsInvested() >= 3 && _hitTarget)
			{
				ApplyBlind(_target, _caster);
			}
		}
		Complete(0.1f);
	}
}
