/*
 * A hacking ability that strikes the current target and then bounces to further mobs picked at
 * random. Execute rolls the hit and damage for the first target, stores that target in
 * _lastTarget, and starts the AoeAttack coroutine. AoeAttack rebuilds validTargets through
 * CalculateTargets and makes a separate hit roll for each bounce. It raises the alarm once at the
 * end and calls Complete. DoAttackParticle spawns the bolt effect for each strike, aimed at the
 * current _target.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HACK_Ability_HammerThrow : Ability
{
	public int HACK_alarm = 3;
	public int HACK_dmgMin = 2;
	public int HACK_dmgMax = 2;
	public int HACK_hitChance = 80;
	public GameObject HACK_particleStart;
	public GameObject HACK_particleBounce;
	/// <summary>
	/// Upper bound on bounces after the first strike. AoeAttack lowers it to the number of valid
	/// targets when fewer candidates remain.
	/// </summary>
	private int _targetMax = 4;
	/// <summary>
	/// Counts only picks that were alive (hit or miss), so a dead pick does not use up a bounce.
	/// </summary>
	private int hitCount;
	/// <summary>
	/// The character struck most recently. CalculateTargets leaves it out of validTargets, and
	/// AoeAttack starts each bounce particle from its hit effect.
	/// </summary>
	private Character _lastTarget;
	private Character target0;
	private Character target1;
	private Character target2;
	private Character target3;
	private Character target4;
	/// <summary>
	/// Candidate bounce targets, rebuilt by CalculateTargets and shortened by one on every pass of
	/// the AoeAttack loop.
	/// </summary>
	private UnityScript.Lang.Array validTargets = new UnityScript.Lang.Array();
	public override void Init()
	{
	}

	public override string GetDescriptiveText()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override string GetMenuText()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override string GetMenuText_NextLevel()
	{
		return "Crush with the power of Mjolnir.EXE!";
	}

	public override int GetTuCost()
	{
		return (int)_tuMod;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		// Copies this ability's own range into the inherited dmgMin/dmgMax so the tooltip shows
		// what Execute rolls; with the defaults 2 and 2 it reads "2 - 2".
		dmgMin = HACK_dmgMin;
		dmgMax = HACK_dmgMax;
		string hitString = GetHitString(HACK_hitChance);
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin).ToString(), " - "), Mathf.Round(dmgMax).ToString());
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Strike all target programs and generate ", HACK_alarm), " alarm");
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	private void CalculateTargets(bool highlight)
	{
		// Clears old ellipses first. validTargets then gets every mob except _lastTarget, while
		// highlight draws a non-primary ellipse on every mob, _lastTarget included.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		validTargets = new UnityScript.Lang.Array();
		Character[] mobs = null;
		mobs = CombatManagerScript.GetMobArray();
		foreach (Character character in mobs)
		{
			if (character != _lastTarget)
			{
				validTargets.Push(character);
			}
			if (highlight == true)
			{
				CombatTargetingScript.CreateElipse(character, false);
			}
		}
	}

	public override System.Collections.IEnumerator Execute()
	{
		HACK_Ability_HammerThrow self = this;
		bool isHit = false;
		// Range(1, 101) on ints gives 1..100, so with a chance of 80, rolls 1 to 80 hit.
		if (UnityEngine.Random.Range(1, 101) <= HACK_hitChance)
		{
			isHit = true;
		}
		StartCoroutine(DoAttackParticle(isHit, Vector3.zero, true));
		// Stays 0 on a miss, and this is the value passed to AoeAttack.
		int damage = default(int);
		if (isHit)
		{
			// The int Range maximum is exclusive, so +1 makes HACK_dmgMax reachable.
			damage = UnityEngine.Random.Range(HACK_dmgMin, HACK_dmgMax + 1);
			InflictDamage(_target, _caster, damage, true, true, true);
			DoScreenShake(0.01f, 1f);
		}
		else
		{
			DoAbility_Miss(_target, damage);
		}
		_lastTarget = _target;
		// Bounces run in their own coroutine, and Execute returns an empty enumerator at once.
		// Complete for the whole action is called at the end of AoeAttack.
		StartCoroutine(self.AoeAttack(damage));
		return UnityRuntimeServices.EmptyEnumerator;
	}

	private System.Collections.IEnumerator AoeAttack(float dam)
	{
		int damage = default(int);
		bool expectedAlive = true;
		CalculateTargets(false);
		int hitMax = _targetMax;
		hitCount = 0;
		// hitMax becomes the smaller of _targetMax and the candidate count; with 4 and only 2 mobs
		// left, at most 2 bounces happen.
		if (validTargets.length < hitMax)
		{
			hitMax = validTargets.length;
		}
		while (hitCount < hitMax && validTargets.length > 0)
		{
			int rando = UnityEngine.Random.Range(0, validTargets.length);
			while (_target == _lastTarget && validTargets.length > 0)
			{
				if (rando > validTargets.length)
				{
					Complete(0.1f);
					yield break;
				}
				_target = validTargets[rando] as Character;
			}
			// A dead pick gets no roll, but it still becomes _lastTarget and is removed from the
			// candidates.
			if (_target.GetIsAlive() == expectedAlive)
			{
				bool isHit = false;
				if (UnityEngine.Random.Range(1, 101) <= HACK_hitChance)
				{
					isHit = true;
				}
				// The bolt flies from the previous target's hit effect to the newly picked
				// _target.
				StartCoroutine(DoAttackParticle(isHit, _lastTarget.myHitFx.transform.position, false));
				yield return new UnityEngine.WaitForSeconds(0.1f);
				if (isHit)
				{
					damage = UnityEngine.Random.Range(HACK_dmgMin, HACK_dmgMax + 1);
					InflictDamage(_target, _caster, damage, true, true, true);
					DoScreenShake(0.01f, 1f);
				}
				else
				{
					DoAbility_Miss(_target, damage);
				}
				hitCount = hitCount + 1;
			}
			_lastTarget = _target;
			validTargets.RemoveAt(rando);
		}
		// Raised once for the whole chain, after the last bounce.
		HackingControl.GetInstance().AdjustAlarmLevel(HACK_alarm);
		Complete(0.1f);
	}

	public override System.Collections.IEnumerator DoAttackParticle(bool isHit, Vector3 startPos, bool isInitial)
	{
		bool expectedInitial = true;
		GameObject particle = null;
		VPsyker_Bolt particleScript = null;
		// The initial bolt is created at the origin and only given a target. A bounce bolt starts
		// at startPos, and its go flag is set one frame after spawning.
		if (isInitial == expectedInitial)
		{
			particle = UnityEngine.Object.Instantiate(HACK_particleBounce, new Vector3(0f, 0f, 0f), Quaternion.identity);
			particleScript = particle.GetComponent<VPsyker_Bolt>();
			particleScript.targetPos = _target.myHitFx.transform.position;
		}
		else
		{
			particle = UnityEngine.Object.Instantiate(HACK_particleBounce, startPos, Quaternion.identity);
			particleScript = particle.GetComponent<VPsyker_Bolt>();
			particleScript.startPos = startPos;
			particleScript.targetPos = _target.myHitFx.transform.position;
			yield return null;
			particleScript.go = true;
		}
	}
}
