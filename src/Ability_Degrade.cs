using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
[System.Serializable]
public class Ability_Degrade : Ability
{
    private GameObject myParticle;

    // Declare leveled vars
    private float critBoostMin = 0.01f;
    private float critBoostMax = 0.01f;
    private float elementMin = 0.01f;
    private float elementMax = 0.02f;

    public override void Init ()
	{
        //Set ability name
        _name = "Degrade";

        // Set cooldown
        _cooldown = 5;

        // Set damage multiplier
        _dmgMod = 2;

        // Set turn unit modifier
        _tuMod = 0.25f;

        // Set duration
        _duration = 3;

        // Set text for leveled stats
        SetLeveledStats (PointsInvested ());
    }
	
	public override void SetLeveledStats (int points)
    {
        // Every rank sets damage and duration as well as the boost ranges, because Init assigns
        // _dmgMod and _duration only once before calling this.
        switch (points)
        {
            case 0:
            case 1:
                // Set crit boost
                critBoostMin = 0.01f;
                // Set crit boost
                critBoostMax = 0.01f;
                // Set element min
                elementMin = 0.01f;
                // Set element max
                elementMax = 0.02f;

                // Set damage multiplier
                _dmgMod = 2;
                // Set duration
                _duration = 3;
                break;
            case 2:
                // Set crit boost
                critBoostMin = 0.01f;
                // Set crit boost
                critBoostMax = 0.02f;
                // Set element min
                elementMin = 0.01f;
                // Set element max
                elementMax = 0.02f;

                // Set damage multiplier
                _dmgMod = 2.5f;
                // Set duration
                _duration = 4;
                break;
            case 3:
                // Set crit boost
                critBoostMin = 0.01f;
                // Set crit boost
                critBoostMax = 0.03f;
                // Set element min
                elementMin = 0.01f;
                // Set element max
                elementMax = 0.03f;

                // Set damage multiplier
                _dmgMod = 3;
                // Set duration
                _duration = 5;
                break;
        }
    }
	
	public override string GetDescriptiveText ()
	{
        // What does this ability do?
        string myText = string.Empty;

        // Append ability summary:
        myText += "Deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage and ";
		// Crit boost values are fractions shown as rounded whole percentages. The upper bound is
		// only printed from rank 2, when it differs from the minimum.
		myText += "degrade the target, permanently boosting critical damage taken and chance to be critically hit "+lC+Mathf.Round(critBoostMin*100)+"%"+lCe;
		if (PointsInvested () >= 2)
			myText += " - "+lC+Mathf.Round(critBoostMax*100)+"%"+lCe;
		myText += " each turn";
		
		if (PointsInvested () >= 2)
			myText += " and permanently decrease all elemental resistances "+lC+Mathf.Round(elementMin*100)+"%"+lCe+" - "+lC+Mathf.Round(elementMax*100)+"%"+lCe+".";
		else
			myText += ".";
		
		// Declare passive ability description for later use
		if (PointsInvested () >= 3)
			myText += "\n\nWhen the victim is infected by a virus, Degrade updates and increases duration by "+lC+"1"+lCe+" turn.";
		
		// _duration comes from the current rank, for example 3 turns at ranks 0 and 1 and 5 turns
		// at rank 3.
		myText += "\n\nDegrade has a "+lC+_duration + lCe+" turn duration.";
				
        // Return text
        return myText;
    }
	
	public override string GetMenuText()
	{
		// What does this ability do?
		string myText = GetDescriptiveText ();
		
		if (PointsInvested () < 1)
			myText += "\n"+_rankTwoTextPreview+lG+"Elemental resistances are also permanently decreased."+lCe;
			
		if (PointsInvested () < 2)
			myText += "\n"+_rankThreeTextPreview+lG+"When the victim is infected by a virus, Degrade immediately updates and increases its duration by 1 turn."+lCe;
		
		return myText;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		// What does this ability do?
		string myText = string.Empty;
		
		myText += "Deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage and ";
		// Unlike GetDescriptiveText, this always prints a min-max range, even when both ends are
		// equal.
		myText += "boost critical damage and chance to be crit "+lC+Mathf.Round(critBoostMin*100)+"% - "+Mathf.Round(critBoostMax*100)+"%"+lCe+" each turn.";
		
		if (PointsInvested () == 1)
			myText += "\n"+_rankTwoText+lC+"Elemental resistances are also permanently decreased."+lCe;
			
		if (PointsInvested () == 2)
			myText += "\n"+_rankThreeText+lC+"When the victim is infected by a virus, Degrade immediately updates and increases its duration by 1 turn."+lCe;
		
		// Return text
		return myText;
	}
	
	public override int GetTuCost ()
	{
		// Uses the same rounding as Cripple. The TU cost is a multiple of 5 before the caster
		// modifier and is floored at 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		return tuCost;
	}

