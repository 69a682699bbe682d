/*
 * Spends force energy to hit every targeted foe with a fraction of weapon damage, then summons a
 * prism NPC that takes a share of the caster's health and is linked to its effect and AI
 * components. Points invested set the damage, summon time, cost, prism health and damage-over-time
 * length. GetTooltip and RequirementsAreMet read the caster's PASSIVE_ForceEnergy into
 * forceEnergyEffect, and Execute uses that cached component without fetching it. _mirrorIsActive
 * blocks recasting from Execute until MirrorEnded or MirrorDied clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Ability_Prism_Mirror : Ability
{
	private PASSIVE_ForceEnergy forceEnergyEffect;
	private int forceEnergy;
	/// <summary>
	/// Multiplier on the weapon's Time Unit cost that sets when the summoned prism enters combat.
	/// </summary>
	private float _tuSummonMod;
	public NPCA_Prism_Mirror prismAbility;
	public AI_Prism_Mirror prismAi;
	public EFFECT_Prism_Mirror prismEffect;
	private int _forceCost;
	/// <summary>
	/// Fraction of the caster's maximum health given to the prism.
	/// </summary>
	private float _prismHp;
	private int _dmgDuration;
	/// <summary>
	/// Passed to the prism effect only at three or more points; otherwise the effect gets zero.
	/// </summary>
	private float _dmgReduction;
	private float resistAll;
	/// <summary>
	/// Set at the start of Execute, before any yield, so the ability is refused during the whole
	/// cast animation as well as while the prism lives.
	/// </summary>
	private bool _mirrorIsActive;
	public GameObject p_summon;
	public GameObject p_shatter;
	public GameObject npc_prism;
	/// <summary>
	/// Weapon damage multiplier used by the shatter blast in DoShatterParticle.
	/// </summary>
	private float shatterDmg;
	public float shatterDelay;
	
	public Ability_Prism_Mirror()
	{
		_dmgReduction = 0.2f;
		resistAll = 0.3f;
		shatterDmg = 1f;
		shatterDelay = 1f;
	}
	
	public override void Init()
	{
		_name = "Mirror Prism";
		_tuMod = 0.5f;
		_abilityCanCrit = false;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Zero and one points share the rank-one values; any other count leaves the fields as they
		// were, including the constructor defaults.
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod = 0.2f;
			_tuSummonMod = 1.3f;
			_forceCost = 30;
			_prismHp = 0.2f;
			_dmgDuration = 3;
			break;
		case 2:
			_dmgMod = 0.25f;
			_tuSummonMod = 1.6f;
			_forceCost = 25;
			_prismHp = 0.25f;
			_dmgDuration = 4;
			break;
		case 3:
			_dmgMod = 0.3f;
			_tuSummonMod = 2f;
			_forceCost = 20;
			_prismHp = 0.3f;
			_dmgDuration = 5;
			break;
		}
		// Rebuilt here so the failure text always shows the cost for the current rank.
		_useReqMetText = "Requires " + _forceCost + " Force Energy ";
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = text + "Expend " + oC + _forceCost + lCe + " " + forceWord + " to deal " + lC + (Mathf.Round(_dmgMod * 100))+ "%" + lCe + " weapon damage to all foes and manifest a " + _name;
		if (PointsInvested() >= 3)
		{
			text = text + " with " + lC + Mathf.Round(resistAll * 100) + "%" + lCe + " elemental resistance";
		}
		text = text + ". The Prism enters combat at " + lC + (Mathf.Round(_tuSummonMod * 100)) + "%" + lCe + " the Time Unit value of your weapon with " + lC + (Mathf.Round(_prismHp * 100)) + "%" + lCe + " of your health.";
		text = text + "\n\nThe Prism absorbs all damage for 1 turn before shattering. When the Prism shatters, it deals the damage to you as Energy damage ";
		text = text + "over " + lC + _dmgDuration + lCe + " turns";
		if (PointsInvested() >= 2)
		{
			text = text + " and deals " + lC + (Mathf.Round(shatterDmg * 100)) + "%" + lCe + " weapon damage to all enemies";
		}
		text = text + ".";
		return text;
	}
	
	public override string GetMenuText()
	{
		string menuText = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			menuText = menuText + "\n" + _rankTwoTextPreview + lG + "When shattered, deals " + (Mathf.Round(shatterDmg * 100)) + "% weapon damage to all enemies." + lCe;
		}
		if (PointsInvested() < 2)
		{
			menuText = menuText + "\n" + _rankThreeTextPreview + lG + "Prism gains " + (Mathf.Round(resistAll * 100)) + "% resistance to all elements." + lCe;
		}
		return menuText;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Expend " + oC + _forceCost + lCe + " " + forceWord + " to deal " + lC + (Mathf.Round(_dmgMod * 100)) + "%" + lCe + " weapon damage. ";
		text = text + "Enters combat at " + lC + (Mathf.Round(_tuSummonMod * 100)) + "%" + lCe + " of Time Unit value with " + lC + (Mathf.Round(_prismHp * 100)) + "%" + lCe + " health. ";
		text = text + "On shatter, deals damage over " + lC + _dmgDuration + lCe + " turns. ";
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "When shattered, deals " + (Mathf.Round(shatterDmg * 100)) + "% weapon damage to all enemies." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "Prism gains " + (Mathf.Round(resistAll * 100)) + "% resistance to all elements." + lCe;
		}
		return text;
	}
	
	public override int GetTuCost()
	{
		// Weapon cost is scaled in steps of five before the caster modifier is added, then floored
		// at 5; with TUCost 40, _tuMod 0.5 and a zero modifier, 40/5 is 8, times 0.5 is 4, times 5
		// gives 20.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tu < 5)
		{
			tu = 5;
		}
		return tu;
	}

	public override int GetSummonCost()
	{
		// Same stepping as GetTuCost plus a flat 5; with TUCost 40 at rank one, 8 times 1.3 is
		// 10.4, rounds to 10, times 5 is 50, plus 5 gives 55.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuSummonMod) * 5 + _casterTuMod);
		tu += 5;
		if (tu < 5)
		{
			tu = 5;
		}
		return tu;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool done = true;

		// Fetched again on every tooltip so RequirementsAreMet and Execute have a cached component
		// to read.
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;

		int tu = -1;
		tu = GetTuCost();

		tooltip.text_TU.text = tu + " Time Units";

		tooltip.text_title.text = _name;

		tooltip.text_special.text = "Deal damage to all enemies and create a Prism to absorb damage. " +
		"When shattered, Energy damage is dealt to you over " + _dmgDuration + " turns";
		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text += " and " + (Mathf.Round(shatterDmg * 100)) + "% weapon damage to all enemies";
		}
		tooltip.text_special.text += ".";

		tooltip.ShowForceCost(_forceCost);

		tooltipCreated = tooltip;

		TargetAllMobs();

		// Weapon range is cut by _dmgMod and then raised by the caster's modifier as a fraction; a
		// 10-20 weapon at 0.2 gives 2-4, and a modifier of 0.5 makes it 3-6.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;

		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
		
		hC = GetHitChance();
		var hit = GetHitString(hC);
		tooltip.text_hit.text = hit;
		
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DAMAGE PER TARGET");

		// Failure checks run after the tooltip is filled, so the full preview still shows when the
		// ability cannot be used.
		if (forceEnergy < _forceCost)
		{
			AbilityFail(_useReqMetText);
		}
		if (_mirrorIsActive == done)
		{
			AbilityFail(_name + " is already active. ");
		}
		return tu;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool done = true;
		var fail = false;
		if (!forceEnergyEffect)
		{
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		}
		forceEnergy = forceEnergyEffect.forceEnergy;
		if (forceEnergy < _forceCost || _mirrorIsActive == done)
		{
			fail = true;
		}
		var value = !fail;
		return value;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();
		PlaySound("event:/abilities/force_psyker/mirror_prism_form");
		_mirrorIsActive = true;
		// The cost is sent as a message; the local forceEnergy value is only refreshed here and
		// not reduced.
		forceEnergy = forceEnergyEffect.forceEnergy;
		UseForceEnergy(_forceCost);
		DoAttackParticle();
		yield return new WaitForSeconds(1.5f);

		var enumerator = UnityRuntimeServices.GetEnumerator(_targets);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Character target;
			
			
			// Target entries are untyped, so anything that is not already a Character is coerced
			// before the cast.
			if (!(current is Character))
			{
				current = RuntimeServices.Coerce(current, typeof(Character));
			}
			target = (Character)current;
			if (target)
			{
				// The range is recomputed for each target before rolling a value between its
				// minimum and maximum.
				CalculateDamageRange(_dmgMod);
				var damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				
				if (CombatManagerScript.HitCheck(_caster, target, _hitMod))
				{
					InflictDamage(target, _caster, damage, true,true, true);
					UnityRuntimeServices.Update(enumerator, target);
				}
				else
				{
					DoAbility_Miss(target, (int)damage);
					UnityRuntimeServices.Update(enumerator, target);
				}
			}
		}
		yield return new WaitForSeconds(1.5f);

		// The prism enters the turn order at the summon cost computed for the current rank.
		Character npc_PrismChar = CombatManagerScript.AddNpc(npc_prism, GetSummonCost(), false);
		if (PointsInvested() >= 3)
		{
			npc_PrismChar.Resist_Energy = resistAll;
			npc_PrismChar.Resist_Fire = resistAll;
			npc_PrismChar.Resist_Chemical = resistAll;
			npc_PrismChar.Resist_Nanite = resistAll;
			npc_PrismChar.Resist_Void = resistAll;
		}
		// Waits one frame after spawning before the NPC is renamed and its components are read.
		yield return null;
		
		npc_PrismChar.gameObject.name = "Mirror Prism";
		prismAbility = npc_PrismChar.gameObject.GetComponent<NPCA_Prism_Mirror>();
		prismEffect = npc_PrismChar.gameObject.GetComponent<EFFECT_Prism_Mirror>();

		if (PointsInvested() >= 3)
		{
			prismEffect._dmgReduction = _dmgReduction;
		}
		else
		{
			prismEffect._dmgReduction = 0;
		}
		
		var charges = new UnityScript.Lang.Array();
		Character[] friendlies = CombatManagerScript.GetPlayerAndNpcArray();
		int i = 0;
		var length = friendlies.Length;
		for (; i < length; i++)
		{
			var friendly = friendlies[i];
			// Guarding characters are left out of the charge list handed to the prism effect.
			if (!friendly.isGuarding)
			{
				charges.Push(friendly);
			}
		}

		// Prism health is rounded from the caster's maximum; 200 health at rank one's 0.2 gives
		// 40, and current health starts full.
		npc_PrismChar.hP_max = (int)Mathf.Round(_caster.hP_max * _prismHp);
		npc_PrismChar.hP_current = npc_PrismChar.hP_max;
		// The effect and the AI both get a reference back to this ability.
		prismEffect.spell = this;
		prismEffect.Init(charges, _caster, npc_PrismChar, 1, _dmgDuration);
		prismAi = npc_PrismChar.gameObject.GetComponent<AI_Prism_Mirror>();
		prismAi.reference = this;

		Complete(0.4f);
	}

	private void DoAttackParticle()
	{
		var go = Instantiate(p_summon, Vector3.zero, Quaternion.identity);
	}

	private IEnumerator DoShatterParticle()
	{
		var particle = Instantiate(p_shatter, Vector3.zero, Quaternion.identity);
		// The mob list is read after the delay, so it holds the mobs present when the blast lands.
		yield return new WaitForSeconds(shatterDelay);

		Character[] mobs = CombatManager.GetInstance().GetMobArray();
		var b = 0;
		var length = mobs.Length;
		for (; b < length; b++)
		{
			var item = mobs[b];
			if (item)
			{
				// Each mob gets its own roll at the shatter multiplier and goes through the same
				// hit check as the opening attack.
				CalculateDamageRange(shatterDmg);
				var d = UnityEngine.Random.Range(dmgMin, dmgMax);
				if (CombatManagerScript.HitCheck(_caster, item, _hitMod))
				{
					InflictDamage(item, _caster, d, true,true, true);
				}
				else
				{
					DoAbility_Miss(item, (int)d);
				}
			}
		}
	}

	private void UseForceEnergy(int amount)
	{
		// With DontRequireReceiver, no error is raised if nothing on the caster handles the
		// message, and in that case no energy is removed.
		_caster.gameObject.SendMessage("SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Clears the active flag without the shatter blast.
	/// </summary>
	public virtual void MirrorEnded()
	{
		_mirrorIsActive = false;
	}
	
	public virtual void MirrorDied()
	{
		// The blast coroutine is started before the flag is cleared; it runs on its own over
		// shatterDelay, whatever the rank.
		StartCoroutine(DoShatterParticle());
		_mirrorIsActive = false;
	}
}
