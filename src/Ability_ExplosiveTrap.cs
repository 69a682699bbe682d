/*
 * Implements a placeable trap. Execute attaches an effect to the caster, rolls the explosion
 * damage once, and adds a trigger component to every mob present, while MobAdded gives mobs that
 * join later their own trigger. Each untripped turn, TrapNotTripped raises every trigger's chance.
 * TripTheTrap removes all triggers and runs the effect's explosion coroutine. TargetHit resolves
 * the blast on one target, or through AoeAttack on its slot neighbours from rank 2, and adds Burn
 * from rank 3. The shared trapActive flag blocks a second trap until the first trips or combat
 * starts or ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

[System.Serializable]
public class Ability_ExplosiveTrap : Ability
{
	/// <summary>
	/// Multipliers on weapon damage, set per rank by SetLeveledStats, so rank 3 deals 150–200%
	/// before any trap-card bonus.
	/// </summary>
	private float _dmgModMin;
	private float _dmgModMax;
	private float _tuPenaltyMin;
	private float _tuPenaltyMax;
	
	/// <summary>
	/// True from the moment Execute attaches the effect until TripTheTrap, CombatStart or
	/// SM_CombatOver clears it. While true, RequirementsAreMet fails and MobAdded attaches
	/// triggers.
	/// </summary>
	private bool trapActive;
	
	private string _trapSetErrorText;
	
	//Trap Changes
	private int BaseTriggerChance = 20;
	private int TriggerChanceIncrease = 20;
	
	private GameObject trapParticle;

	/// <summary>
	/// Component on the caster that holds the damage rolled in Execute and performs the explosion
	/// when tripped.
	/// </summary>
	private EFFECT_ExplosiveTrap effect;
	
	private float _dmgBoost = 0.2f;
	
	/// <summary>
	/// Triggers created by the current placement. Execute replaces the list, so TripTheTrap and
	/// TrapNotTripped only reach triggers of the latest trap.
	/// </summary>
	private List<EFFECT_Trigger_ExplosiveTrap> myTrapTriggers = new List<EFFECT_Trigger_ExplosiveTrap>();

	private int confuseDuration = 2;
	
	/// <summary>
	/// Set by TriggerTrapCard and cleared at the end of Execute. While set, Execute raises
	/// Override_IgnoreComplete before calling Complete.
	/// </summary>
	public bool TrapCard;
	
	/// <summary>
	/// Fraction of the rolled damage dealt to each adjacent target from rank 2.
	/// </summary>
	private float adjDmg = 0.5f;
	
	public GameObject p;

	public Ability_ExplosiveTrap()
	{
		// _name may still be unset here, so Init rebuilds this text after assigning the name.
		_trapSetErrorText = "Maximum of 1 active " + _name;
	}

	/// <summary>
	/// Places the trap outside a normal cast, with no target, by running the same Execute
	/// coroutine.
	/// </summary>
	public override void TriggerTrapCard(Character c)
	{
		TrapCard = true;
		SetCasterAndTarget(c, null);
		_caster = c;
		StartCoroutine(Execute());
	}
	
	public override void CombatStart()
	{
		trapActive = false;
	}
	
	public override void Init()
	{
		_name = "Volatile Trap";
		
		_useReqMetText = "Maximum of 1 active " + _name;
		_trapSetErrorText = "Maximum of 1 active " + _name;
		
		_tuMod = 1f;
		
		// Rank-dependent fields stay at their initialisers until this call runs.
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Ranks 0 and 1 share the same values. Any points value outside 0–3 leaves every field as it
	/// was.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			case 0:
			{
				_dmgModMin = 0.75f;
				_dmgModMax = 1f;
				_tuPenaltyMin = 0.1f;
				_tuPenaltyMax = 0.5f;
				
				TriggerChanceIncrease = 20;
				
				adjDmg = 0.3f;
				break;
			}
			case 1:
			{
				_dmgModMin = 0.75f;
				_dmgModMax = 1f;
				_tuPenaltyMin = 0.1f;
				_tuPenaltyMax = 0.5f;
				
				TriggerChanceIncrease = 20;
				
				adjDmg = 0.3f;
				break;
			}
			case 2:
			{
				_dmgModMin = 1f;
				_dmgModMax = 1.5f;
				_tuPenaltyMin = 0.3f;
				_tuPenaltyMax = 1f;
				
				TriggerChanceIncrease = 25;
				
				adjDmg = 0.3f;
				break;
			}
			case 3:
			{
				_dmgModMin = 1.5f;
				_dmgModMax = 2f;
				_tuPenaltyMin = 0.5f;
				_tuPenaltyMax = 1.5f;
				
				TriggerChanceIncrease = 30;
				
				adjDmg = 0.5f;
				break;
			}
		}
	}

	/// <summary>
	/// Percentages are (modifier + trap-card damage) × 100. At rank 3 with no bonus this prints
	/// "150 - 200%".
	/// </summary>
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		
		text += "Place a Volatile Trap. ";
		
		// Only the starting chance is shown here. The per-turn increase is appended below.
		text += "When enemies act, there is a " + Mathf.Round(BaseTriggerChance) + "% chance to explode and deal " + lC + Mathf.Round((_dmgModMin + GetTrapCardDamage()) * 100) + " - " + (Mathf.Round((_dmgModMax + GetTrapCardDamage()) * 100)) + "%" + lCe + " weapon damage to the target";
		
		if(PointsInvested() < 2)
		{
			text += ".";
		}
		else
		{
			text += " and " + lC + Mathf.Round(adjDmg * 100) + "%" + lCe + " damage to adjacent targets.";
		}
		
		text += "\n\nThe explosion chance increases " + lC + Mathf.Round(TriggerChanceIncrease) + "%" + lCe + " each turn";
		
		if(PointsInvested() < 3)
		{
			text += ".";
		}
		else
		{
			text += " and will " + burnWord + " the target for " + lC + Mathf.Round(burnDmg * 100) + "%" + lCe + " damage over " + burnDmgDuration + " turns.";
		}
		
		return text;
	}

    /// <summary>
    /// Appends previews of the adjacent-damage line below 1 point and of the Burn line below 2
    /// points.
    /// </summary>
    public override string GetMenuText()
    {
        string text = GetDescriptiveText();

        if (PointsInvested() < 1)
        {
            text +=
                "\n" + _rankTwoTextPreview + lG +
                "Damage adjacent targets for " + Mathf.Round(adjDmg * 100) + "% damage." + lCe;
        }

        if (PointsInvested() < 2)
        {
            text +=
                "\n" + _rankThreeTextPreview + lG +
                "Burn the target for " + Mathf.Round(burnDmg * 100) + "% damage over " +
                burnDmgDuration + " turns." + lCe;
        }

        return text;
    }

    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;

        text +=
            "Deal " + lC + Mathf.Round((_dmgModMin + GetTrapCardDamage()) * 100) +
            " - " + (Mathf.Round((_dmgModMax + GetTrapCardDamage()) * 100)) + "% " + lCe +
            "weapon damage";

        if (PointsInvested() >= 2)
        {
            text +=
                " to the primary target and " + lC + Mathf.Round(adjDmg * 100) +
                "%" + lCe + " damage to adjacent targets. ";
        }
        else
        {
            text += ".";
        }
        
        text +=
            "Explosion chance increases " + lC + Mathf.Round(TriggerChanceIncrease) +
            "%" + lCe + " each turn.";


        // Only the line for the very next rank is added: adjacent damage at 1 point, Burn at 2.
        if (PointsInvested() == 1)
        {
            text +=
                "\n" + _rankTwoText + lC + "Damage adjacent targets for " +
                Mathf.Round(adjDmg * 100) + "% damage." + lCe;
        }
        
        if (PointsInvested() == 2)
        {
            text +=
                "\n" + _rankThreeText + lC + "Burn the target for " +
                Mathf.Round(burnDmg * 100) + "% damage over " + burnDmgDuration + " turns." + lCe;
        }

        return text;
    }
	
	/// <summary>
	/// Divides the weapon's TU cost by 5, scales it, rounds it, and multiplies it back by 5 before
	/// adding the caster modifier. A weapon cost of 40 with _tuMod 1 gives 40 + _casterTuMod, and
	/// results below 5 are raised to 5.
	/// </summary>
	public override int GetTuCost()
	{
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + (_casterTuMod));
        
        if (tuCost < 5)
        {
            tuCost = 5;
        }

        return tuCost;
	}

    /// <summary>
    /// Uses the same rounding to steps of 5 as GetTuCost. A weapon cost of 40 with penalty 0.5
    /// gives 8 × 0.5 = 4, so 20 TU.
    /// </summary>
    public override int GetTuPenalty(float tuPenalty)
    {
        int tu = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * tuPenalty) * 5);

        if (tu < 5)
        {
            tu = 5;
        }
        
        return tu;
    }
	
	/// <summary>
	/// Mirrors Execute's damage formula but shows the min–max range instead of rolling. Returns the
	/// TU cost and flags the ability as failed while a trap is already set.
	/// </summary>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int count = -1;
		bool GOGOGADGET = true;

		count = GetTuCost();          
        
        // Reset first so a trap-card boost from an earlier call does not linger when the card has
        // no points.
        _hitMod = 0;
        
        if(IsTrapCard())
        {
            if(IsTrapCard().PointsInvested() >= 1)
            {
                _hitMod = IsTrapCard().expTrap;
            }
        }
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
        
        // Weapon damage of 10–20 at rank 3 with no bonus becomes 15–40 here.
        dmgMin *= ((_dmgModMin) + GetTrapCardDamage());
        dmgMax *= ((_dmgModMax) + GetTrapCardDamage());
        
		// The caster modifier adds a fraction of the value, so 0.1 turns 15–40 into 16.5–44.
		dmgMin += (dmgMin * _casterDmgMod);
		dmgMax += (dmgMax * _casterDmgMod);
        
        _critChanceMod = GetTrapCardCrit();

        hC = GetHitChance();
        string hitS = GetHitString(hC);
		
        tooltip.text_TU.text = count.ToString() + " Time Units";
		tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
        tooltip.text_hit.text = hitS;
        
        if(PointsInvested() < 3)
        {
            tooltip.text_special.text = "Set a trap to damage the enemy that triggers it.";
        }
        else
        {
            tooltip.text_special.text = "Set a trap to damage and Burn the enemy that triggers it.";
        }
        
        if(PointsInvested() >= 2)
		{
            tooltip.text_special.text += " Adjacent targets suffer " + Mathf.Round(adjDmg * 100) + "% damage.";
		}
        
        tooltipCreated = tooltip;
        
		if(trapActive == GOGOGADGET)
		{
			AbilityFail(_trapSetErrorText);
        }
        
		return count;
	}
	
	/// <summary>
	/// Ignores caster and target. The only requirement is that no trap of this ability is active.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool GOGOGADGET = true;
		bool isMet;
		
		if(trapActive == GOGOGADGET)
		{
			isMet = false;
		}
		else
		{
			isMet = true;
		}

		return isMet;
	}

    /// <summary>
    /// Exits silently when the target is missing or dead or the caster is missing. The damage comes
    /// from the caller, not from a new roll.
    /// </summary>
    public virtual void TargetHit(Character target, float damage)
    {
        bool GOGOGADGET = true;
        
        Ability_ExplosiveTrap ab = this;

        if(!target)
        {
            return;
        }
        
        if(!target.GetIsAlive())
        {
            return;
        }
        
        if(!_caster)
        {
            return;
        }
        
        _target = target;
        
        // From rank 2, AoeAttack handles the hit checks, damage and Burn for the target and its
        // neighbours.
        if(PointsInvested() >= 2)
        {
            ab.AoeAttack(damage);
        }
        else
        {
            SetCasterAndTarget(_caster, target);

            // The trap-card hit bonus is applied only on this single-target path.
            _hitMod = 0;
            
            if(IsTrapCard())
            {
                if(IsTrapCard().PointsInvested() >= 1)
                {
                    _hitMod = IsTrapCard().expTrap;
                    
                    Debug.Log("Trap card boosted _hitMod to " + _hitMod);
                }
            }
            
            if (CombatManagerScript.HitCheck(_caster, _target, 0) == GOGOGADGET)
            {
                InflictDamage(_target, _caster, damage, true, true, true);
				
				if(PointsInvested() >= 3)
				{
					// Burn per turn is the rounded total divided by the duration. Damage 30 with
					// burnDmg 0.5 over 3 turns gives 15 / 3 = 5 per turn.
					ApplyBurn(_target, _caster, Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
				}
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
            }
        }
    }
    
	/// <summary>
	/// Gives a mob that joins mid-combat a fresh trigger at the base chance, but only while a trap
	/// is active.
	/// </summary>
	public override void MobAdded(Character m)
	{
		if(trapActive == true)
		{	
			// Fetches the combat manager when it has not been set yet, since this can run before
			// any Execute.
			if(!CombatManagerScript)
			{
				CombatManagerScript = CombatManager.GetInstance();
			}
			
			EFFECT_Trigger_ExplosiveTrap trigger = m.gameObject.AddComponent<EFFECT_Trigger_ExplosiveTrap>();
		
			trigger.triggerChance = BaseTriggerChance;
			trigger.target = m;
			trigger.reference = this;
			
			myTrapTriggers.Add(trigger);
		}
	}

	/// <summary>
	/// Registers for mob additions, plays the set sound and particle, then waits one second.
	/// trapActive is only set after this wait.
	/// </summary>
	public override IEnumerator Execute()
	{      
        CombatManagerScript.AddMobAddListener(this);
		
		PlaySound("event:/abilities/smuggler/explosive_trap_set");

		DoAttackParticle();
		
		yield return new WaitForSeconds(1);
		
		effect = _caster.gameObject.AddComponent<EFFECT_ExplosiveTrap>();

		trapActive = true;
		
		effect.reference = this;
		
		// A fresh list, so triggers from an earlier placement are no longer raised or removed by
		// this ability.
		myTrapTriggers = new List<EFFECT_Trigger_ExplosiveTrap>();
		
		Character[] mobs = CombatManagerScript.GetMobArray();
		
		EFFECT_Trigger_ExplosiveTrap trigger = null;
		
		foreach(Character mob in mobs)
		{
			// Null entries in the mob array are skipped.
			if(mob)
			{
				trigger = mob.gameObject.AddComponent<EFFECT_Trigger_ExplosiveTrap>();
			
				trigger.triggerChance = BaseTriggerChance;
				trigger.target = mob;
				trigger.caster = _caster;
				
				trigger.reference = this;
				
				myTrapTriggers.Add(trigger);
			}
		}
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

        // Two independent rolls multiply together. Weapon 10–20 rolling 16, times a modifier roll
        // of 1.2, gives 19.2; a _casterDmgMod of 0.1 makes it 21.12, stored as 22.
        float damage = Random.Range(dmgMin, dmgMax);
        damage = Random.Range(_dmgModMin + GetTrapCardDamage(), _dmgModMax + GetTrapCardDamage()) * damage;
        damage += damage * _casterDmgMod;

		// The explosion damage is fixed here at placement time, not when the trap trips.
		effect._dmg = Mathf.Ceil(damage);
		
		_critChanceMod = GetTrapCardCrit();
		
		effect.caster = _caster;
		
		effect.trapParticle = trapParticle;


        if(TrapCard)
        {
            Override_IgnoreComplete = true;
        }
        
        // The trap is recorded as deployed before completion is signalled with a 0.5 delay.
        DeployedTrap();
		
		Complete(0.5f);
        
        // Cleared last so the next normal cast does not inherit the trap-card override.
        TrapCard = false;
	}
    
    /// <summary>
    /// Removes every trigger before exploding, so no other mob can trip the same trap again.
    /// Clearing trapActive then allows a new placement.
    /// </summary>
    public override void TripTheTrap(Character target)
    {
		foreach(EFFECT_Trigger_ExplosiveTrap trigger in myTrapTriggers)
		{
			if(trigger)
			{
				trigger.RemoveEffect();
			}
		}
		
		
        PlaySound("event:/abilities/smuggler/explosive_trap_xpl");

		DoChromaEffect();

		if(effect)
		{	
        	// The effect may already be gone, for example after SM_CombatOver destroyed it, so the
        	// explosion only runs if it still exists.
        	StartCoroutine(effect.TripTheTrap(target));
		}
		
		trapActive = false;
		
        DoScreenShake(0.03f, 1);
    }


	public override void DoAttackParticle()
	{
		// Spawned at a fixed spot and parented under the object named "BattleBox". A local x scale
		// of -1 mirrors it horizontally.
		trapParticle = Instantiate(p, new Vector3(-0.1f, 0f, 1.1f), Quaternion.identity);
		
		trapParticle.transform.parent = GameObject.Find("BattleBox").transform;
		
		Vector3 scale = trapParticle.transform.localScale;
		scale.x = -1;
		trapParticle.transform.localScale = scale;
	}

    
    /// <summary>
    /// The chance argument is not used. Each surviving trigger gains TriggerChanceIncrease,
    /// independent of the others.
    /// </summary>
    public override void TrapNotTripped(int chance)
    {
		foreach(EFFECT_Trigger_ExplosiveTrap trigger in myTrapTriggers)
		{
			if(trigger)
			{
				trigger.triggerChance += TriggerChanceIncrease;
			}
		}
    }
	
	public override void SM_CombatOver()
	{
		base.SM_CombatOver();
		
		if(effect)
		{
			Destroy(effect);
		}
		
		trapActive = false;
	}
	
	/// <summary>
	/// The centre target takes the full damage, plus Burn from rank 3. Each living neighbour takes
	/// damage × adjDmg with no Burn, and each target gets its own hit check, so damage 30 with
	/// adjDmg 0.5 gives 15 per neighbour.
	/// </summary>
	private void AoeAttack(float damage)
    {
        bool GOGOGADGET = true;
		
        Ability_ExplosiveTrap ab = this;
        
        ab.CalculateSecondaryTargets();
        
        if(!_target)
        {
            return;
        }
        
        int i = _target.GetSlotId();
        
        // Dead neighbours are dropped so they are neither damaged nor shown a MISS.
        if((target_right != null) && !target_right.GetIsAlive())
        {
            target_right = null;
        }
        
        if((target_left != null) && !target_left.GetIsAlive())
        {
            target_left = null;
        }

        if (CombatManagerScript.HitCheck(_caster, target_center, 0) == GOGOGADGET)
        {
            InflictDamage(target_center, _caster, damage, true, true, true);
            
            if(PointsInvested() >= 3)
            {
                ApplyBurn(target_center, _caster, Mathf.Round(damage * burnDmg) / burnDmgDuration, burnDmgDuration);
            }
        }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
        }
        
        if(target_left != null)
        {
            if(CombatManagerScript.HitCheck(_caster, target_left, 0) == GOGOGADGET)
            {
                InflictDamage(target_left, _caster, (damage * adjDmg), true, true, true);
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
            }
        }
        
        if(target_right != null)
        {
            if(CombatManagerScript.HitCheck(_caster, target_right, 0) == GOGOGADGET)
            {
                InflictDamage(target_right, _caster, (damage * adjDmg), true, true, true);
            }
            else
            {
                CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
            }
        }
    }
    
    /// <summary>
    /// Filled by CalculateSecondaryTargets and read by AoeAttack.
    /// </summary>
    private Character target_center;
    private Character target_left;
    private Character target_right;
    
    /// <summary>
    /// Maps the target's slot id to its neighbours using m0–m4 after UpdateMobSlots. Slots 3 and 4
    /// get only one side, and any other slot id leaves both sides null.
    /// </summary>
    private void CalculateSecondaryTargets()
    {
        UpdateMobSlots();
        
        if(!_target)
        {
            return;
        }
        
        int i = _target.GetSlotId();
        
        target_center = _target;
        target_left = null;
        target_right = null;
        
        switch(i)
        {
            case 0:
            {
                target_right = m1;
                target_left = m2;
                break;
            }
            case 1:
            {
                target_right = m3;
                target_left = m0;
                break;
            }
            case 2:
            {
                target_right = m0;
                target_left = m4;
                break;
            }
            case 3:
            {
                target_left = m1;
                break;
            }
            case 4:
            {
                target_right = m2;
                break;
            }
        }
    }
}
