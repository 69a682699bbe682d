/*
 * Runs a passive ability: when it fires, a tentacle strikes an enemy for a fraction of weapon
 * damage, and at rank 2 or higher a temporary summoned tentacle may be left beside the victim.
 * Init and SetLeveledStats set the per-rank damage modifier and chance, then UpdatePassive copies
 * them onto a PASSIVE_Rifts component on the owner. The Rifts(Character,int) entry starts the
 * strike coroutine, which picks a target, plays staggered sounds, waits animTime and then deals
 * damage. A hidden persistent effect named "VP_RIFTS_HAUNTED" on the victim prevents a second
 * tentacle from being spawned on that victim, and that effect is handed to the construct AI as
 * DestroyEffectOnDeath.
 */
using System.Collections;
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable()]
public class Ability_Rifts : Ability
{
	PASSIVE_Rifts _passiveEffect;
	int chance;
	int nastyChance;
	public GameObject p_tentacle;
	int stick;
	public float animTime;
	public GameObject p_haunt_tentacle;
	public GameObject p_spawn;
	int stickDuration;
	float summonAtkSpeed;
	float _constructHp;
	PASSIVE_Misery MISERY;
	/// <summary>
	/// Defaults. chance and the damage modifier are overwritten per rank, while stick (percent
	/// chance a tentacle remains), stickDuration and _constructHp (a fraction of the caster's max
	/// HP) stay fixed.
	/// </summary>
	public Ability_Rifts() {
		chance = 30;
		nastyChance = 50;
		stick = 50;
		animTime = 0.5f;
		stickDuration = 3;
		summonAtkSpeed = 0.5f;
		_constructHp = 0.3f;
	}

	public override   void Init()
	{
		_name = "Rifts";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
		_duration = 3;
	}

	public override   void SetLeveledStats( int points  )
	{
		int _switch_on = points;
		// Ranks 0 and 1 share the lowest values. A rank above 3 matches no branch and keeps the
		// previous _dmgMod and chance.
		if (_switch_on == 0 || _switch_on == 1) {
			_dmgMod = 0.2f;
			chance = 30;
		} else if (_switch_on == 2) {
			_dmgMod = 0.25f;
			chance = 40;
		} else if (_switch_on == 3) {
			_dmgMod = 0.3f;
			chance = 50;
		}
		UpdatePassive();
	}

	public override   void UpdatePassive()
	{
		if (_owner == null) {
			Debug.LogError("Owner is null!");
			return;
		} else if (_passiveEffect == null) {
			// An existing component on the owner is reused before one is added, so repeated
			// updates don't stack copies.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Rifts>();
			if (_passiveEffect == null) {
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Rifts>();
			}
			_passiveEffect.reference = this;
		}
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.chance = chance;
		// Restores the back-reference if the component's reference has been cleared.
		if (!_passiveEffect.reference) {
			_passiveEffect.reference = this;
		}
	}

	public override   string GetDescriptiveText()
	{
		string text = string.Empty;
		text = ((((text + ("When you apply " + blindWord)) + ", ") + corruptWord) + ", or ") + vulnerableWordAlt;
		text = text + " there is a " + lC + chance + "%" + lCe + " chance to open a portal to... somewhere... ";
		text = text + ("If a portal opens, a Nasty Thing slips through and attacks a random enemy for " + lC + Mathf.Round(_dmgMod * 100) + "%") + lCe + " weapon damage.";
		if (PointsInvested() >= 2) {
			text = text + "\n\nNasty Things sometimes stick around";
			if (PointsInvested() >= 3) {
				text = text + " and " + blindWord + ".";
			} else {
				text = text + ".";
			}
		}
		return text;
	}

	public override   string GetMenuText()
	{
		string text = GetDescriptiveText();
		// At 0 points both rank previews are appended, and at 1 point only the rank-three preview.
		if (PointsInvested() < 1) {
			text = text + "\n" + _rankTwoTextPreview + lG + "Nasty Things sometimes stick around." + lCe;
		}
		if (PointsInvested() < 2) {
			text = text + "\n" + _rankThreeTextPreview + lG + "Nasty Things Blind their victims if they stick around." + lCe;
		}
		return text;
	}

