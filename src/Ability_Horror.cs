/*
 * Implements a combat ability that spends the caster's void energy to bind a leaping Horror effect
 * to a target. Execute deducts the cost, sets horrorDeployed and adds an EFFECT_VoidHorror
 * component to the target. The effect calls back DoVoidHorrorAttack, which rolls a hit, deals
 * damage and then passes the Horror to another living mob through DoVoidHorrorJump. The
 * horrorDeployed flag is read by the tooltip, the requirement check and the jump logic to allow
 * one Horror at a time. It is cleared at combat start, at combat end and when the leap count
 * passes leapMax.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Horror : Ability
{
	private int _pushMod;

	private int _pushMod_base;

	private int _pushMod_perPoint = 5;

	private float _dmgMod_base;

	private float _dmgMod_perPoint = 0.033f;

	private PASSIVE_VoidEnergy voidEnergyEffect;

	private int voidGain = 5;

	private float critJump = 0.05f;

	public GameObject p_bite;

	public GameObject p_horror;

	public int leapMax = 8;

	private bool horrorDeployed;

	private string _useReqMetTextA = "Max 1 summoned Horror";

	private PASSIVE_Misery MISERY;

	public override void Init()
	{
		_name = "Horror";
		_dmgMod = 0f;
		_tuMod = 0.5f;
		// Replaces the zero _dmgMod set just above with the value for the current rank.
		SetLeveledStats(PointsInvested());
	}

	public override void SM_CombatOver()
	{
		base.SM_CombatOver();
		horrorDeployed = false;
	}

	public override void CombatStart()
	{
		horrorDeployed = false;
	}

	/// <summary>
	/// Ranks 0 and 1 share the same values. Any count outside 0 to 3 keeps the previous damage and
	/// cost, but the requirement text is still rebuilt. For example, 3 points gives 35% damage for
	/// 15 void energy.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod = 0.3f;
			voidCost = 30;
			break;
		case 2:
			_dmgMod = 0.32f;
			voidCost = 25;
			break;
		case 3:
			_dmgMod = 0.35f;
			voidCost = 15;
			break;
		}
		_useReqMetText = "Requires " + voidCost + " Void Energy";
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "Consume " + vC + voidCost + lCe + " " + voidWord + " to bind a Horror to the target. ";
		text += "When the target takes damage from you, ";
		text = text + "the Horror deals " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage and leaps to a random target. ";
		// The shield and crit lines only appear once the ranks that unlock them are reached, so
		// the crit clause is nested inside the shield clause.
		if (PointsInvested() >= 2)
		{
			text = text + "\n\nHorror attacks remove " + lC + "1" + lCe + " shield from the target";
			if (PointsInvested() >= 3)
			{
				text = text + " and add " + lC + Mathf.Round(critJump * 100f) + "%" + lCe + " crit chance. ";
			}
			else
			{
				text += ". ";
			}
		}
		text += "Leaps up to " + leapMax + " times.";
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			text += "\n" + _rankTwoTextPreview + lG + "Horror attacks remove 1 shield." + lCe;
		}
		if (PointsInvested() < 2)
		{
			text = text + "\n" + _rankThreeTextPreview + lG + "Each leap boosts crit chance " + Mathf.Round(critJump * 100f) + "%." + lCe;
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + "Consume " + lC + Mathf.Round(voidCost) + lCe + " Void Energy to bind a Horror which ";
		text = text + "deals " + lC + Mathf.Round(_dmgMod * 100f) + "%" + lCe + " weapon damage. ";
		if (PointsInvested() == 1)
		{
			text = text + "\n" + _rankTwoText + lC + "Horror attacks remove 1 shield." + lCe;
		}
		if (PointsInvested() == 2)
		{
			text = text + "\n" + _rankThreeText + lC + "Each leap boosts crit chance " + Mathf.Round(critJump * 100f) + "%." + lCe;
		}
		return text;
	}

	public override int GetTuCost()
	{
		// The weapon cost is scaled in steps of 5 before the caster modifier is added. For
		// example, TUCost 40 with _tuMod 0.5 gives 40/5 = 8, times 0.5 is 4, rounded and times 5
		// is 20, plus _casterTuMod.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5f + _casterTuMod);
		// Keeps the cost at no less than 5 Time Units, even with a negative caster modifier.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		voidEnergyEffect = GetVoidEnergy(_caster);
		int voidEnergy = voidEnergyEffect.GetVoidEnergy();
		int tuCost = -1;
		tuCost = GetTuCost();
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		// While a Horror is out, the damage and hit fields are not refreshed.
		if (!horrorDeployed)
		{
			CalculateDamageRange(_dmgMod);
			hC = GetHitChance();
			string hitString = GetHitString(hC);
			tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
			tooltip.text_hit.text = hitString;
			tooltip.text_special.text = "Bind a Horror to the target to deal damage when you attack.";
		}
		tooltipCreated = tooltip;
		tooltip.ShowVoidCost(voidCost);
		// Both checks run, so a lack of void energy and an active Horror can both be reported.
		if (voidEnergy < voidCost)
		{
			AbilityFail(_useReqMetText);
		}
		if (horrorDeployed)
		{
			AbilityFail(_useReqMetTextA);
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if (horrorDeployed)
		{
			return false;
		}
		voidEnergyEffect = GetVoidEnergy(caster);
		if (voidEnergyEffect.voidEnergy < voidCost)
		{
			return false;
		}
		return true;
	}

	public override IEnumerator Execute()
	{
		// The Misery component is looked up once and then cached.
		if (!MISERY)
		{
			MISERY = _caster.gameObject.GetComponent<PASSIVE_Misery>();
		}
		DoChromaEffect(0);
		// Clears the crit bonus that a previous Horror built up across its leaps.
		_critChanceMod = 0;
		LoseVoidEnergy(voidCost);
		horrorDeployed = true;
		PlayPositionalFMODEvent("event:/abilities/void_psyker/horror_atk", _target);
		yield return new WaitForSeconds(1f);
		// The effect is attached only after the one-second wait.
		EFFECT_VoidHorror effect = _target.gameObject.AddComponent<EFFECT_VoidHorror>();
		effect.reference = this;
		effect.target = _target;
		effect.caster = _caster;
		effect.Init();
		Complete(0.1f);
	}

	public virtual void DoVoidHorrorAttack(EFFECT_VoidHorror effect)
	{
		if ((bool)effect && (bool)effect.target)
		{
			PlayPositionalFMODEvent("event:/abilities/void_psyker/horror_jump", effect.target);
			bool isHit = CombatManagerScript.HitCheck(_caster, effect.target, _hitMod);
			if (isHit)
			{
				DoChromaEffect(Random.Range(1, 8));
				CalculateDamageRange(_dmgMod);
				float damage = Random.Range(dmgMin, dmgMax);
				// Written as a negated comparison so that NaN as well as values below 1 fall back
				// to 1 damage.
				if (!(damage >= 1f))
				{
					damage = 1f;
				}
				effect.target.SetDamageSource("Horror");
				GameObject gameObject = Object.Instantiate(p_bite, effect.target.myHitFx.transform.position, Quaternion.identity);
				gameObject.transform.SetParent(CombatManagerScript.GetBattleBox().transform);
				InflictDamage(effect.target, null, damage, true, true, true);
				if (PointsInvested() >= 2)
				{
					ApplyShieldDamage(effect.target);
				}
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(effect.target, "MISS");
			}
			// The Horror leaps whether the attack hit or missed.
			DoVoidHorrorJump(effect);
		}
	}

	public virtual void DoVoidHorrorJump(EFFECT_VoidHorror effect)
	{
		// effect.count holds the leaps already made. With leapMax 8, a count of 8 becomes leap 9
		// and ends the effect.
		int leap = effect.count;
		leap++;
		if (leap > leapMax)
		{
			horrorDeployed = false;
			EndEffect(effect);
		}
		else
		{
			Character target = effect.target;
			Character[] mobArray = CombatManagerScript.GetMobArray();
			List<Character> list = new List<Character>();
			for (int i = 0; i < mobArray.Length; i++)
			{
				// Valid candidates are mobs that are not null, not the current target and still
				// alive.
				if ((bool)mobArray[i] && mobArray[i] != target && mobArray[i].GetIsAlive())
				{
					list.Add(mobArray[i]);
				}
			}
			Character character = null;
			if (list.Count > 0)
			{
				character = list[Random.Range(0, list.Count)];
			}
			// When no other target exists, the Horror stays on a living current target and its
			// count still rises toward the limit. Otherwise the effect ends.
			if (character == null)
			{
				if ((bool)target)
				{
					if (target.GetIsAlive())
					{
						character = target;
						effect.count++;
					}
					else
					{
						EndEffect(effect);
					}
				}
				else
				{
					EndEffect(effect);
				}
				return;
			}
			// At rank 3, each successful leap adds 0.05 to the crit chance. After four leaps the
			// bonus is 0.2.
			if (PointsInvested() >= 3)
			{
				_critChanceMod += critJump;
			}
			// The new component takes over the same SlerpControl visual and the leap count. The
			// old effect is then removed with RemoveJustEffect rather than with the DestroyEffect
			// call used in EndEffect.
			EFFECT_VoidHorror eFFECT_VoidHorror = character.gameObject.AddComponent<EFFECT_VoidHorror>();
			SlerpControl horror = effect.horror;
			eFFECT_VoidHorror.reference = this;
			eFFECT_VoidHorror.horror = horror;
			eFFECT_VoidHorror.target = character;
			eFFECT_VoidHorror.caster = _caster;
			eFFECT_VoidHorror.count = leap;
			// The visual flies from the old target's hit point to the new target's hit point.
			horror.startLoc = effect.target.myHitFx.transform.position;
			Vector3 position = character.myHitFx.transform.position;
			horror.targetLoc = position;
			horror.targetCharacter = character;
			horror.SetBounce();
			horror.go = true;
			if ((bool)effect)
			{
				effect.RemoveJustEffect();
			}
		}
	}

	public override void SM_SlerpControlComplete(SlerpControl slerp)
	{
	}

	private void EndEffect(EFFECT_VoidHorror effect)
	{
		if ((bool)effect)
		{
			effect.DestroyEffect();
		}
		PlaySound("event:/abilities/void_psyker/horror_dispell");
	}

	private void LoseVoidEnergy(int amount)
	{
		// DontRequireReceiver means no error is raised if no component on the caster handles the
		// message.
		_caster.gameObject.SendMessage("SM_LoseVoidEnergy", amount, SendMessageOptions.DontRequireReceiver);
	}
}
