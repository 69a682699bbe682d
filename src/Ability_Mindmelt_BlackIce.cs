/*
 * Drives a summoned ice character that repeats a Mindmelt-style attack for its master. Init sets
 * the base stats and the rank damage fraction. When guarding, Init also puts a redirect effect on
 * the master that points at this character. Each Execute attacks the current target in a
 * coroutine, waits, and counts down the public duration. On the last turn, a rank-3 summon hits
 * every mob instantly, and then the summon dies and the combat manager takes over.
 */
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
[System.Serializable]
public class Ability_Mindmelt_BlackIce : MobAbility_Combat
{
	/// <summary>
	/// The player's Mindmelt ability, stored as the reference on effects this summon creates.
	/// </summary>
	public Ability_Mindmelt mm;

	public int pointsInvested;

	public Character master;

	public bool guardMaster;

	/// <summary>
	/// Remaining turns, decremented by Execute; this is separate from _duration, which sets how
	/// long applied effects last.
	/// </summary>
	public int duration;

	public Character ice;

	public Ability reference;

	/// <summary>
	/// Multiplier on the direct hit roll; the _dmgMod from SetLeveledStats only sets the range for
	/// applied effects.
	/// </summary>
	public float dmgMod;

	/// <summary>
	/// Threshold passed to the reference ability's death-blow check after each hit; 0 skips the
	/// check.
	/// </summary>
	public int deathBlow;

	public GameObject iceParticle;

	public Animator iceAnim;

	public float resistMod;

	[System.NonSerialized]
	private EFFECT_Target_Redirect shield;

	public Ability_Mindmelt_BlackIce()
	{
		pointsInvested = 1;
	}

	public virtual void Init()
	{
		_dmgMod = 0;
		_duration = 3;
		_isVirus = true;
		SetLeveledStats(pointsInvested);
		// The shield exists only when guarding is on and a master is set.
		if (guardMaster && (bool) master)
		{
			shield = master.gameObject.AddComponent<EFFECT_Target_Redirect>();
			shield.caster = master;
			shield.target = gameObject.GetComponent<Character>();
			shield.display_name = "Black Ice Guard";
		}
	}

	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case (0):
			{
				_dmgMod = 0.2f;
				break;
			}
			case (1):
			{
				_dmgMod = 0.2f;
				break;
			}
			case (2):
			{
				_dmgMod = 0.35f;
				break;
			}
			case (3):
			{
				_dmgMod = 0.5f;
				break;
			}
		}
	}

	public override int GenerateAbilityTooltip(Character c, Character tar, GameObject tooltipObject)
	{
		// Reports the master's weapon TU cost.
		return master.Inventory.GetWeapon().TUCost;
	}

	private IEnumerator AttackTarget(Character t, bool isInstant)
	{
		var doDrain = true;
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		if (!_caster)
		{
			_caster = gameObject.GetComponent<Character>();
		}

		// Rolled before any wait or visual so the particle can reflect it; no hit modifier is
		// used.
		var isHit = CombatManagerScript.HitCheck(_caster, t, 0);


		// Instant attacks skip the sound, the particle and the one-second delay, so the final
		// sweep resolves at once.
		if (!isInstant)
		{
			PlaySound("event:/abilities/hacker/black_ice_hit");


			CreateParticle(isHit);
			yield return new WaitForSeconds(1);
		}

		if (isHit == doDrain)
		{
			// Fills dmgMin and dmgMax, which ApplyBurner passes to a new effect.
			CalculateDamageRange(_dmgMod);
			if (reference)
			{
				// Direct damage is rolled only when a reference ability exists, and it is passed
				// with the master to TrackDamageSpecial.
				float dmg = Random.Range(_casterWeapon.DamageMin, _casterWeapon.DamageMax);
				dmg = dmg * dmgMod;
				var isCrit = InflictDamage(t, _caster, dmg, 0, false, false);
				if (reference)
				{
					reference.TrackDamageSpecial(master, dmg, false, t);
				}
			}
			ApplyBurner(t);
			// A death blow needs a reference, a positive threshold and a living target, and it is
			// checked after the effect is applied.
			if ((deathBlow > 0 && reference && t && t.GetIsAlive()) && reference.DeathBlowCheck(t, deathBlow))
			{
				Debug.Log("Deathblow on " + (t.GetName() + "!!!"));
				t.SetDamageSource("Iced");
				t.lastAttacker = master;
				t.DoDeath();
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(t, "MISS");
		}
	}

	private void IceAnim(string s)
	{
		// Caches the animator from the ice visual on first use.
		if (!iceAnim && iceParticle) iceAnim = iceParticle.GetComponent<Animator>();
		if (iceAnim)
			iceAnim.Play(s);
	}

	public override IEnumerator Execute()
	{
		SetCasterAndTarget(master, _target);
		IceAnim("Hacker_BlackIce_Attack");
		// Not awaited: the one-second wait below covers the attack's own delay.
		StartCoroutine(AttackTarget(_target, false));
		yield return new WaitForSeconds(1f);
		duration--;
		// If duration starts at 3, the third Execute reaches 0 and ends the summon instead of
		// calling Complete.
		if (duration <= 0)
		{
			if (pointsInvested >= 3)
			{
				var mobs = CombatManagerScript.GetMobArray();
				foreach (var m in mobs)
					if (m) StartCoroutine(AttackTarget(m, true));
				yield return new WaitForSeconds(0.5f);
				DestoySummon();
			}
			else
			{
				DestoySummon();
			}
		}
		else
		{
			StartCoroutine(Complete(0.1f));
		}
	}

	private void DestoySummon()
	{
		// Ends the ice character, resets the TU arrow, starts ShiftOver, and then removes the
		// visual.
		StartCoroutine(ice.DoNpcDeath());
		CombatManagerScript.ResetTuArrow();
		StartCoroutine(CombatManagerScript.ShiftOver(true));
		if (iceParticle) Destroy(iceParticle);
	}

	public virtual void CreateParticle(bool isHit)
	{
		if (!ParticleManagerScript) ParticleManagerScript = ParticleManager.GetInstance();
		var particle = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Hacker_MindMelt_Spell", _target, false);

		Component[] temp = null;

		temp = _target.gameObject.GetComponentsInChildren(typeof(Transform));

		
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
		// Relies on AttackTarget having set dmgMin and dmgMax; the ice character is the effect's
		// caster, and the master is recorded separately.
		var effect = target.GetComponent<EFFECT_Mindmelt>();
		if (effect != null)
		{
			effect.Stack(resistMod);
		}
		else
		{
			effect = target.gameObject.AddComponent<EFFECT_Mindmelt>();
			if (pointsInvested >= 3) effect.boosted = true;
			effect.resistMod = resistMod;
			effect.reference = mm;
			effect.master = master;
			effect.Init(target, ice, dmgMin, dmgMax, _duration);
		}
	}
}