	public override   string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = text + ("There is a " + lC + chance + "%" + lCe + " chance to open a portal ");
		text = text + ("and deal " + lC + Mathf.Round(_dmgMod * 100) + "%") + lCe + " weapon damage. ";
		// Only the next rank's text is added: rank-two text at 1 point, rank-three text at 2.
		if (PointsInvested() == 1) {
			text = text + "\n" + _rankTwoText + lC + "Nasty Things sometimes stick around." + lCe;
		}
		if (PointsInvested() == 2) {
			text = text + "\n" + _rankThreeText + lC + "Nasty Things Blind their victims if they stick around." + lCe;
		}
		return text;
	}

	public virtual   void Rifts( Character c, int a  )
	{
		// Non-haunting entry; passing a null target makes the coroutine pick a random mob.
		StartCoroutine(Rifts(c, null, false, a));
	}

	public virtual   IEnumerator Rifts( Character c, Character t, bool isHaunting, int a  )
	{
		if (!CombatManagerScript) {
			CombatManagerScript = CombatManager.GetInstance();
		}
		// The caster is set only on the first call, so later calls keep that first caster.
		if (!_caster) {
			_caster = c;
		}
		if (t) {
			_target = t;
		} else {
			_target = CombatManagerScript.GetRandomMob();
		}
		SetCasterAndTarget(_caster, _target);
		StartCoroutine(DelayTentacleSound(_target));
		if (_target) {
			GameObject hit = UnityEngine.Object.Instantiate<GameObject>(p_tentacle, _target.myHitFx.transform.position, Quaternion.identity);
		}
		yield return new WaitForSeconds(animTime);
		// Damage applies only if the target is still alive after the wait. A roll below 1, for
		// example 0.6, is raised to 1.
		if (_target && _target.GetIsAlive()) {
			CalculateDamageRange(_dmgMod);
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			if (!(damage >= 1)) {
				damage = 1;
			}
			InflictDamage(_target, _caster, damage, true, true, true);
			ApplyShieldDamage(_target);
		}
		// Requires ability level 2 or more, a non-haunting call, a living target and caster, and a
		// roll within stick. The integer Range gives 1 to 100, so a stick of 50 means a 50%
		// chance.
		if (a >= 2 && !isHaunting && _target && _caster && _target.GetIsAlive() && _caster.GetIsAlive() && UnityEngine.Random.Range(1, 101) <= stick) {
			bool spawnIt = true;
			// Looks for the haunted marker so each victim holds at most one tentacle.
			Effect[] effects = _target.gameObject.GetComponents<Effect>();
			int i = 0;
			int effectCount = effects.Length;
			for (; i < effectCount; i++) {
				Effect e = effects[i];
				if (e && e.internal_name == "VP_RIFTS_HAUNTED") {
					spawnIt = false;
					break;
				}
			}
			if (spawnIt) {
				StartCoroutine(DeployTentacle(_target, a));
			}
		}
	}

	public override   int GetSummonTuCost()
	{
		// Cost is rounded to a multiple of 5 with a floor of 5. For example, a TUCost of 30 gives
		// 30/5 = 6, times 0.5 = 3, times 5 = 15.
		int summonTuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * summonAtkSpeed) * 5);
		if (summonTuCost < 5) {
			summonTuCost = 5;
		}
		return summonTuCost;
	}

	public virtual   IEnumerator DeployTentacle( Character t, int lvl  )
	{
		if (!MISERY) {
			MISERY = _caster.gameObject.GetComponent<PASSIVE_Misery>();
		}
		_target = t;
		PlaySound("event:/abilities/void_psyker/cosmic_tent_in", _target);
		// The summon acts 5 TU after the victim's current TU, and never below 5.
		int summonTu = _target.GetTu() + 5;
		if (summonTu < 5) {
			summonTu = 5;
		}
		// The marker is added before the spawn so concurrent triggers see the victim as haunted.
		Effect e = _target.gameObject.AddComponent<Effect>();
		e.isPersistent = true;
		e.isHidden = true;
		e.internal_name = "VP_RIFTS_HAUNTED";
		// Spawned half a unit left of the victim; the scale flip and the 180-degree y rotation
		// mirror it.
		Character tentacle = CombatManagerScript.AddNpc(p_haunt_tentacle, summonTu, true, (_target.gameObject.transform.position + new Vector3(-0.5f, 0, 0)), true);
		Vector3 scale = tentacle.transform.localScale;
		scale.x = -scale.x;
		tentacle.transform.localScale = scale;
		if (p_spawn) {
			UnityEngine.Object.Instantiate<GameObject>(p_spawn, _target.gameObject.transform.position + new Vector3(-0.5f, 0, 0), Quaternion.identity);
		}
		tentacle.gameObject.GetComponent<MobCombatAnimController>().Init(tentacle);
		Vector3 angles = tentacle.gameObject.transform.localEulerAngles;
		angles.y = 180;
		tentacle.gameObject.transform.localEulerAngles = angles;
		EFFECT_Summoned s = tentacle.gameObject.GetComponent<EFFECT_Summoned>();
		s.display_name = "Summoned";
		s.display_nameShort = "Summoned";
		NPCA_Attack_Tentacle tentacleAttack = tentacle.gameObject.GetComponent<NPCA_Attack_Tentacle>();
		if (!tentacleAttack) {
			tentacleAttack = tentacle.gameObject.AddComponent<NPCA_Attack_Tentacle>();
		}
		tentacleAttack._master = _caster;
		tentacleAttack._masterWeapon = _caster.Inventory.GetWeapon();
		tentacleAttack.enabled = true;
		tentacleAttack._tuCost = GetSummonTuCost();
		tentacleAttack.targetLock = _target;
		tentacleAttack.referenceAlt = this;
		tentacleAttack._casterWeapon = _casterWeapon;
		if (MISERY) {
			tentacleAttack.MISERY = MISERY;
		}
		tentacleAttack.level = PointsInvested();
		tentacleAttack.isRifts = true;
		AI_Engineer_Construct constructAi = tentacle.gameObject.GetComponent<AI_Engineer_Construct>();
		if (!constructAi) {
			constructAi = tentacle.gameObject.AddComponent<AI_Engineer_Construct>();
		}
		// The integer Range upper bound is exclusive, so the duration is 1 to stickDuration, that
		// is 1 to 3.
		constructAi.Duration = UnityEngine.Random.Range(1, stickDuration + 1);
		constructAi.DestroyEffectOnDeath = e;
		constructAi.tentacleAbility_referenceAlt = this;
		constructAi.master = _caster;
		tentacle.SetName("Nasty Thing");
		tentacle.UpdateTab();
		// At level 3 the victim is also blinded.
		if (lvl >= 3) {
			ApplyBlind(t, tentacle);
		}
		// HP is set one frame later, and only if the tentacle still exists. For example, a caster
		// with 200 max HP gives 200 × 0.3 = 60.
		yield return null;
		if (tentacle) {
			tentacle.hP_max = (int)(_caster.hP_max * _constructHp);
			tentacle.hP_current = tentacle.hP_max;
			tentacle.UpdateTab();
		}
	}

	private   IEnumerator DelayTentacleSound( Character t  )
	{
		// Three cues play at 0, 0.233 and 0.666 seconds, running alongside the strike's animTime
		// wait.
		PlaySound("event:/abilities/void_psyker/rifts_open", t);
		yield return new WaitForSeconds(0.233f);
		PlaySound("event:/abilities/void_psyker/rifts_tent_whoosh", t);
		yield return new WaitForSeconds(0.433f);
		PlaySound("event:/abilities/void_psyker/rifts_tent_smack", t);
	}
}
