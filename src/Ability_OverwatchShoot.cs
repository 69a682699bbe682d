/*
 * Defines a single weapon shot whose damage fraction grows with invested points; Execute rolls hit
 * and damage itself, and the cost and tooltip methods both return 0.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;


[Serializable]
public class Ability_OverwatchShoot : Ability
{
	/// <summary>
	/// Never assigned, so it stays 0 and the fraction is simply 0.1 per point.
	/// </summary>
	private float _dmgMod_base;
	private float _dmgMod_perPoint;
	public int _abilityLevel;

	public Ability_OverwatchShoot()
	{
		this._dmgMod_perPoint = 0.1f;
	}

	/// <summary>
	/// 0 points is treated like 1, and 1 to 5 give 0.1 per point, so 3 points gives 0.3. Any other
	/// count logs an error and leaves _dmgMod at 0.
	/// </summary>
	public override void Init()
	{
		this._name = "Covering Fire";
		this._id = 808;
		this._icon = "Vigilance";
		this._cooldown = 0;
		this._dmgMod = 0f;
		this._abilityLevel = 0;
		this._tuMod = 1f;
		int points = base.PointsInvested();
		if (points == 0)
		{
			this._dmgMod = this._dmgMod_base + this._dmgMod_perPoint * 1f;
		}
		else
		{
			switch (points)
			{
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				this._dmgMod = this._dmgMod_base + this._dmgMod_perPoint * base.PointsInvested();
				break;
			default:
				Debug.Log(RuntimeServices.op_Addition("ERROR: Could not find a case for PointsInvested() = ", base.PointsInvested()));
				break;
			}
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Shoot with your equipped weapon for ", this._dmgMod * 100f), "% weapon damage."));
		return text;
	}

	public override int GetTuCost()
	{
		return 0;
	}

	public override int GetTooltip(FloatingTooltipController tooltipObject)
	{
		return 0;
	}

	/// <summary>
	/// A non-ranged weapon returns before any roll. A failed HitCheck, which uses _hitMod, reports
	/// the miss with zero damage.
	/// </summary>
	public override IEnumerator Execute()
	{
		float damage = 0f;
		if (!this._casterWeapon.isRanged)
		{
			MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this._caster.ToString(), " is using a melee weapon and cannot attack using "), this._name), "!"));
			return null;
		}
		this.dmgMin = this._casterWeapon.DamageMin;
		this.dmgMax = this._casterWeapon.DamageMax;
		MonoBehaviour.print(RuntimeServices.op_Addition("dmgMin: ", this.dmgMin));
		MonoBehaviour.print(RuntimeServices.op_Addition("dmgMax: ", this.dmgMax));
		if (!this.CombatManagerScript.HitCheck(this._caster, this._target, this._hitMod))
		{
			base.DoAbility_Miss(this._target, (int)damage);
			return UnityRuntimeServices.EmptyEnumerator;
		}
		ParticleManagerScript.CreateParticle("playerWeapon", this._target, Vector3.zero);
		// The roll is scaled by _dmgMod, then the caster modifier adds a proportional share:
		// rolling 15 on 10–20 with 0.3 gives 4.5, and a caster modifier of 0.2 adds 0.9 for 5.4.
		damage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
		MonoBehaviour.print(RuntimeServices.op_Addition("damage: ", damage));
		damage *= this._dmgMod;
		damage += damage * this._casterDmgMod;
		MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this._caster.ToString(), " strikes "), this._target.GetName()), " for "), Mathf.Round(damage)), "!"));
		base.InflictDamage(this._target, this._caster, damage, true, true, true);
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
