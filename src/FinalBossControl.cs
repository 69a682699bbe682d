/*
 * Runs a three-stage final boss fight and its ending cinematic through a shared CombatManager
 * reference, cm, which Start or CleanPhase fills in. BeingPhase02 and BeingPhase03 clear leftover
 * bomblets and scorch marks, then start a coroutine. Each coroutine puts combat into cinematic
 * mode and kills every mob except the current boss form. It plays scene effects, moves the
 * background camera, battle UI and the four slots, and swaps in the next boss form and its helper
 * mobs. Last, it lifts the cinematic and resumes turns. TriggerEnding plays a final explosion,
 * restores combat speed from a saved preference and starts the combat manager's win routine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class FinalBossControl : MonoBehaviour
{
    private bool DEBUG_Log;
    /// <summary>
    /// Written only at the end of TriggerPhase02 (2) and TriggerPhase03 (3), after combat has been
    /// resumed.
    /// </summary>
    public int phase = 1;
    /// <summary>
    /// Cached lazily; EVENT_DoScreenShake, the phase coroutines and TriggerEnding use it without a
    /// null check, so Start must have run first.
    /// </summary>
    private CombatManager cm;
    public Character bossPhase1;
    public GameObject phaseOneExplosions;
    /// <summary>
    /// Used as the wait before the phase-two arena breaks up, and as the duration of every screen
    /// shake in this class.
    /// </summary>
    public float phaseOneExplosionDelay = 2f;
    /// <summary>
    /// Shake strength shared by all phase transitions and claw impacts; EVENT_DoScreenShake uses
    /// eventShakePower instead.
    /// </summary>
    public float phaseOneScreenShakePower = 0.1f;
    public GameObject[] phaseOneDestruction;
    public MobDeathMelt[] phaseOneWires;
    public Animator[] explosionAnimators;
    public GameObject[] phaseOneEnables;
    public GameObject bossHideExplosion;
    public Character bossPhase2;
    public GameObject bossPhase2_Prefab;
    /// <summary>
    /// Waited five times in a row in TriggerPhase02, so the four cannons arrive one interval apart.
    /// </summary>
    public float panelBreakDelay = 1f;
    public GameObject cannon_01_Prefab;
    public GameObject cannon_02_Prefab;
    public GameObject cannon_03_Prefab;
    public GameObject cannon_04_Prefab;
    public GameObject p2_slot1_locator;
    public GameObject p2_slot2_locator;
    public GameObject p2_slot3_locator;
    public GameObject p2_slot4_locator;
    /// <summary>
    /// Phase-two target for both the camera mover and the battle UI; only the X rotation is
    /// applied.
    /// </summary>
    public float p2_camSpeedMod = 0.1f;
    public Vector3 p2_camPos = new Vector3(-499.55f, 0, 0.431f);
    public float p2_camRotX = 349;
    public GameObject panelExplosion_0;
    public GameObject panelExplosion_1;
    public GameObject panelExplosion_2;
    public GameObject panelExplosion_3;
    /// <summary>
    /// Filled as each cannon is added in TriggerPhase02 and then handed to the phase-two boss
    /// effect.
    /// </summary>
    private Character fireCannon;
    private Character chemCannon;
    private Character naniteCannon;
    private Character voidCannon;
    public GameObject bossHideExplosion03;
    public GameObject bossHideExplosionFinal;
    public GameObject[] phase3Destroys;
    public MobDeathMelt[] phase3Melts;
    public float phase3deathdelay = 1.0f;
    private Character bossPhase3;
    public GameObject bossPhase3_Prefab;
    /// <summary>
    /// Waited twice in TriggerPhase03: before the left claw animation and again before the claws
    /// join combat.
    /// </summary>
    public float fauxCelebrateDelay = 5;
    public float finalFormDelay = 3;
    public GameObject clawLeftPrefab;
    public GameObject clawRightPrefab;
    private Character clawLeft;
    private Character clawRight;
    public Animator leftClawAnim;
    public float leftClawAnimDelay = 6;
    public Animator rightClawAnim;
    public float rightClawAnimDelay = 6;
    public float p3_camSpeedMod = 0.05f;
    public Vector3 p3_camPos = new Vector3(0, -499.677f, -0.497f);
    public float p3_camRotX = 351;
    public GameObject p3_slot1_locator;
    public GameObject p3_slot2_locator;
    public GameObject p3_slot3_locator;
    public GameObject p3_slot4_locator;
    public Animator anim;
    public Animator floorAnim;
    public MusicPlayer MP;
    /// <summary>
    /// Holds at most one sound; PlayEvent stops and releases the previous instance before creating
    /// the next.
    /// </summary>
    public FMOD.Studio.EventInstance FMODevent;
    public string FMOD_phaseOneDeath_transition = "event:/enemies/boss/final/phase_01/death";
    public string FMOD_phaseTwoDeath_transition = "event:/enemies/boss/final/phase_02/death";
    private Map map;
    public float eventShakePower = 0.03f;
    public float clawImpactShakeDelay = 5.0f;
    public GameObject finalPhaseDeathExplosion;
    public float finalPhaseDeathExplosionDelay = 3.0f;
    public float finalPhaseCinematicComplete = 7.0f;
    [System.NonSerialized]
    private static FinalBossControl _instance;

    /// <summary>
    /// Destroys all bomblets, then every ScorchParticle under the battle box, so the transition
    /// starts without effects left from the previous phase.
    /// </summary>
    private void CleanPhase()
    {
        // The bool conversion treats a destroyed Unity object as missing, so a torn-down
        // BombletControl is skipped.
        if ((bool)BombletControl.GetInstance())
            BombletControl.GetInstance().DestroyAllBombs();
        if (!(bool)cm)
            cm = CombatManager.GetInstance();
        ScorchParticle[] scorches;
        if (cm)
        {
            scorches = cm.GetBattleBox().GetComponentsInChildren<ScorchParticle>();
            int i = 0;
            int length = scorches.Length;
            while (i < length)
            {
                // Entries destroyed earlier in the frame test false and are skipped.
                if ((bool)scorches[i])
                    UnityEngine.Object.Destroy(scorches[i].gameObject);
                i++;
            }
        }
    }

    /// <summary>
    /// Starts the given event as the single current transition sound at the MusicPlayer's effect
    /// volume, read once when the sound starts; a null or empty path does nothing.
    /// </summary>
    public virtual void PlayEvent(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;
        if (s == string.Empty)
            return;
        // Falls back to the global MusicPlayer; if none exists, only a log line is written and no
        // sound plays.
        if (!(bool)MP)
            MP = MusicPlayer.GetInstance();
        if (!(bool)MP)
        {
            UnityEngine.Debug.Log("Could not find MusicPlayer!");
        }
        else
        {
            if (FMODevent != null)
            {
                // The previous sound fades out rather than cutting off, and release lets FMOD free
                // it once stopped.
                FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                FMODevent.release();
            }
            FMODevent = FMODUnity.RuntimeManager.CreateInstance(s);
            FMODevent.setVolume(MP.EffectVolume);
            FMODevent.start();
        }
    }

    /// <summary>
    /// Resolves cm for the rest of the class, tilts the background camera to 359 degrees on X while
    /// keeping its Y and Z angles, and registers this object as a player-death listener.
    /// </summary>
    public virtual void Start()
    {
        if (!(bool)cm)
            cm = CombatManager.GetInstance();
        Vector3 angles;
        int pitch = 359;
        angles = cm.BattleBgCamMover.transform.localEulerAngles;
        angles.x = pitch;
        cm.BattleBgCamMover.transform.localEulerAngles = angles;
        cm.AddPlayerDeathListener(this.gameObject);
    }

    public virtual void SM_PlayerCharacterDied(PlayerCharacter c)
    {
        // Looks up the map on every call; with no map loaded, the character is not cached.
        map = Game.GetMap();
        if ((bool)map)
            map.AddCachedCharacter(c);
    }

    private void Log(string s)
    {
        Log(s, null);
    }

    /// <summary>
    /// Nothing in this class sets DEBUG_Log to true, so these step logs stay silent unless it is
    /// set elsewhere.
    /// </summary>
    private void Log(string s, GameObject g)
    {
        if (DEBUG_Log)
            UnityEngine.Debug.Log(s, g);
    }

    public virtual void EVENT_DoScreenShake(float d)
    {
        // Uses the smaller eventShakePower with a caller-chosen duration, unlike the phase shakes.
        cm.DoScreenShake(eventShakePower, d);
    }

    public virtual void BeingPhase02()
    {
        // Cleanup runs at once, before the coroutine's first wait.
        CleanPhase();
        StartCoroutine(TriggerPhase02());
    }

    public virtual void BeingPhase03()
    {
        CleanPhase();
        StartCoroutine(TriggerPhase03());
    }

    public virtual void EndPhase03()
    {
        UnityEngine.Debug.Log("YOU WIN!");
    }

    /// <summary>
    /// Worked timing with the defaults, counted from hiding the phase-two boss: left claw at 5 s,
    /// right claw at 11 s, phase-three boss at 17 s, claws join at 22 s, combat resumes at 25 s.
    /// </summary>
    public virtual IEnumerator TriggerPhase03()
    {
        Log("PHASE 03");
        Log("0. pausing combat for player");
        // Cinematic mode holds combat during the transition; the matching false call comes at the
        // end of the coroutine.
        cm.SetCombatCinematic(true);
        yield return new WaitForSeconds(0.1f);
        PlayEvent(FMOD_phaseTwoDeath_transition);
        if ((bool)bossHideExplosion03)
            bossHideExplosion03.SetActive(true);
        cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
        if ((bool)anim)
            anim.Play("FinalBoss_WallTiles_Phase03");
        if ((bool)floorAnim)
            floorAnim.Play("FinalBoss_FloorTiles_Phase03");
        int destroyIndex = 0;
        int destroyCount = phase3Destroys.Length;
        while (destroyIndex < destroyCount)
        {
            if ((bool)phase3Destroys[destroyIndex])
                UnityEngine.Object.Destroy(phase3Destroys[destroyIndex]);
            destroyIndex++;
        }
        int meltIndex = 0;
        int meltCount = phase3Melts.Length;
        while (meltIndex < meltCount)
        {
            // Melt coroutines run on this component in parallel and are not awaited.
            if ((bool)phase3Melts[meltIndex])
                StartCoroutine(phase3Melts[meltIndex].SM_ApplyTexture());
            meltIndex++;
        }
        Log("1. Kill all mobs that are not final boss");
        int mobIndex = 0;
        Character[] mobArray = cm.GetMobArray();
        int mobCount = mobArray.Length;
        while (mobIndex < mobCount)
        {
            // Destroyed entries are skipped, and bossPhase2 is spared so it can be hidden rather
            // than killed.
            if ((bool)mobArray[mobIndex])
                if (mobArray[mobIndex] != bossPhase2)
                {
                    // Cleared before DoDeath, so these deaths are not credited to whoever hit the
                    // mob last.
                    mobArray[mobIndex].lastAttacker = null;
                    mobArray[mobIndex].DoDeath();
                }
                else
                    Log("NOT killing " + bossPhase2.GetName() + " alive status: " + bossPhase2.GetIsAlive(), bossPhase2.gameObject);
            mobIndex++;
        }
        cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
        // A new OnStart_TranslateTo with identical settings is added to both the camera mover and
        // the UI, so they move together; each transition adds fresh components.
        OnStart_TranslateTo onStart_TranslateTo = cm.BattleBgCamMover.AddComponent<OnStart_TranslateTo>();
        onStart_TranslateTo.moveSpeed = p3_camSpeedMod;
        onStart_TranslateTo.translateTo = p3_camPos;
        onStart_TranslateTo.doRotation = true;
        onStart_TranslateTo.rotateTo = new Vector3(p3_camRotX, 0, 0);
        onStart_TranslateTo = cm.BattleUi.gameObject.AddComponent<OnStart_TranslateTo>();
        onStart_TranslateTo.moveSpeed = p3_camSpeedMod;
        onStart_TranslateTo.translateTo = p3_camPos;
        onStart_TranslateTo.doRotation = true;
        onStart_TranslateTo.rotateTo = new Vector3(p3_camRotX, 0, 0);
        yield return new WaitForSeconds(phase3deathdelay);
        // Slots are moved to the phase-three locators before being cleared.
        cm.GetSlotByID(1).transform.position = p3_slot1_locator.transform.position;
        cm.GetSlotByID(2).transform.position = p3_slot2_locator.transform.position;
        cm.GetSlotByID(3).transform.position = p3_slot3_locator.transform.position;
        cm.GetSlotByID(4).transform.position = p3_slot4_locator.transform.position;
        cm.GetSlotByID(1).Clear();
        cm.GetSlotByID(2).Clear();
        cm.GetSlotByID(3).Clear();
        cm.GetSlotByID(4).Clear();
        yield return new WaitForSeconds(0.1f);
        if ((bool)bossHideExplosionFinal)
        {
            cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
            bossHideExplosionFinal.SetActive(true);
        }
        Log("2. hide bossPhase2");
        // GetComponent returns null if the effect is absent, which the check allows; when present,
        // invulnerability is removed before the boss is hidden.
        EFFECT_Invulnerable eFFECT_Invulnerable = bossPhase2.gameObject.GetComponent(typeof(EFFECT_Invulnerable)) as EFFECT_Invulnerable;
        if ((bool)eFFECT_Invulnerable)
            eFFECT_Invulnerable.RemoveEffect();
        cm.HideMob(bossPhase2);
        yield return new WaitForSeconds(fauxCelebrateDelay);
        leftClawAnim.enabled = true;
        // Runs alongside the sequence; with the default clawImpactShakeDelay of 5 s, the shakes
        // land 5 s after each claw animation starts.
        StartCoroutine(ClawImpactShake());
        yield return new WaitForSeconds(leftClawAnimDelay);
        rightClawAnim.enabled = true;
        StartCoroutine(ClawImpactShake());
        yield return new WaitForSeconds(rightClawAnimDelay);
        Log("3. spawn bossPhase3_Prefab");
        // Added before the claws; bossPhase3 is used here only for the log.
        bossPhase3 = cm.AddMob(bossPhase3_Prefab, 350, 0, -1);
        Log("3.1 " + bossPhase3.GetName() + " joined combat", bossPhase3.gameObject);
        yield return new WaitForSeconds(fauxCelebrateDelay);
        // Either claw prefab may be unset, in which case that claw is not added.
        if ((bool)clawLeftPrefab)
            clawLeft = cm.AddMob(clawLeftPrefab, 200, 2, -1);
        if ((bool)clawRightPrefab)
            clawRight = cm.AddMob(clawRightPrefab, 205, 1, -1);
        yield return new WaitForSeconds(finalFormDelay);
        cm.SetCombatCinematic(false);
        // ShiftOver and UpdateActiveCharacter start as separate coroutines and are not awaited, so
        // phase changes before they finish.
        StartCoroutine(cm.ShiftOver(false));
        StartCoroutine(cm.UpdateActiveCharacter());
        phase = 3;
    }

    /// <summary>
    /// Delayed shake started once per claw animation.
    /// </summary>
    private IEnumerator ClawImpactShake()
    {
        yield return new WaitForSeconds(clawImpactShakeDelay);
        cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
    }

    /// <summary>
    /// Same frame as TriggerPhase03, but for the arena break-up, cannon spawns and the phase-two
    /// boss.
    /// </summary>
    public virtual IEnumerator TriggerPhase02()
    {
        Log("0. pausing combat for player");
        cm.SetCombatCinematic(true);
        yield return new WaitForSeconds(0.1f);
        PlayEvent(FMOD_phaseOneDeath_transition);
        Log("1. Kill all mobs that are not final boss");
        int mobIndex = 0;
        Character[] mobArray = cm.GetMobArray();
        int mobCount = mobArray.Length;
        while (mobIndex < mobCount)
        {
            if ((bool)mobArray[mobIndex])
                if (mobArray[mobIndex] != bossPhase1)
                {
                    mobArray[mobIndex].lastAttacker = null;
                    mobArray[mobIndex].DoDeath();
                }
                else
                    Log("NOT killing " + bossPhase1.GetName() + " alive status: " + bossPhase1.GetIsAlive(), bossPhase1.gameObject);
            mobIndex++;
        }
        phaseOneExplosions.SetActive(true);
        int animatorIndex = 0;
        int animatorCount = explosionAnimators.Length;
        while (animatorIndex < animatorCount)
        {
            if ((bool)explosionAnimators[animatorIndex])
                explosionAnimators[animatorIndex].enabled = true;
            animatorIndex++;
        }
        int enableIndex = 0;
        int enableCount = phaseOneEnables.Length;
        while (enableIndex < enableCount)
        {
            if ((bool)phaseOneEnables[enableIndex])
                phaseOneEnables[enableIndex].SetActive(true);
            enableIndex++;
        }
        if ((bool)anim)
            anim.enabled = true;
        if ((bool)floorAnim)
            floorAnim.enabled = true;
        cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
        yield return new WaitForSeconds(phaseOneExplosionDelay);
        // The four slots are cleared after the explosion delay, before scenery is destroyed.
        cm.GetSlotByID(1).Clear();
        cm.GetSlotByID(2).Clear();
        cm.GetSlotByID(3).Clear();
        cm.GetSlotByID(4).Clear();
        int destructionIndex = 0;
        int destructionCount = phaseOneDestruction.Length;
        while (destructionIndex < destructionCount)
        {
            if ((bool)phaseOneDestruction[destructionIndex])
                UnityEngine.Object.Destroy(phaseOneDestruction[destructionIndex]);
            destructionIndex++;
        }
        if ((bool)bossHideExplosion)
        {
            cm.DoScreenShake(phaseOneScreenShakePower, phaseOneExplosionDelay);
            bossHideExplosion.SetActive(true);
        }
        yield return new WaitForSeconds(0.05f);
        // The old boss is hidden first, then the new form is added, and only 0.1 s later is the
        // old object destroyed.
        Log("2. hide bossPhase1");
        cm.HideMob(bossPhase1);
        yield return new WaitForSeconds(0.05f);
        Log("3. spawn bossPhase2_Prefab");
        bossPhase2 = cm.AddMob(bossPhase2_Prefab, 350, 0, -1);
        Log("3.1 " + bossPhase2.GetName() + " joined combat", bossPhase2.gameObject);
        yield return new WaitForSeconds(0.1f);
        Log("4. destroy bossPhase1");
        if ((bool)bossPhase1)
            UnityEngine.Object.Destroy(bossPhase1.gameObject);
        yield return new WaitForSeconds(0.1f);
        OnStart_TranslateTo onStart_TranslateTo = cm.BattleBgCamMover.AddComponent<OnStart_TranslateTo>();
        onStart_TranslateTo.moveSpeed = p2_camSpeedMod;
        onStart_TranslateTo.translateTo = p2_camPos;
        onStart_TranslateTo.doRotation = true;
        onStart_TranslateTo.rotateTo = new Vector3(p2_camRotX, 0, 0);
        onStart_TranslateTo = cm.BattleUi.gameObject.AddComponent<OnStart_TranslateTo>();
        onStart_TranslateTo.moveSpeed = p2_camSpeedMod;
        onStart_TranslateTo.translateTo = p2_camPos;
        onStart_TranslateTo.doRotation = true;
        onStart_TranslateTo.rotateTo = new Vector3(p2_camRotX, 0, 0);
        // Slots move immediately, while the camera translate may still be running.
        cm.GetSlotByID(1).transform.position = p2_slot1_locator.transform.position;
        cm.GetSlotByID(2).transform.position = p2_slot2_locator.transform.position;
        cm.GetSlotByID(3).transform.position = p2_slot3_locator.transform.position;
        cm.GetSlotByID(4).transform.position = p2_slot4_locator.transform.position;
        // Each panel shatter comes one interval before its cannon; with panelBreakDelay 1, panel 0
        // breaks at 1 s and the fire cannon appears at 2 s. Each later cannon follows one second
        // apart, ending with the void cannon at 5 s.
        yield return new WaitForSeconds(panelBreakDelay);
        panelExplosion_0.SetActive(true);
        anim.Play("CannonShatter_A");
        yield return new WaitForSeconds(panelBreakDelay);
        fireCannon = cm.AddMob(cannon_01_Prefab, 300, 1, -1);
        panelExplosion_1.SetActive(true);
        anim.Play("CannonShatter_B");
        yield return new WaitForSeconds(panelBreakDelay);
        chemCannon = cm.AddMob(cannon_02_Prefab, 305, 2, -1);
        panelExplosion_2.SetActive(true);
        anim.Play("CannonShatter_C");
        yield return new WaitForSeconds(panelBreakDelay);
        naniteCannon = cm.AddMob(cannon_03_Prefab, 310, 3, -1);
        panelExplosion_3.SetActive(true);
        anim.Play("CannonShatter_D");
        yield return new WaitForSeconds(panelBreakDelay);
        voidCannon = cm.AddMob(cannon_04_Prefab, 315, 4, -1);
        yield return new WaitForSeconds(0.1f);
        // No null check, so the phase-two prefab must carry EFFECT_FinalBoss_Phase02; cannons go
        // both into named fields and into its cannons list.
        EFFECT_FinalBoss_Phase02 eFFECT_FinalBoss_Phase = bossPhase2.gameObject.GetComponent(typeof(EFFECT_FinalBoss_Phase02)) as EFFECT_FinalBoss_Phase02;
        eFFECT_FinalBoss_Phase.fireCannon = fireCannon;
        eFFECT_FinalBoss_Phase.chemicalCannon = chemCannon;
        eFFECT_FinalBoss_Phase.naniteCannon = naniteCannon;
        eFFECT_FinalBoss_Phase.voidCannon = voidCannon;
        eFFECT_FinalBoss_Phase.cannons.Add(fireCannon);
        eFFECT_FinalBoss_Phase.cannons.Add(chemCannon);
        eFFECT_FinalBoss_Phase.cannons.Add(naniteCannon);
        eFFECT_FinalBoss_Phase.cannons.Add(voidCannon);
        cm.SetCombatCinematic(false);
        StartCoroutine(cm.ShiftOver(false));
        StartCoroutine(cm.UpdateActiveCharacter());
        phase = 2;
    }

    /// <summary>
    /// Time speed resets to default so the ending plays at normal speed, whatever the fast-combat
    /// setting is.
    /// </summary>
    public virtual void TriggerEnding()
    {
        Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
        cm.SetCombatCinematic(true);
        StartCoroutine(FinalBossDeathExplosions());
    }

    private IEnumerator FinalBossDeathExplosions()
    {
        yield return new WaitForSeconds(finalPhaseDeathExplosionDelay);
        finalPhaseDeathExplosion.SetActive(true);
        yield return new WaitForSeconds(finalPhaseCinematicComplete);
        // Creates the preference as 0 if it is missing; only a stored 1 selects fast combat speed.
        if (!PlayerPrefs.HasKey("PREF_fastCombat"))
            PlayerPrefs.SetInt("PREF_fastCombat", 0);
        if (PlayerPrefs.GetInt("PREF_fastCombat") == 1)
            Game.SetCombatTimeSpeed(Game.GetFastCombatSpeed());
        else
            Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
        Game.SetCombatTimeSpeed(Game.GetCombatTimeSpeed());
        yield return new WaitForSeconds(1.0f);
        UnityEngine.Debug.Log("Defeated Final Boss!");
        // In-combat is set back on and the cinematic lifted before the win routine starts.
        CombatManager.GetInstance().SetInCombat(true);
        cm.SetCombatCinematic(false);
        StartCoroutine(CombatManager.GetInstance().EndFightWin());
    }

    /// <summary>
    /// Lazily finds and caches the first loaded instance; Unity's null check also treats a
    /// destroyed cached instance as null, which triggers a new search.
    /// </summary>
    public static FinalBossControl GetInstance()
    {
        if (_instance == null)
            _instance = ((FinalBossControl)UnityEngine.Object.FindObjectOfType(typeof(FinalBossControl)));
        return _instance;
    }
}
