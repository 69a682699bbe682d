/*
 * Runs a passive that reacts to a crit by cursing the target and spreading its existing curses to
 * other mobs. SetLeveledStats picks the damage modifier and spread chance for the rank, then
 * UpdatePassive finds or adds the PASSIVE_Misery component on the owner and gives it the rank and
 * a back-reference. SM_MiseryCrit sorts blind, corrupt and vulnerable into effects the target
 * lacks and effects it has. It may deal bonus damage, copies one present effect to another mob,
 * launches a particle toward that mob, then applies one missing effect. SM_SlerpControlComplete
 * handles the particle's arrival, dealing spread damage from rank 2, and destroys the single
 * reused particle.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using Ur;
using UnityEngine;

[System.Serializable]
public class Ability_Misery : Ability
{
	/// <summary>
	/// Cached on first UpdatePassive so later calls reuse one component instead of adding another.
	/// </summary>
	private PASSIVE_Misery _passiveEffect;
	private Character originTarget;
	/// <summary>
	/// One particle instance at a time; it is destroyed on arrival, so the next spread creates a
	/// fresh one.
	/// </summary>
	private SlerpControl attackParticle;
	/// <summary>
	/// Fixed at 50% weapon damage and not changed by rank; used only for the rank 3 bonus hit.
	/// </summary>
	private float bonusDmg = 0.5f;
	/// <summary>
	/// Percent chance from 0 to 100, compared against an integer roll of 1 to 100.
	/// </summary>
	private int spreadChance = 30;
	public GameObject p_misery;
	public GameObject p_impact;
	private float vulnerable = 0.05f;
	/// <summary>
	/// Written only by AfflictRandomMob when a spread lands, and read afterwards to aim the
	/// particle.
	/// </summary>
	private Character spreadTarget;

	public override void Init()
	{
		_name = "Misery";
		IsPassive = true;
		_dmgMod = 0.2f;
		// Runs after the base values above so the invested rank overrides them, and
		// SetLeveledStats also calls UpdatePassive.
		SetLeveledStats(PointsInvested());
		_abilityCanCrit = false;
	}

	public override void SetLeveledStats(int points)
	{
		// Any rank outside 0 to 3 matches no branch and keeps the previous values, but
		// UpdatePassive still runs.
		if (points == 0 || points == 1)
		{
			_dmgMod = 0.2f;
			spreadChance = 30;
		}
		else if (points == 2)
		{
			_dmgMod = 0.2f;
			spreadChance = 60;
		}
		else if (points == 3)
		{
			_dmgMod = 0.3f;
			spreadChance = 90;
		}
		UpdatePassive();
	}

	public override void UpdatePassive()
	{
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if (_passiveEffect == null)
		{
			// Looks for an existing component first so repeated level changes never stack two
			// passives on one owner.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Misery>();
			if (_passiveEffect == null)
			{
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Misery>();
			}
		}
		// If _owner is null this still runs, but only sets fields if an earlier call already
		// created _passiveEffect.
		if (_passiveEffect == null)
		{
			return;
		}
		// Pushed on every call so the component always sees the current rank, for example after a
		// point is invested.
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.reference = this;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Critical hits from your abilities inflict ", blindWord), ", ")
			, corruptWord), ", or "), vulnerableWordAlt), ". "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("If the target is already afflicted by one of these effects there is a ", lC)
			, spreadChance), "%"), lCe), " chance it spreads to a random target"));
		// Rank 1 text ends with a full stop here, so the damage clause and the rank 3 paragraph
		// appear only once they apply.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and deals ", lC)
				, Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage."));
		}
		else
		{
			text = RuntimeServices.op_Addition(text, ".");
		}
		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nIf the victim is suffering all of these effects, "
				, _name), " deals "), lC), Mathf.Round(bonusDmg * 100)), "%"), lCe), " bonus weapon damage."));
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Preview lines are appended only for ranks the player does not yet have, each tagged with
		// its rank preview prefix.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "If an effect spreads, it deals "), Mathf.Round(_dmgMod * 100)), "% weapon damage."), lCe));
		}
		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "If the victim is suffering all of these effects, "), _name), " deals "), Mathf.Round(bonusDmg * 100)), "% bonus weapon damage."), lCe));
		}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(lC, spreadChance), "%"), lCe), " chance to spread."));
		// Describes only the next rank's new feature, chosen by an exact match on the current
		// rank.
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "If an effect spreads, it deals "), Mathf.Round(_dmgMod * 100)), "% weapon damage."), lCe));
		}
		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "If the victim is suffering all of these effects, "), _name), " deals "), Mathf.Round(bonusDmg * 100)), "% bonus weapon damage."), lCe));
		}
		return text;
	}

	public virtual void SM_MiseryCrit(Character t, Character c)
	{
		// Unity's implicit bool makes a destroyed Character count as missing too, so a dead or
		// removed object exits here.
		if (!t || !c)
		{
			return;
		}
		if (!t.GetIsAlive() || !c.GetIsAlive())
		{
			return;
		}
		// Fetched lazily because InflictDamage, HitCheck and AfflictRandomMob all need the manager
		// below.
		if (!CombatManagerScript)
		{
			CombatManagerScript = CombatManager.GetInstance();
		}
		// Note the order: c becomes the caster and t the target, and the code below reads them
		// through _target and _caster.
		SetCasterAndTarget(c, t);
		// missing holds effects the target lacks (candidates to apply); present holds effects it
		// already has (candidates to spread).
		List<string> missing = new List<string>();
		List<string> present = new List<string>();
		if (!HasBlind(_target))
		{
			missing.Add("blind");
		}
		else
		{
			present.Add("blind");
		}
		if (!HasCorrupt(_target))
		{
			missing.Add("corrupt");
		}
		else
		{
			present.Add("corrupt");
		}
		if (!HasVulnerable(_target))
		{
			missing.Add("vuln");
		}
		else
		{
			present.Add("vuln");
		}
		// Bonus damage needs every effect already present, so missing is empty and nothing new gets
		// applied this hit.
		if (PointsInvested() >= 3 && missing.Count == 0)
		{
			// Sets dmgMin and dmgMax from bonusDmg, which the Random.Range on the next damage call
			// reads.
			CalculateDamageRange(bonusDmg);
			_target.SetDamageSource("Misery");
			InflictDamage(_target, null, UnityEngine.Random.Range(dmgMin, dmgMax), true, true, true);
		}
		string text = null;
		bool spread = false;
		// The integer Range(1, 101) yields 1 to 100, so with spreadChance 30 the rolls 1 to 30
		// pass, which is 30%.
		if (present.Count > 0 && UnityEngine.Random.Range(1, 101) <= spreadChance)
		{
			text = present[UnityEngine.Random.Range(0, present.Count)];
			if (AfflictRandomMob(_target, text))
			{
				spread = true;
			}
			else
			{
				// A failed effect is removed before the next pick, so each present effect is tried
				// at most once. For example, with blind and vuln present and every other mob
				// already blind, blind fails and vuln is tried next.
				present.RemoveAt(present.IndexOf(text));
				if (present.Count > 0)
				{
					text = present[UnityEngine.Random.Range(0, present.Count)];
					if (AfflictRandomMob(_target, text))
					{
						spread = true;
					}
					else
					{
						present.RemoveAt(present.IndexOf(text));
						if (present.Count > 0)
						{
							text = present[UnityEngine.Random.Range(0, present.Count)];
							if (AfflictRandomMob(_target, text))
							{
								spread = true;
							}
						}
					}
				}
			}
		}
		// spreadTarget is only written on a successful spread, so it is read only when spread is
		// true.
		if (spread && (bool)spreadTarget && (bool)_target && (bool)_caster)
		{
			// The hit check here decides whether the particle's arrival deals damage or shows
			// MISS.
			DoAttackParticle(spreadTarget, _target.myHitFx.transform.position, spreadTarget.myHitFx.transform.position, CombatManagerScript.HitCheck(_caster, spreadTarget, _hitMod));
		}
		if (missing.Count > 0)
		{
			// Only one missing effect is applied per crit, chosen at random; each branch returns
			// so no second one follows.
			text = missing[UnityEngine.Random.Range(0, missing.Count)];
			string key = text;
			if (key == "blind")
			{
				ApplyBlind(_target, _caster);
				return;
			}
			if (key == "corrupt")
			{
				ApplyCorrupt(_target, _caster);
				return;
			}
			if (key == "vuln")
			{
				ApplyVulnerable(_target, _caster, vulnerable);
			}
		}
	}

	private bool AfflictRandomMob(Character avoid, string s)
	{
		Character[] mobArray = CombatManagerScript.GetMobArray();
		List<Character> list = new List<Character>();
		int i = 0;
		for (int length = mobArray.Length; i < length; i++)
		{
			// Skips empty slots and the avoided mob, which is the current victim, so an effect
			// never spreads back to its source.
			if (!mobArray[i] || !(mobArray[i] != avoid))
			{
				continue;
			}
			if (s == "blind")
			{
				if (!HasBlind(mobArray[i]))
				{
					list.Add(mobArray[i]);
				}
			}
			else if (s == "corrupt")
			{
				if (!HasCorrupt(mobArray[i]))
				{
					list.Add(mobArray[i]);
				}
			}
			else if (s == "vuln" && !HasVulnerable(mobArray[i]))
			{
				list.Add(mobArray[i]);
			}
		}
		int result;
		// With no mob lacking the effect, this returns false and leaves spreadTarget as it was, so
		// the caller tries another effect.
		if (list.Count == 0)
		{
			result = 0;
		}
		else
		{
			Character character = list[UnityEngine.Random.Range(0, list.Count)];
			if (s == "blind")
			{
				ApplyBlind(character, _caster);
			}
			else if (s == "corrupt")
			{
				ApplyCorrupt(character, _caster);
			}
			else if (s == "vuln")
			{
				ApplyVulnerable(character, _caster, vulnerable);
			}
			// Stored so SM_MiseryCrit can aim the particle at the mob that actually received the
			// effect.
			spreadTarget = character;
			result = 1;
		}
		return result != 0;
	}

	public virtual void DoAttackParticle(Character victim, Vector3 spawnPoint, Vector3 targetLoc, bool isHit)
	{
		if (!attackParticle)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(p_misery, spawnPoint, Quaternion.identity);
			attackParticle = gameObject.GetComponent<SlerpControl>();
			// The particle reports back to this object. Its tag, set on every launch, is how
			// SM_SlerpControlComplete recognizes it.
			attackParticle.Listener = base.gameObject;
		}
		attackParticle.tagPhrase = "MISERY";
		attackParticle.isHit = isHit;
		attackParticle.startLoc = spawnPoint;
		attackParticle.targetLoc = targetLoc;
		attackParticle.targetCharacter = victim;
		if (!isHit)
		{
			// Integer Range(0, 100) gives 0 to 99, so the 51 values from 0 to 50 nudge the miss
			// 0.5 left and the rest 0.5 right. The particle then visibly lands beside the victim.
			if (UnityEngine.Random.Range(0, 100) <= 50)
			{
				attackParticle.targetLoc.x = attackParticle.targetLoc.x + ((float)-0.5f);
			}
			else
			{
				attackParticle.targetLoc.x = attackParticle.targetLoc.x + ((float)0.5f);
			}
		}
		attackParticle.SetBounce();
		attackParticle.go = true;
	}

	public override void SM_SlerpControlComplete(SlerpControl slerp)
	{
		// Any other tag still tears down this ability's own particle instead of handling the
		// arrival.
		if (slerp.tagPhrase != "MISERY")
		{
			if ((bool)attackParticle)
			{
				UnityEngine.Object.Destroy(attackParticle.gameObject);
			}
			return;
		}
		Character character = slerp.targetCharacter;
		if (!character)
		{
			if ((bool)attackParticle)
			{
				UnityEngine.Object.Destroy(attackParticle.gameObject);
			}
		}
		else
		{
			if (character.GetIsAlive())
			{
				character.DoFlinch();
				// Ranks below 2 show only the flinch; spread damage starts at rank 2.
				if (PointsInvested() < 2)
				{
					if ((bool)attackParticle)
					{
						UnityEngine.Object.Destroy(attackParticle.gameObject);
					}
					return;
				}
				if (slerp.isHit)
				{
					UnityEngine.Object.Instantiate(p_impact, character.myHitFx.transform.position, Quaternion.identity);
					CalculateDamageRange(_dmgMod);
					float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
					// Floors damage at 1, so a roll of 0.6 becomes 1; the negated test also
					// catches NaN.
					if (!(damage >= 1))
					{
						damage = 1;
					}
					character.SetDamageSource("Misery");
					InflictDamage(character, null, damage, true, true, true);
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(character, "MISS");
				}
			}
			// Reached whether the victim was alive or not, so the particle never outlives its
			// flight.
			if ((bool)attackParticle)
			{
				UnityEngine.Object.Destroy(attackParticle.gameObject);
			}
		}
	}
}
