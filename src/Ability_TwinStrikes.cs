using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

[Serializable]
public class Ability_TwinStrikes : Ability 
{
    #region Variables

    private float dmgModHidden = 0.25F; //0.25 is default

    private PASSIVE_TwinStrikes _passiveEffect;
    
    public float tuReduction;
    public int cp_light = 1;
    public int cpMax_paired = 3;
    private int baseCooldown = 3;
    private int multiCooldown = 3;

    public int cpMax_heavy = 3;
    public float critBoost = 0.03F; //0.03 default

    private int cp;
    public bool direc = true;

    public GameObject p_strikeMale;
    public GameObject p_strikeFemale;

    #endregion

    public override void Init()
    {
        _name = "Kougeki";
        _useReqMetText = "Requires Melee Weapon";
        _cooldown = baseCooldown;
        _useCasterWeapon = true;

        _tuMod = 1F; //This is the default
        _dmgMod = 1F; // The default

        Pierce_Armor = false;

		SetLeveledStats( PointsInvested() ); //this handles the different amounts the points give you
    }

    public override void SetLeveledStats(int points)
    {
        switch (points)
        {
            // Ranks 0 and 1 share the same stats. Any value above 3 matches no case and keeps the
            // previous values.
            case 0:
            case 1:
                {
                    dmgModHidden = 0.2F;
                    _tuMod = 1F; //This is the default
                    Pierce_Armor = false;
                    tuReduction = 0.05F;
                    cpMax_paired = 3;
                    critBoost = 0.05F; //0.03 default
                    break;
                }
            case 2:
                {
                    dmgModHidden = 0.3F;
                    _tuMod = 1F; //This is the default
                    Pierce_Armor = false;
                    tuReduction = 0.07F;
                    cpMax_paired = 4;
                    critBoost = 0.10F; //0.03 default
                    break;
                }
            case 3:
                {
                    dmgModHidden = 0.4F;
                    _tuMod = 1F; //This is the default
                    Pierce_Armor = true;
                    tuReduction = 0.10F;
                    cpMax_paired = 5;
                    critBoost = 0.15F; //0.03 default
                    break;
                }
        }

        // The passive is pushed after the switch so it receives the values for this rank.
        UpdatePassive();
    }

   
    public override void UpdatePassive()
    {
        if (_owner == null)
        {
            Debug.LogError("Owner is null!");
            if (_passiveEffect == null)
                return;
        }
        else
        {
            // Reuse an existing passive component before adding one, so repeated calls never stack
            // duplicates on the owner.
            if (_passiveEffect == null)
            {
                _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_TwinStrikes>();
                if (_passiveEffect == null)
                    _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_TwinStrikes>();
            }
        }

		//Pass in this ability's level so the passive can determine its effectiveness
		//We do this as each base ability has different levels of passive effectiveness 
		//so in the Ability Start() part of the passives we cna determine its levels
		_passiveEffect.abilityLevel = PointsInvested();
        // Copies the current tuning into the passive; it must be rerun whenever these fields
        // change.
        _passiveEffect.tuReduction = tuReduction;
        _passiveEffect.cp_light = cp_light;
        _passiveEffect.cpMax_paired = cpMax_paired;
        _passiveEffect.cpMax_heavy = cpMax_heavy;
        _passiveEffect.critBoost = critBoost;
    }
   

    //Full description - written as it is displayed (takes into account level)
    public override string GetDescriptiveText()
    {
        string text = string.Empty;
        
        text += "<color=#feaf35>ACTIVE : </color>Consume all " + CPS + " to ";

        if( PointsInvested() >= 3 )
            text += "pierce armor and ";

        text += "deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage plus ";
        text += lC + ComboPointDamageDisplay(_dmgMod, dmgModHidden);
        text += lCe + " per point.";
        text += "\n";
        text += lightMeleeText + "Strike adds " + cp_light + " " + CPS + " to the target and reduces Time Unit cost of Strike ";
        text += lC + Mathf.Round(tuReduction * 100) + "%" + lCe + ".";
        text += pairedMeleeText + "Strike adds 0 to " + lC + cpMax_paired + lCe + " " + CPS + ".";
        text += heavyMeleeText + "Strike adds 3 " + CPS + " and boost the crit chance of Strike ";
        text += lC + Mathf.Round(critBoost * 100) + "%" + lCe + ".";

        if ( PointsInvested() >= 3 )
            text += "\n\n" + deathNoteTextUnlocked;

        return text;
    }

