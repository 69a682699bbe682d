/*
 * Spends void energy to summon a tentacle NPC beside the target, which attacks that target for a
 * number of turns. The construct HP fraction, damage modifier, duration and void cost come from
 * the points invested, and every text method builds on those values. GetTooltip refreshes the void
 * energy, TU cost and damage range, and RequirementsAreMet allows a cast only with enough energy
 * and no "VP_TENTACLE" marker effect on the target. Execute waits one second and then starts
 * DeployTentacle, which pays the cost, marks the target, spawns and wires up the tentacle, and
 * sets its HP one frame later. TentacleEnded removes the marker again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class Ability_Summon_Tentacle : Ability 
{
	
	public NPCA_Attack_Tentacle tentacleAttack;

	private PASSIVE_VoidEnergy voidEnergyEffect;
	private int ve;
	
	private float _constructHp;

	public AI_Engineer_Construct constructAi;
	
	public int tuCost = -1;


	public bool tentacleDeployed;
	
	private float summonAtkSpeed = 0.5f;
	
	public GameObject p_tentacle;
	public GameObject p_spawn;



	public Ability_Summon_Tentacle()
	{
		summonAtkSpeed = 0.5f;
		this.daze = 50;
	}
	
	
	override public void Init()
	{
		_name = "Cthulic Invocation";
		_tuMod = 1f;
		_duration = 5;
		// Runs before _useReqMetText is built, so that message shows the leveled voidCost and not
		// an earlier value.
		SetLeveledStats(PointsInvested());
		
		_useReqMetText = "Requires " + voidCost + " Void Energy";
	}
	
	override public void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the first rank. Any other value leaves the previous stats
		// unchanged.
		switch (points)
		{
			case 0:
			case 1:
							_constructHp = 0.2f;
							_dmgMod = 1f;
							_duration = 3;
							voidCost = 30;
							break;
			case 2:
							_constructHp = 0.25f;
							_dmgMod = 1.25f;
							_duration = 4;
							voidCost = 25;
								break;
			case 3:
							_constructHp = 0.3f;
							_dmgMod = 1.5f;
							_duration = 5;
							voidCost = 20;
								break;
			
		}
	}
	
	override public string GetDescriptiveText () 
	{	
		string returnText = string.Empty;
		
		returnText += "Consume " + vC + voidCost + lCe + " " + voidWord + " ";
		returnText += "to summon the tentacle of a lesser monstrosity to attack a target for " + lC + _duration + lCe + " turns. ";
		
		returnText += "The tentacle deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.";

		// Rank two adds the elemental adaptation line, and rank three also puts the corruption
		// clause in front of it.
		if (PointsInvested() >= 2)
		{
			returnText += "\n\nThe tentacle";
			
			if (PointsInvested() >= 3)
				returnText += " " + corruptWordAlt + " the target when it spawns, converting buffs into damaging debuffs, and";
			
			returnText += " adapts to deal elemental damage of the target's lowest resistance.";
		}
		
		return returnText;
	}
	
	override public string GetMenuText ()
	{
		string menutext = GetDescriptiveText();
		

		
		// With 0 points both rank previews are appended; with 1 point only the rank-three preview
		// is.
		if (PointsInvested() < 1)
			menutext += "\n" + _rankTwoTextPreview
				+ lG + "The tentacle adapts to deal elemental damage of the target's lowest resistance." + lCe;
		
		if (PointsInvested() < 2)
			menutext += "\n" + _rankThreeTextPreview
				+ lG + "The tentacle Corrupts the target when it spawns." + lCe;

		return menutext;

	}

	override public string GetMenuText_NextLevel ()
	{
		string menutext = string.Empty;
		
		menutext += "Consume " + vC + voidCost + lCe + " " + voidWord + " ";
		menutext += "to summon a tentacle for " + lC + _duration + lCe + " turns. ";
		
		menutext += "The tentacle deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage as Void damage.";
		
		
		// Appends only the bonus gained at the next rank, so nothing extra appears at 0 or 3
		// points.
		if (PointsInvested() == 1)
			menutext += "\n" + _rankTwoText
				+ lC + "The tentacle adapts to deal elemental damage of the target's lowest resistance." + lCe;
		
		if (PointsInvested() == 2)
			menutext += "\n" + _rankThreeText
				+ lC + "The tentacle Corrupts the target when it spawns." + lCe;

		return menutext;

	}


	public override int GetSummonTuCost() 
	{
		// Scales the caster weapon's TU cost by summonAtkSpeed and snaps it to a multiple of 5.
		// For example, 40 becomes 40/5 = 8, then 8 * 0.5 = 4, then 4 * 5 = 20. The result is never
		// below 5.
		var summonCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * summonAtkSpeed) * 5);
	
		if (summonCost < 5)
			summonCost = 5;
        return summonCost;
    }

	override public int GetTooltip(FloatingTooltipController tooltip)
	{
		// Re-fetched on every call; RequirementsAreMet reuses this cached component when it is
		// set.
		voidEnergyEffect = GetVoidEnergy(_caster);
		ve = voidEnergyEffect.GetVoidEnergy();
		
		
		// Stored in the field because DeployTentacle later derives the summon's TU from it.
		tuCost = GetTuCost();
		
		CalculateDamageRange(_dmgMod);
		
		hC = GetHitChance();
		
		var hitString = GetHitString(hC);
		
		
		tooltip.text_hit.text = hitString;
		
		tooltip.text_title.text = _name;

		// Damage text is filled in only when the caster can afford the cost.
		if (ve >= voidCost)
		{
			tooltip.text_special.text = "Summon a tentacle to attack ";

			if (PointsInvested() >= 3)
				tooltip.text_special.text += "and Corrupt ";

			tooltip.text_special.text += "the target for " + _duration + " turns.";
			
			tooltip.SetDamageHeader("DAMAGE PER TURN");
			
			tooltip.text_damage.text = Mathf.Round(dmgMin)+ " - " + Mathf.Round(dmgMax);
		}
		
		tooltip.ShowVoidCost(voidCost);

		tooltip.text_TU.text = tuCost + " Time Units";
		
		
		tooltipCreated = tooltip;
		
		// A target that already carries the tentacle marker makes the ability fail, which matches
		// the check in RequirementsAreMet.
		var effects = _target.gameObject.GetComponents<Effect>();
		
		foreach (Effect ef in effects)
		{
			if (ef)
			{
				if (ef.internal_name == "VP_TENTACLE")
				{
					AbilityFail("Target is already harassed by a tentacle");
					break;
				}	
			}
		}
		
		
		if (ve < voidCost)
			AbilityFail(_useReqMetText);

		CombatTargetingScript.CreateElipse(_target, true);
		
		return tuCost;
	}
	
	
	override public bool RequirementsAreMet(Character caster, Character target)
	{
		if (!voidEnergyEffect)
			voidEnergyEffect = GetVoidEnergy(caster);
		
		ve = voidEnergyEffect.GetVoidEnergy();
		
		// Returns false when energy is short or any effect on the target is named "VP_TENTACLE".
		if (ve >= voidCost)
		{
			var effects = target.gameObject.GetComponents<Effect>();
			
			foreach (Effect ef in effects)
			{
				if (ef)
				{
					if (ef.internal_name == "VP_TENTACLE")
					{
						return false;
					}	
				}
			}
			
			return true;
		}
		
		return false;
	}

	private PASSIVE_Misery MISERY;
	private int daze = 50;
	public override IEnumerator Execute () 
	{
		DoChromaEffect();

		
		if (!MISERY)
			MISERY = _caster.gameObject.GetComponent<PASSIVE_Misery>();
		
		DoShout();
		PlaySound("event:/abilities/void_psyker/cthulic_invocation");
		
		yield return new WaitForSeconds(1);
		// DeployTentacle runs as its own coroutine, so Complete is called without waiting for the
		// tentacle's HP to be set.
		StartCoroutine(DeployTentacle());
		
		Complete(0.5f);
	}


	public virtual IEnumerator DeployTentacle()
	{
		PlaySound("event:/abilities/void_psyker/cosmic_tent_in");
		voidEnergyEffect.SM_LoseVoidEnergy(voidCost);
		
		
		tentacleDeployed = true;

		
		// Depends on tuCost from GetTooltip. If GetTooltip never ran, tuCost is -1, which gives 4,
		// and the clamp raises that to 5.
		var summonTu = tuCost + 5;
		
		if (summonTu < 5)
			summonTu = 5;
		

		
		// Only the first marker found is removed before the new one is added.
		var es = _target.gameObject.GetComponents<Effect>();
		
		
		foreach (Effect ef in es)
		{
			if (ef)
			{
				if (ef.internal_name == "VP_TENTACLE")
				{
					ef.RemoveEffect();
					break;
				}	
			}
		}
		
		
		// This persistent marker is what the requirement and tooltip checks look for and what
		// TentacleEnded removes.
		var inf = _target.gameObject.AddComponent<Effect>();
		inf.isPersistent = true; inf.internal_name = "VP_TENTACLE";
		
		// Spawns 0.5 units along x from the target, the same place where the spawn effect appears.
		var tentacle = CombatManagerScript.AddNpc(p_tentacle, summonTu, true, _target.gameObject.transform.position + new Vector3(0.5f, 0, 0), true);


		if (p_spawn)
			Instantiate(p_spawn, _target.gameObject.transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);
		
		
		tentacle.gameObject.GetComponent<MobCombatAnimController>().Init(tentacle);
		
		var angles = tentacle.gameObject.transform.localEulerAngles;
		// Turns the tentacle 180 degrees around y after its animation controller is initialised.
		angles.y = 180;
		tentacle.gameObject.transform.localEulerAngles = angles;
		
		
		var effect = tentacle.gameObject.GetComponent<EFFECT_Summoned>();
		
		effect.display_name = "Summoned";
		effect.display_nameShort = "Summoned";

		
		// Reuses the prefab's attack component if present and adds one otherwise, then binds it to
		// the caster, weapon, locked target and this ability.
		tentacleAttack = tentacle.gameObject.GetComponent<NPCA_Attack_Tentacle>();
		
		if (!tentacleAttack)
			tentacleAttack = tentacle.gameObject.AddComponent<NPCA_Attack_Tentacle>();
		
		tentacleAttack._master = _caster;
		tentacleAttack._masterWeapon = _caster.Inventory.GetWeapon();
		
		tentacleAttack.enabled = true;
		
		tentacleAttack._tuCost = GetSummonTuCost();
		tentacleAttack.targetLock = _target;
		tentacleAttack.reference = this;
		tentacleAttack._casterWeapon = _casterWeapon;
		
		if (MISERY)
			tentacleAttack.MISERY = MISERY;

		tentacleAttack.level = PointsInvested();
		
	
		// The AI gets the duration and a back reference to this ability and the caster.
		constructAi = tentacle.gameObject.GetComponent<AI_Engineer_Construct>();
		
		if (!constructAi)
			constructAi = tentacle.gameObject.AddComponent<AI_Engineer_Construct>();
		
		constructAi.Duration = _duration;
		constructAi.tentacleAbility_reference = this;
		constructAi.master = _caster;
		
		
		
		// At rank three the target flinches and is corrupted as the tentacle spawns.
		if (PointsInvested() >= 3)
		{
			_target.DoFlinch();
			ApplyCorrupt(_target, tentacle);
		}
		
		// HP is set one frame after spawning. For example, a caster with 200 max HP at rank two
		// gives (int)(200 * 0.25) = 50 HP, and the int cast truncates any fraction.
		yield return null;
		
		tentacle.hP_max = (int)(_caster.hP_max * _constructHp);
		tentacle.hP_current = tentacle.hP_max;
		tentacle.UpdateTab();

	}


	public virtual void TentacleEnded(Character t)
	{
		// A null target skips marker removal, but the exit sound still plays.
		if (t)
		{
			var effects = t.gameObject.GetComponents<Effect>();
		
			foreach (Effect ef in effects)
			{
				if (ef)
				{
					if (ef.internal_name == "VP_TENTACLE")
					{
						ef.RemoveEffect();
						break;
					}	
				}
			}
		}
		
		PlaySound("event:/abilities/void_psyker/cosmic_tent_out");
	}
	
	public override void CombatStart()
	{
		// Resets the flag at combat start so a tentacle from an earlier fight does not count as
		// deployed.
		tentacleDeployed = false;
	}
	
	public override void ConstructEnded()
	{
		tentacleDeployed = false;
	}

}
