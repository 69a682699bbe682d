/*
 * Implements a charge-based summon: crits reported through CritScored build up charges to a
 * rank-dependent threshold, and once full, Execute plays effects, spawns a spirit NPC sized from
 * the caster's max HP, and attaches EFFECT_RageSpirit to both caster and spirit. CombatStart finds
 * the ForcePsyker among the players and links its PASSIVE_ForceEnergy back to this ability through
 * MR. Rage later divides the caster effect's accumulated dmg across all targets and removes that
 * effect. ConstructEnded clears spiritIsActive, which, with charges, gates RequirementsAreMet and
 * the tooltip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_ManifestRage : Ability
{
	/// <summary>
	/// Fetched from the caster in CombatStart, GetTooltip or RequirementsAreMet; at rank 2 and up
	/// it receives Force Energy in Execute and Rage.
	/// </summary>
	private PASSIVE_ForceEnergy forceEnergyEffect;
	private float _tuPos = 1f;
	private Character spirit;
	public AI_Engineer_Construct spiritAi;

	/// <summary>
	/// Fraction of the caster's hP_max given to the spirit; at rank 3 (0.20) a caster with 200 max
	/// HP yields a 40 HP spirit.
	/// </summary>
	private float spiritHp;
	/// <summary>
	/// Set true in Execute and false in CombatStart and ConstructEnded; while true the ability
	/// cannot be used again.
	/// </summary>
	private bool spiritIsActive;
	public int regen = 25;
	public int regenAlso = 25;
	public GameObject p_summon;
	public GameObject npc_spirit;
	public Sprite p_male;
	public Sprite p_female;

	private float tuPos = 1f;
	/// <summary>
	/// Raised by CritScored, capped at chargesNeeded, and reset to zero only at the end of Execute.
	/// </summary>
	private int charges = 0;
	private int chargesNeeded = 100;
	private float critBoost = 1f;
	private float vulnerable = 0.25f;
	private bool isChromaing = false;

	public override void Init()
	{	
		_name = "Manifest Rage";        
        _tuMod = 0.25f;
        
        _abilityCanCrit = false;
        
        SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Ranks 0 and 1 share values, and point totals above 3 match no case and keep the previous
	/// stats; regenAlso and vulnerable are not set here and keep their field values.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			case 0:
			case 1:
				spiritHp = 0.10f;
				tuPos = 1f;
				chargesNeeded = 100;
				regen = 35;
				critBoost = 0.30f;
			break;
			
			case 2:
				spiritHp = 0.15f;
				tuPos = 1.5f;
				chargesNeeded = 75;
				regen = 35;
				critBoost = 0.30f;
			break;
			
			case 3:
				spiritHp = 0.20f;
				tuPos = 2f;
				chargesNeeded = 50;
				regen = 50;
				critBoost = 0.50f;
			break;
		}
		
		// Built after the switch so the text shows the charge count for the current rank.
		_useReqMetText = "Requires " + chargesNeeded + " charges. Score crits for great justice!";
	}

	public override void CombatStart()
	{		
		bool e = true;
		spiritIsActive = false;
	
		// Returning here happens before _caster is nulled, so an unranked ability keeps whatever
		// caster it had.
		if(PointsInvested() <= 0)
			return;
		
		if(CombatManagerScript == null)
			CombatManagerScript = CombatManager.GetInstance();
		
		_caster = null;		
		
		if(CombatManagerScript)
		{
			// Takes the first non-null player whose class is ForcePsyker; whether it is alive is
			// checked only afterwards.
			foreach(Character p in CombatManagerScript.GetPlayerArray())
				if(p && (p as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.ForcePsyker)
				{
					_caster = p;
					break;
				}
		}
		
		if(_caster && _caster.GetIsAlive() == e)
		{
			forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
			// Gives the passive a reference back to this ability.
			forceEnergyEffect.MR = this;
		}
	}

	/// <summary>
	/// Each call adds one charge; at rank 2 (75 needed), 80 crits still leave charges at 75.
	/// </summary>
	public virtual void CritScored()
	{
		if(PointsInvested() <= 0)
			return;
		
		charges += 1;
		charges = Mathf.Clamp(charges, 0, chargesNeeded);
	}

	public override string GetDescriptiveText()
	{
		string returnText = string.Empty;
		
		returnText = "Score crits to charge this ability. At " + lC + chargesNeeded + lCe + " charges, activate to create a manifestation of your rage which gains damage when you deal damage.";
        returnText += "\n\nThe manifestation explodes when destroyed, splitting damage between all foes.";
        		
		if(PointsInvested() >= 2)
		{
			returnText += "\n\nGenerate " + oC + regen + lCe + " " + forceWord + " and boost your crit chance " + lC + Mathf.Round(critBoost * 100) + "%" + lCe + " for 1 turn when you " + _name;
			
			if(PointsInvested() >= 3)
				returnText += " and gain " + oC + regenAlso + lCe + " " + forceWord + " on explosion. ";
			else
				returnText += ".";
		
			if(PointsInvested() >= 3 )
				returnText += "\n\nTargets crit by the explosion are made " + vulnerableWord + ", boosting damage taken " + lC + Mathf.Round(vulnerable * 100) + "%"+ lCe + " for 1 turn.";
		}
		
		return returnText;
	}
	
	public override string GetMenuText()
	{
		string returnText = GetDescriptiveText();
		
		if(PointsInvested() < 1)
			returnText += "\n" + _rankTwoTextPreview + lG + "On use, generate " + regen + " Force Energy and boost your crit chance " + Mathf.Round(critBoost * 100) + "% for 1 turn." + lCe;
		
		if(PointsInvested() < 2 )
			returnText += "\n" + _rankThreeTextPreview + lG + "Generate " + regenAlso + " Force Energy when the manifestation explodes and critically hit targets are made Vulnerable." + lCe;

		return returnText;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string returnText = string.Empty;
		
		returnText += lC + chargesNeeded + lCe + " charges needed to manifest.";

		if(PointsInvested() >= 2)
		{
			returnText += "Generate " + oC + regen + lCe + " " + forceWord + " and boost your crit chance " + lC + Mathf.Round(critBoost * 100) + "%" + lCe + " for 1 turn when you " + _name + ".";
		}
		
		if(PointsInvested() == 1)
		returnText += "\n" + _rankTwoText + lC + "On use, generate " + regen + " Force Energy and boost your crit chance " + Mathf.Round(critBoost * 100) + "% for 1 turn." + lCe;
		
		if(PointsInvested() == 2 )
			returnText += "\n" + _rankThreeText + lC + "Generate " + regenAlso + " Force Energy when the manifestation explodes and critically hit targets are made Vulnerable." + lCe;
	
		return returnText;
	}

	public override int GetTuCost() 
	{
		// With TUCost 40 and _tuMod 0.25: 40 / 5 = 8, times 0.25 = 2, rounded and times 5 = 10,
		// plus _casterTuMod; results below 5 become 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		
		if(cost < 5)
			cost = 5;
			
		return cost;
	}
	
	public override int GetSummonCost()
	{
		// Same formula scaled by the rank's tuPos, plus 5; TUCost 40 at tuPos 1.5 gives 60 + 5 =
		// 65 when _casterTuMod is 0. The result is passed to AddNpc.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * tuPos) * 5 + _casterTuMod);
		
		cost += 5;
		if(cost < 5)
			cost = 5;
			
		return cost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool b = true;

		// Relies on _caster having been set by CombatStart.
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		
		int cost = -1;
				
		cost = GetTuCost();

		if (charges >= chargesNeeded)
			tooltip.text_special.text = "Manifest your rage to gain damage and then explode on its turn or when destroyed.";

		tooltip.text_TU.text = cost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = charges.ToString() + " / " + chargesNeeded.ToString();
		tooltip.SetDamageHeader("CHARGES");

		tooltipCreated = tooltip;

		// Both checks run independently, so AbilityFail can be called twice for one tooltip.
		if(charges < chargesNeeded)
			AbilityFail("Requires " + chargesNeeded + " charges. Score crits for great justice!");

		
		if (spiritIsActive == b)
			AbilityFail(_name + " is already active. ");
				
		return cost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool b = true;

		if(!forceEnergyEffect)
			forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		
		// Same two conditions the tooltip reports: full charges and no spirit already active.
		if (charges < chargesNeeded || spiritIsActive == b)
			return false; 
		else return true;
	}
	
	private IEnumerator ChromaLoop()
	{
		// Repeats the chroma effect until Execute clears isChromaing at its end.
		while(isChromaing)
		{
			DoChromaEffect();
			yield return new WaitForSeconds(0.01f);
		}
	}

	public override IEnumerator Execute() 
	{
		isChromaing = true;
		StartCoroutine(ChromaLoop());
		
		PlaySound("event:/abilities/force_psyker/manifest_rage");

		// Marked active before the three-second wait, so RequirementsAreMet refuses a second cast
		// during it.
		spiritIsActive = true;
		
		if(PointsInvested() >= 2 && forceEnergyEffect)
			forceEnergyEffect.SM_AddForceEnergy(regen);

		DoAttackParticle();

		yield return new WaitForSeconds(3);

		
		spirit = CombatManagerScript.AddNpc(npc_spirit, GetSummonCost(), false);
		spirit.gameObject.name = "Raaaaage!";
        
	    if ( _caster.Gender == "Female" )
	        spirit.GetBattleIcon().portrait.sprite = p_female;
	    else
	        spirit.GetBattleIcon().portrait.sprite = p_male;
    
	    // Only the caster's effect gets critBoost (rank 2 and up) and an Init call; the spirit's
	    // effect below gets neither.
	    EFFECT_RageSpirit raageff = _caster.gameObject.AddComponent<EFFECT_RageSpirit>();
		raageff.caster = _caster;
		raageff.target = _caster;
		if(PointsInvested() >= 2)
			raageff.critBoost = critBoost;		
		raageff.reference = this;
		raageff.Init();
		


		raageff = spirit.gameObject.AddComponent<EFFECT_RageSpirit>();
		raageff.caster = _caster;
		raageff.target = spirit;
		raageff.reference = this;

		yield return null;

	    // Set after yielding one frame, following the component additions.
	    spirit.hP_max = (int)Mathf.Round(_caster.hP_max * spiritHp);
	    spirit.hP_current = spirit.hP_max;
	    spirit.UpdateTab();
	    
	    // The AI gets the caster and this ability as back-references.
	    spiritAi = spirit.gameObject.GetComponent<AI_Engineer_Construct>();
		spiritAi.master = _caster;
		spiritAi.rage_reference = this;
		Complete(0.4f);
		
		isChromaing = false;
		charges = 0;
	}

	/// <summary>
	/// Does nothing unless the caster still has its EFFECT_RageSpirit. TargetAllMobs fills _targets
	/// and dmg is divided evenly, so 90 damage over 3 targets deals 30 each. When the share is zero
	/// or less, no one is hit and no energy is added, but the effect is still removed.
	/// </summary>
	public virtual void Rage()
	{
		Ability_ManifestRage Ability_ManifestRage_this = this;

		if(_caster)
		{				
			PlaySound("event:/abilities/force_psyker/manifest_rage");
			
			EFFECT_RageSpirit raageff = _caster.gameObject.GetComponent<EFFECT_RageSpirit>();
	
			if(raageff)
			{
				TargetAllMobs(true);
				
				float splitDamage = raageff.dmg / _targets.Count;
			
				if(!(splitDamage <= 0))
				{
					if(PointsInvested() >= 2 && forceEnergyEffect)
						forceEnergyEffect.SM_AddForceEnergy(regenAlso);
						
					Ability_ManifestRage_this.DoAttackParticle();
					DoScreenShake(0.03f, 1);

					foreach(Character c in _targets)
					{
						if(c && InflictDamage(c, _caster, splitDamage, true, true, true))
						{
							// At rank 3, Vulnerable is applied only when InflictDamage returned
							// true and the target survived.
							if(PointsInvested() >= 3 && c.GetIsAlive())
								ApplyVulnerable(c, _caster, vulnerable);
						}
					}
				}
				
				raageff.RemoveEffect();
			}
		}
	}
			
	private void DoAttackParticle()
	{
		// Spawned at a fixed world position, not at the caster.
		GameObject particle = Instantiate<GameObject>(p_summon, new Vector3(0, 0.5f, 2), Quaternion.identity);
	}

	public override void ConstructEnded()
	{
		// Lets the ability be used again once its charges refill.
		spiritIsActive = false;
	}
	
	
}
