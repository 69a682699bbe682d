/*
 * Configures a passive "Chaotic Gathering" ability by rank, pushes the values onto a
 * PASSIVE_ChaoticGathering component on the owner, and builds its tooltip strings. Init names the
 * ability and calls SetLeveledStats with the invested points. That sets the void-gain range and
 * damage modifier, then calls UpdatePassive, which finds or adds the component on the owner's game
 * object and copies the fields across. The text methods read the same fields, so they reflect the
 * last rank applied.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class Ability_ChaoticGathering : Ability
{
    // Reference to the actual effect
    private PASSIVE_ChaoticGathering _passiveEffect;

    // Passive values
    int cg_voidGain_min = 1, cg_voidGain_max = 3;
    float cg_voidGain_base;
    float cg_heal = 0.005f;
    float boostCritMin = 0.01f, boostCritMax = 0.03f;

    // Range
    int bonusChance = 1;
    int bonusEnergy = 20;

    public override void Init()
    {
        this._name = "Chaotic Gathering";
        this._dmgMod = 0.01f;
        IsPassive = true;

        // Needs _owner already set; otherwise UpdatePassive logs an error and the stats stay local
        // without reaching the component.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share values. Any other count hits default, keeps the previous fields and
        // still pushes them. For example, 2 points gives a range of 1–7 and _dmgMod 0.02.
        switch (points)
        {
            case 1:
            case 0:
                cg_voidGain_min = 1;
                cg_voidGain_max = 5;
                _dmgMod = 0.01f;
                break;
            case 2:
                cg_voidGain_min = 1;
                cg_voidGain_max = 7;
                _dmgMod = 0.02f;
                break;
            case 3:
                cg_voidGain_min = 1;
                cg_voidGain_max = 10;
                _dmgMod = 0.03f;
                break;
            default: break;
        }

        // Runs after the switch so the component always receives the freshly chosen rank values.
        UpdatePassive();
        IsPassive = true;
    }

    public override void UpdatePassive()
    {
        // Error checking
        if(_owner == null)
        {
            Debug.LogError("Owner is null!");
            return;
        }

        // Checks if the effect is null
        if(_passiveEffect == null)
        {
            // Checks to see if the owner already has the effect; links the script if it is
            _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_ChaoticGathering>();

            // if it doesn't, it will add it to the owner
            if (_passiveEffect == null)
                _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_ChaoticGathering>();
        }

        // Update the attributes every time it is trained
        _passiveEffect.cg_voidGain_min = this.cg_voidGain_min;
        _passiveEffect.cg_voidGain_max = this.cg_voidGain_max;
        _passiveEffect.dmgMod = this._dmgMod;

        // Crit values are copied only from rank 2 and energy values only from rank 3. Below those
        // ranks the component keeps whatever those fields already hold.
        if(PointsInvested() >= 2)
        {
            _passiveEffect.boostCritMin = this.boostCritMin;
            _passiveEffect.boostCritMax = this.boostCritMax;
        }
        if(PointsInvested() >= 3)
        {
            _passiveEffect.bonusEnergy = this.bonusEnergy;
            _passiveEffect.bonusChance = this.bonusChance;
        }

        // Stores the rank on the component alongside the copied numbers.
        _passiveEffect.abilityLevel = PointsInvested();
    }

    public override string GetDescriptiveText()
    {
        string returnString = string.Empty;

        returnString += "When you gain " + voidWord + ", the amount is boosted by " + lC + cg_voidGain_min + " - " + cg_voidGain_max + lCe + " points. ";
        // Exact float comparison works because ranks 0 and 1 assign the same 0.01f literal, so
        // those ranks show "1%". Rank 3 shows "1% - 3%".
        if (_dmgMod == 0.01f) returnString += "Each bonus point boosts damage " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe;
        else returnString += "Each bonus point boosts damage " + lC + "1% - " + Mathf.Round(_dmgMod * 100) + "%" + lCe;
        // Rounding 0.01 and 0.03 times 100 gives the text "1% - 3%".
        if (PointsInvested() >= 2) returnString += " and crit chance " + lC + Mathf.Round(boostCritMin * 100) + "% - " + Mathf.Round(boostCritMax * 100) + "%" + lCe + " for 1 turn.";
        else returnString += " for 1 turn.";

        if (PointsInvested() >= 3)
        {
            // The energy-chance paragraph appears only from rank 3, matching when UpdatePassive
            // copies bonusChance and bonusEnergy.
            returnString += "\n\nEach point of energy gives a " + lC + bonusChance + "%" + lCe + " chance to ";
            returnString += "gain " + vC + bonusEnergy + lCe + " " + voidWord + " at the start of your next turn.";
        }

        return returnString;
    }

    public override string GetMenuText()
    {
        string returnString = GetDescriptiveText();

        // Previews of locked ranks are greyed (lG). At 0 points both previews are added, at 1
        // point only the rank-three preview, and at 2 or more neither.
        if (PointsInvested() < 1)
        {
            returnString += "\n" + _rankTwoTextPreview + lG + "Each point boosts crit chance " + Mathf.Round(boostCritMin * 100) + "% - " + Mathf.Round(boostCritMax * 100) + "%." + lCe;
        }
        if (PointsInvested() < 2)
        {
            returnString += "\n" + _rankThreeTextPreview + lG + "Each point gives a " + bonusChance + "% chance to ";
            returnString += "generate " + bonusEnergy + " Void Energy at the start of your next turn." + lCe;
        }

        return returnString;
    }

    public override string GetMenuText_NextLevel()
    {
        // Describes the upgrade using the current fields. The rank-two line is added only at
        // exactly 1 point and the rank-three line only at exactly 2.
        string returnString = string.Empty;
        returnString += voidWord + " gained is increased by " + lC + cg_voidGain_min + " - " + cg_voidGain_max + lCe + ". ";
        returnString += "Each point boosts damage " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " for 1 turn.";
        if(PointsInvested() == 1) returnString += "\n" + _rankTwoText + lC + "Each point boosts crit chance " + Mathf.Round(boostCritMin * 100) + "% - " + Mathf.Round(boostCritMax * 100) + "%." + lCe;

        if (PointsInvested() == 2)
        {
            returnString += "\n" + _rankThreeText + lC + "Each point gives a " + bonusChance + "% chance to ";
            returnString += "generate " + bonusEnergy + " Void Energy at the start of your next turn." + lCe;
        }

        return returnString;
    }

}
