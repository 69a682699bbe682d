/*
 * Implements a credit-costing attack. Execute makes a weapon attack scaled by _dmgShoot, spends
 * one credit, then spawns a coin object whose CoinTossController is given a reference back to this
 * ability. DoCoinToss(heads) resolves the toss. Heads deals bonus weapon damage and grows
 * _counter, which lowers GetTuCost until a tails or the end of combat resets it. Tails puts a Bad
 * Luck debuff on a random character, and at unluckiestNumber stacks it strips the target's effects
 * and tries a death blow instead. PointsInvested picks the stat tier in SetLeveledStats and the
 * text variants.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[Serializable]
public class Ability_CoinToss : Ability
{
	/// <summary>
	/// Time Units removed per consecutive heads; GetTuCost multiplies it by _counter.
	/// </summary>
	private int _tuDecrease;
	public UnityEngine.GameObject p_curse;
	public UnityEngine.GameObject p_coin;
	/// <summary>
	/// Fraction of weapon damage for the opening shot in Execute, e.g. 0.8 for 80%.
	/// </summary>
	private float _dmgShoot;
	/// <summary>
	/// Current heads streak. Heads increments it; tails and SM_CombatOver set it back to zero.
	/// </summary>
	private int _counter;
	private bool coinTossPos;
	private string _noCoinsErrorText;
	/// <summary>
	/// Bad Luck stack count at which ApplyDebuff stops adding debuffs and attempts a kill instead.
	/// </summary>
	private int unluckiestNumber;
	private Character firstTarget;

	public Ability_CoinToss()
	{
		_noCoinsErrorText = "Insufficient Credits";
		unluckiestNumber = 7;
	}

	public override void Init()
	{
		_name = "Coin Toss";
		_cooldown = 0;
		_dmgMod = 0;
		_tuMod = 1f;
		_duration = 0;
		_useCasterWeapon = true;
		_useReqMetText = "Requires 1 Credit";
		// Stats come from invested points here, so the text, tooltip and costs all match the
		// current rank.
		int points = PointsInvested();
		SetLeveledStats(points);
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the same tier. Any other value outside 0–3 leaves the fields
		// unchanged.
		if (points == 0 || points == 1)
		{
			_dmgMod = 1f;
			_dmgShoot = 0.8f;
			_tuDecrease = 20;
		}
		else if (points == 2)
		{
			_dmgMod = 1.25f;
			_dmgShoot = 0.9f;
			_tuDecrease = 30;
		}
		else if (points == 3)
		{
			_dmgMod = 1.5f;
			_dmgShoot = 1f;
			_tuDecrease = 40;
		}
	}

	public override string GetDescriptiveText()
	{
		string newVar = string.Empty;
		// Percentages are rounded from the multipliers. At rank 2, _dmgShoot 0.9 shows as 90% and
		// _dmgMod 1.25 as 125%.
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Pay 1 ", credWord), " to toss a coin in the air and attack the target for "), lC), Mathf.Round(_dmgShoot * 100)), "%"), lCe), " weapon damage."));
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\n", hiC), "Heads : "), lCe), " Deal "), lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " bonus weapon damage "));
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and reduce the Time Unit cost of Coin Toss by ", lC), _tuDecrease), lCe), ". "));
		// Rank 3 restricts tails to enemies, which matches the GetRandomMob branch in DoCoinToss.
		if (PointsInvested() >= 3)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", hiC), "Tails : "), lCe), " A random enemy is struck with Bad Luck. "));
		}
		else
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", hiC), "Tails : "), lCe), " A random combatant is struck with Bad Luck. "));
		}
		if (PointsInvested() >= 2)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\nAt ", lC), unluckiestNumber), lCe), " Bad Luck stacks, something dire occurs..."));
		}
		// The preview lines below advertise rank upgrades that have not been reached yet.
		if (PointsInvested() < 1)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Bad Luck stacks to "), unluckiestNumber), ". Then something dire may occur..."), lCe));
		}
		if (PointsInvested() < 2)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Bad Luck strikes enemies only."), lCe));
		}
		return newVar;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	/// <summary>
	/// Built from the current stat fields. Only ranks 1 and 2 append the unlock line for the
	/// following rank.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string newVar = string.Empty;
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Shoot for ", lC), Mathf.Round(_dmgShoot * 100)), "%"), lCe), " weapon damage.\n"));
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(hiC, "Heads "), lCe), "deals "), lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " bonus weapon damage "));
		newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and reduces the Time Unit cost of Coin Toss by ", lC), _tuDecrease), lCe), ". "));
		if (PointsInvested() == 1)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Bad Luck stacks to "), unluckiestNumber), ". Then something dire may occur..."), lCe));
		}
		if (PointsInvested() == 2)
		{
			newVar = RuntimeServices.op_Addition(newVar, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Bad Luck strikes enemies only."), lCe));
		}
		return newVar;
	}

	public override int GetTuCost()
	{
		// The weapon cost is scaled by _tuMod and rounded to a multiple of 5, then _casterTuMod is
		// added. With a weapon cost of 60, _tuMod 1 and _casterTuMod 0, the result is 60.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (_counter != 0)
		{
			// Continuing that example at rank 2 (_tuDecrease 30) with a streak of 2: 60 - 60 = 0,
			// which the floor below raises to 5.
			tuCost -= _counter * _tuDecrease;
		}
		// The cost never drops below 5, however long the streak.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override void SM_CombatOver()
	{
		base.SM_CombatOver();
		// Clears the streak so the Time Unit discount does not carry into the next combat.
		_counter = 0;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		// The damage range shown below reads dmgMin and dmgMax after this call, so it reflects the
		// heads multiplier rather than _dmgShoot.
		CalculateDamageRange(_dmgMod);
		string newVar = GetHitString(50f);
		tooltip.text_TU.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(tuCost.ToString(), " "), "Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
		tooltip.text_hit.text = newVar;
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", hiC), "Heads :</color>"), " Bonus damage and reduce Time Unit cost.");
		tooltip.ShowCoinCost(1);
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", hiC), "Tails :</color>"), " Strike a random enemy with Bad Luck."));
		}
		else
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", hiC), "Tails :</color>"), " Strike a random combatant with Bad Luck."));
		}
		tooltipCreated = tooltip;
		// Lacking a credit only reports failure through AbilityFail. The cost is still returned
		// and the tooltip still filled.
		int credits = Storyteller.GetPlayerCredits();
		if (credits < 1)
		{
			AbilityFail(_useReqMetText);
		}
		CombatTargetingScript.CreateElipse(_target, false);
		return tuCost;
	}

	/// <summary>
	/// Only the player's credit balance is checked. Caster and target are not used.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		int credits = Storyteller.GetPlayerCredits();
		bool result;
		if (credits >= 1)
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	public override IEnumerator Execute()
	{
		// The first shot completes before the credit is taken and the passive is notified.
		_completeDelay = 0;
		DoWeaponAttack(_dmgShoot, true);
		yield return new WaitForSeconds(_completeDelay);
		Storyteller.AlterPlayerCredits(-1);
		// A caster with the PASSIVE_AnteUp component is told about the credit spent.
		PASSIVE_AnteUp component = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		if ((bool)component)
		{
			component.AnteUp(1);
		}
		// Base delay for completion. A tails adds 2 seconds on top of it in DoCoinToss.
		_completeDelay = 0.1f;
		DoParticle();
	}

	private void DoParticle()
	{
		PlaySound("event:/abilities/smuggler/coin_toss");
		// The coin is created at the origin and parented under the battle box.
		var coin = UnityEngine.Object.Instantiate(p_coin, new Vector3(0, 0, 0), Quaternion.identity);
		var component = coin.GetComponent<CoinTossController>();
		component.reference = this;
		coin.transform.parent = CombatManagerScript.BattleBox.transform;
	}

	public virtual void DoCoinToss(bool heads)
	{
		// The passive hears the result before either branch runs.
		PASSIVE_AnteUp component = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();
		if ((bool)component)
		{
			component.DoublingDown(heads);
		}
		if (!heads)
		{
			PlaySound("event:/abilities/smuggler/roulette_skull");
			Character character = null;
			// From rank 3 only enemies can be picked. Below that, GetRandomCharacter is given the
			// caster, and if nothing comes back the caster itself is cursed.
			if (PointsInvested() >= 3)
			{
				character = CombatManagerScript.GetRandomMob();
			}
			else
			{
				character = CombatManagerScript.GetRandomCharacter(_caster);
			}
			if (!(bool)character)
			{
				character = _caster;
			}
			CombatManagerScript.CreateMessage(RuntimeServices.op_Addition(character.GetName(), " is struck by Bad Luck!"), 2f);
			// The extra 2 seconds matches the 2-second message shown above.
			_completeDelay += 2;
			this.ApplyDebuff(character);
			// A tails ends the streak, so the next use pays the full Time Unit cost.
			_counter = 0;
			Complete(_completeDelay);
		}
		else
		{
			DoChromaEffect();
			PlaySound("event:/abilities/smuggler/roulette_win");
			_counter++;
			// Heads damage is a roll between the weapon's min and max, times _dmgMod, plus that
			// amount times _casterDmgMod. A roll of 10 with _dmgMod 1.25 gives 12.5, and with
			// _casterDmgMod 0.2 the total is 12.5 + 2.5 = 15.
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			float roll = UnityEngine.Random.Range(dmgMin, dmgMax);
			float damage = 0;
			damage = roll;
			damage *= _dmgMod;
			float totalDamage = 0;
			totalDamage = damage;
			totalDamage += damage * _casterDmgMod;
			InflictDamage(_target, _caster, totalDamage, true, true, true);
			// Heads completes immediately, unlike tails, which waits for the message.
			Complete(0);
		}
	}

	private void ApplyDebuff(Character target)
	{
		// Counts the Bad Luck stacks already present, found by the internal_name tag set at the
		// end of this method.
		Effect[] effects = target.gameObject.GetComponents<Effect>();
		bool cursed = false;
		int stacks = 0;
		for (int i = 0; i < effects.Length; i++)
		{
			Effect effect = effects[i];
			if ((bool)effect && effect.internal_name == "SMUGGLER_BADLUCK")
			{
				cursed = true;
				stacks++;
				// Counting stops once the threshold is reached.
				if (stacks >= unluckiestNumber)
				{
					break;
				}
				// Below rank 2, a target that already has Bad Luck gets nothing new, so it holds
				// at most one stack.
				if (PointsInvested() < 2)
				{
					return;
				}
			}
		}
		// At the threshold, every Effect on the target is removed, not only the Bad Luck ones.
		// DeathBlowCheck then decides whether the target dies. A living target returns here either
		// way, while a missing or dead target falls through and rolls a new debuff.
		if (stacks >= unluckiestNumber)
		{
			for (int i = 0; i < effects.Length; i++)
			{
				Effect effect = effects[i];
				if ((bool)effect)
				{
					effect.RemoveEffect();
				}
			}
			if ((bool)target)
			{
				if (target.GetIsAlive())
				{
					if (DeathBlowCheck(target, 100))
					{
						target.SetDamageSource("Baddest Luck");
						target.lastAttacker = _caster;
						target.DoDeath();
					}
					return;
				}
			}
		}
		// With integer arguments the upper bound is excluded, so the roll is 1 to 5. The default
		// branch gives the same debuff as case 2.
		int roll = UnityEngine.Random.Range(1, 6);
		Effect debuff = null;
		if ((bool)target)
		{
			switch (roll)
			{
			case 1:
				debuff = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
				debuff.Init(target, _caster, 15, 10);
				break;
			case 2:
				debuff = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				debuff.Init(target, _caster, -0.05f, 10);
				break;
			case 3:
				debuff = target.gameObject.AddComponent<EFFECT_ModCrit>();
				debuff.Init(target, _caster, -0.05f, 10);
				break;
			case 4:
				debuff = target.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				debuff.Init(target, _caster, 0.05f, 10);
				break;
			case 5:
				debuff = target.gameObject.AddComponent<EFFECT_Stun>();
				debuff.Init(target, _caster, 150);
				break;
			default:
				UnityEngine.MonoBehaviour.print("ERROR rolled outside of range");
				debuff = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				debuff.Init(target, _caster, -0.05f, 10);
				break;
			}
			if ((bool)debuff)
			{
				// This tag is what the stack count at the top of this method looks for on later
				// tosses.
				debuff.display_name = "Bad Luck";
				debuff.internal_name = "SMUGGLER_BADLUCK";
				debuff.isDebuff = true;
				// The curse particle plays only when the target had no Bad Luck before.
				if (!cursed)
				{
					StartCoroutine(debuff.SpawnParticle(p_curse, target.GetBattleIcon()));
				}
			}
		}
	}
}
