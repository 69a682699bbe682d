/*
 * Implements a prototype ability that puts a hidden, persistent effect on every living character
 * in the mob array and a friendly Aegis effect on every player and NPC. Init sets the fixed
 * values, and SetLeveledStats sets damage and threat by rank. Execute is the coroutine that
 * applies the ability and records each friendly effect in the effects list. EndAegisMode later
 * removes those effects and the caster's stacked damage reduction. Nothing in this class calls
 * DoAegisAttack or DoAegisAttackOnCaster; they run the counterattack and build the caster's
 * stacking shield.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_AegisMode : Ability
{
	private float _bonusDamage;
	/// <summary>
	/// Threat boost given to the target by DoAegisAttack. SetLeveledStats sets it for ranks 0 to 3;
	/// at any other rank it stays at its default.
	/// </summary>
	private float _bonusThreat;
	/// <summary>
	/// Fraction of damage taken that allies are spared at rank 2 or higher. It is stored on each
	/// friendly effect as a negative value.
	/// </summary>
	private float allyShield;
	private float dmgShield;
	/// <summary>
	/// Friendly effects added by the latest Execute. EndAegisMode, or the next Execute, removes
	/// them.
	/// </summary>
	private System.Collections.Generic.List<EFFECT_AegisModeTarget_Friendly> effects;
	/// <summary>
	/// The latest combined damage-taken effect on the caster, so that EndAegisMode can remove it.
	/// </summary>
	private EFFECT_ModDamageTaken reduction;
	public UnityEngine.GameObject aegisParticle;
	public Ability_AegisMode()
	{
		allyShield = 0.3f;
		dmgShield = 0.05f;
		effects = new System.Collections.Generic.List<EFFECT_AegisModeTarget_Friendly>();
	}
	public override void Init()
	{
		_name = "Aegis Mode";
		_internalName = "PROTO_AEGISMODE";
		_cooldown = 6;
		_duration = 1;
		_tuMod = 0.5f;
		_dmgMod = 0.5f;
		_baseErrorChance = 20;
		TargetsAllEnemies = true;
		_useCasterWeapon = true;
		// Runs after the _dmgMod assignment above, so at ranks 0 to 3 the ranked value replaces
		// 0.5.
		SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the lowest tier. For example, rank 2 gives 25% weapon damage and
		// +150% threat.
		switch(points)
		{
		case 0:
		case 1:
			_dmgMod = 0.2f;
			_bonusThreat = 1f;
			break;
		case 2:
			_dmgMod = 0.25f;
			_bonusThreat = 1.5f;
			break;
		case 3:
			_dmgMod = 0.3f;
			_bonusThreat = 2f;
			break;
		}
	}
	public override void AbilityIcon_Exit(AbilityIcon aI)
	{
		Proto().UpdateMeter();
	}
	/// <summary>
	/// Shows the malfunction chance on the meter while the icon is hovered; AbilityIcon_Exit
	/// restores the meter.
	/// </summary>
	public override void AbilityIcon_Enter(AbilityIcon aI)
	{
		Proto().UpdateMeter(_baseErrorChance);
	}
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	public override string GetMenuText()
	{
		string text = string.Empty;
		text = text + "Activate " + _name + " to ";
		if (PointsInvested() >= 2)
		{
			text = text + "reduce damage taken by allies "+ lC + UnityEngine.Mathf.Round((float)(allyShield * 100)) + "%" + lCe + " and ";
		}
		text = text + "automatically attack when enemies damage allies instead of you. ";
		text = text + "Deals " + lC + UnityEngine.Mathf.Round((float)(_dmgMod * 100)) + "%" + lCe + " weapon damage ";
		text = text + "with " + lC + "+" + UnityEngine.Mathf.Round((float)(_bonusThreat * 100)) + "%" + lCe + " " + threatWord + ".";
		if (PointsInvested() >= 3)
		{
			text = text + "\n\nIf an enemy damages you in Aegis Mode, reduce all damage taken " + lC + UnityEngine.Mathf.Round((float)(dmgShield * 100)) + "%" + lCe + ". This effect stacks.";
		}
		text = text + "\n\nAegis Mode lasts until your next turn. ";
		text = text + "\n";
		text = text + errorDisclaimer + _baseErrorChance + "%. ";
		// The preview lines are gated separately, so a rank-0 ability shows both previews and rank
		// 1 shows only the second.
		if (PointsInvested() < 1)
		{
			text = text + "\n" + _rankTwoTextPreview + lG + "Allies take " + UnityEngine.Mathf.Round((float)(allyShield * 100)) + "% less damage during Aegis Mode." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + "If an enemy damages you in Aegis Mode, reduce all damage taken " + UnityEngine.Mathf.Round((float)(dmgShield * 100)) + "%. This effect stacks." + lCe;
		}
		return text;
	}
	/// <summary>
	/// Lists the ranked damage and threat values. The rank-two or rank-three line is added only
	/// when PointsInvested is exactly 1 or 2.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Deal " + lC + UnityEngine.Mathf.Round((float)(_dmgMod * 100)) + "%" + lCe + " weapon damage ";
		text = text + "and " + lC + "+" + UnityEngine.Mathf.Round((float)(_bonusThreat * 100)) + "%" + lCe + " threat.";
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "Allies take " + UnityEngine.Mathf.Round((float)(allyShield * 100)) + "% less damage during Aegis Mode." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "If an enemy damages you in Aegis Mode, reduce all damage taken " + UnityEngine.Mathf.Round((float)(dmgShield * 100)) + "%. This effect stacks." + lCe;
		}
		return text;
	}
	public override int GetTuCost()
	{
		// Scales the weapon's TU cost in steps of 5 and adds the caster's modifier. For example,
		// TUCost 30 gives 30/5 = 6, then 6 × 0.5 = 3, then 3 × 5 = 15 before the modifier.
		// Mathf.Round sends halves to the even integer, so TUCost 25 gives 2.5, which rounds to 2,
		// for 10.
		int tuCost = (System.Int32)(UnityEngine.Mathf.Round((float)(_casterWeapon.TUCost / 5 * _tuMod)) * 5 + _casterTuMod);
		// Keeps the cost at 5 or more, even when a negative caster modifier pulls it lower.
		if(tuCost < 5)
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
		// Damage is scaled first by the rank multiplier and then increased by the caster's bonus
		// fraction. For example, a 10–20 weapon at 0.3 with a bonus of 0.1 gives 3–6, then
		// 3.3–6.6, shown as 3–7.
		dmgMin = dmgMin * _dmgMod;
		dmgMax = dmgMax * _dmgMod;
		dmgMin = dmgMin + dmgMin * _casterDmgMod;
		dmgMax = dmgMax + dmgMax * _casterDmgMod;
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = UnityEngine.Mathf.Round(dmgMin).ToString() + " - " + UnityEngine.Mathf.Round(dmgMax).ToString();
		tooltip.SetDamageHeader("DAMAGE PER ATTACK");
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Attack when enemies damage allies instead of you. Lasts until your next turn. ";
		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = tooltip.text_special.text + "Reduces damage taken by allies.";
		}
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = tooltip.text_special.text + "\n\nReduces damage taken when you are attacked.";
		}
		tooltipCreated = tooltip;
		// The ability hits every enemy, so all mobs are targeted for preview.
		TargetAllMobs();
		return tuCost;
	}
	/// <summary>
	/// Coroutine. It targets every mob, and on a malfunction it may stop after one frame without
	/// applying anything.
	/// </summary>
	public override System.Collections.IEnumerator Execute()
	{
		DoChromaEffect();
		_targets = new System.Collections.Generic.List<Character>();
		_targets.AddRange(CombatManagerScript.GetMobArray());
		if (MalfunctionCheck(_baseErrorChance))
		{
			// A true result ends the activation here. Otherwise the ability waits out the error
			// animation and then proceeds normally.
			if (MalfunctionResolution(this))
			{
				yield return null;
				yield break;
			}
			yield return new UnityEngine.WaitForSeconds(GetErrorResolveTime());
		}
		PlaySound("event:/abilities/prototype/aegis_mode");
		// Clears friendly effects left from an earlier activation before the list is replaced, so
		// effects from an older cast do not linger.
		System.Collections.IEnumerator effectEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(effects);
		while (effectEnumerator.MoveNext())
		{
			EFFECT_AegisModeTarget_Friendly aegisModeTarget_Friendly = (EFFECT_AegisModeTarget_Friendly)Boo.Lang.Runtime.RuntimeServices.Coerce(effectEnumerator.Current, typeof(EFFECT_AegisModeTarget_Friendly));
			if ((bool)aegisModeTarget_Friendly)
			{
				aegisModeTarget_Friendly.RemoveEffect();
				UnityScript.Lang.UnityRuntimeServices.Update(effectEnumerator, aegisModeTarget_Friendly);
			}
		}
		effects = new System.Collections.Generic.List<EFFECT_AegisModeTarget_Friendly>();
		System.Collections.IEnumerator targetEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_targets);
		while (targetEnumerator.MoveNext())
		{
			Character character = (Character)Boo.Lang.Runtime.RuntimeServices.Coerce(targetEnumerator.Current, typeof(Character));
			// Dead or destroyed mobs get no marker. Only characters that also report GetIsMob get
			// the particle.
			if ((bool)character && character.GetIsAlive())
			{
				Effect effect = character.gameObject.AddComponent<Effect>();
				UnityScript.Lang.UnityRuntimeServices.Update(targetEnumerator, character);
				effect.isHidden = true;
				effect.isPersistent = true;
				if (character.GetIsMob())
				{
					effect.SpawnParticle(aegisParticle);
					// The random roll from 0 to 180 degrees keeps the particles on several mobs
					// from looking identical.
					float z = UnityEngine.Random.Range(0f, 180f);
					UnityEngine.Vector3 localEulerAngles = effect.spawnedParticle.transform.localEulerAngles;
					localEulerAngles.z = z;
					effect.spawnedParticle.transform.localEulerAngles = localEulerAngles;
				}
			}
		}
		// Every player and NPC gets a friendly effect, the caster included, but the caster's copy
		// has casterVersion set in place of the ally text and shield.
		Character[] playerAndNpcArray = CombatManagerScript.GetPlayerAndNpcArray();
		int i = 0;
		for(int len = playerAndNpcArray.Length; i < len; i++)
		{
			Character character = playerAndNpcArray[i];
			if((bool)character)
			{
				EFFECT_AegisModeTarget_Friendly friendlyEffect = character.gameObject.AddComponent<EFFECT_AegisModeTarget_Friendly>();
				friendlyEffect.isPersistent = true;
				friendlyEffect.showAsBuff = true;
				friendlyEffect.display_name = "Aegis Mode";
				if(character != _caster)
				{
					friendlyEffect.display_description = "Watched over by " + _caster.GetName() + ".";
					if(PointsInvested() >= 2)
					{
						// Stored as a negative value, so 0.3 becomes -0.3, a 30% reduction in
						// damage taken.
						friendlyEffect.allyShield = -allyShield;
						friendlyEffect.display_description = friendlyEffect.display_description + " Damage taken reduced " + UnityEngine.Mathf.Round((float)(allyShield * 100)) + "%.";
					}
				}
				else
				{
					friendlyEffect.display_description = "Watching over allies with an unblinking gaze.";
					friendlyEffect.casterVersion = true;
				}
				friendlyEffect.reference = this;
				// Settings are assigned before Init so that they are in place when the effect
				// initialises.
				friendlyEffect.Init(character, _caster, 1, 1);
				effects.Add(friendlyEffect);
			}
		}
		Complete(0.1f);
	}
	/// <summary>
	/// Removes every recorded friendly effect and the caster's combined reduction, then refreshes
	/// each player and NPC tab so the buffs disappear from the display.
	/// </summary>
	public virtual void EndAegisMode()
	{
		EFFECT_AegisModeTarget_Friendly effect;
		System.Collections.IEnumerator e = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(effects);
		while (e.MoveNext())
		{
			effect = (EFFECT_AegisModeTarget_Friendly)Boo.Lang.Runtime.RuntimeServices.Coerce(e.Current, typeof(EFFECT_AegisModeTarget_Friendly));
			if ((bool)effect)
			{
				effect.RemoveEffect();
				UnityScript.Lang.UnityRuntimeServices.Update(e, effect);
			}
		}
		if ((bool)reduction)
		{
			reduction.RemoveEffect();
		}
		Character[] playerAndNpcArray = CombatManagerScript.GetPlayerAndNpcArray();
		Character character;
		int i = 0;
		for(int len = playerAndNpcArray.Length; i < len; i++)
		{
			character = playerAndNpcArray[i];
			if((bool)character)
			{
				character.UpdateTab();
			}
		}
	}
	/// <summary>
	/// Counterattacks tar at the ranked damage multiplier after boosting its threat and labelling
	/// the damage source. Returns the completion delay plus 0.8 for the caller to wait on.
	/// </summary>
	public virtual float DoAegisAttack(Character tar)
	{
		_target = tar;
		_target.ThreatBoost(_bonusThreat);
		_target.SetDamageSource("Aegis Counterattack");
		DoWeaponAttack(_dmgMod, true);
		return GetCompleteDelay() + 0.8f;
	}
	/// <summary>
	/// Below rank 3 this does nothing. At rank 3 it grows the caster's damage-taken reduction by
	/// dmgShield on each call.
	/// </summary>
	public virtual void DoAegisAttackOnCaster()
	{
		if(PointsInvested() >= 3)
		{
			// Each hit on the caster merges into one effect. Every existing effect tagged
			// "PROTO_AEGIS_MODE" is summed into amount and removed, then one combined effect is
			// added. For example, two earlier hits give -0.05 + -0.05 + -0.05 = -0.15 after the
			// third.
			float amount = -dmgShield;
			EFFECT_ModDamageTaken[] components = _caster.gameObject.GetComponents<EFFECT_ModDamageTaken>();
			EFFECT_ModDamageTaken ui;
			int i = 0;
			for(int len = components.Length; i < len; i++)
			{
				ui = components[i];
				if((bool)ui && ui.internal_name == "PROTO_AEGIS_MODE")
				{
					amount += ui.amount;
					ui.RemoveEffect();
				}
			}
			reduction = _caster.gameObject.AddComponent<EFFECT_ModDamageTaken>();
			reduction.internal_name = "PROTO_AEGIS_MODE";
			reduction.display_name = "Aegis Mode Shield";
			reduction.isPersistent = true;
			// Caps the merged amount at 1. The negated test also turns NaN into 1, while negative
			// totals pass through unchanged.
			if(!(amount <= 1f))
			{
				amount = 1f;
			}
			reduction.Init(_caster, _caster, amount, 1);
		}
	}
}
