/*
 * A combat ability that locks the caster onto one enemy. After an optional malfunction roll, it
 * adds an EFFECT_TargetAcquired component to every valid target. The chosen enemy becomes the
 * locked target and gets the crit and damage boosts, while the other enemies get the damage
 * reduction. PointsInvested drives SetLeveledStats, whose values feed both the text methods and
 * the effects. The tooltip and RequirementsAreMet block a cast while any mob carries the effect.
 * EffectExpired strips the effects and, at rank 3, renews the lock once on a living target; the
 * enduring flag stops a second renewal in a row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_TargetAcquired : Ability
{
	public EFFECT_TargetAcquired _targetEffect;
	private Character targetMob;
	float _critBoost;
	float _dmgBoost;
	float _dmgNerf;
	public Character[] targets;
	public Character _lockedTarget;
	PASSIVE_Prototype prototype;
	bool isInstant;
	public GameObject targetLockPrefab;
	float heal = .1f;
	bool enduring;
	float dmgShield;
	public Ability_TargetAcquired()
	{
		// Defaults match the rank 0-1 nerf, so the fields hold usable values before Init runs
		// SetLeveledStats.
		_dmgNerf = .9f;
		heal = .1f;
		dmgShield = .1f;
	}
	public override void Init()
	{
		_name = "Target Lock";
		_cooldown = 8;
		_tuMod = .25f;
		_duration = 5;
		_internalName = "PROTO_TARGETLOCK";
		TargetsSingleEnemy = true;
		_baseErrorChance = 10;
		_abilityCanCrit = false;
		// Runs after the base values above, so it overwrites the 5-turn _duration for ranks 0 to
		// 3; any higher count keeps 5.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values, and any other count leaves the fields unchanged. For
		// example, rank 2 gives a 15% damage boost, a 10% crit boost, a 0.7 nerf and 3 turns.
		switch (points)
		{
			case 0:
			case 1:
				_dmgBoost = .1f;
				_dmgNerf = .9f;
				_critBoost = .05f;
				_duration = 2;
				break;
			case 2:
				_dmgBoost = .15f;
				_dmgNerf = .7f;
				_critBoost = .1f;
				_duration = 3;
				break;
			case 3:
				_dmgBoost = .2f;
				_dmgNerf = .5f;
				_critBoost = .15f;
				_duration = 4;
				break;
		}
	}

	public override void AbilityIcon_Exit(AbilityIcon aI)
	{
		// Leaving the icon resets the meter; entering it shows the 10% error chance.
		Proto().UpdateMeter();
	}
	public override void AbilityIcon_Enter(AbilityIcon aI)
	{
		Proto().UpdateMeter(_baseErrorChance);
	}
	public override string GetDescriptiveText()
	{
		string outString = string.Empty;
		outString += "You become obsessed with the target, boosting crit chance " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe + " and ";
		outString += "damage " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + " when attacking your obsession.";
		// The nerf is printed straight from _dmgNerf, so rank 1's 0.9 reads as 90%.
		outString += "\n\nLasts " + lC + _duration + lCe + " turns. While active, damage to other targets is reduced " + lC + Mathf.Round(_dmgNerf * 100) + "%" + lCe + ".";
		if (PointsInvested() >= 2)
		{
			outString += "\n\nWhile obsessing over the target, they deal " + lC + Mathf.Round(dmgShield * 100) + "%" + lCe + " less damage to you";
			if (PointsInvested() >= 3)
				outString += ". If the effect ends and the target is alive, refresh the effect but deal full damage to all enemies.";
			else
				outString += ".";
		}
		return outString;
	}

	public override string GetMenuText()
	{
		string outString = GetDescriptiveText();
		outString += "\n";
		outString += errorDisclaimer + _baseErrorChance + "%. ";
		// The rank-up previews appear only while the rank is below each threshold.
		if (PointsInvested() < 1)
			outString += "\n" + _rankTwoTextPreview + lG + "While obsessing over the target, they deal " + Mathf.Round(dmgShield * 100) + "% less damage to you." + lCe;
		if (PointsInvested() < 2)
			outString += "\n" + _rankThreeTextPreview + lG + "If " + _name + " ends and the target is stil alive, refresh the effect but deal full damage to all enemies." + lCe;
		return outString;
	}

	public override string GetMenuText_NextLevel()
	{
		string outString = string.Empty;
		outString += "Boost critical hit chance by " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe + " and ";
		outString += "damage caused by " + lC + Mathf.Round(_dmgBoost*100) + "%" + lCe + " for " + lC + _duration + lCe + " turns. ";
		if (PointsInvested() == 1)
			outString += "\n" + _rankTwoText + lC + "While obsessing over the target, they deal " + Mathf.Round(dmgShield * 100) + "% less damage to you." + lCe;
		if (PointsInvested() == 2)
			outString += "\n" + _rankThreeText + lC + "If " + _name + " ends and the target is stil alive, refresh the effect but deal full damage to all enemies." + lCe;
		return outString;
	}
	public override int GetTuCost()
	{
		// For example, a weapon TUCost of 40 gives 40/5 = 8, times 0.25 = 2, rounded and times 5 =
		// 10, plus _casterTuMod. The result is then floored at 5, and isInstant forces 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		if (isInstant)
			tuCost = 5;
		return tuCost;
	}
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		// Caches the caster's PASSIVE_Prototype on the first tooltip.
		if (!prototype)
			prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
		tooltipCreated = tooltip;
		tooltip.text_special.text = "Boost crit and damage when attacking this target, but deal reduced damage to other enemies.";

		Character[] assignments = CombatManagerScript.GetMobArray();
		// Checks this ability's own live effect first, then any mob holding one; the break reports
		// only once. The cost and targeting ellipse are still produced even after a fail message.
		if (_targetEffect)
			AbilityFail(_name + " is already active!");
		else
		{
			EFFECT_TargetAcquired held;
			foreach (Character assn in assignments)
			{
				if (assn)
				{
					held = assn.gameObject.GetComponent<EFFECT_TargetAcquired>();
					if (held)
					{
						AbilityFail(_name + " can only be active on 1 target.");
						break;
					}
				}
			}
		}

		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}
	public override IEnumerator Execute()
	{
		// If MalfunctionResolution returns true, the cast ends after one frame; otherwise it waits
		// out the error before the real effect runs.
		if (MalfunctionCheck(_baseErrorChance))
		{
			if (MalfunctionResolution(this))
			{
				yield return null;
				yield break;
			}
			yield return new WaitForSeconds(GetErrorResolveTime());
		}

		StartCoroutine(DoTargetAcquired());
	}
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Fetches the manager lazily, since this can run before it is assigned.
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();

		Character[] assignments = CombatManagerScript.GetMobArray();
		EFFECT_TargetAcquired held;
		foreach (Character assn in assignments)
		{
			if (assn)
			{
				held = assn.gameObject.GetComponent<EFFECT_TargetAcquired>();
				if (held)
					return false;
			}
		}
		return true;
	}
	public virtual IEnumerator DoTargetAcquired()
	{
		DoChromaEffect();
		PlaySound("event:/abilities/prototype/target_lock");
		BattleRoomScript.GetInstance().DimLights(2);

		// Unity's integer Range excludes the upper bound, so each of the five messages is
		// reachable.
		int rando = Random.Range(1, 6);
		switch (rando)
		{
			case 1:
				CreateMessage(_caster.GetName() + " stares ominously at " + _target.GetName() + "... ", 1);
				break;
			case 2:
				CreateMessage(_caster.GetName() + " is obsessed with " + _target.GetName() + "! ", 1);
				break;
			case 3:
				CreateMessage(_caster.GetName() + " focuses on " + _target.GetName() + "... ", 1);
				break;
			case 4:
				CreateMessage(_caster.GetName() + " is manic about " + _target.GetName() + "... ", 1);
				break;
			case 5:
				CreateMessage(_caster.GetName() + " is preoccupied by " + _target.GetName() + "... ", 1);
				break;
		}

		yield return new WaitForSeconds(1);

		// The lock marker is parented to the battle box and set to follow the target's hit-effect
		// transform.
		GameObject fxAnim = Instantiate(targetLockPrefab, _target.myHitFx.transform.position, Quaternion.identity);
		fxAnim.transform.parent = CombatManagerScript.BattleBox.transform;
		FollowTransform fT = fxAnim.GetComponent<FollowTransform>();
		fT.targetTransform = _target.myHitFx.transform;
		fT.offset = new Vector3(0, 0, -.1f);
		yield return new WaitForSeconds(1);

		// Stored so EffectExpired can later remove the effects from these same characters.
		targets = CombatManagerScript.GetAllValidTargets();

		EFFECT_TargetAcquired effect = null;
		foreach (Character target in targets)
		{
			effect = target.gameObject.AddComponent<EFFECT_TargetAcquired>();
			effect._dmgBoost = _dmgBoost;
			effect._dmgNerf = _dmgNerf;
			effect.reference = this;
			effect.caster = _caster;
			// Effects get one turn more than _duration; for example, rank 2's 3 turns becomes 4.
			effect.duration = _duration + 1;
			effect.target = target;
			effect.level = PointsInvested();
			effect.lockedTarget = _target;
			effect._critBoost = _critBoost;
			// Only the locked target is not ignored, keeps the reference for the tooltip check,
			// and gets the shield from rank 2. It is also remembered for the rank 3 renewal.
			if (target == _target)
			{
				effect.isIgnored = false;
				_targetEffect = effect;
				_targetEffect._critBoost = _critBoost;
				if (PointsInvested() >= 2)
					effect.dmgShield = dmgShield;
				targetMob = target;
			}
			// Init is called only after every field is set.
			effect.Init();
		}

		BattleRoomScript.GetInstance().UpLights(2);
		// isInstant applies to a single cast.
		if (isInstant)
			isInstant = false;
		Complete(.1f);
	}
	public virtual void KilledByProto()
	{
		_targetEffect = null;
		enduring = false;
		targetMob = null;
	}
	public override void CombatStart()
	{
		enduring = false;
	}
	public override void SM_CombatOver()
	{
		base.SM_CombatOver();
	}

	public virtual void EffectExpired()
	{
		EFFECT_TargetAcquired effect = null;
		foreach (Character chara in targets)
		{
			if (chara)
			{
				effect = chara.gameObject.GetComponent<EFFECT_TargetAcquired>();
				if (effect)
					effect.RemoveEffect();
			}
		}

		// Renewal needs rank 3, no renewal already in progress, and both sides alive. Otherwise
		// enduring resets, so the next fresh cast can renew again.
		if (PointsInvested() >= 3 && !enduring && targetMob && _caster && targetMob.GetIsAlive() && _caster.GetIsAlive())
		{
			enduring = true;
			_targetEffect = targetMob.gameObject.AddComponent<EFFECT_TargetAcquired>();
			_targetEffect._dmgBoost = _dmgBoost;
			// A nerf of 0 gives the renewed lock full damage against all enemies, as the rank 3
			// text promises.
			_targetEffect._dmgNerf = 0;
			_targetEffect.reference = this;
			_targetEffect.caster = _caster;
			_targetEffect.duration = _duration + 1;
			_targetEffect.target = targetMob;
			_targetEffect.level = PointsInvested();
			_targetEffect.lockedTarget = targetMob;
			_targetEffect.isIgnored = false;
			_targetEffect.dmgShield = dmgShield;
			_targetEffect._critBoost = _critBoost;
			_targetEffect.Init();
			// A second, ignored component goes on the same mob, with the caster as its target.
			effect = targetMob.gameObject.AddComponent<EFFECT_TargetAcquired>();
			effect._dmgBoost = _dmgBoost;
			effect._dmgNerf = 0;
			effect.reference = this;
			effect.caster = _caster;
			effect.duration = _duration + 1;
			effect.target = _caster;
			effect.level = PointsInvested();
			effect.lockedTarget = targetMob;
			effect.isIgnored = true;
			effect._critBoost = _critBoost;
			effect.Init();
		}
		else
			enduring = false;
	}
}