    //Text displayed in Ability menu tooltip
    public override string GetMenuText()
    {
        string text = GetDescriptiveText();
        text += "\n";
        text += comboText ;

        // Previews appear only for ranks the player has not reached yet.
        if (PointsInvested() < 1)
            text += "\n" + _rankTwoTextPreview + lG + _name + " pierces armor. " + lCe; //add extra line
        if (PointsInvested() < 2)
            text += "\n" + _rankThreeTextPreview + lG + deathNoteText + lCe;

        return text;
    }

    //Text displayed when pressing level up button
    //Displays the description of next ability level
    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;

        text += "Add " + lC + ComboPointDamageDisplay(_dmgMod, dmgModHidden) + lCe + " weapon damage per point.";

        text += lightMeleeText + "Reduce Time Unit cost of Strike " + lC + Mathf.Round(tuReduction * 100) + "%" + lCe + ".";
        text += pairedMeleeText + "Add 0 to " + lC + cpMax_paired + lCe + " Combo Points.";
        text += heavyMeleeText + "Boost crit chance of Strike " + lC + Mathf.Round(critBoost * 100) + "%" + lCe + ".";

        // Only the unlock for the immediately next rank is described.
        if (PointsInvested() == 1)
            text += "\n" + _rankTwoText + lC + _name + " pierces armor." + lCe; 
        if (PointsInvested() == 2)
            text += "\n" + _rankThreeText + lC + deathNoteText + lCe; 

        return text;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = -1;
        tuCost = GetTuCost();
        // Start from the base cooldown each time, then switch to multiCooldown for multishot melee
        // weapons.
        _cooldown = baseCooldown;

        if (_casterWeapon.Category == Item_Weapon.WeaponCategory.Melee && _casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
            _cooldown = multiCooldown;


        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        // Same formula as Execute, so the tooltip range matches what the attack will roll.
        cp = GetComboPointsOnTarget(_target, _caster);
        if (cp > 0)
            CalculateDamageRange(_dmgMod + (ComboPointDamageFor(_dmgMod, dmgModHidden, cp) * cp));
        else
            CalculateDamageRange(_dmgMod);

        hC = (int)GetHitChance();
        string hit = this.GetHitString(hC);

        //Make the tooltip display the actual info of the details
        //If this ability has different needs that can't be met, display them with 
        //  (relavent code) AbilityFail("Requires Empty Melee, Shield or Staff Slot");
        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;
        tooltipCreated = tooltip;
        if (cp > 0)
        {
            tooltip.text_damage.text = (Mathf.Round(dmgMin)  + " - " + Mathf.Round(dmgMax));
            tooltip.SetDamageHeader("DAMAGE " + ComboPointDamageText(cp)); //the header displayed which combo point level calculation it is showing

            tooltip.text_hit.text = hit;

			if (PointsInvested() >= 2)
			{
                tooltip.text_special.text = "Pierces armor";
				if( PointsInvested() >= 3 )
					tooltip.text_special.text += " and crits add Death Note.";
				else
					tooltip.text_special.text += ".";
            }


		}
        else
            AbilityFail("Requires Combo Points on target.");

        //Below is to let the player know if they don't have the item/skill that the description says is required to use ability
        if (_casterWeapon.Category != Item_Weapon.WeaponCategory.Melee)
            AbilityFail(_useReqMetText);

        CombatTargetingScript.CreateElipse(_target, true); //create range and highlight the target without moving
        return tuCost;
    }

    public override int GetTuCost() {
        // Weapon TU cost is floored to a multiple of 5 before _tuMod and the caster modifier
        // apply. For example, TUCost 42 gives (int)8.4 = 8, times 1 rounds to 8, times 5 is 40,
        // plus _casterTuMod.
        int tuCost = (int) (Mathf.Round((int)(_casterWeapon.TUCost / 5.0F) * _tuMod) * 5.0F + _casterTuMod);
		// Never let the cost drop below 5 Time Units, even with a negative caster modifier.
		if (tuCost < 5)		//ADJUSTTU minimum TU cost 5
			tuCost = 5;

        return tuCost;
	}

