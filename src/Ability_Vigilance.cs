using System;
using UnityEngine;

[Serializable]
public class Ability_Vigilance : Ability
{

    PASSIVE_Vigilance _passiveEffect;

    /// <summary>
    /// Each invested point adds 6 percentage points of counter-fire chance on top of chance_base.
    /// </summary>
    int chance_perPoint = 6;
    int chance, chance_base;

    float _dmgMod_base;
    /// <summary>
    /// Each point adds 0.166 to the damage multiplier, so 3 points give 0.498, which the text
    /// rounds to 50%.
    /// </summary>
    float _dmgMod_perPoint = 0.166f;


    public override void Init()
    {
        _name = "Vigilance";
        _icon = "Vigilance";

        IsPassive = true;

        // SetLeveledStats ends in UpdatePassive, so _owner must already be set when Init runs, or
        // only an error is logged and no passive is attached.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        switch (points)
        {
            // Zero points is computed as if one point were invested, giving a 6% chance and a
            // 0.166 multiplier.
            case 0:

                chance = chance_base + (chance_perPoint * 1);

                _dmgMod = _dmgMod_base + (_dmgMod_perPoint * 1);
                break;
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:

                // For example, 4 points give chance 24 and _dmgMod 0.664.
                chance = chance_base + (chance_perPoint * points);

                _dmgMod = _dmgMod_base + (_dmgMod_perPoint * points);
                break;
            default:

                // Points outside 0–5 leave chance and _dmgMod at their previous values, and
                // UpdatePassive still pushes those values.
                Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
                break;
        }

        UpdatePassive();
    }

    public override void UpdatePassive()
    {
        if (_owner == null)
            Debug.LogError("Owner is null!");
        else
        {
            // An existing PASSIVE_Vigilance on the owner is reused before one is added, so
            // repeated updates keep a single component.
            if (_passiveEffect == null)
            {
                _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Vigilance>();

                if (_passiveEffect == null)
                    _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Vigilance>();
            }

            _passiveEffect.abilityLevel = PointsInvested();
            _passiveEffect._dmgMod = _dmgMod;
            _passiveEffect.chance = chance;
            _passiveEffect.reference = this;
        }
    }

    public override string GetDescriptiveText()
    {
        string s = string.Empty;

        s = s + "Whenever the Solider is attacked, there is a " + chance + "% chance they will return fire for ";

        // With 5 points, 0.83 times 100 rounds to 83%.
        s = s + Mathf.Round(_dmgMod * 100) + "% weapon damage. ";

        _descriptionLineCount = 6; // Must manually set this.

        return s;
    }

    public override string GetMenuText()
    {
        string s = string.Empty;

        s = s + "Whenever the Solider is attacked, there is a " + chance + "% chance they will return fire for ";

        s = s + Mathf.Round(_dmgMod * 100) + "% weapon damage.";

        return s;
    }

    public override string GetMenuText_NextLevel()
    {
        string s = string.Empty;

		// Same wording as the menu text, with each number wrapped between lC and lCe.
		s = s + "Whenever the Solider is attacked, there is a " + lC + chance + "%" + lCe + " chance they will return fire for ";

        s = s +  lC + Mathf.Round(_dmgMod * 100) +  "%" + lCe +" weapon damage. ";

        return s;
    }

    public virtual void DoVigilanceShoot(Character tar)
    {
        // _target is assigned before the attack, which uses _dmgMod as of the last SetLeveledStats
        // call.
        _target = tar;

        DoWeaponAttack(_dmgMod, true);
    }

}
