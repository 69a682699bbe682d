/*
 * Implements the Condemn ability, which spends force energy from the caster's PASSIVE_ForceEnergy
 * component and, on a hit, attaches an EFFECT_Condemn to the target that carries this ability's
 * damage reduction values and a reference back to it. SetLeveledStats fills costs and magnitudes
 * by points invested, and rank 3 switches on Energy damage, so it must run (Init calls it) before
 * the text and tooltip builders read those fields. Execute is a coroutine that pays the cost,
 * rolls the hit, attaches the effect, animates two chains and then completes. BuffGained purges a
 * buff gained by a mob, refunds force and, from rank 2, strips one buff from other mobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class Ability_Condemn : Ability
{
	/// <summary>
	/// Cached force component; GetTooltip refreshes it each call and RequirementsAreMet sets it
	/// only when empty, while UseForceEnergy and BuffGained use it as already set.
	/// </summary>
	private PASSIVE_ForceEnergy	forceEnergyEffect;
	private int			forceEnergy;
	/// <summary>
	/// This default is replaced by SetLeveledStats, which sets 40, 35 or 30 for points 0 to 3.
	/// </summary>
	private int			forceCost 			= 10;



	private float 			dmgReduction;			// damage reduction percentage applied to the target for 1 turn
	private float 			dmgNerf 			= 0.1f;		// damage reduction applied to the target for the remaining turns
	private int 			forceGain 			= 5;		// how much force to gain from purging buffs

	public GameObject		p_cast;						// the gameobject that is spawned when the character casts the ability
	public GameObject		destroyParticle;
	public GameObject		p_condemn;					// the gameobject spawned on the target

	public float 			chainSpeed 			=	8;
	public float 			chainDelay			=	0.04f;

	public GameObject		p_purge;					// particle effect spawned when buffs are purged from targets



	public override void Init()
	{
		_name					= "Condemn";
		_tuMod					= 1f;
		_abilityCanCrit			= false;
		_dmgMod					= 3;

		SetLeveledStats(PointsInvested());
	}



	public override void SetLeveledStats(int points)
	{
		DealsDamage	=	false;
		DamageType	=	ElementType.Null;

		// Points 0 and 1 share the same values; any other count matches no case and keeps the
		// previous values, though the damage flags above are still reset to off.
		switch (points)
		{
			case 0:
				dmgReduction		=	0.6f;
				dmgNerf				=	0.1f;
				_duration			=	2;
				forceGain			=	5;
				forceCost			=	40;
				break;

			case 1:
				dmgReduction		=	0.6f;
				dmgNerf				=	0.1f;
				_duration			=	2;
				forceGain			=	5;
				forceCost			=	40;
				break;

			case 2:
				dmgReduction		=	0.7f;
				dmgNerf				=	0.15f;
				_duration			=	3;
				forceGain			=	10;
				forceCost			=	35;
				break;

			case 3:
				dmgReduction		=	0.8f;
				dmgNerf				=	0.2f;
				_duration			=	4;
				forceGain			=	15;
				forceCost			=	30;

				DealsDamage			=	true;
				DamageType			=	ElementType.Energy;
				break;
		}

		// Built after the switch so it shows the final cost, e.g. "Requires 40 Force Energy " at
		// points 0 or 1.
		_useReqMetText 				= 	"Requires " + forceCost + " Force Energy ";
	}



	/// <summary>
	/// The flags are set here before the base call so that they match the current rank at the time
	/// of that call.
	/// </summary>
	public override string GetElementMenuText()
	{
		// overwrite element since damage is dealt
		if (PointsInvested() >= 3)
		{
			DealsDamage									=	true;
			DamageType									=	ElementType.Energy;
		}

		else
		{
			DealsDamage									=	false;
			DamageType									=	ElementType.Null;
		}

		return											base.GetElementMenuText();
	}

	/// <summary>
	/// Below rank 3 the element comes from the base class; at rank 3 and above it is Energy.
	/// </summary>
	public override ElementType GetElement()
	{
		if (PointsInvested() < 3)
			return										base.GetElement();
		else
			return										ElementType.Energy;
	}



	public override string GetDescriptiveText()
	{
		string msg =	"";

		// With _dmgMod at 3 the rank 3 line reads as 300% weapon damage.
		msg =			msg + $"Expend {oC}{forceCost}{lCe} {forceWord} to ";

		if (PointsInvested() >= 3)
			msg =		msg + $"smite for {lC}{Mathf.Round(_dmgMod * 100)}%{lCe} weapon damage and ";

		msg =			msg + $"reduce damage the target deals {lC}{Mathf.Round(dmgReduction * 100)}%{lCe} for 1 turn ";
		msg =			msg + $"and {lC}{Mathf.Round(dmgNerf * 100)}%{lCe} for {lC}{_duration}{lCe} turns. ";

		msg =			msg + $"\n\nIf the target gains a buff while {_name} is active, the effect is purged and you gain {lC}{forceGain}{lCe} {forceWord}. ";

		// if rank 2 has been learned
		if (PointsInvested() >= 2)
			msg =		msg + $"\n\nIf a buff is purged by {_name}, all other enemies are also purged of {lC}1{lCe} buff effect. ";

		return msg;
	}



	public override string GetMenuText()
	{
		string msg =	GetDescriptiveText();

		// Previews show upcoming ranks: fewer than 1 point shows the rank-two text and fewer than
		// 2 shows the rank-three text.
		if (PointsInvested() < 1)
			msg =		msg + $"\n{_rankTwoTextPreview}{lG}If a buff is purged by {_name}, all other enemies are also purged of 1 buff effect.{lCe}";

		if (PointsInvested() < 2)
			msg =		msg + $"\n{_rankThreeTextPreview}{lG}{_name} smites the target for {Mathf.Round(_dmgMod * 100)}% weapon damage but cannot crit.{lCe}";

		return msg;
	}

	public override string GetMenuText_NextLevel()
	{
		string msg =	"";

		msg =			msg + $"Expend {oC}{forceCost}{lCe} {forceWord} to reduce damage the target deals {lC}{Mathf.Round(dmgReduction * 100)}%{lCe} for 1 turn ";
		msg =			msg + $"and {lC}{Mathf.Round(dmgNerf * 100)}%{lCe} for {lC}{_duration}{lCe} turns. ";

		msg =			msg + $"\n\nIf the target gains a buff, the effect is purged and you gain {lC}{forceGain}{lCe} {forceWord}. ";

		if (PointsInvested() == 1)
			msg =		msg + $"\n{_rankTwoText}{lC}If a buff is purged by {_name}, all other enemies are also purged of 1 buff.{lCe}";

		if (PointsInvested() == 2)
			msg =		msg + $"\n{_rankThreeText}{lC}{_name} smites the target for {Mathf.Round(_dmgMod * 100)}% weapon damage but cannot crit.{lCe}";

		return msg;
	}



	public override int GetTuCost()
	{
		// Scales the weapon cost by _tuMod, rounds it to a multiple of 5 and adds _casterTuMod.
		// For example, a cost of 20 with _tuMod 1 and _casterTuMod -20 gives 4 * 5 - 20 = 0, which
		// the floor below raises to 5.
		int tu	=	(int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

		if (tu < 5)
			tu	=	5;

		return tu;
	}



	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		forceEnergyEffect				= _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergy						= forceEnergyEffect.forceEnergy;

		int tu							= -1;
		tu								= GetTuCost();
		hC								= GetHitChance();

		string hit						= GetHitString(hC);
		tooltip.text_hit.text			= hit;
		tooltip.text_TU.text			= $"{tu.ToString()} Time Units";
		tooltip.text_title.text			= _name;

		if (PointsInvested() >= 3)
		{
			CalculateDamageRange(		_dmgMod);
			tooltip.text_damage.text	= Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
			tooltip.text_special.text	= "Smite the target and reduce damage target deals " + Mathf.Round(dmgReduction * 100) + "% for 1 turn ";
		}

		else
			tooltip.text_special.text	= "Reduce damage target deals " + Mathf.Round(dmgReduction * 100) + "% for 1 turn ";

		tooltip.text_special.text		= tooltip.text_special.text + "and " + Mathf.Round(dmgNerf * 100) + "% for " + _duration + " turns. ";
		tooltip.text_special.text		= tooltip.text_special.text + "If the target gains a buff, purge the effect and gain " + forceGain + " Force Energy. ";

		if (PointsInvested() >= 2)
			tooltip.text_special.text	= tooltip.text_special.text + "\nIf a buff is purged, all targets are also purged.";

		tooltip.ShowForceCost(forceCost);
		tooltipCreated									= tooltip;

		// Re-read before the check; when force is short, AbilityFail gets the requirement text,
		// but the time cost is still returned.
		forceEnergy										= forceEnergyEffect.forceEnergy;
		if (forceEnergy < forceCost)
			AbilityFail(_useReqMetText);

		CombatTargetingScript.CreateElipse(_target, true);

		return tu;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
    {
        // Looks up the force component only when none is cached yet.
        if (!forceEnergyEffect)
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();

        forceEnergy = forceEnergyEffect.forceEnergy;

        if (forceEnergy < forceCost)
            return false;
        else
            return true;
    }



	public override IEnumerator Execute()
	{
		// The cost is paid before the hit roll, so a miss still spends the force.
		UseForceEnergy(forceCost);

		yield return new WaitForSeconds(0.5f);

		DoChromaEffect();

		bool hit				=	CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		var p					=	Instantiate(p_cast, new Vector3(0, 0.5f, 2), Quaternion.identity);

		if (hit)
			PlaySound("event:/abilities/force_psyker/condemn", "hit", 1);

		else
			PlaySound("event:/abilities/force_psyker/condemn", "hit", 0);

		yield return new WaitForSeconds(1f);

		if (hit)
		{
			// Any earlier Condemn on the target is removed first, so each target holds at most one
			// instance and a recast restarts it.
			EFFECT_Condemn eff		=	_target.gameObject.GetComponent<EFFECT_Condemn>();

			if (eff)
				eff.RemoveEffect();

			eff						=	_target.gameObject.AddComponent<EFFECT_Condemn>();
			eff.reference			=	this;
			// Both values are passed negated, so at points 0 or 1 the effect gets -0.1 as its nerf
			// and -0.6 as its reduction, over 2 turns.
			eff.dmgNerf				=	-dmgNerf;
			eff.Init(				_target, _caster, -dmgReduction, _duration);

			if (p_condemn)
			{
				p					=	Instantiate(p_condemn, _target.transform.position, Quaternion.identity);
				p.transform.SetParent(CombatManagerScript.BattleBox.transform);
				eff.spawnedParticle	=	p;

				var chainA			=	p.transform.Find("Chain_01/chainA").gameObject.GetComponent<LookAtScale>();
				var chainB			=	p.transform.Find("Chain_02/chainB").gameObject.GetComponent<LookAtScale>();

				chainA.target		=	_target.myHitFx;
				chainB.target		=	_target.myHitFx;

				// Yields one frame before the chain lengths are measured and grown.
				yield return null;

				// extend chain effect
				float derp			=	0;

				if (chainA && chainB)
				{
					float distA		=	Vector3.Distance(chainA.gameObject.transform.position, _target.myHitFx.transform.position);
					float distB		=	Vector3.Distance(chainB.gameObject.transform.position, _target.myHitFx.transform.position);

					// Each step adds deltaTime * chainSpeed to the progress. At 60 frames per
					// second and speed 8, that is about 0.13 per step, so roughly 8 steps, each
					// waiting chainDelay, stretch the chains from zero to full distance.
					while (derp < 1)
					{
						derp		+=	Time.deltaTime * chainSpeed;

						// If either chain object is destroyed during growth, the animation ends at
						// once.
						if (!chainA || !chainB)
						{
							derp	=	1;
							break;
						}

						if (chainA)
						{
							float scaleA	=	Mathf.Lerp(0, distA, derp);
							var newScaleA	=	chainA.gameObject.transform.localScale;
							newScaleA.z		=	scaleA;
							chainA.gameObject.transform.localScale	=	newScaleA;
						}

						if (chainB)
						{
							float scaleB	=	Mathf.Lerp(0, distB, derp);
							var newScaleB	=	chainB.gameObject.transform.localScale;
							newScaleB.z		=	scaleB;
							chainB.gameObject.transform.localScale	=	newScaleB;
						}

						yield return new WaitForSeconds(chainDelay);
					}

					_target.DoFlinch();
					DoScreenShake(0.03f, 0.5f);

					yield return null;

					// After growing, each chain's LookAtScale is switched to scale itself to
					// length.
					if (chainA)
						chainA.scaleToLength	=	true;

					if (chainB)
						chainB.scaleToLength	=	true;

					// deal damage
					if (PointsInvested()	>=	3)
					{
						CalculateDamageRange(	_dmgMod);
						float dmg				=	UnityEngine.Random.Range(dmgMin, dmgMax);

						DoScreenShake(0.05f, 1);
						InflictDamage(_target, _caster, dmg, true, true, true);
					}
				}
			}
		}

		else
			DoAbility_Miss(_target, 0);

		// Runs after both a hit and a miss, ending the ability with a 0.1 delay.
		Complete(0.1f);
	}



	public virtual void BuffGained(Effect e)
	{
		Debug.Log(this + " saw " + e);

		// Acts only on an effect whose target is a mob: it purges the effect, makes the target
		// flinch and refunds forceGain to the caster.
		if (e && e.target && e.target.GetIsMob())
		{
			Debug.Log(e.target + " gained " + e);

			e.Purge();
			e.target.DoFlinch();
			forceEnergyEffect.SM_AddForceEnergy(forceGain);
			Debug.Log("Caster gained " + forceGain + " FE");

			var p							=	Instantiate(p_purge, e.target.myHitFx.transform.position, Quaternion.identity);

			if (PointsInvested()	>=	2)
			{
				// After TargetAllMobs, the loop walks _targets; a particle and flinch appear only
				// where PurgeBuff returns true, and the original target is skipped.
				TargetAllMobs(true);

				// go through each hostile target and purge their effects as well
				foreach (Character t in _targets)
				{
					// no need to purge the original target again
					if (t && t != e.target && t.PurgeBuff())
					{
						p					=	Instantiate(p_purge, t.myHitFx.transform.position, Quaternion.identity);
						t.DoFlinch();
					}
				}
			}
		}
	}



	/// <summary>
	/// Plays the break sound on the given character.
	/// </summary>
	public virtual void CondemnBroke(Character t)
	{
		PlaySound("event:/abilities/force_psyker/condemn_break", t);
	}



	/// <summary>
	/// Relies on forceEnergyEffect having been cached earlier, by GetTooltip or RequirementsAreMet.
	/// </summary>
	void UseForceEnergy(int amount)
	{
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}
}
