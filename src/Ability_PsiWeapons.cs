/*
 * A passive melee ability boosts the caster's next Strike and, at higher ranks, drains shields,
 * blinds the target and grants regeneration on impact. Init sets fixed stats, then calls
 * SetLeveledStats, which picks a damage modifier by rank and pushes the values into a
 * PASSIVE_PsiWeapons component on the owner through UpdatePassive. The text methods build tooltip
 * strings from the same fields. Impact applies the rank-gated effects when a Strike lands.
 * UpdatePassive needs an owner, so stat changes made before one exists are logged as an error and
 * not passed on.
 */
using UnityEngine;

[System.Serializable] //this is so it can be added on inspector as a drag/drop component
public class Ability_PsiWeapons : Ability
{
    PASSIVE_PsiWeapons _passiveEffect = null;
    /// <summary>
    /// drainMin and drainMax are inclusive bounds on how many shield-damage applications a rank-two
    /// impact makes.
    /// </summary>
    int drainMin = 3;
    int drainMax = 5;
    /// <summary>
    /// heal is a fraction: 0.05 is shown as 5% and passed to ApplyRegen at rank three.
    /// </summary>
    float heal = 0.05f;

    public Ability_PsiWeapons() : base() {}
    public override void Init()
    {
        _name = "Psi Blade";
        IsPassive = true;
        _duration = 1;
        _dmgMod = 0.01f;
        _requiresMeleeWeapon = true;
        _useReqMetText = "Requires Melee Weapon";
        _useCasterWeapon = true;
        // This runs last so that its rank-based _dmgMod replaces the value set above, and
        // UpdatePassive sees the final fields.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share 0.01, and any point count outside 0 to 3 keeps the current _dmgMod.
        // For example, 2 points gives 0.02, which is displayed as 2%.
        switch (points)
        {
            case 0:
                _dmgMod = 0.01f;
                break;
            case 1:
                _dmgMod = 0.01f;
                break;
            case 2:
                _dmgMod = 0.02f;
                break;
            case 3:
                _dmgMod = 0.03f;
                break;
        }
        UpdatePassive();
    }
    //call this after changes have been made to the passive, so it can pass it along to the actual component
    public override void UpdatePassive()
    {
        if (_owner == null)
        {
            Debug.LogError("Owner is null!");
            return;
        }

        // The component is cached; an existing one on the object is reused before a new one is
        // added, so repeated calls don't stack components.
        if (_passiveEffect == null)
        {
            _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_PsiWeapons>();
            if (_passiveEffect == null)
                _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_PsiWeapons>();

        }

        _passiveEffect.abilityLevel = PointsInvested();
        _passiveEffect.dmgMod = _dmgMod;
        _passiveEffect.reference = this;
        // Below rank two, the component's drain bounds are left as they were.
        if (PointsInvested() >= 2)
        {
            _passiveEffect.drainMin = this.drainMin;
            _passiveEffect.drainMax = this.drainMax;
        }
    }

    //Standard Data Methods
    public override string GetDescriptiveText()
    {
        string returnString = string.Empty;
        Item_Weapon w = _owner.Inventory.GetWeapon();
        if (w)
        {
            _name = "Psi Blade";
            // Only a multishot melee weapon pluralises the name; every other path resets it to the
            // singular form.
            if (w.Category == Item_Weapon.WeaponCategory.Melee && w.SubType == Item_Weapon.SubTypeCategory.Multishot)
                _name = "Psi Blades";
        }
        else
            _name = "Psi Blade";

        returnString += "When you gain " + voidWord + ", also gain " + _name + ", " +
            "channeling dark energy through your weapon to boost the damage of your next Strike " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " " +
            "for each point of " + voidWord + " gained.";

        if (this.PointsInvested() >= 2)
        {
            returnString += "\n\nOn impact, Strike will drain " + lC + this.drainMin + " - " + this.drainMax + lCe + " shields";
            if (this.PointsInvested() >= 3)
            {
                returnString += ", " + blindWord +  " the target, reducing hit chance " + lC + this.blindAmount + "%" + lCe + " for " + this.blindDuration + " turns, and " +
                    "you gain " + regenWord + ", healing " + lC + Mathf.Round(this.heal * 100) + "%" + lCe + " health at the start of your turn";
            }
            returnString += ".";
        }

        returnString += "\n\n" + _name + " has a " + _duration + " turn duration.";
        return returnString;
    }
    public override string GetMenuText()
    {
        string returnString = GetDescriptiveText();
        // With 0 points, both previews are appended; with 1 point, only the rank-three preview is
        // appended.
        if (this.PointsInvested() < 1)
            returnString += "\n" + _rankTwoTextPreview + lG + "On impact, drain " + drainMin + " - " + drainMax + " shields." + lCe;
        if (this.PointsInvested() < 2)
            returnString += "\n" + _rankThreeTextPreview + lG + "On impact, Blind the target, reducing hit chance " + this.blindAmount + "% for " + this.blindDuration + " turns, and " +
                "gain Regeneration, healing " + Mathf.Round(this.heal * 100) + "% health at the start of your turn." + lCe;
        return returnString;
    }

    public override string GetMenuText_NextLevel()
    {
        string returnString = string.Empty;
            returnString += "Boost damage of Strike " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + ".";
        // Only the text for the exact next rank is added.
        if (this.PointsInvested() == 1)
            returnString += "\n" + _rankTwoText + lC + "On impact, drain " + drainMin + " - " + drainMax + " shields." + lCe;
        if (this.PointsInvested() == 2)
            returnString += "\n" + _rankThreeText + lC + "On impact, Blind the target, reducing hit chance " + this.blindAmount + "% for " + this.blindDuration + " turns, and " +
                "gain Regeneration, healing " + Mathf.Round(this.heal * 100) + "% health at the start of your turn." + lCe;
        return returnString;
    }

    public virtual void Impact(Character t, Character c)
    {
        // Both characters must exist; they are recorded first so that the helper calls below can
        // use _caster.
        if (c && t)
            SetCasterAndTarget(c, t);
        else
            return;
        //apply drains
        if (this.PointsInvested() >= 2 && t && t.GetIsAlive())
        {
            // The integer Random.Range excludes its maximum, so adding one makes the bounds
            // inclusive: 3 to 5 gives 3, 4 or 5 shield-damage calls.
            int i = Random.Range(drainMin, drainMax + 1);
            while (i > 0)
            {
                ApplyShieldDamage(t);
                i--;
            }
        }
        //apply regen/blinds
        if (this.PointsInvested() >= 3)
        {
            // Blind and regeneration are applied without the alive check that gates the drains.
            ApplyBlind(t, _caster);
            ApplyRegen(_caster, _caster, heal);
        }
    }
}
