/*
 * Charges an ability each time Optimization is applied; once full, it pulls every ally forward in
 * the timeline and cuts the cost of their next action, and at higher ranks it also dazes enemies
 * and grants regeneration. CombatStart finds the Hacker among the players and attaches a
 * PASSIVE_ExMachina component that holds a reference back to this ability. The charge count is the
 * shared state: SM_OptimizationApplied adds to it, RequirementsAreMet, the icon and the tooltip
 * read it, and MissionStart and Execute reset it. Every Time Unit amount is the caster weapon's
 * TUCost scaled by a rank multiplier from SetLeveledStats.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Ability_ExMachina : Ability {

    public GameObject castParticle;
    public GameObject pullParticle;

    private float tuPull;
    private float tuPush;
    private float tuHaste;

    /// <summary>
    /// Duration units that DebuffReduce removes from each timed, non-persistent debuff.
    /// </summary>
    private int debuffReduction = 5;

    private string _useReqMetTextAlt = "Requires 20 charges to activate";

    /// <summary>
    /// Kept between 0 and chargesNeeded, and set back to 0 at mission start and at the start of
    /// each cast.
    /// </summary>
    public int charges = 0;
    private int chargesNeeded = 20;

    private float heal = 0.15f;

    private PASSIVE_ExMachina _passiveEffect;

    //used for the chroma loop
    bool isChromaing;

    public override void MissionStart()
    {
        charges = 0;
    }

    public override void AbilityIcon_Enable(AbilityIcon aI)
    {
        // The icon particle appears only while the ability is fully charged.
        if (charges >= chargesNeeded)
        {
            aI.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle"));
        }
    }

    public virtual void SM_OptimizationApplied()
    {
        // An ability with no points invested never gains charges.
        if (PointsInvested() <= 0) return;
        charges += 1;
        // Optimizations applied while already at 20 charges are lost.
        charges = Mathf.Clamp(charges, 0, chargesNeeded);
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        // Only the charge count gates activation; caster and target are not examined.
        return (charges >= chargesNeeded);
    }

    public override void CombatStart()
    {
        if (PointsInvested() <= 0) return;
        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();

        // Cleared so a caster from an earlier combat is not reused if no Hacker is found this
        // time.
        _caster = null;

        Character[] list;

        if (CombatManagerScript)
        {
            list = CombatManagerScript.GetPlayerArray();
            for ( int i = 0; i < list.Length; i++)
            {
                // The first Hacker in the player array becomes the caster.
                if (list[i] && (list[i] as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Hacker)
                {
                    _caster = list[i];
                    break;
                }
            }
        }

        //if there's a caster then the hacker is alive
        if (_caster && (_caster.GetIsAlive()) )
        {
            // The passive is only attached when a living Hacker is found at combat start.
            _passiveEffect = _caster.gameObject.AddComponent<PASSIVE_ExMachina>();
            _passiveEffect.reference = this;
            _passiveEffect.caster = _caster;
        }

    }

    public override void Init()
    {
        _name = "Ex Machina";
        _tuMod = 0.01f;
        _cooldown = 10;
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        switch (points)
        {
            // Ranks 0 and 1 share values, so an unranked ability shows rank-one numbers. Any point
            // count above 3 matches no case and leaves the fields unchanged.
            case 0:
            case 1:
                tuPull = 1f;
                tuPush = 1f;
                tuHaste = 0.1f;
                break;
            case 2:
                tuPull = 1.25f;
                tuPush = 1f;
                tuHaste = 0.15f;
                break;
            case 3:
                tuPull = 1.5f;
                tuPush = 1f;
                tuHaste = 0.2f;
                break;
        }
    }

    public override string GetDescriptiveText()
    {
        string s = string.Empty;
        s += "Apply Optimization to charge this ability.\nAt " + chargesNeeded + " charges, activate to ";
        // Multipliers are shown as percentages, so a tuPull of 1.25 renders as 125%.
        s += "Pull all allies for " + lC + (Mathf.Round(tuPull * 100)) + "%" + lCe;

        // At rank 2 and above a third clause about Daze follows, so the joiner becomes a comma
        // instead of "and".
        if (PointsInvested() >= 2)
            s += ", ";
        else
            s += " and ";

        s += "reduce the cost of their next action by " + lC + (Mathf.Round(tuHaste * 100)) + "%" + lCe;

        if (PointsInvested() >= 2)
            s += ", and Daze all enemies for " + lC + (Mathf.Round(tuPush * 100)) + "%" + lCe;

        s += " of the Time Unit value of your weapon.";

        //3
        if (PointsInvested() >= 3)
            s += ("\n\nAll allies gain " + regenWord + ", healing at the start of their turn for " + lC + (Mathf.Round(heal * 100)) + "%" + lCe + " of their max health.");

        return s;
    }

    public override string GetMenuText()
    {
        string s = GetDescriptiveText();

        // tuPush is 1 at every rank, so this preview always reads 100%.
        if (PointsInvested()< 1) s += ("\n" + _rankTwoTextPreview + lG + "Daze all enemies for " + (Mathf.Round(tuPush * 100)) + "% of the Time Unit value of your weapon." + lCe);
        if (PointsInvested()< 2) s += ("\n" + _rankThreeTextPreview + lG + "All allies gain Regeneration, healing at the start of their turn for " + (Mathf.Round(heal * 100)) + "% of their max health." + lCe );

        return s;
    }

    public override string GetMenuText_NextLevel()
    {
        string s = string.Empty;
        s += "Pull all allies forward in the timeline for " + lC + (Mathf.Round(tuPull * 100)) + "%" + lCe;

        if (PointsInvested() >= 2)
            s += ", ";
        else
            s += " and ";

        s += "reduce the cost of their next action by " + lC + (Mathf.Round(tuHaste * 100)) + "%" + lCe;

        if (PointsInvested() >= 2)
            s += " and Daze all enemies for " + lC + (Mathf.Round(tuPush * 100)) + "%" + lCe;

        s += " of the Time Unit value of your weapon.";

        //2
        if (PointsInvested()== 1)
            s += ("\n" + _rankTwoText + lC + "Daze all enemies for " + (Mathf.Round(tuPush * 100)) + "% of the Time Unit value of your weapon." + lCe);

        //3
        if (PointsInvested() == 2)
            s += ("\n" + _rankThreeText + lC + "All allies gain Regeneration, healing at the start of their turn for " + (Mathf.Round(heal * 100)) + "% of their max health." + lCe);

        return s;
    }

    int MenuTuCost()
    {
        // Example: a weapon TUCost of 50 and a _tuMod of 0.01 gives Round(10 × 0.01) = 0, so the
        // result is 0 plus _casterTuMod, raised to at least 5.
        int tuCost = (int)(Mathf.Round((_owner.Inventory.GetWeapon().TUCost / 5) * _tuMod) * 5 + _casterTuMod);
        if (tuCost < 5) tuCost = 5;
        return tuCost;
    }

    public override int GetTuCost()
    {
        // Same formula as MenuTuCost, but it uses _casterWeapon instead of the owner's inventory
        // weapon.
        int tuCost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
        if (tuCost < 5) tuCost = 5;
        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = -1;

        tuCost = GetTuCost();

        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;

        tooltipCreated = tooltip;

        // When fully charged, the tooltip shows effect amounts; otherwise it shows the charge
        // progress, such as "7 / 20".
        if (charges >= chargesNeeded)
        {
            tooltip.text_special.text = "Pull allies in the timeline for " + GetTuBoost(tuPull) + " Time Units.";
            tooltip.text_special.text += " and reduce the cost of their next action by " + GetTuBoost(tuHaste) + " Time Units.";
            if (PointsInvested() >= 2)
            {
                tooltip.text_special.text += " Dazes all enemies";
                if (PointsInvested() >= 3) tooltip.text_special.text += " and grant allies Regeneration.";
                else tooltip.text_special.text += ".";
            }
        }
        else
        {
            tooltip.text_damage.text = charges + " / " + chargesNeeded;
            tooltip.text_damage_header.text = "CHARGES";
            tooltip.text_special.text = "Insufficient charges to activate. Apply Optimization to add charges!";
        }

        if (charges < chargesNeeded)
        {
            // Marks the ability as unusable with the charge message whenever charges are short.
            AbilityFail(_useReqMetTextAlt);
        }

        CombatTargetingScript.CreateElipse(_target, true);

        return tuCost;
    }

    void CastParticle ( )
    {
        Game.PlayBattleCamAnim("BattleCam_Hacker_ExMachina");
        GameObject p = GameObject.Instantiate(castParticle);
    }

    /// <summary>
    /// Repeats the chroma effect every 0.03 seconds. It stops at the first check after Execute
    /// clears isChromaing.
    /// </summary>
    IEnumerator ChromaLoop()
    {
        while (isChromaing)
        {
            DoChromaEffect();
            yield return new WaitForSeconds(0.03f);
        }
    }

    public override IEnumerator Execute()
    {
        isChromaing = true;
        StartCoroutine(ChromaLoop());

        // Charges are spent at the start of the cast, before any delay.
        charges = 0;
         PlaySound("event:/abilities/hacker/ex_machina");

        CastParticle();

        yield return new WaitForSeconds(1f);

        //allies
        for (int i = 0; i < CombatManagerScript.GetPlayerAndNpcArray().Length; i++)
        {
            if (CombatManagerScript.GetPlayerAndNpcArray()[i])
            { 
                //buff
                EFFECT_ModTuCosts e;
                e = CombatManagerScript.GetPlayerAndNpcArray()[i].gameObject.AddComponent<EFFECT_ModTuCosts>();
                // The negative value lowers the next action's cost. Example: a TUCost of 60 at
                // rank 3 gives 60 / 5 × 0.2 = 2.4, which rounds to 2, so the reduction is 10 TU.
                e.Init(CombatManagerScript.GetPlayerAndNpcArray()[i], _caster, -GetTuBoost(tuHaste), 1);
                e.display_name = "Ex Machina";
                e.isBuff = true;

                // At rank 3, regeneration is applied to the caster as well as to allies.
                if (PointsInvested() >= 3) ApplyRegen(CombatManagerScript.GetPlayerAndNpcArray()[i], _caster, heal);

                // The caster gets the buff but is not pulled. Each other ally waits 1.1 seconds,
                // so a cast takes longer as the ally count grows.
                if (CombatManagerScript.GetPlayerAndNpcArray()[i] == _caster) continue;
                else
                {
                    StartCoroutine(CreateParticleOnBattleIcon(pullParticle, CombatManagerScript.GetPlayerAndNpcArray()[i]));
                    // A negative amount moves the ally earlier in the timeline.
                    StartCoroutine(CombatManagerScript.BI_Pull(CombatManagerScript.GetPlayerAndNpcArray()[i], -GetTuBoost( tuPull )));
                    yield return new WaitForSeconds(1.1f);
                }
            }
        }

        //mobs
        if (PointsInvested() >= 2)
        {
            for (int i = 0; i < CombatManagerScript.GetMobArray().Length; i++)
            {
                // With tuPush at 1, each enemy is pushed by about the weapon's full TUCost,
                // rounded to a multiple of 5 and at least 5.
                if (CombatManagerScript.GetMobArray()[i]) TuPushFast(CombatManagerScript.GetMobArray()[i], GetTuBoost(tuPush), true);
            }
        }

        // Ends ChromaLoop before the ability completes.
        isChromaing = false;
        Complete(0.1f);
    }

    public override int GetTuBoost(float mod)
    {
        // The result is rounded to a multiple of 5 and is never below 5. Example: a TUCost of 20
        // with a mod of 0.1 gives Round(0.4) = 0, which is raised to 5.
        int tuBoost = (int)Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5;
        if (tuBoost < 5) tuBoost = 5;
        return tuBoost;
    }

    void DebuffReduce(Character c)
    {
        if (!c) return;
        if (!c.GetIsAlive()) return;

        var currentEffects = c.GetDebuffs();

        foreach(var e in currentEffects)
        {
            Effect en = e;
            if (en)
            {
                // Persistent debuffs and debuffs with no positive duration are left untouched.
                if (!en.isPersistent)
                {
                    if (en.duration > 0)
                    {
                        en.ModDuration(-debuffReduction);
                        // A debuff shortened to zero or below is removed at once, instead of
                        // waiting for its own expiry.
                        if (en.duration <= 0)
                        {
                            en.RemoveEffect();
                        }
                    }
                }
            }
        }
    }

}
