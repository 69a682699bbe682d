/*
 * A melee ability makes one weapon attack, adds a debuff that depends on the weapon subtype, and
 * then applies a Vulnerable effect that grows with the combo points on the target. Init sets the
 * base values and calls SetLeveledStats, which fills the rank-dependent fields from
 * PointsInvested. The text methods and GetTooltip read those fields to build descriptions and a
 * preview of TU cost, hit chance and damage. The Execute coroutine attacks first, waits, then
 * plays the particles and applies Vulnerable if the target is alive and was hit, or always at rank
 * 2 and above.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Ability_ExposeWeakness : Ability  {

	//magnitude and type of vulnerability
	private float vulnerable = .05f;

    private float _critMod = 0f;

    //extras
    public Transform targetTransform;
    public int lightBoost = 0;
    /// <summary>
    /// Percent chance, out of 100, to Shock the target when the weapon is Multishot.
    /// </summary>
    public int pairedBoost = 30;
    /// <summary>
    /// A fraction, so 0.05 means 5 percent; Execute passes it negated as a crit resistance change.
    /// </summary>
    public float heavyBoost = 0.05f;
    public GameObject attackParticle;
    public GameObject hitParticle;
    public GameObject bleedParticle;

    public Ability_ExposeWeakness() {
    }

    public override void Init (){
		_name = "Expose Weakness";
		_tuMod = 0.25f;
        _useReqMetText = "Requires Melee Weapon";

        _cooldown = 5;

        _useCasterWeapon = true;
        SetLeveledStats (PointsInvested ());

    }

  	public override void SetLeveledStats (int points){
		// Ranks 0 and 1 share the same values; a count above 3 leaves the fields unchanged.
		switch (points){
		case 1:
		case 0:
            _dmgMod = .7f;
            vulnerable = .03f;
            _critMod = .10f;
            lightBoost = 10;
            pairedBoost = 30;
            heavyBoost = 0.05f;
            break;
		case 2:
            _dmgMod = .85f;
            vulnerable = .04f;
            _critMod = .20f;
            lightBoost = 20;
            pairedBoost = 60;
            heavyBoost = 0.1f;
            break;
		case 3:
            _dmgMod = 1f;
            vulnerable = .05f;
            _critMod = .30f;
            lightBoost = 30;
            pairedBoost = 90;
            heavyBoost = 0.15f;
            break;
		}
	}

	public override string GetDescriptiveText(){

		string myString = string.Empty;

        myString += "Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage" + " and ";
        // The value is per combo point; at rank 3, 0.05 shows as "5%", and Execute multiplies it
        // by the current points.
        myString += "make the target " + vulnerableWord + ", boosting damage taken " + lC + Mathf.Round(vulnerable * 100) + "%" + lCe + " per Combo Point until the end of their turn." + "\n";
        myString += lightMeleeText + "Reduce target dodge " + lC + Mathf.Round(lightBoost) + "%" + lCe + " for 1 turn.";
        myString += pairedMeleeText + lC + pairedBoost + "%" + lCe + " chance to " + shockWord +" the target, reducing Energy resistance " + lC + Mathf.Round(shockAmount * 100) + "%" + lCe + " for " + shockDuration + " turns.";
        myString += heavyMeleeText + "Boost chance to deal critical damage to the target " + lC + Mathf.Round(heavyBoost*100) + "%" + lCe + " for 1 turn.";

        // Rank 2 adds the cannot-miss line, and rank 3 extends the same sentence with the death
        // note, so the closing period is only added below rank 3.
        if (PointsInvested() >= 2) { 
            myString += "\n\n" + vulnerableWordAlt + " cannot miss or be dodged";
            if (PointsInvested() >= 3)
                myString += " and on crit, apply " + deathNoteWord + ", granting a chance for your crits to instantly kill enemies.";
            else
                myString += ".";
        }
        
        return myString;
	}

    public override string GetMenuText()
    {
        string myString = GetDescriptiveText();

        // With 0 points both previews are shown, and with 1 point only the rank three preview is
        // shown.
        if (PointsInvested() < 1) myString += "\n" + _rankTwoTextPreview + lG + "The Vulnerability effect from " + _name + " cannot miss or be dodged." + lCe;
        if (PointsInvested() < 2) myString += "\n" + _rankThreeTextPreview+ lG + deathNoteText +lCe; 

        return myString;

    }

   public override string GetMenuText_NextLevel(){
		string myString = string.Empty;

        myString += "Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. Boost damage " + lC + Mathf.Round(vulnerable * 100) + "%" + lCe + ".";
        myString += lightMeleeText + "Reduce target dodge " + lC + Mathf.Round(lightBoost) + "%" + lCe + ".";
        myString += pairedMeleeText + lC + pairedBoost + "%" + lCe + " chance to " + shockWord + " the target";
        myString += heavyMeleeText + "Crit chance boosted " + lC + Mathf.Round(heavyBoost * 100) + "%" + lCe + ".";


        // Only the next rank's line is added, and at 3 points neither is.
        if (PointsInvested() == 1) myString += "\n" + _rankTwoText + lC + "The Vulnerability effect from " + _name + " cannot miss or be dodged." + lCe;
		if (PointsInvested() == 2) myString += "\n" + _rankThreeText+ lC + deathNoteText +lCe;

		return myString;
	}

    public override int GetTuCost()
    {
        // The cost is rounded to a multiple of 5 before the caster modifier is added; for example,
        // TUCost 40 gives 40/5=8, 8*0.25=2, round to 2, 2*5=10, plus a modifier of 0 gives 10.
        int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

        // Any cost below 5, including one pulled down by a negative caster modifier, is raised to
        // 5.
        if (cost < 5) cost = 5;

        return cost;
    }

	public override int GetTooltip (FloatingTooltipController tooltip){
		
		int tu = -1;
		
		tu = GetTuCost();
		
		
		// This sets dmgMin and dmgMax, which the damage line below reads.
		CalculateDamageRange(_dmgMod);
		
		hC = GetHitChance();
		string hit = GetHitString(hC);
		
		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hit;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);

        int points = GetComboPointsOnTarget(_target, _caster);
    
		// For example, 3 points at 0.05 shows 15%.
		if (points > 0) tooltip.text_special.text = "Make the target Vulnerable, boosting damage taken " + Mathf.Round(vulnerable * points * 100) + "% ";
        else tooltip.text_special.text = "Deal damage ";

        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
            tooltip.text_special.text += "and boost chance to crit target " + Mathf.Round(heavyBoost * 100) + "% for 1 turn.";
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
            tooltip.text_special.text += "and reduce target dodge " + Mathf.Round(lightBoost) + "% for 1 turn.";
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
            tooltip.text_special.text += "and " + pairedBoost + "% chance to Shock the target, reducing Energy resistance.";

        if (PointsInvested() >= 3) 
            tooltip.text_special.text += "\n" + deathNoteText;

        tooltipCreated = tooltip;

        // A non-melee weapon marks the ability as failed, but the tooltip is still filled in and
        // the cost is still returned.
        if (_casterWeapon.Category != Item_Weapon.WeaponCategory.Melee) AbilityFail(_useReqMetText);

        CombatTargetingScript.CreateElipse(_target, true);

		return tu;

	}

	public override void DoAttackParticle(){

        // The effect is parented to the target so it follows it, and its script's Init returns the
        // transform the hit particle later snaps to.
        GameObject newProj = Instantiate(attackParticle, _target.transform.position, Quaternion.identity);
        newProj.transform.parent = _target.gameObject.transform;
        Ninja_ExposeWeaknessAttack attackScript = newProj.GetComponent<Ninja_ExposeWeaknessAttack>();
        targetTransform = attackScript.Init();
	}

	public virtual void DoHitParticle(){

        GameObject newProj = Instantiate(hitParticle, _target.transform.position, Quaternion.identity);
        // Parenting and zeroing the local position moves the particle to the anchor's world
        // position, and unparenting then leaves it fixed in the world.
        newProj.transform.parent = targetTransform;
        newProj.transform.localPosition = new Vector3(0, 0, 0);
        newProj.transform.parent = null;
        newProj.transform.position += new Vector3(0, 0, -.05f);

        // A particle that is too low is raised by 0.05 rather than set to a fixed height.
        if (newProj.transform.position.y < .05f) 
            {
                var newTransform = newProj.transform.position;
                newTransform.y += .05f;
                newProj.transform.position = newTransform;
            }

	}

	public override IEnumerator Execute(){        
        DoChromaEffect();

        _completeDelay = .1f;

		// The checks after the wait read _hitTarget and _critTarget once this attack has resolved.
		DoWeaponAttack(_dmgMod, true);

        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
        {
            // The integer Range excludes its maximum, so it rolls 1 to 100; a pairedBoost of 30
            // succeeds on 30 of those values.
            if (UnityEngine.Random.Range(1, 101) <= pairedBoost) ApplyShock(_target, _caster);
        }
        else if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Heavy)
        {
            EFFECT_ModCritResistance critChange = _target.gameObject.AddComponent<EFFECT_ModCritResistance>();
            critChange.display_name = "Expose Weakness";
            // The negative value lowers the target's crit resistance for 1 turn.
            critChange.Init(_target, _caster, -heavyBoost, 1);
        }
        else if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Basic)
        {
            EFFECT_ModDodge dodgeChange = _target.gameObject.AddComponent<EFFECT_ModDodge>();
            dodgeChange.display_name = "Expose Weakness";
            // The dodge is lowered by lightBoost for 1 turn.
            dodgeChange.Init(_target, _caster, -lightBoost, 1);
        }

        yield return new WaitForSeconds(_completeDelay);


        // At rank 2 and above this runs even on a miss, which is the cannot-miss behaviour; the
        // target check handles a target destroyed during the wait.
        if (_target && _target.GetIsAlive() && (_hitTarget || PointsInvested() >= 2))
        {
            // Death note needs a hit that was also a crit, at rank 3.
            if(_hitTarget && _critTarget && PointsInvested() >= 3)
                ApplyDeathNote(_target, _caster, this);

            DoAttackParticle();
            PlaySound("event:/abilities/cyber_ninja/expose_weakness");
			yield return new WaitForSeconds(1.5f);



            DoHitParticle();

		
			// Combo points are read after the 1.5 second wait, so for example 4 points at 0.04
			// applies 0.16.
			int points = GetComboPointsOnTarget(_target, _caster);
			
			if (points > 0) ApplyVulnerable(_target, _caster, points * vulnerable);
        }

        Complete(.1f);
	}
}
