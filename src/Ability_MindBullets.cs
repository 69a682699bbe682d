/*
 * Fires a rank-dependent volley of psychic bullets at one target, paid for with force energy read
 * from the caster's PASSIVE_ForceEnergy component. SetLeveledStats chooses the cost, bullet count,
 * hit bonus and damage multipliers, and the text, tooltip and combat code all read those values.
 * Execute spends the energy and spawns one SlerpControl bullet per shot with its hit already
 * rolled. SM_SlerpControlComplete resolves each bullet by its tag phrase: it deals damage, and a
 * primary bullet spawns a deflected bullet at a random other mob. The energy component is cached
 * only by GetTooltip or RequirementsAreMet, so one of them must run before Execute spends energy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class Ability_MindBullets : Ability
{
	/// <summary>
	/// Assigned only in GetTooltip and RequirementsAreMet, and UseForceEnergy uses it without
	/// checking it.
	/// </summary>
	private PASSIVE_ForceEnergy forceEnergyEffect;

	private int forceEnergy;

	private int forceCost;

	private int _bulletCount;

	/// <summary>
	/// Fraction of weapon damage that a deflected bullet deals; _dmgMod is the fraction for primary
	/// bullets.
	/// </summary>
	private float dmgModAlt;

	private float dmgBoost;

	private SlerpControl particleScript;

	public GameObject p_bullet;

	public GameObject p_impact;

	/// <summary>
	/// Number of bullets Execute fires; the tooltip also multiplies per-bullet damage by it to show
	/// the whole volley.
	/// </summary>
	private int bulletMax;

	private float hitBoost;

	/// <summary>
	/// Fraction added to the weapon damage range at rank 3 when the primary target is Shocked; 0.50
	/// is shown as +50%.
	/// </summary>
	private float shocker;

	/// <summary>
	/// Init calls SetLeveledStats, which replaces these defaults for 0 to 3 points.
	/// </summary>
	public Ability_MindBullets()
	{
		forceCost = 60;
		dmgBoost = 0.03f;
		bulletMax = 20;
		hitBoost = 15f;
		shocker = 0.50f;
	}

	public override void Init()
	{
		_name = "Mind Bullets";
		_tuMod = 1f;
		_hitMod = hitBoost;
		SetLeveledStats(PointsInvested());
		_critChanceMod = 0;
		// forceCost was already updated by SetLeveledStats, so the text gives the rank's cost,
		// e.g. "Requires 45 Force Energy " at 2 points.
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", forceCost), " Force Energy ");
	}

	/// <summary>
	/// Zero and one point share the same values, and any count above 3 matches no branch, so it
	/// keeps the values set before.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		int switcher = points;

		if (switcher == 0 || switcher == 1)
		{
			_dmgMod = 0.1f;
			dmgModAlt = 0.05f;
			forceCost = 50;
			bulletMax = 10;
			hitBoost = 15f;
		}
		else if (switcher == 2)
		{
			_dmgMod = 0.13f;
			dmgModAlt = 0.07f;
			forceCost = 45;
			bulletMax = 15;
			hitBoost = 25f;
		}
		else if (switcher == 3)
		{
			_dmgMod = 0.15f;
			dmgModAlt = 0.10f;
			forceCost = 40;
			bulletMax = 20;
			hitBoost = 30f;
		}

		// Rebuilt here so the failure message always matches the cost of the current rank.
		_useReqMetText = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Requires ", forceCost), " Force Energy ");
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;

		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Expend ", oC), forceCost), lCe), " "), forceWord), " to barrage a target with "), lC), bulletMax), lCe), " psychic bullets. "));
		// Percentages are the multipliers rounded: _dmgMod 0.13 shows as 13%.
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Each bullet deals ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage to the target "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and then deflects to strike a random enemy for ", lC), Mathf.Round(dmgModAlt * 100)), "%"), lCe), " weapon damage."));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\n", _name), " has a bonus "), lC), hitBoost), "%"), lCe), " chance to hit. "));

		// The rank lines build on each other, so at 3 points both extra lines are appended.
		if (PointsInvested() >= 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("If the primary target is afflicted with ", shockWord), ", secondary targets damaged by deflecting bullets are also "), shockWordAlt), ". "));
		}

		if (PointsInvested() >= 3)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Deals ", lC), "+"), Mathf.Round(shocker * 100)), "%"), lCe), " bonus damage to "), shockWordAlt), " targets."));
		}

		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();

		// Appends previews of the rank lines whose thresholds have not been reached yet.
		if (PointsInvested() < 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "If the primary target is afflicted with Shock, secondary targets damaged by deflecting bullets are also Shocked."), lCe));
		}

		if (PointsInvested() < 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "Deals +"), Mathf.Round(shocker * 100)), "% bonus damage to Shocked targets."), lCe));
		}

		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
        
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Expend ", oC), forceCost), lCe), " "), forceWord), " to barrage with "), lC), bulletMax), lCe), " bullets. "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Bullets deal ", lC), Mathf.Round(_dmgMod * 100)), "%"), lCe), " weapon damage "));
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and deflect to deal ", lC), Mathf.Round(dmgModAlt * 100)), "%"), lCe), " weapon damage. "));

		// Only the line for the next rank is appended: the rank-two line at 1 point and the
		// rank-three line at 2.
		if (PointsInvested() == 1)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "If the primary target is afflicted with Shock, secondary targets damaged by deflecting bullets are also Shocked."), lCe));
		}

		if (PointsInvested() == 2)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "Deals +"), Mathf.Round(shocker * 100)), "% bonus damage to Shocked targets."), lCe));
		}

		return text;
	}

	public override int GetTuCost()
	{
		// The weapon's TU cost is counted in steps of 5, scaled, and has the caster modifier
		// added: TUCost 20, _tuMod 1 and _casterTuMod 3 give 20/5=4, 4*5=20, 20+3=23.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

		if (tuCost < 5)
		{
			tuCost = 5;
		}

		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy = forceEnergyEffect.forceEnergy;

		int tuCost = 5;
		tuCost = GetTuCost();
		_hitMod = hitBoost;
		// The damage text multiplies dmgMin and dmgMax by bulletMax, so a per-bullet range of 3–5
		// with 15 bullets reads "45 - 75".
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string str = GetHitString(hC);

		tooltip.ShowForceCost(forceCost);

		tooltip.text_special.text = "\nManifest psychic bullets which deflect to hit other targets. ";

		if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "If the target is Shocked, secondary targets are also Shocked. ");
		}

		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text = RuntimeServices.op_Addition(tooltip.text_special.text, "Bullets deal bonus damage to Shocked targets.");
		}

		tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Mathf.Round(dmgMin * bulletMax).ToString(), " - "), Mathf.Round(dmgMax * bulletMax).ToString());
		tooltip.text_hit.text = str;
		tooltip.SetDamageHeader(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DAMAGE ( ", bulletMax), " BULLETS )"));
		tooltip.text_TU.text = RuntimeServices.op_Addition(tuCost.ToString(), " Time Units");
		tooltip.text_title.text = _name;
		tooltipCreated = tooltip;
		forceEnergy = forceEnergyEffect.forceEnergy;

		// When energy is short, the tooltip is still filled in and the TU cost is still returned,
		// but the ability is marked as failed with the requirement text.
		if (forceEnergy < forceCost)
		{
			AbilityFail(_useReqMetText);
		}

		TargetAllMobs();

		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Fetched only when nothing is cached or the cached component has been destroyed, because
		// Unity objects test as false in both cases.
		if (!forceEnergyEffect)
		{
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		}

		forceEnergy = forceEnergyEffect.forceEnergy;

		if (forceEnergy < forceCost)
		{
			return false;
		}

		return true;
	}

	private void UseForceEnergy(int amount)
	{
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}

	/// <summary>
	/// Energy is spent first. Then bulletMax bullets are fired 0.2 s apart, each with its own hit
	/// roll against _target. Damage is not dealt here; it is dealt when each bullet's SlerpControl
	/// completes.
	/// </summary>
	public override IEnumerator Execute()
	{
		_hitMod = hitBoost;

		UseForceEnergy(forceCost);

		int i = 0;

		while (i < bulletMax)
		{
			bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
			DoAttackParticle(new Vector3(0, 0, -0.1f), isHit, _target, false);
			DoChromaEffect(0);

			yield return new WaitForSeconds(0.2f);

			i++;
		}

		yield return new WaitForSeconds(0.2f);

		Complete(1);
	}

	public virtual void DoAttackParticle(Vector3 spawn, bool isHit, Character target, bool isDeflect)
	{
		PlaySound("event:/abilities/force_psyker/mind_bullets_atk");

		Vector3 pos = spawn;
		float offsetX = 0.2f;

		// dx falls in 0–0.2 and dy is 0.2−dx, so |dx|+|dy| is always 0.2. The bullet spawns on a
		// small diamond around the spawn point, e.g. dx 0.05 gives dy 0.15.
		float dx = UnityEngine.Random.Range(0, offsetX);
		float dy = offsetX - dx;

		// Range(0, 100) yields 0–99, so "<= 50" covers 51 of 100 values.
		if (UnityEngine.Random.Range(0, 100) <= 50)
		{
			dx = -dx;
		}

		if (UnityEngine.Random.Range(0, 100) <= 50)
		{
			dy = -dy;
		}

		pos.x += dx;
		pos.y += dy;

		GameObject gameObject = Instantiate(p_bullet, pos, Quaternion.identity);

		particleScript = gameObject.GetComponent<SlerpControl>();
		particleScript.isHit = isHit;
		particleScript.Listener = this.gameObject;
		particleScript.startLoc = pos;
		particleScript.targetLoc = target.myHitFx.transform.position;
		particleScript.targetCharacter = target;

		// The tag decides how the bullet is resolved. Deflected bullets never deflect again. A
		// primary bullet becomes a shock bullet at rank 2 or higher when its target is alive and
		// Shocked.
		if (isDeflect)
		{
			particleScript.tagPhrase = "MINDBULLET_DEFLECT";
		}
		else
		{
			particleScript.tagPhrase = "MINDBULLET";

			if (PointsInvested() >= 2 && target)
			{
				if (target.GetIsAlive() && HasShock(target))
				{
					particleScript.tagPhrase = "MINDBULLET_SHOCK";
				}
			}
		}

		// A missed bullet is aimed 0.5 to the left or right of the hit point.
		if (!isHit)
		{
			if (UnityEngine.Random.Range(0, 100) <= 50)
			{
				particleScript.targetLoc.x += -0.5f;
			}
			else
			{
				particleScript.targetLoc.x += 0.5f;
			}
		}

		particleScript.SetBounce();
	}

	public virtual IEnumerator SM_SlerpControlComplete(SlerpControl script)
	{
		// The comparison below only tests whether the bullet's isHit is true.
		bool boolWTF = true;

		// Completions carrying any other tag are ignored.
		if (script.tagPhrase != "MINDBULLET" && script.tagPhrase != "MINDBULLET_DEFLECT" && script.tagPhrase != "MINDBULLET_SHOCK")
		{
			yield break;
		}

		string key = script.tagPhrase;
		float damage = 0;

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		// The Shock test is made on the primary _target, for deflected bullets too. At rank 3 a
		// range of 10–20 becomes 15–30.
		if (PointsInvested() >= 3 && HasShock(_target))
		{
			dmgMin += (dmgMin * shocker);
			dmgMax += (dmgMax * shocker);
		}

		damage = UnityEngine.Random.Range(dmgMin, dmgMax);

		// A roll of 20 gives 3 for a primary bullet with _dmgMod 0.15, or 2 for a deflected bullet
		// with dmgModAlt 0.10.
		if (key == "MINDBULLET" || key == "MINDBULLET_SHOCK")
		{
			damage *= _dmgMod;
		}
		else
		{
			damage *= dmgModAlt;
		}

		if (dmgMin < 1)
		{
			dmgMin = 1;
		}

		if (dmgMax < 1)
		{
			dmgMax = 1;
		}

		// The caster modifier is proportional: 3 with _casterDmgMod 0.2 becomes 3.6.
		damage += damage * _casterDmgMod;
		var target = script.targetCharacter;

		if (script.isHit == boolWTF)
		{
			DoChromaEffect(1);
			PlaySound("event:/abilities/force_psyker/mind_bullets_hit", target);
			InflictDamage(target, _caster, damage, true, true, true, ElementType.Energy);
			DoImpactParticle(script.gameObject.transform.position);
		}
		else
		{
			// The miss report takes the damage truncated to an int.
			DoAbility_Miss(target, (int)damage);
			DoImpactParticle(script.gameObject.transform.position);
		}

		// Only primary bullets deflect, toward a random mob other than the one they struck. The
		// deflected bullet gets its own hit roll, and Shock is applied as soon as that roll
		// succeeds, before the deflected bullet arrives.
		if (key == "MINDBULLET" || key == "MINDBULLET_SHOCK")
		{
			Character newTarget = CombatManagerScript.GetRandomMob(target);

			if (newTarget && newTarget != target)
			{
				bool isHit = CombatManagerScript.HitCheck(_caster, newTarget, _hitMod);

				if (isHit && key == "MINDBULLET_SHOCK")
				{
					ApplyShock(newTarget, _caster);
				}

				DoAttackParticle(target.myHitFx.transform.position, isHit, newTarget, true);
			}
		}

		// The impact position has already been read, so the bullet object is destroyed after a
		// short pause.
		yield return new WaitForSeconds(0.3f);

		Destroy(script.gameObject);
	}

	public override void DoImpactParticle(Vector3 impactPosition)
	{
		GameObject gameObject = Instantiate(p_impact, impactPosition, Quaternion.identity);
		// Every bullet impact, hit or miss, shakes the screen.
		DoScreenShake(0.02f, 2);
	}
}
