/*
 * Runs the final boss's first-phase printer summon as a timed combat ability. The first run opens
 * both floor hatches, attaches a phase effect, adds four printers to combat slots 1 to 4 one after
 * another, and links each printer's channeled summon ability back to this ability and the effect.
 * It then drops the caster's invulnerability and starts the effect's shield. Later runs only bring
 * back printers that are still alive but missing from their slot. CheckAvailability reads the same
 * printer fields and slots to decide whether a later run has anything to do.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Summon_FinalBoss : MobAbility_Combat
{
    /// <summary>
    /// Fetched on the first Execute; that call also records the caster as the phase-1 boss.
    /// </summary>
    private FinalBossControl fcb;
    public GameObject printerPrefabTop;
    public GameObject printerPrefabBot;
    private Animator floorHatchA;
    private Animator floorHatchB;
    public Character printer01;
    /// <summary>
    /// Each printer's channeled summon ability is kept next to its Character so CheckAvailability
    /// can skip printers that are summoning.
    /// </summary>
    private MA_Summon_Channeled p1_summon;
    public Character printer02;
    private MA_Summon_Channeled p2_summon;
    public Character printer03;
    private MA_Summon_Channeled p3_summon;
    public Character printer04;
    private MA_Summon_Channeled p4_summon;
    public float summonDelay = 0.5f;
    /// <summary>
    /// Passed unchanged to both AddMob and RejoinMob.
    /// </summary>
    public int summonTime = 150;
    /// <summary>
    /// Chooses the branch in Execute and makes CheckAvailability always true until the first run
    /// finishes.
    /// </summary>
    private bool usedOnce;
    public float usedOnceDelay = 2f;
    public float hatchOpenDelay = 0.5f;
    public float completeDelay = 5f;
    private EFFECT_FinalBoss_Phase01 bossEffect;
    private bool deployed;
    public GameObject shieldParticle;
    public string FMOD_summonEvent = "event:/enemies/boss/final/phase_01/ab_deploy_printers";
    public string FMOD_deploySinglePrinter = "event:/enemies/boss/final/phase_01/ab_deploy_printer";

    public override bool CheckAvailability()
    {
        // Always available before the first run, because nothing has been summoned yet.
        if (!usedOnce) return true;
        // Fetched lazily, because this can be called before Execute has run.
        if (!(bool) CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        // True only if at least one of slots 1 to 4 is empty and some printer is alive, missing
        // from its own slot and not channeling. For example, slots 1, 2 and 4 filled and printer03
        // alive with p3_summon idle gives true; all four slots filled gives false whatever the
        // printers' state.
        return !((bool) CombatManagerScript.GetMobInSlot(1) && (bool) CombatManagerScript.GetMobInSlot(2) &&
                 (bool) CombatManagerScript.GetMobInSlot(3) && (bool) CombatManagerScript.GetMobInSlot(4))
               && (((bool) printer01 && printer01.GetIsAlive() &&
                    !(bool) CombatManagerScript.GetMobInSlot(1) && p1_summon && !p1_summon.isSummoning)
                   || ((bool) printer02 && printer02.GetIsAlive() &&
                       !(bool) CombatManagerScript.GetMobInSlot(2) &&
                       p2_summon && !p2_summon.isSummoning)
                   || ((bool) printer03 && printer03.GetIsAlive() &&
                       !(bool) CombatManagerScript.GetMobInSlot(3) && p3_summon && !p3_summon.isSummoning)
                   || ((bool) printer04 && printer04.GetIsAlive() &&
                       !(bool) CombatManagerScript.GetMobInSlot(4) && p4_summon && !p4_summon.isSummoning));
    }

    public override IEnumerator Execute()
    {
        if (!(bool) fcb)
        {
            fcb = FinalBossControl.GetInstance();
            fcb.bossPhase1 = _caster;
        }

        // Found by scene object name once, then cached for later runs and CloseHatch.
        if (!(bool) floorHatchA) floorHatchA = GameObject.Find("FB_Hatch_Floor_A").GetComponent<Animator>();
        if (!(bool) floorHatchB) floorHatchB = GameObject.Find("FB_Hatch_Floor_B").GetComponent<Animator>();
        PlayCastSound();
        DoAbilityAnimation();
        // First run: total lead time before invulnerability is removed is usedOnceDelay plus three
        // summonDelays, 2 + 3 × 0.5 = 3.5 seconds with the defaults.
        if (!usedOnce)
        {
            PlaySound(FMOD_summonEvent, _caster);
            bossEffect = gameObject.AddComponent<EFFECT_FinalBoss_Phase01>();
            bossEffect.caster = _caster;
            floorHatchA.Play("Open");
            floorHatchB.Play("Open");
            yield return new WaitForSeconds(usedOnceDelay);
            // Reused for all four printers, so each block assigns it again before checking it.
            MA_Summon_Channeled summonAbil = null;
            printer01 = CombatManagerScript.AddMob(printerPrefabBot, summonTime, 1, _caster.GetLevel());
            bossEffect.printer01 = printer01;
            if ((bool) printer01)
            {
                summonAbil = printer01.gameObject.GetComponent<MA_Summon_Channeled>();
                if ((bool) summonAbil)
                {
                    p1_summon = summonAbil;
                    // Slot 1 is tied to hatch A and slot 2 to hatch B; printers 3 and 4 get no
                    // hatch flag.
                    summonAbil.isHatchA = true;
                    summonAbil.reference = this;
                    summonAbil.bossEffect = bossEffect;
                }
            }

            yield return new WaitForSeconds(summonDelay);
            printer02 = CombatManagerScript.AddMob(printerPrefabBot, summonTime, 2, _caster.GetLevel());
            bossEffect.printer02 = printer02;
            if ((bool) printer02)
            {
                summonAbil = printer02.gameObject.GetComponent<MA_Summon_Channeled>();
                if ((bool) summonAbil)
                {
                    p2_summon = summonAbil;
                    summonAbil.isHatchB = true;
                    summonAbil.reference = this;
                    summonAbil.bossEffect = bossEffect;
                }
            }

            yield return new WaitForSeconds(summonDelay);
            // Slots 3 and 4 use the top prefab, while slots 1 and 2 use the bottom prefab.
            printer03 = CombatManagerScript.AddMob(printerPrefabTop, summonTime, 3, _caster.GetLevel());
            bossEffect.printer03 = printer03;
            summonAbil = printer03.gameObject.GetComponent<MA_Summon_Channeled>();
            if ((bool) summonAbil)
            {
                p3_summon = summonAbil;
                summonAbil.reference = this;
                summonAbil.bossEffect = bossEffect;
            }

            yield return new WaitForSeconds(summonDelay);
            printer04 = CombatManagerScript.AddMob(printerPrefabTop, summonTime, 4, _caster.GetLevel());
            bossEffect.printer04 = printer04;
            summonAbil = printer04.gameObject.GetComponent<MA_Summon_Channeled>();
            if ((bool) summonAbil)
            {
                p4_summon = summonAbil;
                summonAbil.reference = this;
                summonAbil.bossEffect = bossEffect;
            }

            // Two frames pass after the last AddMob before the invulnerability is removed and the
            // effect is initialised.
            yield return null;
            yield return null;
            var inv = gameObject.GetComponent<EFFECT_Invulnerable>();
            if ((bool) inv) inv.RemoveEffect();
            bossEffect.Init();
            bossEffect.SpawnParticle(shieldParticle, _caster);
            // Set only here, at the end of the first branch, so an interrupted first run is tried
            // again as a first run.
            usedOnce = true;
        }
        else
        {
            // Each printer is checked on its own, so any mix of dead, present and missing printers
            // works; only missing living ones come back, each adding a 0.5 second wait.
            if ((bool) printer01 && printer01.GetIsAlive() && !(bool) CombatManagerScript.GetMobInSlot(1))
            {
                PlaySound(FMOD_deploySinglePrinter, _caster);
                // The object is reactivated before RejoinMob, since HideAllPrinters deactivates
                // printers it hides.
                printer01.gameObject.SetActive(true);
                if ((bool) floorHatchA) floorHatchA.Play("Open");
                // Hatch printers wait for their hatch to open before rejoining; printers 3 and 4
                // rejoin at once.
                yield return new WaitForSeconds(hatchOpenDelay);
                CombatManagerScript.RejoinMob(printer01, summonTime, 1);
                printer01.GetAnim().SetBool("isDeploying", true);
                yield return new WaitForSeconds(0.5f);
            }

            if ((bool) printer02 && printer02.GetIsAlive() && !(bool) CombatManagerScript.GetMobInSlot(2))
            {
                PlaySound(FMOD_deploySinglePrinter, _caster);
                printer02.gameObject.SetActive(true);
                if ((bool) floorHatchB) floorHatchB.Play("Open");
                yield return new WaitForSeconds(hatchOpenDelay);
                CombatManagerScript.RejoinMob(printer02, summonTime, 2);
                printer02.GetAnim().SetBool("isDeploying", true);
                yield return new WaitForSeconds(0.5f);
            }

            if ((bool) printer03 && printer03.GetIsAlive() && !(bool) CombatManagerScript.GetMobInSlot(3))
            {
                PlaySound(FMOD_deploySinglePrinter, _caster);
                printer03.gameObject.SetActive(true);
                CombatManagerScript.RejoinMob(printer03, summonTime, 3);
                printer03.GetAnim().SetBool("isDeploying", true);
                yield return new WaitForSeconds(0.5f);
            }

            if ((bool) printer04 && printer04.GetIsAlive() && !(bool) CombatManagerScript.GetMobInSlot(4))
            {
                PlaySound(FMOD_deploySinglePrinter, _caster);
                printer04.gameObject.SetActive(true);
                CombatManagerScript.RejoinMob(printer04, summonTime, 4);
                printer04.GetAnim().SetBool("isDeploying", true);
                yield return new WaitForSeconds(0.5f);
            }
        }

        // Runs after either branch; Complete is started as a separate coroutine rather than
        // awaited.
        yield return new WaitForSeconds(completeDelay);
        StartCoroutine(Complete(0.1f));
    }

    /// <summary>
    /// Reverse of the redeploy branch: each living printer is hidden from combat, then after 0.5
    /// seconds its hatch closes and its object is deactivated. The Character references stay set,
    /// which is what lets Execute reactivate the printers later.
    /// </summary>
    private IEnumerator HideAllPrinters()
    {
        if ((bool) printer01 && printer01.GetIsAlive())
        {
            CombatManagerScript.HideMob(printer01);
            yield return new WaitForSeconds(0.5f);
            floorHatchA.Play("Close");
            printer01.gameObject.SetActive(false);
        }

        if ((bool) printer02 && printer02.GetIsAlive())
        {
            CombatManagerScript.HideMob(printer02);
            yield return new WaitForSeconds(0.5f);
            floorHatchB.Play("Close");
            printer02.gameObject.SetActive(false);
        }

        if ((bool) printer03 && printer03.GetIsAlive())
        {
            CombatManagerScript.HideMob(printer03);
            yield return new WaitForSeconds(0.5f);
            printer03.gameObject.SetActive(false);
        }

        if ((bool) printer04 && printer04.GetIsAlive())
        {
            CombatManagerScript.HideMob(printer04);
            yield return new WaitForSeconds(0.5f);
            printer04.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True closes hatch A (the slot 1 printer's) and false closes hatch B (the slot 2 printer's);
    /// a hatch that was never found is left alone.
    /// </summary>
    public virtual void CloseHatch(bool hatch)
    {
        if (hatch)
        {
            if ((bool) floorHatchA) floorHatchA.Play("Close");
        }
        else
        {
            if ((bool) floorHatchB) floorHatchB.Play("Close");
        }
    }
}
