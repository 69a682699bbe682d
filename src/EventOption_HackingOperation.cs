/*
 * Resolves a hacking attempt with a percentage roll. Validate refreshes the hacking control and
 * the node taken from the trigger. It rejects the option when a required program is not installed;
 * otherwise it computes successChance from the base, manual, program-versus-map-theme, node
 * security and alarm modifiers. GetMainText shows that chance in the option text, and
 * EvaluateChoice rolls against it, so Validate must run before either. The roll selects the
 * success or fail event, which then takes over the calling event's popup.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable]
public class EventOption_HackingOperation : EventOption
{
    public EventTrigger_HackNode hackTrigger = null;
    public EventClass success = null;
    public EventClass fail = null;
    public string REQ_Prog = string.Empty;
    /// <summary>
    /// Percentage from 0 to 100, written only by Validate and CalculateSuccessChance. It keeps its
    /// last computed value until Validate runs again.
    /// </summary>
    private int successChance = 100;
    public int baseModToSuccess = 0;
    /// <summary>
    /// Negative by default, so each node security level and each alarm level lowers the chance.
    /// </summary>
    public int modPerNodeSecLvl = -5;
    public int modPerAlarmLvl = -5;
    public int modForManualHacking = -10;
    public int modForStrongProg = 10;
    /// <summary>
    /// These flags take effect only in the editor. When both are set, AlwaysWin takes precedence.
    /// </summary>
    public bool DEBUG_AlwaysWin = false;
    public bool DEBUG_AlwaysFail = false;
    public bool DEBUG_RollCount = false;
    private HackingControl HC = null;
    private HackNode myNode = null;
    private Program prog = null;

    public override void Start()
    {
        base.Start();
    }

    protected override void DrawChildGizmos()
    {
        if (!UnityEngine.Application.isEditor)
        {
            return;
        }
        Gizmos.color = Color.cyan;
        // A red outline marks an option with a missing success, fail or hack trigger link.
        if (success == null || fail == null || hackTrigger == null)
        {
            Gizmos.color = Color.red;
        }
        Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20f, trans.rect.height + 20f, 1f));
        if (success != null)
        {
            this.DrawConnection(success, EventOption.LineType.OnSelect);
        }
        if (fail != null)
        {
            this.DrawConnection(fail, EventOption.LineType.OnFail);
        }
    }

    public override bool Validate()
    {
        base.Validate();
        if (HC == null)
        {
            HC = HackingControl.GetInstance();
        }
        // The node is re-read from the trigger on every Validate; CalculateSuccessChance reads its
        // securityLevel.
        myNode = hackTrigger.myNode;
        // An empty REQ_Prog means manual hacking and skips the install check. A missing program
        // forces the chance to 0 and rejects the option.
        if (REQ_Prog != string.Empty && !HC.ProgInstalled(REQ_Prog, 1))
        {
            successChance = 0;
            return false;
        }
        this.CalculateSuccessChance();
        return true;
    }

    private void CalculateSuccessChance()
    {
        // Worked example: base 0 with manual hacking gives 100 - 10 = 90. Node security 2 gives 90
        // - 10 = 80, and alarm level 1 gives 75.
        successChance = 100 + baseModToSuccess;
        if (REQ_Prog == string.Empty)
        {
            prog = null;
            successChance += modForManualHacking;
        }
        else
        {
            prog = HC.FindProgram(REQ_Prog);
            if (prog != null)
            {
                // The bonus applies only against certain map themes: Security programs against
                // corruption themes, Corruption against deception themes, and Deception against
                // security themes. The bonus is modForStrongProg times points invested, for
                // example 10 × 3 = +30. If FindProgram returns null there is no bonus, and the
                // text shows no program name.
                ElementType element = prog.GetElement();
                if (element == ElementType.Security)
                {
                    HackingControl.HackMapTheme hackTheme = HC.GetHackmap().hackTheme;
                    if (hackTheme == HackingControl.HackMapTheme.Corruption || hackTheme == HackingControl.HackMapTheme.SecurityCorruption || hackTheme == HackingControl.HackMapTheme.CorruptionDeception)
                    {
                        successChance += modForStrongProg * prog.PointsInvested();
                    }
                }
                else if (element == ElementType.Corruption)
                {
                    HackingControl.HackMapTheme hackTheme = HC.GetHackmap().hackTheme;
                    if (hackTheme == HackingControl.HackMapTheme.Deception || hackTheme == HackingControl.HackMapTheme.SecurityDeception || hackTheme == HackingControl.HackMapTheme.CorruptionDeception)
                    {
                        successChance += modForStrongProg * prog.PointsInvested();
                    }
                }
                else if (element == ElementType.Deception)
                {
                    HackingControl.HackMapTheme hackTheme = HC.GetHackmap().hackTheme;
                    if (hackTheme == HackingControl.HackMapTheme.Security || hackTheme == HackingControl.HackMapTheme.SecurityCorruption || hackTheme == HackingControl.HackMapTheme.SecurityDeception)
                    {
                        successChance += modForStrongProg * prog.PointsInvested();
                    }
                }
            }
        }
        successChance += modPerNodeSecLvl * myNode.securityLevel;
        // The alarm term is added only when an AlarmControl instance exists.
        if (AlarmControl.GetInstance())
        {
            successChance += AlarmControl.GetInstance().GetAlarmLevelExternal() * modPerAlarmLvl;
        }
        // Clamping keeps both the displayed rating and the roll comparison within 0..100; a raw
        // 130 becomes 100.
        successChance = Mathf.Clamp(successChance, 0, 100);
    }

    public override string GetMainText(EventClass caller)
    {
        string result;
        // With a caller, the authored text goes through the caller's replacement and parsing
        // before the rating is appended.
        if (caller != null)
        {
            string text = caller.CheckReplace(mainText);
            text = caller.ParseString(text);
            if (prog != null)
            {
                result = text + " <color=#72caee>[ " + prog.GetName() + "] [ Success Rating : " + successChance + "% ]</color>";
            }
            else
            {
                result = text + " <color=#72caee>[ Success Rating : " + successChance + "% ]</color>";
            }
        }
        else if (prog != null)
        {
            result = mainText + " <color=#72caee>[ " + prog.GetName() + "] [ Success Rating : " + successChance + "% ]</color>";
        }
        else
        {
            result = mainText + " <color=#72caee>[ Success Rating : " + successChance + "% ]</color>";
        }
        return result;
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        base.EvaluateChoice(callingEvent);
        callingEvent.isEnabled = true;
        // The integer overload of Range excludes 101, so the roll is 1..100. A chance of 0
        // therefore never succeeds and 100 always does.
        int roll = UnityEngine.Random.Range(1, 101);
        if (roll <= successChance)
        {
            onSelect = success;
        }
        else
        {
            onSelect = fail;
        }
        if (Application.isEditor)
        {
            if (DEBUG_AlwaysWin)
            {
                onSelect = success;
            }
            else if (DEBUG_AlwaysFail)
            {
                onSelect = fail;
            }
        }
        // The target receives the trigger and the popup, and the popup script is pointed at it
        // before SM_Enter runs.
        callingEvent.TransferTo(onSelect);
        onSelect.trigger = trigger;
        onSelect.popUp = callingEvent.popUp;
        onSelect.popUpScript = callingEvent.popUpScript;
        onSelect.popUpScript.@event = onSelect;
        onSelect.SM_Enter();
    }
}
