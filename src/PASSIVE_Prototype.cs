/*
 * Tracks a prototype character's malfunction state. This state has three parts: a global error
 * chance that grows every turn, extra chance from the Safety Protocols and Full Auto toggles, and
 * a list of rolled malfunctions whose stat modifiers sit on an EFFECT_Malfunction component on the
 * character. SM_Init links the combat manager, the character and the scene's meter widget, and
 * rebuilds that component when malfunctions were carried over. SM_StartTurn and SM_EndTurn drive
 * the per-turn growth and the meter display. MalfunctionResolution handles a fired error: it
 * either shuts the character down or adds a random malfunction. CopyMalfunctions carries the state
 * between instances, and Shutdown or CleanseMalfunctions clear it.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class PASSIVE_Prototype : MonoBehaviour
{
    /// <summary>
    /// These three thresholds reach the meter only in SM_Init, and only when myMeterScript was
    /// still unset there. Changing them later does not update the meter.
    /// </summary>
    public float lowThreshold = 30f;
    public float medThreshold = 45f;
    public float highThreshold = 60f;
    public Character character;
    /// <summary>
    /// Added to Global_Malfunction by AccumulateErrors at every end of turn, whether or not the
    /// character is alive.
    /// </summary>
    public int _baseErrorGen = 5;
    /// <summary>
    /// Percent chance compared against UnityEngine.Random.Range(0, 101), which returns 0 to 100
    /// inclusive. A value of 0 still passes on a roll of 0, a 1 in 101 chance. GetGlobalMalfunction
    /// writes it back to 0 when it is negative.
    /// </summary>
    public int Global_Malfunction;
    private Color _good = new Color(0.985f, 0.372f, 0.232f, 0f);
    private Color _bad = new Color(0.507f, 0.985f, 0.53f, 0f);
    /// <summary>
    /// Incremented only by CrashCount. GetCrashCount returns COREDUMP_crashCount, not this field.
    /// </summary>
    public int crashCount;
    /// <summary>
    /// Counted by MalfunctionResolution when an ability is given, and carried to another instance
    /// by CopyMalfunctions.
    /// </summary>
    public int COREDUMP_crashCount;
    public int lastError;
    public CombatManager cms;
    public Ability_SafetyProtocols SafetyProtocol_Ref;
    /// <summary>
    /// Grows by M_SP_Amount at each turn start while safety is off, and is added into
    /// GetGlobalMalfunction.
    /// </summary>
    public int Malfunction_SafetyProtocols;
    public int M_SP_Amount;
    /// <summary>
    /// _dmgBoost and _critBoost are per-turn increments. The *Total fields are the amounts
    /// currently applied to the character, so they can be removed exactly before the next
    /// increment.
    /// </summary>
    public float _dmgBoost;
    public float _dmgBoostTotal;
    public float _critBoost;
    public float _critBoostTotal;
    public float _safetyOnStun;
    public bool isSafetyOn = true;
    /// <summary>
    /// Fraction of max health restored at each turn start while safety is off, rounded up with
    /// Mathf.Ceil.
    /// </summary>
    public float heal;
    /// <summary>
    /// When true, re-enabling safety turns the accumulated damage and crit totals into timed
    /// effects instead of dropping them.
    /// </summary>
    public bool persist;
    /// <summary>
    /// Grows by M_FA_Amount at each Full Auto turn start, and is added into GetGlobalMalfunction.
    /// </summary>
    public int Malfunction_FullAuto;
    public int M_FA_Amount;
    public int _tuBoost;
    public int _tuBoostTotal;
    /// <summary>
    /// _tuPenalty and _slowDuration set up the slow effect applied when Full Auto is turned off.
    /// The duration is passed as _slowDuration + 1.
    /// </summary>
    public int _tuPenalty;
    public int _slowDuration;
    public bool isFullAutoOn;
    public GameObject myMeter;
    public MalfunctionMeterScript myMeterScript;
    /// <summary>
    /// Cached malfunction component. Several methods fetch or add it lazily before use.
    /// </summary>
    private EFFECT_Malfunction malCheck;
    /// <summary>
    /// The mal_ fields are a snapshot of the malfunction component's modifiers. They are filled by
    /// CopyMalfunctions and pushed back onto a new component in SM_Init, which truncates mal_accMod
    /// to int (for example 7.9 becomes 7).
    /// </summary>
    public float mal_dmgMod;
    public float mal_dmgTakenMod;
    public int mal_tuMod;
    public float mal_accMod;
    public float mal_critMod;
    public float mal_dodgeMod;
    public bool mal_CascadingErrors;
    public bool mal_RandomStealth;
    public bool mal_CannibalizeCode;
    /// <summary>
    /// A nonzero value overwrites Global_Malfunction every frame in Update.
    /// </summary>
    public int DEBUG_Global_Malfunction;
    /// <summary>
    /// A nonzero value replaces the random roll in AddRandomMalfunction, which forces that branch.
    /// </summary>
    public int DEBUG_AlwaysMalfunctionRoll;
    public int malfunctionCount;
    /// <summary>
    /// Title and description pairs used to rebuild the component's display list. malfunctionCount
    /// only gates the rebuild in SM_Init.
    /// </summary>
    public List<MalfunctionItem> malfunctions = new List<MalfunctionItem>();
    /// <summary>
    /// Compared with Range(0, 101) &lt;= 10, so 11 of 101 outcomes pass, about 10.9%.
    /// </summary>
    private int ChaoticHaikuChance = 10;
    private PlayerInventory PI;

    public new void SM_Died()
    {
        // Clears only this object's malfunction data. The EFFECT_Malfunction component is not
        // reset here.
        Shutdown();
    }

    public new void ResetMalfunction()
    {
        // Clears the list and count, then resets the component. Unlike Shutdown, it leaves the
        // mal_ modifier fields untouched.
        malfunctionCount = 0;
        malfunctions = new List<MalfunctionItem>();
        // Falls back to this object's Character. A Character must be found, because the next line
        // dereferences it.
        if ((!character))
        {
            character = gameObject.GetComponent<Character>();
        }
        malCheck = character.gameObject.GetComponent<EFFECT_Malfunction>();
        if (malCheck)
        {
            malCheck.ResetMalfunction();
        }
    }

    public new void Shutdown()
    {
        // Does not reset Global_Malfunction or the EFFECT_Malfunction component.
        // CleanseMalfunctions handles the component and then calls this.
        malfunctionCount = 0;
        malfunctions = new List<MalfunctionItem>();
        if (myMeterScript)
        {
            myMeterScript.UpdateMalfunctions();
        }
        mal_dmgMod = 0f;
        mal_dmgTakenMod = 0f;
        mal_tuMod = 0;
        mal_accMod = 0f;
        mal_critMod = 0f;
        mal_dodgeMod = 0f;
        mal_CascadingErrors = false;
        mal_RandomStealth = false;
        mal_CannibalizeCode = false;
    }

    public new void CopyMalfunctions(PASSIVE_Prototype p)
    {
        // Takes the other instance's core-dump count through its getter. crashCount and
        // Global_Malfunction are not copied.
        COREDUMP_crashCount = p.GetCrashCount();
        malfunctionCount = p.malfunctionCount;
        // A fresh list with new MalfunctionItem objects, so the two instances do not share item
        // references.
        malfunctions = new List<MalfunctionItem>();
        mal_dmgMod = p.mal_dmgMod;
        mal_dmgTakenMod = p.mal_dmgTakenMod;
        mal_tuMod = p.mal_tuMod;
        mal_accMod = p.mal_accMod;
        mal_critMod = p.mal_critMod;
        mal_dodgeMod = p.mal_dodgeMod;
        mal_CascadingErrors = p.mal_CascadingErrors;
        mal_RandomStealth = p.mal_RandomStealth;
        mal_CannibalizeCode = p.mal_CannibalizeCode;
        MalfunctionItem mi;
        MalfunctionItem copy;
        var enumerator = UnityRuntimeServices.GetEnumerator(p.malfunctions);
        while (enumerator.MoveNext())
        {
            // Entries that do not coerce to a MalfunctionItem come back null and are skipped.
            mi = (MalfunctionItem)RuntimeServices.Coerce(enumerator.Current, typeof(MalfunctionItem));
            if (((mi) != null))
            {
                copy = new MalfunctionItem();
                copy.Title = mi.Title;
                UnityRuntimeServices.Update(enumerator, mi);
                copy.Description = mi.Description;
                UnityRuntimeServices.Update(enumerator, mi);
                malfunctions.Add(copy);
            }
        }
    }

    /// <summary>
    /// Same copy as above, but sourced from a live malfunction component. The count comes from its
    /// errorCount, and the crash counts are left unchanged. Does nothing if e is null or destroyed.
    /// </summary>
    public new void CopyMalfunctions(EFFECT_Malfunction e)
    {
        if ((bool)e)
        {
            malfunctionCount = e.errorCount;
            malfunctions = new List<MalfunctionItem>();
            mal_dmgMod = e.mal_dmgMod;
            mal_dmgTakenMod = e.mal_dmgTakenMod;
            mal_tuMod = e.mal_tuMod;
            mal_accMod = e.mal_accMod;
            mal_critMod = e.mal_critMod;
            mal_dodgeMod = e.mal_dodgeMod;
            mal_CascadingErrors = e.mal_CascadingErrors;
            mal_RandomStealth = e.mal_RandomStealth;
            mal_CannibalizeCode = e.mal_CannibalizeCode;
            MalfunctionItem mi;
            MalfunctionItem copy;
            var enumerator = UnityRuntimeServices.GetEnumerator(e.malfunctions);
            while (enumerator.MoveNext())
            {
                mi = (MalfunctionItem)RuntimeServices.Coerce(enumerator.Current, typeof(MalfunctionItem));
                if (((mi) != null))
                {
                    copy = new MalfunctionItem();
                    copy.Title = mi.Title;
                    UnityRuntimeServices.Update(enumerator, mi);
                    copy.Description = mi.Description;
                    UnityRuntimeServices.Update(enumerator, mi);
                    malfunctions.Add(copy);
                }
            }
        }
    }

    public new void Update()
    {
        // While the debug value is nonzero, it undoes every other change to Global_Malfunction
        // each frame.
        if ((DEBUG_Global_Malfunction != 0))
        {
            Global_Malfunction = DEBUG_Global_Malfunction;
        }
    }

    /// <summary>
    /// Runs at end of turn. Example: base 5 with Cascading Errors on adds 10 per turn. The stealth
    /// roll then uses the already increased value.
    /// </summary>
    public new void AccumulateErrors()
    {
        var isSet = true;
        Global_Malfunction += _baseErrorGen;
        if (((character) && character.GetIsAlive() == isSet))
        {
            if (mal_CascadingErrors == isSet)
            {
                Global_Malfunction += 5;
                Debug.Log("PROTO: Cascading Errors increased malfunction chance by 5%");
            }
            // The stealth roll happens after the increases above. A stealth effect is added only
            // if none is present, so stealth never stacks.
            if (mal_RandomStealth == isSet && UnityEngine.Random.Range(0, 101) <= Global_Malfunction)
            {
                var stealth = character.gameObject.GetComponent<EFFECT_Stealth>();
                if ((!stealth))
                {
                    Debug.Log("PROTO: Random Stealth put proto into stealth!");
                    stealth = character.gameObject.AddComponent<EFFECT_Stealth>();
                    stealth.caster = character;
                    stealth.target = character;
                    stealth.Init();
                }
            }
        }
    }

    public new void SM_DeathBlow(Character victim)
    {
        var alive = true;
        // Heals 10% of max health, rounded with Mathf.Round. For example, max 150 gives 15. The
        // roll uses only Global_Malfunction, not the toggle amounts.
        if (mal_CannibalizeCode && UnityEngine.Random.Range(0, 101) <= Global_Malfunction && ((character) && character.GetIsAlive() == alive))
        {
            Debug.Log("PROTO: Cannibalize Code healed proto for " + Mathf.Round(character.GetMaxHealth() * 0.1f));
            character.RestoreHealth((int)Mathf.Round(character.GetMaxHealth() * .1f), "Cannibalize Code");
        }
    }

    public new void AdjustErrors(int amount)
    {
        // The amount may be negative. A total below zero is clamped to 0 the next time
        // GetGlobalMalfunction reads it.
        Global_Malfunction += amount;
        UpdateMeter();
    }

    public new void CrashCount()
    {
        crashCount += 1;
    }

    /// <summary>
    /// Returns the core-dump count, which MalfunctionResolution advances, not crashCount.
    /// </summary>
    public new int GetCrashCount()
    {
        return COREDUMP_crashCount;
    }

    public new void SetCrashCount(int i)
    {
        COREDUMP_crashCount = i;
    }

    public new void SetLabelText(string @string)
    {
        if (myMeterScript)
        {
            myMeterScript.SetLabelText(@string);
        }
    }

    public new void ResetGlobalMalfunction()
    {
        Global_Malfunction = 0;
    }

    /// <summary>
    /// Coroutine run at turn start, and also right after a toggle is switched on. The toggle
    /// setters zero the totals first, so the first increment applies at once. Each bonus is removed
    /// at its old total and re-added at the new one, so modifiers never double. Example: _dmgBoost
    /// 0.1 gives a total of 0.1 on the first turn; on the second turn 0.1 is removed and 0.2
    /// applied.
    /// </summary>
    public new IEnumerator SM_StartTurn()
    {
        var isSet = true;
        if (!isSafetyOn && ((character) && character.GetIsAlive()))
        {
            character.UpdateDamageMod(-_dmgBoostTotal);
            character.UpdateCritMod(-_critBoostTotal, 0f);
            _dmgBoostTotal += _dmgBoost;
            _critBoostTotal += _critBoost;
            character.UpdateDamageMod(_dmgBoostTotal);
            character.UpdateCritMod(_critBoostTotal, 0f);
            Malfunction_SafetyProtocols += M_SP_Amount;
            if ((heal > 0))
            {
                character.RestoreHealth((int)Mathf.Ceil(character.GetMaxHealth() * heal), "Safety Protocols");
            }
        }
        if (isFullAutoOn == isSet)
        {
            // WaitForSeconds uses scaled game time. When Full Auto is on, everything below,
            // including messages and the meter refresh, happens one second later.
            yield return new WaitForSeconds(1);
            // Same remove-then-reapply pattern as the damage bonus, for time unit costs. This
            // branch has no alive check.
            character.UpdateTuCostMod(-_tuBoostTotal);
            _tuBoostTotal += _tuBoost;
            character.UpdateTuCostMod(_tuBoostTotal);
            Malfunction_FullAuto += M_FA_Amount;
        }
        // At most one of the three messages fires. With safety on and Full Auto off, none is
        // shown.
        if (!isSafetyOn && !isFullAutoOn)
        {
            cms.CreateMessage(character.GetName() + " is growing stronger! ", (1));
        }
        if (isSafetyOn == isSet && isFullAutoOn == isSet)
        {
            cms.CreateMessage(character.GetName() + " is gaining speed! ", (1));
        }
        if (!isSafetyOn && isFullAutoOn == isSet)
        {
            cms.CreateMessage(character.GetName() + " is growing stronger and gaining speed! ", (1));
        }
        if (myMeterScript)
        {
            // ResetMalMeter zeroes the display. UpdateMeter then overwrites it with the current
            // global total.
            ResetMalMeter();
            myMeterScript.Open();
        }
        UpdateMeter();
    }

    public new void SM_EndTurn()
    {
        if (myMeterScript)
        {
            // The meter closes before AccumulateErrors, so the turn's error increase is shown at
            // the next turn start.
            myMeterScript.Close();
            ResetMalMeter();
        }
        AccumulateErrors();
    }

    /// <summary>
    /// Enabling zeroes the Full Auto chance and total, then starts SM_StartTurn for the first
    /// boost. Disabling removes the whole time unit total and applies the slow effect.
    /// </summary>
    public new void Set_FullAuto(bool enable)
    {
        var isSet = true;
        isFullAutoOn = enable;
        if (isFullAutoOn == isSet)
        {
            Malfunction_FullAuto = 0;
            _tuBoostTotal = 0;
            StartCoroutine(SM_StartTurn());
        }
        if (!isFullAutoOn)
        {
            // Uses character without a null check, so it must already be set, normally by SM_Init.
            character.UpdateTuCostMod(-_tuBoostTotal);
            _tuBoostTotal = 0;
            Malfunction_FullAuto = 0;
            DoFullAutoOffSlow();
        }
    }

    public new void DoFullAutoOffSlow()
    {
        cms.CreateMessage(character.GetName() + " is slowed! ", (1));
        var modTuCosts = character.gameObject.AddComponent<EFFECT_FullAutoSlow_ModTuCosts>();
        // The added one turn of duration is passed along with the penalty. Caster and target are
        // both the character.
        modTuCosts.Init(character, character, _tuPenalty, _slowDuration + 1);
    }

    public new void SM_StunInflicted()
    {
    }

    /// <summary>
    /// Returns without changing isSafetyOn if there is no character or it is dead. Switching off
    /// zeroes the totals and starts SM_StartTurn for the first increment. Switching on strips the
    /// applied totals. If persist is set, it moves positive totals into effects with a duration
    /// argument of 2, then zeroes everything. Re-enabling while already on still calls
    /// PrototypeStunned, but removes zero amounts.
    /// </summary>
    public new void Set_SafetyProtocols(bool enable)
    {
        var isSet = true;
        if ((!character))
        {
            return;
        }
        if (!character.GetIsAlive())
        {
            return;
        }
        isSafetyOn = enable;
        if (!isSafetyOn)
        {
            Malfunction_SafetyProtocols = 0;
            _dmgBoostTotal = 0;
            _critBoostTotal = 0;
            StartCoroutine(SM_StartTurn());
        }
        if (isSafetyOn == isSet)
        {
            // SafetyProtocol_Ref must be assigned before safety is turned back on.
            SafetyProtocol_Ref.PrototypeStunned();
            character.UpdateDamageMod(-_dmgBoostTotal);
            character.UpdateCritMod(-_critBoostTotal, 0f);
            if (persist)
            {
                if (_dmgBoostTotal > 0)
                {
                    var modDamageCaused = gameObject.AddComponent<EFFECT_ModDamageCaused>();
                    modDamageCaused.display_name = "Safety Protocols";
                    modDamageCaused.Init(character, character, _dmgBoostTotal, 2);
                }
                if (_critBoostTotal > 0)
                {
                    var modCrit = gameObject.AddComponent<EFFECT_ModCrit>();
                    modCrit.display_name = "Safety Protocols";
                    modCrit.Init(character, character, _critBoostTotal, 2);
                }
            }
            _dmgBoostTotal = 0;
            _critBoostTotal = 0;
            Malfunction_SafetyProtocols = 0;
        }
    }

    public new void DoSafetyOnStun()
    {
        cms.CreateMessage(character.GetName() + " has shutdown! ", (1));
        // The self-stun component is held through its EFFECT_Stun base type. Its amount comes from
        // malCheck, which must be set by this point.
        EFFECT_Stun stun = character.gameObject.AddComponent<EFFECT_SafetyOnSelfStun>();
        if (stun != null)
        {
            stun.Init(character, character, malCheck.GetStunAmount());
        }
    }

    public new void SM_MissionStart()
    {
        ResetMalfunction();
    }

    public new void SM_Init()
    {
        // Order matters: the combat manager and character are resolved before the meter and the
        // malfunction component use them.
        cms = CombatManager.GetInstance();
        character = gameObject.GetComponent<Character>();
        Global_Malfunction = 0;
        crashCount = 0;
        isSafetyOn = true;
        Malfunction_SafetyProtocols = 0;
        _dmgBoostTotal = 0;
        isFullAutoOn = false;
        Malfunction_FullAuto = 0;
        _tuBoostTotal = 0;
        // The meter is found by object name in the scene. It is configured only when myMeterScript
        // is unset, and its thresholds are set before Init(this).
        myMeter = GameObject.Find("Mal_Widget");
        if ((!myMeterScript))
        {
            myMeterScript = myMeter.GetComponent<MalfunctionMeterScript>();
            myMeterScript.lowThreshold = lowThreshold;
            myMeterScript.medThreshold = medThreshold;
            myMeterScript.highThreshold = highThreshold;
            myMeterScript.Init(this);
        }
        // A positive malfunctionCount (for example, carried in by CopyMalfunctions) rebuilds a new
        // malfunction component from the stored snapshot. It uses AddComponent without checking
        // for an existing one.
        if (malfunctionCount > 0)
        {
            malCheck = character.gameObject.AddComponent<EFFECT_Malfunction>();
            malCheck.caster = character;
            malCheck.target = character;
            malCheck.mal_dmgMod = mal_dmgMod;
            malCheck.mal_dmgTakenMod = mal_dmgTakenMod;
            malCheck.mal_tuMod = mal_tuMod;
            malCheck.mal_accMod = (int)mal_accMod;
            malCheck.mal_critMod = mal_critMod;
            malCheck.mal_dodgeMod = mal_dodgeMod;
            malCheck.mal_CascadingErrors = mal_CascadingErrors;
            malCheck.mal_RandomStealth = mal_RandomStealth;
            malCheck.mal_CannibalizeCode = mal_CannibalizeCode;
            MalfunctionItem mi;
            var enumerator = UnityRuntimeServices.GetEnumerator(malfunctions);
            while (enumerator.MoveNext())
            {
                mi = (MalfunctionItem)RuntimeServices.Coerce(enumerator.Current, typeof(MalfunctionItem));
                if (((mi) != null))
                {
                    malCheck.AddMalfunction_Display(mi.Title, mi.Description);
                    UnityRuntimeServices.Update(enumerator, mi);
                }
            }
            // errorCount is taken from the list size, not from malfunctionCount.
            malCheck.errorCount = malfunctions.Count;
            malCheck.Init();
        }
        UpdateMeter();
    }

    /// <summary>
    /// Clamps only the global part, writing 0 back into the field. The toggle amounts are added
    /// unclamped. Example: Global -10 becomes 0, and with Safety Protocols at 15 and Full Auto at 0
    /// the result is 15.
    /// </summary>
    public new int GetGlobalMalfunction()
    {
        if ((Global_Malfunction < 0))
        {
            Global_Malfunction = 0;
        }
        return Global_Malfunction + Malfunction_SafetyProtocols + Malfunction_FullAuto;
    }

    /// <summary>
    /// Adds the total chance to an ability's own chance and clamps the sum to 0 to 100 for the
    /// meter. Example: 30 + 85 = 115 shows as 100, and -20 + 10 shows as 0.
    /// </summary>
    public new void FormatLocalMalfunction(int chance)
    {
        chance += GetGlobalMalfunction();
        if ((chance > 100))
        {
            chance = 100;
        }
        if ((chance < 0))
        {
            chance = 0;
        }
        if (myMeterScript)
        {
            myMeterScript.SetErrorAmount(chance);
        }
    }

    public new void ResetMalMeter()
    {
        if (myMeterScript)
        {
            myMeterScript.SetLabelText("?!?!");
            myMeterScript.SetErrorAmount(0);
        }
    }

    public new void UpdateMeter()
    {
        if (myMeterScript)
        {
            myMeterScript.SetLabelText("?!?!");
            myMeterScript.SetErrorAmount(GetGlobalMalfunction());
        }
    }

    /// <summary>
    /// Unlike FormatLocalMalfunction, this overload passes the sum to the meter without clamping.
    /// </summary>
    public new void UpdateMeter(int amount)
    {
        if (myMeterScript)
        {
            myMeterScript.SetLabelText("?!?!");
            myMeterScript.SetErrorAmount(GetGlobalMalfunction() + amount);
        }
    }

    /// <summary>
    /// The sound plays only if a MusicPlayer instance exists. DoSafetyOnStun runs before
    /// CleanseMalfunctions, so the stun amount is read from the malfunction component before it is
    /// reset.
    /// </summary>
    public new void TriggerProtoShutdown()
    {
        if (MusicPlayer.GetInstance())
            MusicPlayer.GetInstance().PlaySound("event:/abilities/prototype/shutdown");
        DoSafetyOnStun();
        CleanseMalfunctions();
    }

    /// <summary>
    /// Resets the malfunction component as well as the local data, unlike Shutdown alone. The
    /// component is fetched if it is not cached.
    /// </summary>
    public new void CleanseMalfunctions()
    {
        if (!malCheck)
        {
            malCheck = character.gameObject.GetComponent<EFFECT_Malfunction>();
        }
        if (malCheck)
        {
            malCheck.ResetMalfunction();
        }
        Shutdown();
        if (myMeterScript)
        {
            myMeterScript.UpdateMalfunctions();
        }

    }

    /// <summary>
    /// With an ability, counts a core dump and notifies it. Safety Protocols is forced back on,
    /// which can spawn persistent effects. The component is ensured, and then ShutdownCheck picks
    /// the path: a shutdown, or an error message plus a random malfunction. The returned value is
    /// never set to true.
    /// </summary>
    public new bool MalfunctionResolution(Ability a, int error)
    {
        var isSet = true;
        if ((bool)a)
        {
            COREDUMP_crashCount += 1;
            a.MalfunctionConfirmed();
        }
        if (!isSafetyOn)
        {
            Set_SafetyProtocols(true);
        }
        var proto_alive = false;
        var malsRemoved = 0;
        lastError = error;
        // Re-fetched on every call rather than trusting the cache, so a component removed
        // elsewhere is replaced here.
        malCheck = character.gameObject.GetComponent<EFFECT_Malfunction>();
        if (!malCheck)
        {
            malCheck = character.gameObject.AddComponent<EFFECT_Malfunction>();
            malCheck.caster = character;
            malCheck.target = character;
            malCheck.Init();
        }
        if (malCheck.ShutdownCheck() == isSet)
        {
            if ((bool)a)
                a.PrototypeMalfunctionShutdown();
            TriggerProtoShutdown();
            proto_alive = false;
        }
        else
        {
            // With int arguments, Range excludes the upper bound, so ran is 1 through 7, and each
            // value selects one message event on the ability.
            var ran = UnityEngine.Random.Range(1, 8);
            var _switch = ran;
            if (_switch == 1)
            {
                a.CreateProtoErrorEvent("This error is low\nWhat will happen? I'm not sure...\nPerhaps something swell", true);
            }
            else
            {
                if (_switch == 2)
                {
                    a.CreateProtoErrorEvent("Murder Bot Pro-Tip:\nEnd haikus with single words.\nDEFENESTRATION!", true);
                }
                else
                {
                    if (_switch == 3)
                    {
                        a.CreateProtoErrorEvent("Error detected!\nBrace for awesome, and/or bugs.\nANNIHILATION!", true);
                    }
                    else
                    {
                        if (_switch == 4)
                        {
                            a.CreateProtoErrorEvent("Can't stop erroring!\nOverflowing with these bugs...\nMust be Tuesday, huh?", true);
                        }
                        else
                        {
                            if (_switch == 5)
                            {
                                a.CreateProtoErrorEvent("Another error?\nThis compile time is ri-dic.\nI need a stiff drink.", true);
                            }
                            else
                            {
                                if (_switch == 6)
                                {
                                    a.CreateProtoErrorEvent("Bugs in the UI.\nThe vendor screens are so borked.\nI need a week off.", true);
                                }
                                else
                                {
                                    if (_switch == 7)
                                    {
                                        a.CreateProtoErrorEvent("Here we go again.\nGah, who wrote this code in here?\nTHERE WILL BE BEATINGS.", true);
                                    }
                                    else
                                    {
                                        a.CreateProtoErrorEvent("This error is low\nWhat will happen? I'm not sure...\nPerhaps something swell", true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Adds the new malfunction after the message event has been created.
            AddRandomMalfunction();
            proto_alive = false;
        }
        return proto_alive;
    }

    /// <summary>
    /// Rolls 1 to 22, or the debug value when it is nonzero. Each branch adds a display entry and
    /// applies modifiers through the component. Damage, damage taken and crit are fractions (0.05
    /// is 5%). Accuracy and dodge are whole points, and time unit costs are flat amounts. Rolls
    /// without their own branch fall to the final else, which adds a placeholder entry.
    /// </summary>
    public new void AddRandomMalfunction()
    {
        if (!malCheck)
        {
            malCheck = character.gameObject.AddComponent<EFFECT_Malfunction>();
            malCheck.caster = character;
            malCheck.target = character;
            malCheck.Init();
        }
        var ran = UnityEngine.Random.Range(1, 23);
        if (DEBUG_AlwaysMalfunctionRoll != 0)
            ran = DEBUG_AlwaysMalfunctionRoll;
        var _switch2 = ran;
        if (_switch2 == 1)
        {
            malCheck.AddMalfunction_Display("Unstable", "All damage caused boosted 5%. " + "All damage taken boosted 5%. ");
            malCheck.Malfunction_ModDamage(0.05f);
            malCheck.Malfunction_ModDamageTaken(0.05f);
        }
        else if (_switch2 == 2)
        {
            malCheck.AddMalfunction_Display("Bloodthirsty", "All damage caused boosted 5%. " + "Hit chance decreased 5%. ");
            malCheck.Malfunction_ModDamage(0.05f);
            malCheck.Malfunction_ModAccuracy(-5);
        }
        else if (_switch2 == 3)
        {
            malCheck.AddMalfunction_Display("Obssessive Compulsive", "Hit chance boosted 5%. " + "Time Unit costs boosted 15. ");
            malCheck.Malfunction_ModAccuracy(5);
            malCheck.Malfunction_ModTuCost(15);
        }
        else if (_switch2 == 4)
        {
            malCheck.AddMalfunction_Display("Hypercritical", "Critical hit chance boosted 5%. " + "All damage taken boosted 5%. ");
            malCheck.Malfunction_ModCrit(0.05f);
            malCheck.Malfunction_ModDamageTaken(0.05f);
        }
        else if (_switch2 == 5)
        {
            malCheck.AddMalfunction_Display("Timid", "All damage taken decreased 5%. " + "Critical hit chance decreased 5%. ");
            malCheck.Malfunction_ModDamageTaken(-0.05f);
            malCheck.Malfunction_ModCrit(-0.05f);
        }
        else if (_switch2 == 6)
        {
            malCheck.AddMalfunction_Display("Paranoid", "All damage taken decreased 10%. " + "Time Unit costs boosted by 30. ");
            malCheck.Malfunction_ModDamageTaken(-0.1f);
            malCheck.Malfunction_ModTuCost(30);
        }
        else if (_switch2 == 7)
        {
            malCheck.AddMalfunction_Display("Maniacal", "All damage caused boosted 10%. " + "Hit chance decreased 10%. ");
            malCheck.Malfunction_ModDamage(0.1f);
            malCheck.Malfunction_ModAccuracy(-10);
        }
        else if (_switch2 == 8)
        {
            malCheck.AddMalfunction_Display("Infinite Loop", "Time Unit costs decreased by 20. " + "Dodge chance decreased 10%. ");
            malCheck.Malfunction_ModTuCost(-20);
            malCheck.Malfunction_ModDodge(-10);
        }
        else if (_switch2 == 10)
        {
            malCheck.AddMalfunction_Display("Profiler Disabled", "Time Unit costs decreased by 20. " + "Damage taken boosted 10%. ");
            malCheck.Malfunction_ModTuCost(-20);
            malCheck.Malfunction_ModDamageTaken(0.1f);
        }
        else if (_switch2 == 11)
        {
            malCheck.AddMalfunction_Display("Recursive Checks", "Accuracy increased by 10%. " + "Dodge chance decreased by 10%. ");
            malCheck.Malfunction_ModAccuracy(10);
            malCheck.Malfunction_ModDodge(-10);
        }
        else if (_switch2 == 12)
        {
            malCheck.AddMalfunction_Display("Spaghetti Code", "Dodge chance boosted 10%. " + "All damage caused decreased 10%. ");
            malCheck.Malfunction_ModDodge(10);
            malCheck.Malfunction_ModDamage(-0.1f);
        }
        else if (_switch2 == 13)
        {
            malCheck.AddMalfunction_Display("* NYI *", "Fortunately for you, this malfunction is not yet implemented! ");
        }
        else if (_switch2 == 14)
        {
            malCheck.AddMalfunction_Display("Logic Bomb", "All damage caused boosted 10%. " + "All damage taken boosted by 10%. ");
            malCheck.Malfunction_ModDamage(0.1f);
            malCheck.Malfunction_ModDamageTaken(0.1f);
        }
        else if (_switch2 == 15)
        {
            malCheck.AddMalfunction_Display("Error Check Disabled", "Critical hit chance boosted 10%. " + "Damage taken boosted 5%. ");
            malCheck.Malfunction_ModCrit(0.1f);
            malCheck.Malfunction_ModDamageTaken(0.05f);
        }
        else if (_switch2 == 15)
        {
            malCheck.AddMalfunction_Display("Ghost Protocol", "Dodge chance boosted 10%. " + "All damage caused decreased 10%. ");
            malCheck.Malfunction_ModDodge(10);
            malCheck.Malfunction_ModDamage(-0.1f);
        }
        else if (_switch2 == 16)
        {
            malCheck.AddMalfunction_Display("Divide By Zero", "Damage caused boosted 100%. " + "Damage taken boosted 100%. ");
            malCheck.Malfunction_ModDamage(1);
            malCheck.Malfunction_ModDamageTaken(1);
        }
        else if (_switch2 == 17)
        {
            malCheck.AddMalfunction_Display("Superiority Complex", "Critical chance boosted 50%. " + "Dodge chance decreased 50%. ");
            malCheck.Malfunction_ModCrit(0.5f);
            malCheck.Malfunction_ModDodge(-50);
        }
        else if (_switch2 == 18)
        {
            malCheck.AddMalfunction_Display("Overclocked", "Time Unit costs decreased by 20. " + "Hit chance decreased 20%. ");
            malCheck.Malfunction_ModTuCost(-20);
            malCheck.Malfunction_ModAccuracy(-20);
        }
        else if (_switch2 == 19)
        {
            malCheck.AddMalfunction_Display("Panoptic Array", "Hit chance boosted 100%. " + "All damage caused decreased 20%. ");
            malCheck.Malfunction_ModAccuracy(100);
            malCheck.Malfunction_ModDamage(-0.2f);
        }
        else if (_switch2 == 20)
        {
            // These last three branches set named flags on the component instead of changing
            // stats. The mal_ flags on this class mirror them only after
            // CopyMalfunctions(EFFECT_Malfunction).
            malCheck.AddMalfunction_Display("Cascading Errors", "Malfunction chance increases an additional 5% each turn. ");
            malCheck.Malfunction_Set_Flag("CascadingErrors", true);
        }
        else if (_switch2 == 21)
        {
            malCheck.AddMalfunction_Display("Broken Holo Mod", "You randomly enter Stealth at the end of your turn. ");
            malCheck.Malfunction_Set_Flag("RandomStealth", true);
        }
        else if (_switch2 == 22)
        {
            malCheck.AddMalfunction_Display("Cannibalize Code", "You often cannibalize parts from your fallen enemies to heal yourself. Gruesome. ");
            malCheck.Malfunction_Set_Flag("CannibalizeCode", true);
        }
        else
        {
            malCheck.AddMalfunction_Display("* NYI *", "Fortunately for you, this malfunction is Not Yet Implemented! ");
        }
        // Refreshes the meter's malfunction list so the new entry appears.
        if (myMeterScript)
        {
            myMeterScript.UpdateMalfunctions();
        }

        //give chance to spawn chaotic haiku
        if(character && UnityEngine.Random.Range(0, 101) <= ChaoticHaikuChance)
        {
            // The inventory is cached on first use. A haiku is given only if the inventory is not
            // full and no item with that tag is already held, so at most one is held at a time.
            if(!PI)
                PI = Game.GetPlayerInfo().Inventory;
            if (PI && !PI.IsFull() && !PI.GetItemWithTag("PROTOTYPE_CRAFT_03"))
                ItemGenerator.GetInstance().GiveChaoticHaiku(PI, character);
        }
    }

    /// <summary>
    /// With players included, any random character relative to the caster can be chosen. Otherwise
    /// a random mob is picked, and the old target is kept when none is returned.
    /// </summary>
    public new void SetMalfunctionTargeting_Single(Ability a, bool includePlayers)
    {
        if (includePlayers)
        {
            a._target = cms.GetRandomCharacter(a._caster);
        }
        else
        {
            var temp = a._target;
            a._target = cms.GetRandomMob(a._target);
            if (!a._target)
            {
                a._target = temp;
            }
        }
    }

    public new void SetMalfunctionTargeting_Multi(Ability a, bool includePlayers)
    {
        // Replaces the target list, so targets set before this call are discarded.
        a._targets = new List<Character>();
        if (includePlayers)
        {
            a._targets.AddRange(cms.GetAllValidTargets());
        }
        else
        {
            a._targets.AddRange(cms.GetMobArray());
        }
    }
}
