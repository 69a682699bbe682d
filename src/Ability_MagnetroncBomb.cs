/*
 * Implements a soldier ability that hits one target for scaled weapon damage after pulling
 * unpopped Bomblets toward it and detonating those that end up close enough. Init sets base stats,
 * then SetLeveledStats overwrites damage, pull distance and crit bonus by rank, and the text and
 * tooltip methods read those fields. Execute is a coroutine: it takes the live bomblets from the
 * BombletControl singleton, plays effects, slerps each bomblet toward the target, and waits. It
 * then detonates the near ones, adding burn and shock by rank, resolves the main hit, and calls
 * Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_MagnetroncBomb : Ability
{
	private float _secondaryDmgMod;

	private string pullWord;

	private float pullAmount;

	private float pullDmg;

	/// <summary>
	/// Distance in world units at or below which a pulled bomblet detonates.
	/// </summary>
	private float triggerRange;

	private Character target_center;

	private Character target_left;

	private Character target_right;

	public Ability_MagnetroncBomb()
	{
		// These defaults hold only until Init runs SetLeveledStats, which replaces them for ranks
		// 0 to 3.
		pullWord = "a little";
		pullAmount = 0.1f;
		pullDmg = 0.4f;
		triggerRange = 0.2f;
	}

	public override void Init()
	{
		_name = "Magnetronc Bomb";
		_cooldown = 4;
		_dmgMod = 1f;
		_tuMod = 1f;
		_critChanceMod = 0;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the same values. Any other point count leaves the current field
		// values unchanged.
		switch (points)
		{
		case 0:
			_dmgMod = 1.5f;
			pullWord = "a little";
			pullAmount = 0.3f;
			pullDmg = 0.45f;
			_critChanceMod = 0.15f;
			break;
		case 1:
			_dmgMod = 1.5f;
			pullWord = "a little";
			pullAmount = 0.3f;
			pullDmg = 0.45f;
			_critChanceMod = 0.15f;
			break;
		case 2:
			_dmgMod = 1.75f;
			pullWord = "somewhat";
			pullAmount = 0.45f;
			pullDmg = 0.50f;
			_critChanceMod = 0.25f;
			break;
		case 3:
			_dmgMod = 2f;
			pullWord = "a lot";
			pullAmount = 0.6f;
			pullDmg = 0.55f;
			_critChanceMod = 0.30f;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		text += "and pull any Bomblets " + pullWord + " closer to the target." + "\n\n";
		// _critChanceMod is shown here as the bonus crit chance of detonated bomblets, not of the
		// main hit.
		text += "If Bomblets are pulled to the target, they detonate with a bonus " + lC + Mathf.Round(_critChanceMod * 100) + "%" + lCe + " crit chance";
		if (PointsInvested() >= 2)
		{
			text += " and " + burnWord + " for " + lC + Mathf.Round(burnDmg * 100) + "%" + lCe + " of damage over " + burnDmgDuration + " turns if they deal critical damage.";
		}
		else
		{
			text += ".";
		}
		if (PointsInvested() >= 3)
		{
			text += "\n\n" + GetBombletsText(false);
			text += "\nDetonated bombs " + shockWord + " the target.";
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Appends greyed previews of rank features the caster has not yet unlocked.
		if (PointsInvested() < 1)
		{
			text += "\n" + _rankTwoTextPreview + lG + "If a detonated Bomblet deals critical damage, Burn for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text += "\n" + _rankThreeTextPreview + lG + GetBombletsText(true);
			text += "\nDetonated bombs Shock the target." + lCe;
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		text += "and pulls Bomblets " + pullWord + " closer. ";
		text += "Crit chance increases to " + lC + Mathf.Round(_critChanceMod * 100) + "%" + lCe + ". ";
		if (PointsInvested() == 1)
		{
			text += "\n" + _rankTwoText + lC + "If a detonated Bomblet deals critical damage, Burn for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text += "\n" + _rankThreeText + lC + GetBombletsText(true);
			text += "\nDetonated bombs Shock the target." + lCe;
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Scales the weapon cost by _tuMod in steps of five, then adds the caster modifier. For
		// example, TUCost 20 and _tuMod 1 give 20 / 5 = 4, round 4, times 5 = 20, plus a
		// _casterTuMod of 0 = 20. Results below 5 are raised to 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		if ((bool)BombletControl.GetInstance())
		{
			// Cleans the bomblet list before the tooltip is built.
			BombletControl.GetInstance().CleanList();
		}
		int result = -1;
		result = GetTuCost();
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = result + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Pulls Bomblets " + pullWord + " closer to the target. ";
		tooltip.text_special.text += "Bomblets pulled to the target explode for bonus damage. ";
		tooltipCreated = tooltip;
		// The tooltip is kept in tooltipCreated, and an ellipse is drawn around the target. The TU
		// cost is returned.
		CombatTargetingScript.CreateElipse(_target, true);
		return result;
	}

	public override IEnumerator Execute()
	{
		// Kept as true, so the GetIsAlive comparisons below mean the target is still alive.
		bool alive = true;
		if ((bool)BombletControl.GetInstance())
		{
			BombletControl.GetInstance().CheckForNewBombs();
		}
		List<Bomblet> bombas = new List<Bomblet>();
		if ((bool)BombletControl.GetInstance())
		{
			// Takes the bomblets that are unpopped before the animations start. Bomblets popped
			// later are still in bombas, and the loops below skip only destroyed ones.
			List<Bomblet> potentialBombas = BombletControl.GetInstance().GetBombs();
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(potentialBombas);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Bomblet bomblet = (Bomblet)((!(current is Bomblet)) ? RuntimeServices.Coerce(current, typeof(Bomblet)) : current);
				if ((bool)bomblet && !bomblet.GetPopped())
				{
					bombas.Add(bomblet);
					UnityRuntimeServices.Update(enumerator, bomblet);
				}
			}
		}
		PlayPositionalFMODEvent("event:/abilities/soldier/betty_atk", _target);
		DoAttackParticle();
		yield return new WaitForSeconds(2f);
		PlaySound("event:/abilities/soldier/magnetronc");
		DoChromaEffect();
		yield return new WaitForSeconds(1f);
		// The pull only runs if there are bomblets and the target is still alive after the
		// 3-second effect sequence.
		if (bombas != null && bombas.Count > 0 && (bool)_target && _target.GetIsAlive() == alive)
		{
			IEnumerator pullEnumerator = UnityRuntimeServices.GetEnumerator(bombas);
			while (pullEnumerator.MoveNext())
			{
				object pullCurrent = pullEnumerator.Current;
				Bomblet bomblet = (Bomblet)((!(pullCurrent is Bomblet)) ? RuntimeServices.Coerce(pullCurrent, typeof(Bomblet)) : pullCurrent);
				if ((bool)bomblet)
				{
					SlerpControl slerp = bomblet.gameObject.GetComponent<SlerpControl>();
					UnityRuntimeServices.Update(pullEnumerator, bomblet);
					slerp.startLoc = bomblet.gameObject.transform.position;
					UnityRuntimeServices.Update(pullEnumerator, bomblet);
					// MoveTowards moves the bomblet by at most pullAmount and never past the
					// target. A bomblet already within pullAmount lands on the target's position.
					slerp.targetLoc = Vector3.MoveTowards(bomblet.gameObject.transform.position, _target.gameObject.transform.position, pullAmount);
					UnityRuntimeServices.Update(pullEnumerator, bomblet);
					slerp.targetCharacter = _target;
					slerp.SetBounce();
					slerp.go = true;
				}
			}
			// Gives the slerps time to move before the distances are measured.
			yield return new WaitForSeconds(0.5f);
			int popped = 0;
			IEnumerator popEnumerator = UnityRuntimeServices.GetEnumerator(bombas);
			while (popEnumerator.MoveNext())
			{
				object popCurrent = popEnumerator.Current;
				Bomblet bomblet = (Bomblet)((!(popCurrent is Bomblet)) ? RuntimeServices.Coerce(popCurrent, typeof(Bomblet)) : popCurrent);
				// The target is rechecked for each bomblet because an earlier detonation may have
				// killed it.
				if (!bomblet || !_target || _target.GetIsAlive() != alive)
				{
					continue;
				}
				float distance = Vector3.Distance(bomblet.gameObject.transform.position, _target.gameObject.transform.position);
				UnityRuntimeServices.Update(popEnumerator, bomblet);
				if (!(distance > triggerRange))
				{
					bomblet.Explode();
					UnityRuntimeServices.Update(popEnumerator, bomblet);
					popped++;
					// The rank-2 burn spreads the rounded share of bombDmgDealt over
					// burnDmgDuration turns. For example, 40 dealt, burnDmg 0.5 and duration 2
					// give round(20) / 2 = 10 per turn.
					if (DoBombletAttack(bomblet.bombDmg, _caster, _target, bomblet) && PointsInvested() >= 2)
					{
						ApplyBurn(_target, _caster, Mathf.Round(bombDmgDealt * burnDmg) / burnDmgDuration, burnDmgDuration);
					}
				}
			}
			if (PointsInvested() >= 3)
			{
				// At rank 3, one Shock is applied for each bomblet that detonated.
				while (popped > 0)
				{
					popped--;
					ApplyShock(_target, _caster);
				}
			}
		}
		if ((bool)_target && _target.GetIsAlive() == alive)
		{
			// Damage is rebuilt from the weapon: the range is scaled by _dmgMod, then increased by
			// _casterDmgMod. For example, DamageMin 10 with 1.5 and 0.2 gives 15 + 3 = 18.
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			if (CombatManagerScript.HitCheck(_caster, _target, _hitMod))
			{
				DoScreenShake(0.02f, 0.5f);
				InflictDamage(_target, _caster, damage, true, true, true);
			}
			else
			{
				// On a miss, the rolled damage is still passed, truncated to int, for the miss
				// display.
				DoAbility_Miss(_target, (int)damage);
			}
		}
		// Runs whether or not the target survived or any bomblets were pulled.
		Complete(0.5f);
	}

	public override void DoAttackParticle()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_Magnetronc_Toss"), _target.transform.position, Quaternion.identity);
		// Mirrors the effect horizontally when the target's x scale is negative, so it matches the
		// way the target faces.
		if (!(_target.transform.localScale.x >= 0f))
		{
			Vector3 localScale = gameObject.transform.localScale;
			localScale.x = -gameObject.transform.localScale.x;
			gameObject.transform.localScale = localScale;
		}
	}
}
