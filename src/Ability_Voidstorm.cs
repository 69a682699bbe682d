/*
 * Turns the caster's stored void energy into a volley of randomly placed lightning strikes.
 * GetTooltip reads the current energy and sets boltCount to one strike per full voidCost. Execute
 * later uses up that count, so the tooltip must be built before the ability runs. Execute picks
 * random mob slots and spawns a strike near each one. Each strike damages the first living mob
 * within hitRange and draws voidCost energy, and the strikes and screen shake speed up as the
 * storm goes on. A parallel coroutine drives the Chroma effect and stops through the shared
 * isExecutingVoidStorm flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Voidstorm : Ability
{
    float voidDmg = 0.01f;

    int ve;
    PASSIVE_VoidEnergy vee;

    float critBoost = 0.05f;
    /// <summary>
    /// Number of strikes for the next cast. GetTooltip sets it as energy divided by cost, and
    /// Execute counts it down to zero.
    /// </summary>
    int boltCount;

    /// <summary>
    /// Prefab of the caster's hands. It is spawned once per cast under the battle box and faded out
    /// at the end.
    /// </summary>
    public GameObject p_attack;
    public GameObject p_strike;
    public GameObject p_impact;

    /// <summary>
    /// Serves both as the largest random offset of a strike on each horizontal axis and as the
    /// radius within which a mob is hit.
    /// </summary>
    float hitRange = 0.3f;

    /// <summary>
    /// DoChromaEffectLoop keeps looping while this is true. Execute sets it before starting the
    /// loop and clears it at the end.
    /// </summary>
    bool isExecutingVoidStorm = false;

    //Should start at 0.2f.
    public float voidStormChromaDelay = 0.2f;
    //Should reduce by about 0.05f or so each strike.
    public float voidStormChromaReduction = 0.05f;

    public override void Init()
    {
        _name = "Voidstorm";
        _tuMod = 1.5f;
        _cooldown = 6;

        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share the base values. Any other count matches no case and keeps the
        // previous values. At rank 2, for example, each strike costs 7 energy and deals 125%
        // weapon damage.
        switch (points)
        {
            case 0:
            case 1:
                _dmgMod = 1.0f;
                voidDmg = 0.2f;
                voidCost = 10;
                break;

            case 2:
                _dmgMod = 1.25f;
                voidDmg = 0.3f;
                voidCost = 7;
                break;

            case 3:
                _dmgMod = 1.5f;
                voidDmg = 0.4f;
                voidCost = 5;
                break;
        }
        _useReqMetText = "Requires " + voidCost + " Void Energy";
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        _caster = caster;

        vee = GetVoidEnergy(_caster);
        ve = vee.GetVoidEnergy();

        // With a cost of 10, for example, 9 energy fails and 10 passes.
        if (ve < voidCost)
        {
            return false;
        }
        else return true;
    }

    public override string GetDescriptiveText()
    {
        string descriptionText = string.Empty;
        descriptionText += "Consume all " + voidWord + " to unleash a violent storm.\n";
        descriptionText += "Every " + vC + voidCost + lCe + " " + voidWord + " creates a lighting strike at a random position, " +
            "dealing " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage if it strikes an enemy.";
        //Rank 2
        if (PointsInvested() >= 2)
        {
            descriptionText += "\n\nEach strike removes a shield and " + corruptWordAlt + ", converting buffs into damaging debuffs";
            //Rank 3
            if (PointsInvested() >= 3)
            {
                descriptionText += ", and has a chance to instantly kill common enemies.";
            }
            else descriptionText += ".";
        }
        return descriptionText;
    }

    public override string GetMenuText()
    {
        string menuText = GetDescriptiveText();

        // Previews appear for ranks not yet reached. At 0 points both previews are added, and at 1
        // point only the rank three preview is added.
        if (PointsInvested() < 1)
        {
            menuText += "\n" + _rankTwoTextPreview + lG + "Each strike removes a shield and Corrupts, converting buffs into damaging debuffs." + lCe;
        }
        if (PointsInvested() < 2)
        {
            menuText += "\n" + _rankThreeTextPreview + lG + "Each strike has a chance to instantly kill common enemies." + lCe;
        }
        return menuText;
    }

    public override string GetMenuText_NextLevel()
    {
        string menuText = string.Empty;

        menuText += "Every " + lC + voidCost + lCe + " points " + "deals " + lC + Mathf.Round(_dmgMod * 100) +
         "%" + lCe + " weapon damage.";

        // Only the next rank's text is added, so at 3 points no rank text follows the damage line.
        if (PointsInvested() == 1)
        {
            menuText += "\n" + _rankTwoText + lC + "Each strike removes a shield and Corrupts, converting buffs into damaging debuffs." + lCe;
        }
        if (PointsInvested() == 2)
        {
            menuText += "\n" + _rankThreeText + lC + "Each strike has a chance to instantly kill common enemies." + lCe;
        }
        return menuText;
    }

    public override int GetTuCost()
    {
        // Divides the weapon cost by five, scales it, rounds, multiplies back by five and then
        // adds the caster modifier. A weapon cost of 20 gives 4, then 6 after the 1.5 modifier,
        // then 30 before the caster modifier. The total never drops below 5.
        int totalTuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (totalTuCost < 5)
        {
            totalTuCost = 5;
        }
        return totalTuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        //cache values
        int tuCost = -1;
        tuCost = GetTuCost();

        vee = GetVoidEnergy(_caster);
        ve = vee.GetVoidEnergy();
        // This is integer division, so leftover energy buys no strike: 23 energy at a cost of 7
        // gives 3 strikes with 2 left over. Execute relies on this value.
        boltCount = ve / voidCost;

        //SECTION: Passive values.
        tooltip.text_TU.text = tuCost.ToString() + " Time Units";
        tooltip.text_title.text = _name;

        if ((boltCount > 0) && (ve >= voidCost))
        {
            // The range prices all strikes as if each one hits, so 3 strikes at 125% are shown as
            // 375% weapon damage.
            CalculateDamageRange(_dmgMod * boltCount);

            tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
            if (boltCount == 1)
            { tooltip.SetDamageHeader("TOTAL DAMAGE ( " + boltCount + " STRIKE )"); }
            else tooltip.SetDamageHeader("TOTAL DAMAGE ( " + boltCount + " STRIKES )");

            tooltip.text_hit.text = "?!?!";

            tooltip.text_special.text = "Consume all Void Energy to striking randomly. ";
            //If rank 2
            if (PointsInvested() >= 2)
            {
                if (PointsInvested() >= 3)
                {
                    tooltip.text_special.text += "\nEach strike removes a shield, Corrupts, and has a chance to kill common enemies instantly.";
                }
                else tooltip.text_special.text += "\nEach strike removes a shield and Corrupts.";
            }
        }

        //SECTION: Show void.
        if (ve >= voidCost)
        { tooltip.ShowVoidCost(ve); }
        else tooltip.ShowVoidCost(voidCost);

        //Reference to the tooltip for chroma escape.
        tooltipCreated = tooltip;

        //SECTION: Show targeting icons
        ShowRandomTargeting();

        TargetAllMobs(true);

        //SECTION: Show if can't use
        if (ve < voidCost)
        {
            // Shown when energy is below the cost, the same test RequirementsAreMet uses.
            AbilityFail("Requires " + voidCost + " Void Energy");
        }

        return tuCost;
    }

    IEnumerator DoChromaEffectLoop()
    {
        // The loop runs only when ChromaControl.Using() is true; otherwise the coroutine ends at
        // once.
        if (ChromaControl.Using())
        {
            while (isExecutingVoidStorm)
            {
                DoChromaEffect();
                yield return new WaitForSeconds(voidStormChromaDelay);
                // The delay shrinks on each pass to a floor of 0.01 seconds: 0.2, 0.15, 0.1, about
                // 0.05, then the floor. Because this changes the public field itself, Execute
                // restores 0.2 when the storm ends.
                voidStormChromaDelay -= voidStormChromaReduction;

                if (voidStormChromaDelay < 0.01f)
                {
                    voidStormChromaDelay = 0.01f;
                }
            }
        }
    }

    public override IEnumerator Execute()
    {
        // Must be set before the loop starts, because the loop checks it before its first pass and
        // would exit at once otherwise.
        isExecutingVoidStorm = true;
        StartCoroutine(DoChromaEffectLoop());
        int launched = 0;
        float strikeTimer = 0.5f;
        float shake = 0.01f;

        ve = GetVoidEnergy(_caster).GetVoidEnergy();

        PASSIVE_VoidEnergy vee = GetVoidEnergy(_caster);

        //Spawn Psykers hands
        GameObject p = Instantiate(p_attack);
        p.transform.SetParent(CombatManagerScript.BattleBox.transform);

        Animator pAnim = p.GetComponent<Animator>();

        //PSYKER GET UP, AND ENGAGE THE ENEMY
        PlaySound("event:/abilities/void_psyker/voidstorm_onset");
        // The one-second pause lets the onset sound and the summoned hands play before any strike.
        yield return new WaitForSeconds(1);

        //Build List From Rounds
        List<CombatMobSlot> strikeList = new List<CombatMobSlot>();
        List<CombatMobSlot> slots = CombatManagerScript.GetMobSlots();
        // Picks a random slot for each strike with replacement, so one slot can be chosen several
        // times. It also runs boltCount down to zero.
        for (; boltCount > 0; boltCount--)
        {
            strikeList.Add(slots[UnityEngine.Random.Range(0, slots.Count)]);
        }

        //Randomize Entries
        for (int i = 0; i < strikeList.Count; i++)
        {
            // Each index is swapped with a random index anywhere in the list.
            int randomIndex = UnityEngine.Random.Range(0, strikeList.Count);
            CombatMobSlot temp = strikeList[randomIndex];
            strikeList[randomIndex] = strikeList[i];
            strikeList[i] = temp;
        }

        //Go Through List
        foreach (CombatMobSlot slot in strikeList)
        {
            // Null or destroyed slots are skipped without spending energy or advancing the pacing.
            if (slot)
            {
                launched += 1;
                PlayPositionalFMODEvent_BySlot("event:/abilities/void_psyker/voidstorm_bolt", slot);

                //Spawn Apply Strike At Mob's Position
                GameObject strike = Instantiate(
                    p_strike,
                    slot.gameObject.transform.position + new Vector3(UnityEngine.Random.Range(-hitRange, hitRange), 0, UnityEngine.Random.Range(-hitRange, hitRange)),
                    Quaternion.identity);

                // The strike lands at a random offset of up to hitRange on each horizontal axis
                // from the slot position. The distance check below can therefore find no mob in
                // range, and the strike then deals nothing.
                CombatManagerScript.AddToBattleBox(strike);

                //Shake the screen
                DoScreenShake(shake, 0.5f);

                _targets = CombatManagerScript.GetMobList();


                float distance = 0;
                //applying damage
                foreach (Character _character in _targets)
                {
                    if (_character)
                    {
                        if (_character.GetIsAlive())
                        {
                            distance = Vector3.Distance(strike.gameObject.transform.position, _character.transform.position);
                            // Only the first living mob in range, in list order, is hit, because
                            // each branch ends with break.
                            if (distance <= hitRange)
                            {
                                _target = _character;

                                //rank 3 kill effect.
                                if (PointsInvested() >= 3)
                                {
                                    // The second argument grows by 2 per launched strike: 2 for
                                    // the first strike, 6 for the third. A successful check kills
                                    // the mob outright and skips the damage roll and the rank 2
                                    // effects.
                                    if (DeathBlowCheck(_target, (launched * 2)))
                                    {
                                        _target.SetDamageSource("Thunderstruck");

                                        _target.lastAttacker = _caster;
                                        _target.DoDeath();
                                        break;
                                    }
                                }

                                // Each strike rolls its own damage from the single-strike range.
                                CalculateDamageRange(_dmgMod);

                                float damage = Random.Range(dmgMin, dmgMax);

                                InflictDamage(_target, _caster, damage, true, true, true);

                                //rank 2 bonus
                                if (PointsInvested() >= 2)
                                {
                                    ApplyShieldDamage(_target);
                                    ApplyCorrupt(_target, _caster);
                                }
                                break;
                            }
                        }
                    }
                }
                // Energy is spent for each launched strike, whether or not it hit.
                vee.SM_LoseVoidEnergy(voidCost);
                yield return new WaitForSeconds(strikeTimer + UnityEngine.Random.Range((float)0f, 0.05f));
                // Pauses start at 0.5 seconds and shrink by 0.1 per strike to a floor of 0.1, plus
                // up to 0.05 of jitter. Shake grows from 0.01 by 0.01 per strike to a cap of 0.05.
                strikeTimer -= 0.1f;
                strikeTimer = Mathf.Clamp(strikeTimer, 0.1f, 1.0f);
                shake += 0.01f;
                shake = Mathf.Clamp(shake, 0.0f, 0.05f);
            }
        }

        if (pAnim)
        {
            pAnim.Play("Voidstorm_FadeAnim");
        }
        //Self-destruct the attack resources.
        if (p) {
            p.GetComponent<ParticleCleaner>().enabled = true;
        }

        // Clearing the flag ends the Chroma loop after its current wait.
        isExecutingVoidStorm = false;
        voidStormChromaDelay = 0.2f;
        Complete(1f);
    }
}
