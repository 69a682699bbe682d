/*
 * Sets up a passive ability whose effects live on a PASSIVE_Defiance component on the owner; this
 * class only holds rank values and copies them there. Init marks the ability passive and applies
 * rank stats. SetLeveledStats and MissionStart both end by pushing values through UpdatePassive,
 * so _owner must be assigned before either runs. The text methods describe the current rank and
 * preview later ones. Rank 2 adds a max-health boost, and rank 3 adds a chance to survive a
 * killing blow that drops each time it triggers.
 */
using UnityEngine;

[System.Serializable]
public class Ability_Defiance : Ability {
    PASSIVE_Defiance _passiveEffect;

    int _triggerChance;
    float dmgBoost;
    float dmgBoostCap;
    float _dmgReduction;

    float _hpBoost;

    float threat;

    /// <summary>
    /// The displayed chance is fixed, while deathblowResist is the value sent to the component and
    /// is reset at each mission start.
    /// </summary>
    int deathblowResistDisplay;
    int deathblowResist;
    int deathblowResistDrop;

    public Ability_Defiance(){
        _triggerChance = 100;
        dmgBoost = 0.03f;
        dmgBoostCap = 1.0f;
        _dmgReduction = 0.15f;

        _hpBoost = 0.10f;

        threat = 0.3f;

        deathblowResistDisplay = 90;
        deathblowResist = 90;
        deathblowResistDrop = 30;
    }

    public override void Init(){

        _name = "Defiance";

        IsPassive = true;

        SetLeveledStats(PointsInvested());
    }

    public override void MissionStart(){
        // At rank 3 the component starts each mission at 100. Below rank 3 the value is zeroed,
        // although UpdatePassive only copies it from rank 3 upward.
        if(PointsInvested() >= 3)
            deathblowResist = 100;
        else
            deathblowResist = 0;

        UpdatePassive();
    }

    public override void SetLeveledStats(int points){
        // Ranks 0 and 1 match, and point counts outside 0 to 3 keep the previous values.
        // dmgBoostCap is not changed by rank.
        switch (points){
        case 0: 
            _dmgReduction = 0.05f;
            dmgBoost = 0.03f;
            _hpBoost = 0.10f;
            break;
        case 1: 
            _dmgReduction = 0.05f;
            dmgBoost = 0.03f;
            _hpBoost = 0.10f;
            break;
        case 2: 
            _dmgReduction = 0.07f;
            dmgBoost = 0.04f;
            _hpBoost = 0.10f;
            break;
        case 3:
            _dmgReduction = 0.10f;
            dmgBoost = 0.05f;
            _hpBoost = 0.15f;
            break;

        }

        UpdatePassive();
    }

    public override void UpdatePassive(){

        if(_owner == null)
            Debug.LogError("Owner is null!");

        //add passive component to character
        else if(_passiveEffect == null) {

            // Reuses a component already on the owner before adding one, so repeated calls do not
            // add a second copy.
            _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Defiance>();

            if(_passiveEffect == null)
                _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Defiance>();
        }

        //set all values on passive component
        _passiveEffect.abilityLevel = PointsInvested();
        _passiveEffect.dmgBoost = dmgBoost;
        _passiveEffect.dmgBoostCap = dmgBoostCap;

        // Rank-gated fields are left untouched below their rank, so the component keeps its own
        // values for them until the threshold is reached.
        if(PointsInvested() >= 3){
            _passiveEffect.deathblowResist = deathblowResist;
            _passiveEffect.deathblowResistDrop = deathblowResistDrop;
        }

        // The health boost goes over from rank 2, matching the text.
        if(PointsInvested() >= 2)
            _passiveEffect._hpBoost = _hpBoost;


        _passiveEffect._dmgReduction = _dmgReduction;
    }

    public override string GetDescriptiveText(){
        string output = string.Empty;

        string damagePhrase = "a little";

        // The three branches cover every point count, from "slightly" at 0 or 1 points up to
        // "very" at 3 or more.
        if (PointsInvested() <= 1)
            damagePhrase = "slightly";
        else if (PointsInvested() == 2)
            damagePhrase = "quite";
        else if (PointsInvested() >= 3)
            damagePhrase = "very";


        output += "Being damaged makes you " + damagePhrase + " angry, boosting damage you deal " + 
            lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + " for 1 turn. ";
        output += "If an enemy affected by your " + tauntWord + " attacks you, the damage of their attack is reduced " + 
            lC + Mathf.Round(_dmgReduction * 100) + "%" + lCe + ".";

        if(PointsInvested() >= 2){
            output += "\n\nWhen combat begins, auto-injectors in your suit boost your maximum health " + lC + Mathf.Round(_hpBoost * 100) + "%" + lCe;

            if(PointsInvested() >= 3){
                output += " and you have a " + lC + deathblowResistDisplay + "%" + lCe + " chance to survive being killed with 1 health.";

                output += "\n\nEach time you evade death, this chance is reduced " + lC + deathblowResistDrop + "%" + lCe + " for the remainder of the mission.";
            }
            else
                output += "."; //no deathblow resist, finish the sentence
        }


        return output;
    }

    public override string GetMenuText(){
        string output = GetDescriptiveText();
        string usedAbilityPref;

        // PlayerPrefs.GetInt returns 0 when the key is missing, so the short form with the toggle
        // hint is the default.
        if(PlayerPrefs.GetInt("EXPANDED_ABILITY_TIPS") == 0){
            output += abilityPreviewToggleText;
            usedAbilityPref = output;
        }
        else{
            // Previews are listed only for ranks not yet reached: the health boost below 1 point
            // and the survival chance below 2.
            if(PointsInvested() < 1)
                output += "\n" + _rankTwoTextPreview + lG + "When combat begins, auto-injectors in your suit boost your maximum health " + Mathf.Round(_hpBoost * 100) + "%" + lCe;

            if(PointsInvested() < 2){
                output += "\n" + _rankThreeTextPreview + lG + "Gain a " + deathblowResistDisplay + "% chance to survive death. ";

                output += "Each time this occurs, the chance is reduced " + deathblowResistDrop + "%." + lCe;
            }

            usedAbilityPref = output;
        }

        return usedAbilityPref; 
    }

    public override string GetMenuText_NextLevel(){
        string output = string.Empty;

        output += "Damage from " + tauntWord + " targets is reduced " + lC + Mathf.Round(_dmgReduction * 100) + "%" + lCe + ".";
        output += "\nTaking damage boosts damage you deal " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + ".";

        // Only the next rank's unlock is appended: the health boost at 1 point and the survival
        // chance at 2.
        if(PointsInvested() == 1)
            output += "\n" + _rankTwoText + lC + "When combat begins, auto-injectors in your suit boost your maximum health " + Mathf.Round(_hpBoost * 100) + "%." + lCe;

        if(PointsInvested() == 2){
            output += "\n" + _rankThreeText + lC + "Gain a " + deathblowResistDisplay + "% chance to survive death. ";

            output += "Each time this occurs, the chance is reduced " + deathblowResistDrop + "%." + lCe;
        }

        return output;
    }

}
