/*
 * A dart ability that deals a share of weapon damage on a hit and attaches an EFFECT_NaniteToxin
 * component to the target. Init sets the base stats, then SetLeveledStats overwrites the damage
 * modifier and duration according to points invested. Execute runs the hit check, spawns a
 * particle, waits half a second, then calls Apply on a hit. Apply copies the toxin settings into
 * the component and passes it a reference to this ability. ToxinDamage, ToxinApplied and
 * SpreadPoints are public per-turn helpers that this class itself never calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
[System.Serializable]
public class Ability_NaniteToxin : Ability
{
	/// <summary>
	/// Fraction of the target's maximum health dealt each turn; 0.01 means 1%, used both in the
	/// tooltip and in the effect.
	/// </summary>
	private float toxinDmg;
	public GameObject particleHit;
	public GameObject particleMiss;

	public Ability_NaniteToxin():
		base()
	{
		this.toxinDmg = 0.01f;
	}

	public override void  Init()
	{
		this._name = "Nanite Toxin";
		this._tuMod = 0.3f;
		this._dmgMod = 0.01f;
		this._cooldown = 5;
		this._duration = 3;
		this._abilityCanCrit = false;
		// Whatever these lines assign to _dmgMod and _duration is replaced here for points 0 to 3.
		this.SetLeveledStats(this.PointsInvested());
	}

	public override void  SetLeveledStats(int points)
	{
		// If points is outside 0 to 3, no case matches and the fields keep their current values,
		// which after Init are 0.01 and 3.
		switch (points)
		{
		case 0:
			this._dmgMod = 0.3f;
			this._duration = 3;
			break;
		case 1:
			this._dmgMod = 0.3f;
			this._duration = 3;
			break;
		case 2:
			this._dmgMod = 0.4f;
			this._duration = 4;
			break;
		case 3:
			this._dmgMod = 0.5f;
			this._duration = 5;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string empty = string.Empty;
		empty = empty + "Fling a dart for " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage and infect the target with " + this._name + " for " + lC + this._duration + lCe + " turns. ";
		empty = empty + "\n\n" + this.poisonWord + " the target, dealing damage each turn for " + lC + Mathf.Round(this.toxinDmg * 100) + "%" + lCe + " of their health, ";
		empty = empty + "adding 1 " + this.CP;
		if (this.PointsInvested() >= 3)
		{
			empty = empty + " and a " + this.deathNoteWord + ",";
		}
		else
		{
			empty = empty + ",";
		}
		empty = empty + " and the duration increases " + lC + "1" + lCe + " turn or damage increases " + lC + "1%" + lCe + ". ";
		empty = empty + "\n\n" + this._name + " cannot miss or be dodged";
		if (this.PointsInvested() >= 2)
		{
			empty = empty + " and targets that die under the effects of " + this._name + " spread their unused points to random targets.";
		}
		else
		{
			empty = empty + ".";
		}
		return empty;
	}

	public override string GetMenuText()
	{
		string descriptiveText = this.GetDescriptiveText();
		// The next two blocks add preview lines only for ranks the player has not yet reached.
		if (this.PointsInvested() < 1)
		{
			descriptiveText = descriptiveText + "\n" + this._rankTwoTextPreview + lG + "Targets that die while affected by " + this._name + " spread their Combo Points to random targets." + lCe;
		}
		if (this.PointsInvested() < 2)
		{
			descriptiveText = descriptiveText + "\n" + this._rankThreeTextPreview + lG + this._name + " adds a Death Note each turn." + lCe;
		}
		return descriptiveText;
	}

	public override string GetMenuText_NextLevel()
	{
		string empty = string.Empty;
		empty = empty + "Inflict " + lC + Mathf.Round(this._dmgMod * 100) + "%" + lCe + " weapon damage and toxin lasts " + lC + this._duration + lCe + " turns. ";
		// Only one rank line is added, and only when points is exactly 1 or 2; at 0 or 3 the text
		// covers just damage and duration.
		if (this.PointsInvested() == 1)
		{
			empty = empty + "\n" + this._rankTwoText + lC + "Targets that die while affected by " + this._name + " spread their Combo Points to random targets." + lCe;
		}
		if (this.PointsInvested() == 2)
		{
			empty = empty + "\n" + this._rankThreeText + lC + this._name + " adds a Death Note each turn." + lCe;
		}
		return empty;
	}

	public override int GetTuCost()
	{
		// The TU cost is rounded to a multiple of 5 before the caster modifier is added. For
		// example, with TUCost 40 and _tuMod 0.3: 40/5 = 8, times 0.3 is 2.4, which rounds to 2,
		// times 5 is 10, plus _casterTuMod.
		int tuCost = (int) (Mathf.Round(this._casterWeapon.TUCost / 5 * this._tuMod) * 5 + this._casterTuMod);
		// Never lets the cost fall below 5.
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = this.GetTuCost();
		this.CalculateDamageRange(this._dmgMod);
		this.hC = this.GetHitChance();
		string hitString = this.GetHitString(this.hC);
		// The per-turn damage is maximum health times toxinDmg, with a floor of 1. For example,
		// 480 health gives 4.8, which rounds to 5 and shows as "5 - 5", because both ends of the
		// range use the same value.
		float maxHealth = this._target.GetMaxHealth() * this.toxinDmg;
		if (!(maxHealth >= 1))
		{
			maxHealth = 1f;
		}
		tooltip.text_damage.text = System.Convert.ToString(System.Convert.ToString(Mathf.Round(maxHealth)) + " - ") + Mathf.Round(maxHealth);
		tooltip.SetDamageHeader("DAMAGE PER TURN");
		tooltip.text_TU.text = System.Convert.ToString(tuCost) + " Time Units";
		tooltip.text_title.text = this._name;
		tooltip.text_hit.text = hitString;
		this.tooltipCreated = tooltip;
		// dmgMin and dmgMax here come from the CalculateDamageRange call above.
		tooltip.text_special.text = System.Convert.ToString(System.Convert.ToString(System.Convert.ToString("Deal " + Mathf.Round(this.dmgMin)) + " - ") + Mathf.Round(this.dmgMax)) + " damage ";
		if (this.PointsInvested() < 3)
		{
			tooltip.text_special.text = System.Convert.ToString(tooltip.text_special.text) + System.Convert.ToString(System.Convert.ToString("and poison the target to damage and add 1 Combo Point every turn for " + this._duration) + " turns.");
		}
		else
		{
			tooltip.text_special.text = System.Convert.ToString(tooltip.text_special.text) + System.Convert.ToString(System.Convert.ToString("and poison the target to damage, add 1 Combo Point, and a Death Note every turn for " + this._duration) + " turns.");
		}
		CombatTargetingScript.CreateElipse(this._target, true);
		return tuCost;
	}

	public override IEnumerator Execute()
	{
		bool isHit;
		this.DoChromaEffect();
		// The 0.5 second yield below keeps damage and the effect from landing until after the
		// particle has started. Complete runs on both the hit and the miss path.
		isHit = CombatManagerScript.HitCheck(this._caster, this._target, this._hitMod);
		this.CreateParticle(isHit);
		yield return new WaitForSeconds(0.5f);
		if (isHit == true)
		{
			this._target.DoFlinch();
			this.DoScreenShake(0.01f, 0.5f);
			this.CalculateDamageRange(this._dmgMod);
			this.Apply(this._target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(this._target, "MISS");
		}
		this.Complete(0.1f);
	}

	public virtual void  ToxinDamage(Character t, Character c, float d, bool a, bool b, bool e)
	{
		this.InflictDamageOverTime(t, c, d, a, b, e);
		this.PlaySound("event:/abilities/cyber_ninja/nanite_toxin_dot", t);
	}

	public override void  CreateParticle(bool isHit)
	{
		UnityEngine.GameObject gameObject = null;
		if (isHit)
		{
			gameObject = UnityEngine.Object.Instantiate(this.particleHit, this._target.myHitFx.transform.position, UnityEngine.Quaternion.identity);
			this.PlaySound("event:/abilities/cyber_ninja/nanite_toxin", "hit", 1f);
		}
		else
		{
			gameObject = UnityEngine.Object.Instantiate(this.particleMiss, this._target.myHitFx.transform.position, UnityEngine.Quaternion.identity);
			this.PlaySound("event:/abilities/cyber_ninja/nanite_toxin", "hit", 0f);
		}
		FollowTransform followTransform = gameObject.gameObject.GetComponent<FollowTransform>();
		followTransform.targetTransform = this._target.myHitFx.transform;
		// Only the miss particle is shifted 0.2 units to the left of the hit point.
		if (!isHit)
		{
			followTransform.offset.x = -0.2f;
			followTransform.X = true;
		}
	}

	public virtual IEnumerator SpreadPoints(int p)
	{
		Character[] mobs;
		int i;
		// Waits one frame before reading the mob array. Each of the p points goes to a randomly
		// picked mob, so one mob can receive several. Random.Range with int arguments excludes the
		// upper bound, so the index stays valid.
		yield return null;
		mobs = this.CombatManagerScript.GetMobArray();
		if (mobs.Length > 0 && p > 0)
		{
			for (i = p; i > 0; i--)
			{
				this.AddComboPoint(mobs[UnityEngine.Random.Range(0, mobs.Length)]);
			}
		}
	}

	public virtual void  ToxinApplied(Character t)
	{
		// A Death Note is added only at 3 or more points; a combo point is added at every level.
		if (this.PointsInvested() >= 3)
		{
			this.ApplyDeathNote(t, this._caster, this);
		}
		this.DoScreenShake(0.002f, 0.1f);
		this.AddComboPoint(t);
	}

	public virtual void  Apply(Character target)
	{
		// AddComponent adds a new effect on every hit, even if the target already has one.
		EFFECT_NaniteToxin eFFECT_NaniteToxin = target.gameObject.AddComponent<EFFECT_NaniteToxin>();
		eFFECT_NaniteToxin.reference = this;
		eFFECT_NaniteToxin.target = target;
		eFFECT_NaniteToxin.caster = this._caster;
		eFFECT_NaniteToxin.toxinDmg = this.toxinDmg;
		eFFECT_NaniteToxin.duration = this._duration;
		if (this.PointsInvested() >= 2)
		{
			eFFECT_NaniteToxin.improved = true;
		}
		if (this.PointsInvested() >= 3)
		{
			eFFECT_NaniteToxin.deathnote = true;
		}
		// Init is called only after every field is assigned, so anything it reads is already set.
		eFFECT_NaniteToxin.Init();
	}
}
