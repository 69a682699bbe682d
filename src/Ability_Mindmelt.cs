/*
 * Implements a rank-scaled virus ability. Init sets the base timing stats and calls
 * SetLeveledStats, which picks the infection-hit and per-turn damage fractions for the invested
 * rank. Execute rolls a hit and waits a second for the spell visual. It then deals infection
 * damage, plus a bonus roll on a rank-3 recast, and attaches or stacks an EFFECT_Mindmelt on the
 * target. Several methods share dmgMin and dmgMax, so each CalculateDamageRange call must come
 * right before the value it feeds.
 */
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
[System.Serializable]
public class Ability_Mindmelt : Ability
{
	/// <summary>
	/// Nanite resistance reduction handed to each new or stacked EFFECT_Mindmelt; 0.05 shows as 5%
	/// in the texts.
	/// </summary>
	public float resistMod;

	[System.NonSerialized]
	private float infection;

	[System.NonSerialized]
	private float boostDmg;

	public Ability_Mindmelt()
	{
		resistMod = 0.05f;
		infection = 0.5f;
		boostDmg = 1f;
	}

	public override void Init()
	{
		_name = "Virus: Mindmelt";
		_tuMod = 0.5f;
		_dmgMod = 0;
		_cooldown = 2;
		_duration = 4;
		_isVirus = true;
		// Runs after the base stats so the rank values replace the zeroed _dmgMod.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values; a point count outside 0 to 3 leaves the previous values in
		// place.
		switch (points)
		{
			case (0):
			{
				_dmgMod = 0.20f;
				infection = 0.5f;
				break;
			}
			case (1):
			{
				_dmgMod = 0.20f;
				infection = 0.5f;
				break;
			}
			case (2):
			{
				_dmgMod = 0.35f;
				infection = 0.75f;
				break;
			}
			case (3):
			{
				_dmgMod = 0.5f;
				infection = 1f;
				break;
			}
		}
	}

	public override string GetDescriptiveText()
	{
		var str = string.Empty;
		str = (str + "Infect the target with a Mindmelt virus. \n");
		// With rank 1 values this reads 50% on infection and 20% per turn.
		str = (str +
		       ("Deal " + (lC + ((Mathf.Round((infection * 100))) + ("%" + (lCe + 
			                                                                (" weapon damage on infection and " + 
			                                                                 (lC + ((Mathf.Round((_dmgMod * 100))) + ("%" + (lCe + (" weapon damage"))))))))))));
		// From rank 2 upward the text adds the resistance line and the recast bonus.
		if (PointsInvested() >= 2)
		{
			str = (str + 
			       (" and reduce Nanite resistance " + (lC + (Mathf.Round((resistMod * 100)) + ("%" + lCe)))));
		}
		str = (str +
		       (" each turn for " + (_duration + (" turns."))));
		str = (str + "\n\nRecasting Mindmelt on an infected target ");
		if (PointsInvested() >= 2)
		{
			str = (str + 
			       ("deals " + (lC + ((Mathf.Round((boostDmg * 100))) + ("%" + (lCe + (" bonus weapon damage, ")))))));
		}
		str = (str + "refreshes the duration");
		if (PointsInvested() >= 2)
		{
			str = (str + ",");
		}
		str = (str + 
		       (" and reduces Nanite resistance " + (lC + ((Mathf.Round((resistMod * 100))) + ("%" + (lCe + (".")))))));
		return str;
	}

	public override string GetMenuText()
	{
		// Previews add up: rank 0 gets both the rank 2 and rank 3 previews, rank 1 gets only rank
		// 3, and rank 2 or higher gets none.
		var str = GetDescriptiveText();
		// If not fully leveled, show contextual extra ranks
		if (PointsInvested() < 1)
		{
			// Rank 2
			str = (str +
			       ("\n" + (_rankTwoTextPreview +
			                (lG + ("Mindmelt reduces Nanite resistance " + 
			                 ((Mathf.Round((resistMod * 100))) + ("% each time it deals damage." + lCe)))))));
		}
		if (PointsInvested() < 2)
		{
			// Rank 3
			str = (str +
			       ("\n" + (_rankThreeTextPreview +
			                (lG + ("Recasting Mindmelt on an infected target deals a bonus " + 
			                 ((Mathf.Round((boostDmg * 100))) + ("% weapon damage instantly." + lCe)))))));
		}
		return str;
	}

	public override string GetMenuText_NextLevel()
	{
		var str = string.Empty;

		// Unlike GetMenuText, this appends only the rank the next point unlocks; at rank 0 or 3
		// neither block below matches.
		str = (str +
		       ("Deal " +
		        (lC + ((Mathf.Round((infection * 100))) +
		                 ("%" + (lCe + (" weapon damage on infection and then " +
		                                 (lC + ((Mathf.Round((_dmgMod * 100))) + ("%" + (lCe + (" each turn. "))))))))))));

		// Next rank is rank 2
		if (PointsInvested() == 1)
		{
			str = (str +
			       ("\n" + (_rankTwoText +
			                (lC + ("Mindmelt reduces Nanite resistance " + ((Mathf.Round((resistMod * 100))) + ("% each time it deals damage." + lCe)))))));
		}

		// Next rank is rank 3
		if (PointsInvested() == 2)
		{
			str = (str +
			       ("\n" + (_rankThreeText +
			                (lC + ("Recasting Mindmelt on an infected target deals a bonus " + ((Mathf.Round((boostDmg * 100))) + ("% weapon damage instantly." + lCe)))))));
		}

		return str;
	}

