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
        // Link lines leave from the right edge of the box, half of the 21 × scale width, and go to
        // the target's left edge.
        Gizmos.DrawWireCube(transform.position, new Vector3(transform.localScale.x * 21f, 64f, 1f));
        Vector3 vector = default(Vector3);
        Vector3 vector2 = default(Vector3);
        if (onGreater != null)
        {
            vector = transform.position;
            vector.x = transform.position.x + transform.localScale.x * 10.5f;
            vector2 = onGreater.transform.position;
            vector2.x = onGreater.transform.position.x - onGreater.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
        }
        if (onEqual != null)
        {
            vector = transform.position;
            vector.x = transform.position.x + transform.localScale.x * 10.5f;
            vector2 = onEqual.transform.position;
            vector2.x = onEqual.transform.position.x - onEqual.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
        }
        if (onLesser != null)
        {
            vector = transform.position;
            vector.x = transform.position.x + transform.localScale.x * 10.5f;
            vector2 = onLesser.transform.position;
            vector2.x = onLesser.transform.position.x - onLesser.transform.localScale.x * 10.5f;
            this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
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
        // The three tests are exclusive, so exactly one link is entered. That link must be
        // assigned.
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
    /// Unlike the other options, the popup is passed without calling TransferTo on the caller.
    /// </summary>
    private void UseLink(EventClass link, EventClass callingEvent)
    {
        link.trigger = trigger;
        link.popUp = callingEvent.popUp;
        link.popUpScript = callingEvent.popUpScript;
        link.popUpScript.@event = link;
        link.SM_Enter();
    }

    /// <summary>
    /// Both values can be set from story messages before the choice is evaluated.
    /// </summary>
    public virtual void SM_SetCompareInt(int amount)
    {
        compareInt = amount;
    }

    public virtual void SM_SetOptionInt(int amount)
    {
        optionInt = amount;
    }
}
