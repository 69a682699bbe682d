/*
 * Branches three ways by comparing optionInt with compareInt, both of which can be set through the
 * SM_SetOptionInt and SM_SetCompareInt messages. EvaluateChoice logs the relation and then hands
 * the calling event's trigger and popup to onEqual, onGreater or onLesser. UseLink enters the
 * chosen event.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class EventOption_IntCompare : EventOption
{
    public EventClass onGreater = null;
    public EventClass onEqual = null;
    public EventClass onLesser = null;
    public int optionInt = 0;
    public int compareInt = 0;

    protected override void DrawChildGizmos()
    {
        // The box width scales with localScale.x × 21. Each link runs from this box's right edge
        // (half of 21 is 10.5) to the target's left edge.
        Gizmos.DrawWireCube(transform.position, new Vector3(transform.localScale.x * 21f, 64f, 1f));
        Vector3 lineStart = default(Vector3);
        Vector3 lineEnd = default(Vector3);
        if (onGreater != null)
        {
            lineStart = transform.position;
            lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
            lineEnd = onGreater.transform.position;
            lineEnd.x = onGreater.transform.position.x - onGreater.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
        }
        if (onEqual != null)
        {
            lineStart = transform.position;
            lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
            lineEnd = onEqual.transform.position;
            lineEnd.x = onEqual.transform.position.x - onEqual.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
        }
        if (onLesser != null)
        {
            lineStart = transform.position;
            lineStart.x = transform.position.x + transform.localScale.x * 10.5f;
            lineEnd = onLesser.transform.position;
            lineEnd.x = onLesser.transform.position.x - onLesser.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
        }
    }

    public override bool Validate()
    {
        base.Validate();
        return true;
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        base.EvaluateChoice(callingEvent);
        callingEvent.isEnabled = true;
        // The three tests are mutually exclusive, so exactly one link is used. For example,
        // optionInt 3 and compareInt 5 pass only the last test, and onLesser is entered.
        if (optionInt == compareInt)
        {
            print(optionInt + " = " + compareInt);
            this.UseLink(onEqual, callingEvent);
        }
        if (optionInt > compareInt)
        {
            print(optionInt + " > " + compareInt);
            this.UseLink(onGreater, callingEvent);
        }
        if (optionInt < compareInt)
        {
            print(optionInt + " < " + compareInt);
            this.UseLink(onLesser, callingEvent);
        }
    }

    /// <summary>
    /// The link's fields are written directly, so the chosen link must be assigned. The popup
    /// script is pointed at the link before SM_Enter runs.
    /// </summary>
    private void UseLink(EventClass link, EventClass callingEvent)
    {
        link.trigger = trigger;
        link.popUp = callingEvent.popUp;
        link.popUpScript = callingEvent.popUpScript;
        link.popUpScript.@event = link;
        link.SM_Enter();
    }

    public virtual void SM_SetCompareInt(int amount)
    {
        // Typically set by message before the choice is evaluated; the value is only read at
        // evaluation time.
        compareInt = amount;
    }

    public virtual void SM_SetOptionInt(int amount)
    {
        optionInt = amount;
    }
}
