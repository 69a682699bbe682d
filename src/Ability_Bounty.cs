/*
 * A credit-spending ability. It charges a price based on the target's level, and that price grows
 * with each use in the mission. It marks the target with Vulnerable and a bounty effect component,
 * then makes a weapon attack. When the marked target dies, TargetDied refunds part of the price
 * and, at three points, heals an ally. SetCost runs in GetTooltip and RequirementsAreMet, and
 * Execute charges whatever credCost it last stored, so targeting must run before Execute.
 * credStack is shared across casts and reset only by MissionStart. inventory is fetched lazily
 * wherever it is needed.
 */
#pragma warning disable 168, 219
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class Ability_Bounty : Ability
{
	private PASSIVE_Bounty _passiveEffect;
	private float _cashBack;
	private float _armor;
	private float _dodgeBoost;
	private float critBoost;
	private string _noCoinsErrorText;
	private int credCost;
	private float credGrow;
	/// <summary>
	/// Fraction added on top of the base price. It is zeroed at mission start and raised by
	/// credGrow after each paid cast.
	/// </summary>
	private float credStack;
	/// <summary>
	/// Fraction of max health healed by TargetDied. SetLeveledStats never changes it.
	/// </summary>
	private float heal;
	private PlayerInventory inventory;
	private string _useReqMetTextAlt;
	/// <summary>
	/// Weapon damage multiplier used for both the tooltip damage range and the attack.
	/// </summary>
	private float shootMod;
	public GameObject p_coins;

	public Ability_Bounty()
	{
		// Starting values. Init immediately replaces _armor, _cashBack, critBoost and credGrow
		// through SetLeveledStats.
		_cashBack = 0.5f;
		_armor = 0.3f;
		_dodgeBoost = 50f;
		critBoost = 0.25f;
		_noCoinsErrorText = "Insufficient Credits";
		credCost = 10;
		credGrow = 0.1f;
		heal = 0.05f;
		_useReqMetTextAlt = "Requires Credits";
		shootMod = 1f;
	}

	public override void Init()
	{
		_name = "Bounty";
		_cooldown = 2;
		_tuMod = 0.25f;
		_duration = 1;
		// Built from the constructor's default credCost, so it reads "Requires 10 Credits" until
		// SetCost recomputes the price.
		_useReqMetTextAlt = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", credCost), " Credits");
		_useReqMetText = "Requires Credits";
		SetLeveledStats(PointsInvested());
	}

	public override void MissionStart()
	{
		credStack = 0f;
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share one stat set. Any other value outside 2 and 3 leaves the fields as
		// they were. _dmgMod is assigned only here.
		if (points == 0 || points == 1)
		{
			_armor = 0.3f;
			_dmgMod = 0.1f;
			_cashBack = 0.8f;
			critBoost = 0.2f;
			credGrow = 0.2f;
		}
		else if (points == 2)
		{
			_armor = 0.5f;
			_dmgMod = 0.15f;
			_cashBack = 0.9f;
			critBoost = 0.2f;
			credGrow = 0.15f;
		}
		else if (points == 3)
		{
			_armor = 1f;
			_dmgMod = 0.2f;
			_cashBack = 1f;
			critBoost = 0.2f;
			credGrow = 0.1f;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deal ", lC), Mathf.Round(shootMod * 100f)), "%"), lCe), " weapon damage and invest some credits in the demise of the target. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Each use raises cost ", lC), Mathf.Round(credGrow * 100f)), "%"), lCe), " for the rest of the mission. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The target becomes ", vulnerableWord), ", boosting damage taken "), lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe), " until the end of their turn."));
		text = RuntimeServices.op_Addition(text, "\n\nTargets have ");
		// The crit clause appears only from two points, matching ApplyEffect, which copies
		// critBoost only at that rank.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("their chance to be crit boosted ", lC), Mathf.Round(critBoost * 100f)), "%"), lCe), " and "));
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("armor block reduced ", lC), Mathf.Round(_armor * 100f)), "%"), lCe), ". "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("If the ", _name), " target dies, recoup "), lC), Mathf.Round(_cashBack * 100f)), "%"), lCe), " of creds"));
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and heal your weakest ally for ", lC), Mathf.Round(heal * 100f)), "%"), lCe), " health."));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, ".");
		}
		// Rank previews are appended for ranks not yet reached: the crit preview when fewer than 1
		// point is invested, and the heal preview when fewer than 2.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Increase crit chance on targets by "), Mathf.Round(critBoost * 100f)), "%."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "If the target dies, heal your weakest ally for "), Mathf.Round(heal * 100f)), "% health."), lCe));
		}
		return text;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	/// <summary>
	/// Describes the current stats, then adds the unlock text for the next rank when exactly 1 or 2
	/// points are invested.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Each uses raises cost ", lC), Mathf.Round(credGrow * 100f)), "%"), lCe), ", "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("damage taken ", lC), Mathf.Round(_dmgMod * 100f)), "%"), lCe));
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(", crit chance ", Mathf.Round(critBoost * 100f)), "%"), lCe), ","));
		}
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and armor block ", lC), Mathf.Round(_armor * 100f)), "%"), lCe), ". "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("If the target dies you recoup ", lC), Mathf.Round(_cashBack * 100f)), "%"), lCe), " of your credits."));
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Increase crit chance on targets by "), Mathf.Round(critBoost * 100f)), "%."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "If the target dies, heal your weakest ally for "), Mathf.Round(heal * 100f)), "% health."), lCe));
		}
		return text;
	}

	public override int GetTuCost()
	{
		// Scales the weapon's TU cost by _tuMod in steps of 5, then adds the caster's modifier.
		// For example, a weapon cost of 40 gives 40/5 = 8, times 0.25 = 2, times 5 = 10, plus 0 =
		// 10 TU.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		// Never costs less than 5 TU.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	/// <summary>
	/// Base price is 5 per target level, scaled by 1 + credStack and truncated. For example, level
	/// 4 gives 20, and with credStack 0.4 that becomes 20 + 8 = 28. Level 0 gives 0, which is
	/// clamped to 1.
	/// </summary>
	private void SetCost(int l)
	{
		credCost = (int)Mathf.Round(l * 5);
		credCost = (int)(credCost + credCost * credStack);
		if (credCost < 1)
		{
			credCost = 1;
		}
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		string hitString = GetHitString(100f);
		if (!(bool)inventory)
		{
			inventory = Game.GetPlayerInfo().Inventory;
		}
		// Stores the price that Execute will later charge, so the shown cost and the charged cost
		// agree only if no other target is priced in between.
		SetCost(_target.GetLevel());
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		CalculateDamageRange(shootMod);
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
		tooltip.text_hit.text = hitString;
		tooltip.SetDamageHeader(string.Empty);
		tooltip.text_special.text = "Deal damage and make the target Vulnerable, increasing damage taken";
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, ", chance to be crit, ");
		}
		else
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, " ");
		}
		tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "and reducing armor block. Lasts 1 turn.");
		tooltip.ShowCoinCost(credCost);
		tooltipCreated = tooltip;
		// AbilityFail marks the tooltip as failing for lacking credits or an existing mark, but
		// the method still returns the TU cost.
		if (inventory.GetCredits() < credCost)
		{
			_useReqMetTextAlt = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", credCost), " Credits");
			AbilityFail(_useReqMetTextAlt);
		}
		EFFECT_Bounty component = _target.gameObject.GetComponent<EFFECT_Bounty>();
		if ((bool)component)
		{
			AbilityFail("Target is already marked by Bounty");
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	/// <summary>
	/// Rejects a missing target, a target already carrying EFFECT_Bounty, and a player who cannot
	/// afford the price. As a side effect it recomputes credCost for this target.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (!target)
		{
			return false;
		}
		EFFECT_Bounty component = target.gameObject.GetComponent<EFFECT_Bounty>();
		if ((bool)component)
		{
			return false;
		}
		if (!(bool)inventory)
		{
			inventory = Game.GetPlayerInfo().Inventory;
		}
		SetCost(target.GetLevel());
		if (inventory.GetCredits() < credCost)
		{
			_useReqMetTextAlt = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", credCost), " Credits");
			return false;
		}
		return true;
	}

	public override System.Collections.IEnumerator Execute()
	{
		DoChromaEffect();
		DoShout();
		yield return new WaitForSeconds(1f);
		PlaySound("event:/abilities/smuggler/coinsplosion", _target);
		if (!(bool)inventory)
		{
			inventory = Game.GetPlayerInfo().Inventory;
		}
		// The deduction happens after the one-second wind-up. credStack grows only on paid casts,
		// so the next price rises by credGrow of the base.
		inventory.AdjustCredits(-credCost);
		credStack += credGrow;
		PASSIVE_AnteUp anteUp = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		if ((bool)anteUp)
		{
			// A caster carrying the AnteUp passive is told the amount just spent.
			anteUp.AnteUp(credCost, this);
		}
		// The mark and Vulnerable go on before the weapon attack.
		ApplyEffect(_target);
		yield return null;
		yield return null;
		// After waiting two frames, the attack runs only if the target still exists and is alive.
		// Complete runs either way.
		if ((bool)_target && _target.GetIsAlive())
		{
			DoWeaponAttack(shootMod, true);
			yield return new WaitForSeconds(_completeDelay);
		}
		yield return new WaitForSeconds(0.5f);
		Complete(0f);
	}

	/// <summary>
	/// Applies Vulnerable at _dmgMod, then replaces any existing bounty effect so a target carries
	/// at most one.
	/// </summary>
	private void ApplyEffect(Character t)
	{
		ApplyVulnerable(t, _caster, _dmgMod);
		EFFECT_Bounty bountyEffect = t.gameObject.GetComponent<EFFECT_Bounty>();
		if (bountyEffect != null)
		{
			bountyEffect.RemoveEffectImmediate();
		}
		bountyEffect = t.gameObject.AddComponent<EFFECT_Bounty>();
		// Stored as a negative value, so the effect lowers armor block by _armor.
		bountyEffect._armor = 0f - _armor;
		if (PointsInvested() >= 2)
		{
			bountyEffect.critBoost = critBoost;
		}
		bountyEffect._cashBack = _cashBack;
		bountyEffect.target = t;
		bountyEffect.caster = _caster;
		// reference gives the effect a way back to this ability. _cost keeps this cast's price,
		// because credCost is recomputed on later targeting.
		bountyEffect.reference = this;
		bountyEffect._cost = credCost;
		bountyEffect.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Smuggler/Bounty/BountyMark"), "Head");
		// Raises the mark particle slightly above the head attachment.
		bountyEffect.spawnedParticle.GetComponent<FollowTransform>().offset = new Vector3(0f, 0.3f, 0f);
		bountyEffect.SM_Init();
	}

	/// <summary>
	/// Called with the marked target and the price that was paid. The refund is granted even when
	/// no ally is healed.
	/// </summary>
	public virtual void TargetDied(Character t, int cost)
	{
		if (PointsInvested() >= 3)
		{
			// Picks the living, wounded player with the lowest current health. Ties keep the first
			// one found, because the comparison is strict.
			Character[] playerArray = CombatManager.GetInstance().GetPlayerArray();
			Character weakest = null;
			foreach (Character ally in playerArray)
			{
				if ((bool)ally && ally.GetIsAlive() && ally.GetHealth() < ally.GetMaxHealth())
				{
					if (!weakest)
					{
						weakest = ally;
					}
					else if (ally.GetHealth() < weakest.GetHealth())
					{
						weakest = ally;
					}
				}
			}
			// Only when no player is wounded does the search widen to players and NPCs together.
			if (!weakest)
			{
				playerArray = CombatManager.GetInstance().GetPlayerAndNpcArray();
				foreach (Character ally in playerArray)
				{
					if ((bool)ally && ally.GetIsAlive() && ally.GetHealth() < ally.GetMaxHealth())
					{
						if (!weakest)
						{
							weakest = ally;
						}
						else if (ally.GetHealth() < weakest.GetHealth())
						{
							weakest = ally;
						}
					}
				}
			}
			if ((bool)weakest)
			{
				// The heal rounds up. For example, max health 130 times 0.05 is 6.5, which becomes
				// 7.
				weakest.RestoreHealth((int)Mathf.Ceil((float)weakest.GetMaxHealth() * heal), "Bounty");
			}
		}
		PlaySound("event:/abilities/smuggler/coinsplosion", t);
		// The refund rounds up with a minimum of 1. For example, a cost of 28 with _cashBack 0.8
		// gives 22.4, which becomes 23.
		int refund = (int)Mathf.Ceil(cost * _cashBack);
		if (refund < 1)
		{
			refund = 1;
		}
		if ((bool)t)
		{
			// Coins spawn only if the dead target object still exists. They appear at its hit
			// effect point, nudged toward the camera on z.
			GameObject coins = Object.Instantiate<GameObject>(p_coins, t.myHitFx.transform.position + new Vector3(0f, 0f, -0.1f), Quaternion.identity);
			// The particle emission rate equals the refund, so larger refunds show more coins.
			coins.GetComponentInChildren<ParticleSystem>().emissionRate = refund;
			coins.SetActive(true);
		}
		if (!(bool)inventory)
		{
			inventory = Game.GetPlayerInfo().Inventory;
		}
		inventory.AdjustCredits(refund);
	}
}
