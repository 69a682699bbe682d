/*
 * Sets a trap that, after a one-second setup, attaches a trigger component to each non-null mob in
 * combat and then waits for one of them to fire. Execute spawns the trap particle and registers
 * for mob-add events, so mobs that join while the trap is active get triggers through MobAdded. At
 * higher ranks it also tries to confuse the mobs and adds a stealth effect to the caster. While
 * trapActive is true the ability cannot be set again. TripTheTrap removes every trigger, rolls
 * weapon-based damage and applies a hit-chance penalty on a hit, while TrapNotTripped raises the
 * chance on each trigger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Ability_HoloTrap : Ability {

    //Public Variables

    public int accuracyNerf = 30;
    public int massAccuracy = 30;
    /// <summary>
    /// Set by TriggerTrapCard and cleared at the end of Execute, so it only marks the current
    /// Execute run as a trap-card activation.
    /// </summary>
    public bool TrapCard = false;
    public GameObject tp;
    public GameObject dp;

    //Private variables
    float _critBoost = .5f; //Not used yet
    int _confuseChance = 30;
    int confuseDuration = 1;
    /// <summary>
    /// Percent chance copied into each new trigger, truncated to int.
    /// </summary>
    float _triggerChance;
    /// <summary>
    /// Percent added to every live trigger on each TrapNotTripped call.
    /// </summary>
    float _triggerChanceIncrease;
    /// <summary>
    /// Blocks a second trap: while true, RequirementsAreMet returns false and GetTooltip calls
    /// AbilityFail.
    /// </summary>
    bool trapActive = false;
    string _trapSetErrorText;
    /// <summary>
    /// Survives from Execute until the trap trips, so that trip skips StartCooldown.
    /// </summary>
    bool isTrapCard = false;
    bool isChromaing = false;
    GameObject trapParticle;
    HoloTrapController trapParticleScript;
    /// <summary>
    /// Replaced with a new list on each Execute and appended to by MobAdded. The Unity null checks
    /// in the loops over it skip triggers that have been destroyed.
    /// </summary>
    List<EFFECT_Trigger_HoloTrap> myTrapTriggers = new List<EFFECT_Trigger_HoloTrap>();

    public Ability_HoloTrap() {
        // Init builds the same text again after _name is assigned.
        _trapSetErrorText = "Maximum of 1 active " + _name;
    }

    public override void CombatStart(){
        trapActive = false;
        isTrapCard = false;
    }

    /// <summary>
    /// Runs Execute with no target. The TrapCard flag makes Execute set isTrapCard and
    /// Override_IgnoreComplete.
    /// </summary>
    public override void TriggerTrapCard(Character c) {
        TrapCard = true;
        SetCasterAndTarget(c, null);
        StartCoroutine(Execute());
    }

    public override void Init()
    {
        _name = "Holo Trap";
        _useReqMetText = "Maximum of 1 active " + _name;
        _trapSetErrorText = "Maximum of 1 active " + _name;
        _cooldown =  3;
        _tuMod = 0.75f;
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // 0 and 1 points share the rank-one values. Any other count outside 2 and 3 only logs and
        // keeps whatever values were set before. At rank 2 a trigger starts at 20% and, after two
        // TrapNotTripped calls, reaches 60%.
        switch (points)
        {
            case 0:
            case 1:
                _triggerChance = 15;
                _triggerChanceIncrease = 15;
                _dmgMod = 0.75f;
                accuracyNerf = 30;
                _confuseChance = 30;
                break;
            case 2:
                _triggerChance = 20;
                _triggerChanceIncrease = 20;
                _dmgMod = 1f;
                accuracyNerf = 60;
                _confuseChance = 30;
                break;
            case 3:
                _triggerChance = 25;
                _triggerChanceIncrease = 25;
                _dmgMod = 1.5f;
                accuracyNerf = 90;
                _confuseChance = 50;
                break;
            default:
                Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
                break;
        }

    }

    public override string GetDescriptiveText(){
        string _returnText = string.Empty;

        if (PointsInvested() >= 3){
            _returnText += "Enter " + stealthWord + " for 1 turn and " + "set a Holo Trap";
        }           
        else {
            _returnText += "Set a Holo Trap";
        }
        if (PointsInvested() >= 2) {
            _returnText += " with a " + lC + _confuseChance + "%" + lCe + " chance to " + confuseWordAlt + " all enemies for " + CheckConfuseTime() + " ";
            if (CheckConfuseTime() == 1)
                _returnText += "turn.\n\n";
            else
                _returnText += "turns.\n\n";
        }
        else{
            _returnText += ". ";
        }

        // The shown percent adds the trap-card damage bonus to _dmgMod, for example 1.5 with no
        // bonus shows 150%.
        _returnText += "When an enemy attacks, there is a " + lC + _triggerChance + "%" + lCe + " chance to trigger, " +
            "deal " + lC + Mathf.Round((_dmgMod + GetTrapCardDamage()) * 100) + "%" + lCe + " weapon damage and " +
            "reduce the hit chance of the attack " + lC + accuracyNerf + "%" + lCe + ".";        
                
        _returnText += "\n\nEach turn the trigger chance increases " + lC + Mathf.Round(_triggerChanceIncrease) + "%" + lCe + ". ";

        return _returnText;
    }

    public override string GetMenuText(){


        string _returnText = GetDescriptiveText();

        // Previews rank two only with no points invested, and rank three with fewer than two
        // points.
        if (PointsInvested() < 1){
            _returnText += "\n" + _rankTwoTextPreview + lG + _confuseChance + "% chance to Confuse enemies for " + CheckConfuseTime() + " ";
            if (CheckConfuseTime() == 1)
                _returnText += "turn when you set a Holo Trap." + lCe;
            else
                _returnText += "turns when you set a Holo Trap." + lCe;
        }            
        if (PointsInvested() < 2)
            _returnText += "\n" + _rankThreeTextPreview + lG + "Enter Stealth for 1 turn when " +
                            "activated. Stealth prevents enemies from directly targeting you." + lCe;

        return _returnText;
    }

    public override string GetMenuText_NextLevel()
    {
        string _returnText = string.Empty;

        _returnText += "Deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.\n" +
                    lC + _triggerChance + "%" + lCe + " chance to trigger, increasing " + lC + _triggerChanceIncrease + "%" + lCe + " each turn. ";

        if (PointsInvested() >= 2)
            _returnText += lC + _confuseChance + "%" + lCe + " chance to " + confuseWordAlt + " enemies.";

        // The next-rank line appears only at exactly one point (rank two text) or exactly two
        // points (rank three text).
        if (PointsInvested() == 1) {
            _returnText += "\n" + _rankTwoText + lC + _confuseChance + 
                "% chance to Confuse enemies for " + CheckConfuseTime() + " ";
            if (CheckConfuseTime() == 1)
                _returnText += "turn when you set a Holo Trap." + lCe;
            else
                _returnText += "turns when you set a Holo Trap." + lCe;
        }

        if (PointsInvested() == 2)
            _returnText += "\n" + _rankThreeText + lC + "Enter Stealth for 1 turn when " +
                            "activated. Stealth prevents enemies from directly targeting you." + lCe;
        

        return _returnText;
    }

    public override int GetTuCost()
    {
        // Rounds to steps of 5 time units, for example TUCost 40 with _casterTuMod 0: 40 / 5 = 8,
        // 8 × 0.75 = 6, 6 × 5 = 30. Results under 5 are raised to 5.
        int _returnInt = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);

        if (_returnInt < 5)
            _returnInt = 5;

        return _returnInt;

    }

    /// <summary>
    /// Starts from confuseDuration and adds the holoTrap value from IsTrapCard() only when that
    /// check passes and its PointsInvested is at least 2.
    /// </summary>
    int CheckConfuseTime(){

        int _confuseTime = confuseDuration;

        if (IsTrapCard() && IsTrapCard().PointsInvested() >= 2)
            _confuseTime += IsTrapCard().holoTrap;

        return _confuseTime;
    }

    public override int GetTooltip(FloatingTooltipController tooltip){
        bool boolean = true;
        int _returnInt = -1;

        _returnInt = GetTuCost();

        hC = GetHitChance();
        string hitString = GetHitString(hC);

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;        

        // Same arithmetic as CalculateDamageRange. For example, weapon 10–20, _dmgMod 1, no bonus
        // and _casterDmgMod 0.2 gives 12–24.
        dmgMin *= (_dmgMod + GetTrapCardDamage()); 
        dmgMax *= (_dmgMod + GetTrapCardDamage());

        dmgMin += (dmgMin * _casterDmgMod);
        dmgMax += (dmgMax * _casterDmgMod);

        _critChanceMod = GetTrapCardCrit();

        tooltip.text_TU.text = _returnInt + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.text_hit.text = hitString;

        if(PointsInvested() >= 3)
            tooltip.text_special.text = "Enter Stealth and set a Holo Trap ";
        else
            tooltip.text_special.text = "Set a Holo Trap ";

        tooltip.text_special.text += "to damage and reduce the hit chance of an enemy when triggered. ";

        if (PointsInvested() >= 2)
            tooltip.text_special.text += "Chance to Confuse enemies when set. ";
        
        tooltipCreated = tooltip;

        // The tooltip is still filled in before the failure message is raised for an already
        // active trap.
        if (trapActive == boolean)
            AbilityFail(_trapSetErrorText);
            

        return _returnInt;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        bool boolean = true;
        if (trapActive == boolean)
            return false;

        return true;
    }

    /// <summary>
    /// A mob arriving while the trap is active gets the base _triggerChance, not the raised chance
    /// of older triggers. At rank one after two misses, older triggers are at 45% but the newcomer
    /// starts at 15%.
    /// </summary>
    public override void MobAdded(Character m) {
        if (trapActive) {
            // Fetches the CombatManager if no reference is held yet.
            if (!CombatManagerScript)
                CombatManagerScript = CombatManager.GetInstance();
            EFFECT_Trigger_HoloTrap _effectTrigger = m.gameObject.AddComponent<EFFECT_Trigger_HoloTrap>();
            _effectTrigger.triggerChance = (int)_triggerChance;
            _effectTrigger.target = m;
            _effectTrigger.trapParticleScript = trapParticleScript;
            _effectTrigger.reference = this;
            myTrapTriggers.Add(_effectTrigger);
        }
    }

    /// <summary>
    /// Repeats the chroma effect every 0.03 seconds until Execute clears isChromaing.
    /// </summary>
    IEnumerator ChromaLoop() {
        while (isChromaing) {
            DoChromaEffect();
            yield return new WaitForSeconds(0.03f);
        }
    }

    public override IEnumerator Execute() {
        isChromaing = true;
        StartCoroutine(ChromaLoop());

        // Mobs added during the following one-second wait arrive while trapActive is still false,
        // so MobAdded ignores them.
        CombatManagerScript.AddMobAddListener(this);

        PlaySound("event:/abilities/smuggler/holotrap_set");
        DoAttackParticle();
        yield return new WaitForSeconds(1);

        // Set before the triggers are built, so mobs added during the confusion yields below get
        // triggers through MobAdded.
        trapActive = true;
        Character[] mobs = CombatManagerScript.GetMobArray();
        // Drops the references to triggers from any earlier trap.
        myTrapTriggers = new List<EFFECT_Trigger_HoloTrap>();
        EFFECT_Trigger_HoloTrap _effectTrigger = null;

        foreach (Character c in mobs) {
            if (c) {
                _effectTrigger = c.gameObject.AddComponent<EFFECT_Trigger_HoloTrap>();
                _effectTrigger.triggerChance = (int)_triggerChance;
                _effectTrigger.target = c;
                _effectTrigger.trapParticleScript = trapParticleScript;
                _effectTrigger.reference = this;
                myTrapTriggers.Add(_effectTrigger);
            }
        }

        if (PointsInvested() >= 2){
            foreach (Character c in mobs) {
                if (c) {
                    ApplyConfusion(c, _caster, _confuseChance, CheckConfuseTime());
                    // Waits one frame between confusion attempts.
                    yield return null;
                }
            }
        }

        if (TrapCard){
            // Lets the later trip skip StartCooldown for a trap-card trap.
            isTrapCard = true;
            Override_IgnoreComplete = true;
        }

        DeployedTrap();

        if (PointsInvested() >= 3){
            EFFECT_Stealth _s = _caster.gameObject.AddComponent<EFFECT_Stealth>();
            _s.caster = _caster;
            _s.target = _caster;
            _s.duration = 2;
            _s.Init();
        }

        

        // StartCooldown is called from TripTheTrap, not from Execute.
        Override_IgnoreCooldown = true;
        isChromaing = false;
        Complete(0.5f);
        // Cleared after Complete, so the next normal cast is not treated as a trap card.
        TrapCard = false;
    }

    public override void DoAttackParticle(){
        // Spawns the trap at a fixed position under the BattleBox. Its controller is stored so
        // triggers created later share it.
        trapParticle = Instantiate(tp, new Vector3(0.1f, 0f, 1.1f), Quaternion.identity);
        trapParticle.transform.parent = CombatManagerScript.BattleBox.transform;
        float sc = 1;
        Vector3 locScale = trapParticle.transform.localScale;
        locScale.x = sc;
        trapParticle.transform.localScale = locScale;

        trapParticleScript = trapParticle.GetComponent<HoloTrapController>();
    }

    protected virtual void CalculateDamageRange()
    {
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        dmgMin *= (_dmgMod + GetTrapCardDamage());
        dmgMax *= (_dmgMod + GetTrapCardDamage());

        dmgMin += (dmgMin * _casterDmgMod);
        dmgMax += (dmgMax * _casterDmgMod);
    }

    /// <summary>
    /// Removes every trigger first, so a trap trips only once, and clears trapActive so the ability
    /// can be set again.
    /// </summary>
    public override void TripTheTrap(Character t){
        bool boolean = true;
        foreach (EFFECT_Trigger_HoloTrap _e in myTrapTriggers) {
            if (_e) {
                _e.RemoveEffect();
            }
        }

        trapActive = false;

        PlaySound("event:/abilities/smuggler/holotrap_trigger");

        CalculateDamageRange();

        // UnityEngine.Random.Range with floats can return either bound.
        float _damage = Random.Range(dmgMin, dmgMax);

        Instantiate(dp, t.myHitFx.transform.position, Quaternion.identity);

        DoScreenShake(0.02f, 1);
        _critChanceMod = GetTrapCardCrit();
        
        // Only mobs take damage. A miss still shows the rolled damage through DoAbility_Miss.
        if (t.GetIsMob())
        {
            if (CombatManagerScript.HitCheck(_caster, t, _hitMod) == boolean)
            {
                InflictDamage(t, _caster, _damage, true, true, true);
                // The nerf is passed as a negative amount, lowering the target's hit chance.
                ApplyBlinda(t, -accuracyNerf);
            }
            else
                DoAbility_Miss(t, (int)_damage);

        }

        // A normal trap starts its cooldown here. A trap-card trap skips it once and resets the
        // flag.
        if (!isTrapCard)
            StartCooldown();
        else
            isTrapCard = false;
    }

    /// <summary>
    /// Adds a Blind-type hit-chance modifier, skipped for null or dead targets.
    /// </summary>
    void ApplyBlinda(Character t, int a){
        if (t){
            if (t.GetIsAlive())
            {
                EFFECT_ModHitChance _mh = t.gameObject.AddComponent<EFFECT_ModHitChance>();
                _mh.display_name = "Dazzled";
                _mh.effectType = EffectType.Blind;
                _mh.Init(t, _caster, a, 1);
            }
        }
    }

    public override void TrapNotTripped(int chance)
    {
        foreach (EFFECT_Trigger_HoloTrap _e in myTrapTriggers) {
            if (_e) {
                // Each live trigger gains the increase, truncated to int, for example 15 + 15 =
                // 30.
                _e.triggerChance = (int)(_e.triggerChance + _triggerChanceIncrease);
            }
        }

    }

    public override void EffectEnded()
    {
        print("holo trap reset");
        // Lets the ability be set again once the trap effect ends.
        trapActive = false;
    }

    public override void SM_CombatOver()
    {
        base.SM_CombatOver();
        // Combat ending also clears the active trap, along with the reset in CombatStart.
        trapActive = false;
    }

}