	public override int GetTuCost()
	{
		// Scales the weapon cost in steps of five: a 40 TU weapon with _tuMod 0.5 gives 40/5 = 8,
		// times 0.5 is 4, rounded and times 5 is 20, and then the caster's modifier is added.
		int tu = (int) (Mathf.Round(((_casterWeapon.TUCost / 5) * _tuMod)) * 5 + _casterTuMod);
		// A floor of 5 keeps a cheap weapon or a negative caster modifier from making the cast
		// free.
		if (tu < 5)
		{
			tu = 5;
		}
		return tu;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		var tuCost = -1;
		tuCost = GetTuCost();

		// The damage line shows the infection hit range, and the range is recomputed below for the
		// per-turn header, so this order must stay.
		CalculateDamageRange(infection);

		hC = GetHitChance();

		var hitText = GetHitString(hC);


		var em = _target.gameObject.GetComponent<EFFECT_Mindmelt>();

		//***Set tooltip text values
		tooltip.text_damage.text = Mathf.Round(dmgMin) + "" + " - " + Mathf.Round(dmgMax);

		CalculateDamageRange(_dmgMod);

		// The header shows the midpoint of the per-turn range; for example, 10 to 20 becomes 15.
		tooltip.SetDamageHeader("DAMAGE & " + ("" + Mathf.Round((dmgMin + dmgMax)/2)) + " PER TURN");

		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hitText;
		tooltipCreated = tooltip;
		// An existing effect on the target means this cast is a recast.
		if (em)
		{
			tooltip.text_special.text = "Refresh duration of Mindmelt and reduce Nanite resistance.";
			if (PointsInvested() >= 3)
			{
				CalculateDamageRange(boostDmg);
				tooltip.text_special.text = "Deal damage, refresh duration of Mindmelt, and reduce Nanite resistance.";
			}
		}
		else if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = "Infect the target with Mindmelt to deal damage and reduce Nanite resistance each turn.";
		}
		else
		{
			tooltip.text_special.text = "Infect the target with Mindmelt to deal damage each turn.";
		}

		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}


	public override IEnumerator Execute()
	{
		var doDrain = true;
		DoChromaEffect();
		// The hit is rolled before the visual so the sound parameter and the particle show the
		// outcome.
		var isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		if (isHit)
		{
			PlaySound("event:/abilities/hacker/mindmelt", "hit", 1, _target);
		}
		else
		{
			PlaySound("event:/abilities/hacker/mindmelt", "hit", 0, _target);
		}

		CreateParticle(isHit);

		yield return new WaitForSeconds(1f);

		// doDrain is always true, so this branch is just the hit case.
		if (isHit == doDrain)
		{
			CalculateDamageRange(infection);
			var damage = Random.Range(dmgMin, dmgMax);
			var effect = _target.gameObject.GetComponent<EFFECT_Mindmelt>();
			// Checked before ApplyBurner adds the effect, so the bonus applies only when the
			// target was infected before this cast.
			if (effect && PointsInvested() >= 3)
			{
				CalculateDamageRange(boostDmg);
				var db = Random.Range(dmgMin, dmgMax);
				damage += db;
			}
			InflictDamage(_target, _caster, damage, false, false, true);
			// Runs after the damage; ApplyBurner returns early if that damage killed the target.
			ApplyBurner(_target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
		}
		Complete(0.1f);
	}

	public override void CreateParticle(bool isHit)
	{
		var particle = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Hacker_MindMelt_Spell", _target, false);

		Component[] temp = null;

		temp = _target.gameObject.GetComponentsInChildren(typeof(Transform));

		
		// Places the spell at the first child transform named Head, nudged 0.1 toward negative z;
		// without one, the particle keeps the position CreateParticleByPath gave it.
		foreach (Transform ui in temp)
			if (ui.name == "Head")
			{
				var h = ui.gameObject;
				particle.transform.position = h.transform.position + new Vector3(0, 0, -0.1f);
				break;
			}

		particle.GetComponent<HackerSpell>().isHit = isHit;
	}

	public virtual void ApplyBurner(Character target)
	{
		if (!target) return;
		if (!target.GetIsAlive()) return;

		// Sets dmgMin and dmgMax to the per-turn range that a new effect is initialized with; the
		// stacking path passes only resistMod.
		CalculateDamageRange(_dmgMod);
		var effect = target.GetComponent<EFFECT_Mindmelt>();
		if (effect != null)
		{
			effect.Stack(resistMod);
		}
		else
		{
			effect = target.gameObject.AddComponent<EFFECT_Mindmelt>();
			effect.resistMod = resistMod;
			effect.reference = this;
			if (PointsInvested() >= 3)
			{
				effect.boosted = true;
			}
			effect.Init(target, _caster, dmgMin, dmgMax, _duration);
		}
	}
}