	public override bool RequirementsAreMet( Character caster, Character target ) 
    {
		// Usable only with a melee weapon and at least one combo point on the target.
		int value = (caster.Inventory.GetWeapon().isMelee && GetComboPointsOnTarget(target, caster) != 0) ? 1 : 0;
		return value != 0;
	}

	public override IEnumerator Execute() 
    {
        _completeDelay = 0.1F;
        // Read combo points before the wait and before they are consumed, so damage uses the count
        // at the start of the attack.
        cp = GetComboPointsOnTarget(_target, _caster);
        // DoAttackParticle also sets _hitTarget, so it has to come before the damage and consume
        // steps below.
        DoAttackParticle(direc);
        // Alternate sides on every use so the next strike plays its effect and sound from the
        // other side.
        direc = !direc;
        yield return new WaitForSeconds(0.6F);
        _completeDelay = 0.1F;

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        if (cp > 0)
            CalculateDamageRange(_dmgMod + (ComboPointDamageFor(_dmgMod, dmgModHidden, cp) * cp));
        else
            CalculateDamageRange(_dmgMod);

        var damage = UnityEngine.Random.Range(dmgMin, dmgMax);
        // The negated comparison also catches NaN, not just values below 1.
        if (!(damage >= 1))			//Minimum ability damage is 1
            damage = 1;

        // The caster modifier is applied after the minimum clamp, so even a clamped 1 gets scaled.
        damage += (damage * _casterDmgMod);

        bool isCrit = false;
		if (_hitTarget) 
        {
            DoChromaEffect();

            // The two calls differ only in the fifth argument, which is false on the piercing
            // branch.
            if (PointsInvested() >= 2) //pierces armor
                isCrit = InflictDamage(_target, _caster, damage, true, false, true);
            else
                isCrit = InflictDamage(_target, _caster, damage, true, true, true);

			if (PointsInvested() >= 3 && isCrit )  //applies death note on crit
				ApplyDeathNote( _target, _caster, this );
            ApplyShieldDamage(_target);

        }
		else
			DoAbility_Miss(_target, (int)damage);

        yield return new WaitForSeconds(_completeDelay);

        // Combo points are consumed only on a hit, after the completion delay; a miss leaves them
        // on the target.
        if (_hitTarget) 
        {
            ConsumeComboPoint(_target, _caster, 5); 
        }

            
        // Cooldown is reset on every execute from the weapon subtype, which overrides whatever the
        // tooltip set.
        if (_casterWeapon.SubType == Item_Weapon.SubTypeCategory.Multishot)
            _cooldown = multiCooldown;
        else
            _cooldown = baseCooldown;

        Complete(0.1F);
    }

    //This is called when abilitiy is executed, and what creates the visuals and sounds
    public override void DoAttackParticle(bool direc)
    {
        //Takes into account character gender and the side the character is on
        GameObject part = null;
        // Any gender value other than "Male" falls through to the female prefab.
        if (casterGender == "Male") 
            part = Instantiate(p_strikeMale, _target.transform.position + new Vector3(0, 0, -0.1F), Quaternion.identity);
        else
            part = Instantiate(p_strikeFemale, _target.transform.position + new Vector3(0, 0, -0.1F), Quaternion.identity);

        Ninja_ComboStrikeScript dlscript = part.GetComponent<Ninja_ComboStrikeScript>();
        
        // The hit roll happens here, not in Execute, so this method must run before anything reads
        // _hitTarget.
        _hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        int hit = 0;
        if (_hitTarget) hit = 1; else hit = 0;
        // FMOD "side" 0 or 1 follows direc, and "hit" is 1 or 0 from the roll above.
        if(direc)
            PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 0, "hit", hit);
        else
            PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 1, "hit", hit);
        // The script gets the same direc as the sound so the visual and audio sides agree.
        dlscript.direc = direc;
        // Set go last so the script starts only after direc is assigned.
        dlscript.go = true;
    }
}
