/*
 * A combat ability that damages a mob and then tries to rob it. Init sets the base name, cooldown
 * and time-unit modifier, then loads rank values through SetLeveledStats. Execute hit-checks,
 * deals randomized damage and rolls against _mugChance. A winning roll hands off to StealItem,
 * which gives an item or credits. A losing roll hands off to DoMugFail, which damages the caster.
 * Every finished path ends in Complete(0.1f). The EFFECT_Mugged component added by StealItem is
 * what RequirementsAreMet and GetTooltip check to stop a target being mugged twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Mug : Ability
{
	float _dmgModMin;
	float _dmgModMax;
	/// <summary>
	/// The initial value is overwritten by SetLeveledStats for ranks 0 to 3.
	/// </summary>
	int _mugChance = 30;
	string _mugPhrase = string.Empty;
	float _missDmg = 0.5f;
	float _stunMod = 0.5f;
	/// <summary>
	/// This is compared against the same roll StealItem uses for _itemChance. Rolls 1 to 20
	/// therefore yield a generated item, and higher winning rolls draw from the weighted list.
	/// </summary>
	int genChance = 20;
	public int _itemChance = 30;
	float _credAmount = 0.05f;

	public GameObject p_mug;
	public GameObject p_creds;

	private ItemGenerator _itemGen;
	public List<WeightedInventoryItem> items = new List<WeightedInventoryItem>();


	public override void Init()
	{
		_name = "Mug";
		_cooldown = 2;
		_tuMod = 1f;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values. Any other count leaves the fields as they were before the
		// call.
		switch(points)
		{
			case 1:
			case 0:
				_dmgModMin = 0.3f;
				_dmgModMax = 0.5f;
				_mugChance = 60;
				_mugPhrase = "probably";
				_missDmg = 0.1f;
				_stunMod = 0.3f;
				break;
			case 2:
				_dmgModMin = 0.4f;
				_dmgModMax = 0.75f;
				_mugChance = 75;
				_mugPhrase = "probably not";
				_missDmg = 0.07f;
				_stunMod = 0.3f;
				break;
			case 3:
				_dmgModMin = 0.5f;
				_dmgModMax = 1f;
				_mugChance = 90;
				_mugPhrase = "definitely not";
				_missDmg = 0.05f;
				_stunMod = 0.5f;
				break;
		}
	}

	public override string GetDescriptiveText()
	{
		string txt = string.Empty;

		txt += "Deal " + lC + Mathf.Round(_dmgModMin * 100) + " - " + Mathf.Round(_dmgModMax * 100) + "%" + lCe + " weapon damage ";

		// Rank 3 only changes the wording here; the doubled item odds are applied in StealItem.
		if(PointsInvested() >= 3)
			txt += "and expertly pilfer an item ";
		else
			txt += "and perhaps steal an item ";

		txt += "or a few credits. Mug will " + _mugPhrase + " fail. If it fails, you suffer " + lC + Mathf.Round(_missDmg * 100)  + "%" + lCe + " health damage.";

		if(PointsInvested() >= 2)
			txt += "\n\nOn crit, " + stunWord + " for " + lC + Mathf.Round(_stunMod * 100) + "%" + lCe + " of your weapon Time Unit cost.";

		return txt;
	}

	public override string GetMenuText()
	{
		string txt = GetDescriptiveText();

		if(PointsInvested() < 1)
			txt += "\n" + _rankTwoTextPreview + lG + "On crit, Stun for " + Mathf.Round(_stunMod * 100) + "% of your weapon Time Unit cost." + lCe;

		if(PointsInvested() < 2)
			txt += "\n" + _rankThreeTextPreview + lG + "Chances of stealing an item are greatly increased." + lCe;

		return txt;
	}

	public override string GetMenuText_NextLevel()
	{
		string txt = string.Empty;

		txt += "Deal " + lC + Mathf.Round(_dmgModMin * 100) + " - " + Mathf.Round(_dmgModMax * 100) + "%" + lCe + " weapon damage. ";

		txt += "If it fails, you are damaged for " + lC + Mathf.Round(_missDmg * 100) + "%" + lCe + " health. ";

		if(PointsInvested() >= 2)
			txt += "On crit, Stun for " + lC + Mathf.Round(_stunMod * 100)  + "%" + lCe + ". ";

		txt += "Mug will " + _mugPhrase + " fail. ";

		if(PointsInvested() == 1)
			txt += "\n" + _rankTwoText + lC + "On crit, Stun for " + Mathf.Round(_stunMod * 100) + "% of your weapon Time Unit cost." + lCe;

		if(PointsInvested() == 2)
			txt += "\n" + _rankThreeText + lC + "Chances of stealing an item are greatly increased." + lCe;

		return txt;
	}

	public override int GetTuCost()
	{
		// Rounds the weapon cost to a multiple of five after scaling, then adds the caster
		// modifier, with a floor of 5. For example, TUCost 20 and _tuMod 1 give Round(4)*5 = 20,
		// plus _casterTuMod.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(cost < 5) cost = 5;
		return cost;
	}

	private int CalculateStunAmount()
	{
		// For example, a weapon TUCost of 20 with _stunMod 0.5 gives Round(2)*5 = 10 stun. The
		// result never goes below 5.
		int stun = (int)(Mathf.Round(_caster.Inventory.GetWeapon().TUCost / 5 * _stunMod) * 5);
		if(stun < 5) stun = 5;
		return stun;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tu = 5;
		tu = GetTuCost();

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		// Scales the weapon range by the rank modifiers, then by the caster's damage bonus. For
		// example, weapon 10-20 at rank 3 gives 5-20, and a _casterDmgMod of 0.2 turns that into
		// 6-24.
		dmgMin *= _dmgModMin;
		dmgMax *= _dmgModMax;

		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;

		hC = GetHitChance();
		string hitChanceTxt = GetHitString(hC);

		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitChanceTxt;

		if(PointsInvested() >= 3)
			tooltip.text_special.text = "Expertly pilfer an item from the target. ";
		else
			tooltip.text_special.text = "Attempt to steal an item from the target. ";

		if(PointsInvested() >= 2)
			tooltip.text_special.text += "If Mug crits, Stun the target. ";

		tooltip.text_special.text += "If Mug fails, you take minor damage.\n";

		tooltip.text_special.text += "Mug will " + _mugPhrase + " fail. ";

		tooltipCreated = tooltip;

		// The tooltip still fills in and returns its cost even when AbilityFail is called for an
		// already mugged or summoned target.
		EFFECT_Mugged hasEffect = _target.gameObject.GetComponent<EFFECT_Mugged>();
		if(hasEffect) AbilityFail("Target already mugged");

		EFFECT_Summoned summonedEffect = _target.gameObject.GetComponent<EFFECT_Summoned>();
		if(summonedEffect) AbilityFail("Target has nothing to steal");

		CombatTargetingScript.CreateElipse(_target, false);

		return tu;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Only mobs with neither EFFECT_Mugged nor EFFECT_Summoned qualify, which matches the
		// checks in GetTooltip.
		if(!target.GetIsMob()) return false;
		EFFECT_Mugged hasEffect = target.gameObject.GetComponent<EFFECT_Mugged>();
		if(hasEffect) return false;

		EFFECT_Summoned summonedEffect = target.gameObject.GetComponent<EFFECT_Summoned>();
		if(summonedEffect) return false;

		return true;
	}

	public override IEnumerator Execute()
	{
		DoChromaEffect();

		GameObject impact = Instantiate(p_mug, _target.myHitFx.transform.position + new Vector3(0,0,-0.1f), Quaternion.identity);

		PlaySound("event:/abilities/smuggler/mug");
		yield return new WaitForSeconds(0.5f);

		// On a miss the ability completes at once, without any mug roll or self-damage.
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);

		if(!isHit)
		{
			DoAbility_Miss(_target, 0);
			yield return new WaitForSeconds(0.5f);
			Complete(0.1f);
			yield break; 
		}

		// A single random modifier between the rank bounds is passed on, and the final damage is
		// then drawn from the resulting dmgMin..dmgMax.
		CalculateDamageRange(Random.Range(_dmgModMin, _dmgModMax)); //randomized damage

		float damage = Random.Range(dmgMin, dmgMax);

		DoScreenShake(0.1f, 2f);
		// A stun is applied only at rank 2 or higher, and only when InflictDamage returns true,
		// which the texts describe as a crit.
		if(InflictDamage(_target, _caster, damage, true, false, true) && PointsInvested() >= 2) ApplyStun(_target, _caster, CalculateStunAmount());

		PASSIVE_AnteUp anteUp = _caster.gameObject.GetComponent<PASSIVE_AnteUp>();

		// The roll runs from 1 to 100, so _mugChance 60 succeeds on rolls 1 through 60.
		int roll = Random.Range(1, 101);

		if(roll <= _mugChance)
		{
			if(anteUp) anteUp.DoublingDown(true);

			// Execute ends here, and the started coroutine is responsible for calling Complete.
			StartCoroutine(StealItem());
			yield break;
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(_target, "FAIL");
			if(anteUp) anteUp.DoublingDown(false);
			StartCoroutine(DoMugFail());
			yield break;
		}
	}

	private IEnumerator DoMugFail()
	{
		// Self-damage is a fraction of the caster's maximum health, for example 0.1 × 150 = 15.
		float damage = Mathf.Round(_missDmg * _caster.hP_max);
		InflictDamage(_caster, _caster, damage, false, false, true);

		yield return new WaitForSeconds(1f);

		Complete(0.1f);
	}

	private IEnumerator StealItem()
	{
		if(!_itemGen) _itemGen = ItemGenerator.GetInstance();

		if(!_target.GetIsMob())
		{
			yield return new WaitForSeconds(1f);
			Complete(0.1f);
			yield break; 
		}

		// Added before the item roll, so the target counts as mugged whether an item or credits
		// are taken.
		EFFECT_Mugged effect = _target.gameObject.AddComponent<EFFECT_Mugged>();
		effect.caster = _caster;

		int roll = Random.Range(1, 101);
		int odds = _itemChance;
		// For example, an _itemChance of 30 becomes 60 at rank 3. A roll of 45 then wins an item,
		// while below rank 3 it would fall through to credits.
		if(PointsInvested() >= 3) odds *= 2;

		if(roll <= odds)
		{
			print("Stole item " + roll + " <= " + odds);

			yield return new WaitForSeconds(1f);

			InventoryItem stolenItem = null;

			// The same roll decides the source, so the generated-item branch is only reachable
			// when roll ≤ genChance.
			if(roll <= genChance)
				stolenItem = ItemGenerator.GetRandomItem(_target._mobLevel);
			else
				stolenItem = Instantiate(GetWeightedItem());

			if(stolenItem)
			{
				stolenItem.transform.parent = CombatManagerScript.BattleBox.transform;
				CombatManagerScript.CreateMessage(_caster.GetName() + " stole " + stolenItem.GetDisplayName() + "! ", 1f);
				CombatManagerScript.AddLoot(stolenItem);

				yield return new WaitForSeconds(0.5f);
				Complete(0.1f);
				yield break;
			}
			else
			{
				Debug.Log("Something went wrong and no stolen item was created! OBFUSCATE THAT SHIT");
				CombatManagerScript.CreateMessage("Nothing was found to steal! ", 1f);
				yield return new WaitForSeconds(0.5f);
				Complete(0.1f);
				yield break;
			}
		}
		else
		{
			yield return new WaitForSeconds(1f);

			PlaySound("event:/abilities/smuggler/coinsplosion");
			// Credits are 2.5–5% of the retail cost for the mission's effective difficulty, with a
			// minimum of 2. A retail cost of 400 gives 10 to 20.
			int creds = (int)(ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetMission().GetEffectiveDifficulty()) * Random.Range(_credAmount * 0.5f, _credAmount));
			if(creds < 2) creds = 2;

			print("Stole " + creds + " credits: " + roll + " > " + odds);

			CombatManagerScript.CreateMessage(_caster.GetName() + " stole " + creds + " credits!", 1f);

			GameObject particle = Instantiate(p_creds, _target.myHitFx.transform.position + new Vector3(0,0,-0.1f), Quaternion.identity);
			// The particle count scales with the number of credits taken.
			particle.GetComponentInChildren<ParticleSystem>().emissionRate = creds;

			Game.GetPlayerInfo().Inventory.AdjustCredits(creds);

			particle.SetActive(true);

			yield return new WaitForSeconds(0.5f);
			Complete(0.1f);
			yield break;
		}
	}

	private InventoryItem GetWeightedItem()
	{
		int totalWeight = 0;

		foreach(WeightedInventoryItem i in items)
		{
			if(i == null) continue;

			if(i.Weight < 1)
			{
				// Raises the weight stored on the list entry itself to 1, so zero or negative
				// weights still get a share.
				i.Weight = 1;
			}

			totalWeight += i.Weight;
		}

		// Random.Range on ints excludes the upper bound, so adding one lets the draw reach the
		// full sum. For example, weights 3 and 2 give a draw from 1 to 5.
		totalWeight++;

		int randomWeight = Random.Range(1, totalWeight);

		int accumulatedWeight = 0;

		InventoryItem itemToGrant = null;

		foreach(WeightedInventoryItem i in items)
		{
			// Picks the first entry whose cumulative span contains the draw. With weights 3 and 2,
			// a draw of 1–3 selects the first entry and 4–5 the second.
			if(randomWeight >= accumulatedWeight && randomWeight <= accumulatedWeight + i.Weight)
			{
				itemToGrant = i.Item;
				break;
			}
			accumulatedWeight += i.Weight;
		}

		return itemToGrant;
	}
}