    public override int GetTooltip (FloatingTooltipController tooltip)
	{
        int tuCost = -1;	// Declare -1 value instead of 0 since 0 is a legit TU cost

        // Get TU cost
        tuCost = GetTuCost ();
		
        // Get hit chance
        hC = GetHitChance ();
        // hC is stored on the ability before the hit label is built from it.
        string hitLable = GetHitString (hC);
		
        // Heavy-lifting on visual aspects of tooltip
        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_hit.text = hitLable;
		
		// Calculate damage
		CalculateDamageRange (_dmgMod);
		
		// Append damage range
		tooltip.text_damage.text = Mathf.Round (dmgMin) + " - " + Mathf.Round (dmgMax);
		
        tooltip.text_special.text = "Each turn, permanently increase crit damage";
		if (PointsInvested () >= 2)
			tooltip.text_special.text += ", decrease all elemental resistances,";
		tooltip.text_special.text += " and increase chance to be crit.";
		
        tooltipCreated = tooltip;

        // Check for use fail situations
        EFFECT_Degrade_Hacker checkDegrade = _target.gameObject.GetComponent<EFFECT_Degrade_Hacker>();
		// A target can carry only one Degrade. The tooltip flags the failure here, and
		// RequirementsAreMet enforces it.
		if (checkDegrade)	// Cannot target what is already degrade
            AbilityFail ("Target is already suffering Degrade");

        // Show indicator of character highlighted
        CombatTargetingScript.CreateElipse (_target, true);
		
        return tuCost;
    }
	
	public override bool RequirementsAreMet (Character caster, Character target)
	{
		if (!target)
			return false;
		
		// Blocks reuse while an EFFECT_Degrade_Hacker is present, because ApplyEffect adds a new
		// component instead of refreshing an existing one.
		EFFECT_Degrade_Hacker checkDegrade = target.gameObject.GetComponent<EFFECT_Degrade_Hacker>();
		bool metReqs;
        if (checkDegrade)
            metReqs = false;
		else
			metReqs = true;
		return metReqs;
	}
	
	public override IEnumerator Execute ()
	{
		// Call Chroma effect
		DoChromaEffect ();
		
		// Check if caster hits target
		bool isHit = CombatManagerScript.HitCheck (_caster, _target, _hitMod);
		
		//Particle effect
        CreateParticle (isHit);
		
		// Sound effect
		PlaySound ("event:/abilities/hacker/degrade", _target);
		
		// Wait on animation point
		yield return new WaitForSeconds (2);
		
		if (isHit == true) {
			//Calculate damage
			CalculateDamageRange (_dmgMod);
			// Generate random value between points
			float damage = Random.Range (dmgMin, dmgMax);
			//Apply damage
			InflictDamage (_target, _caster, damage, true, true, true);
			
			// The effect is applied only after damage. ApplyEffect skips a target that the hit has
			// killed.
			ApplyEffect (_target);
		} else {	// If hit check fails
			//Display miss
			CombatManagerScript.CreatePopUpMessageFloating (_target, "MISS");
		}
		
		Complete (0.1f);
	}
	
	public override void CreateParticle (bool isHit)
	{
		Game.PlayBattleCamAnim("BattleCam_Hacker_Degrade");
		GameObject newParticle = ParticleManagerScript.CreateParticleByPath ("Prefabs/EFX/Effects/Abilities/Hacker/Degrade/Hacker_Degrade_Spell", _target, false);
		FollowTransform followTran = newParticle.GetComponent<FollowTransform> ();
		
		// If attack particle object doesn't already have one
		if (!followTran)
			followTran = newParticle.AddComponent<FollowTransform> ();
		
		followTran.targetTransform = _target.myHitFx.transform;
	}
	
	/// <summary>
	/// Adds a Degrade component carrying this rank's values. It returns without effect on a null or
	/// dead target.
	/// </summary>
	public override void ApplyEffect (Character target)
	{
		if (!target)
			return;
		if (!target.GetIsAlive ())
			return;
		
		// Apply effect to target
		EFFECT_Degrade_Hacker newEffect = target.gameObject.AddComponent<EFFECT_Degrade_Hacker> ();
		
		// Set target & caster
		newEffect.target = target;
		newEffect.caster = _caster;
		newEffect.critBoostMin = critBoostMin;
		newEffect.critBoostMax = critBoostMax;
		
		// Apply leveled stat boosts:
		if (PointsInvested () >= 2) {
			// Pass new elemental damage effects
			newEffect.elementMin = elementMin;
			newEffect.elementMax = elementMax;
		}
		
		// Pass the duration to the effect
		newEffect.duration = _duration;
		
		// Pass true the effect gets boost while virus
		if (PointsInvested () >= 3)
			newEffect.goViral = true;
		
		// Give stats to Degrade
		newEffect.Init ();
	}
}
