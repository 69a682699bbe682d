using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class EventOption_InputField : EventOption
{
    private InputField input = null;
    public List<string> keys = new List<string>();
    public int in_charLimit = 10;
    public string in_textPrompt = "Enter text...";
    public EventClass onMatch = null;
    public EventClass onMisMatch = null;
    private string userInput = string.Empty;
    private EventPopup pop = null;
    public bool requireMatch = true;
    public GameObject shareInputWith = null;

    protected override void DrawChildGizmos()
    {
        Gizmos.color = Color.grey;
        Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20f, trans.rect.height + 20f, 1f));
        Vector3 vector = default(Vector3);
        Vector3 vector2 = default(Vector3);
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        float num4 = 0f;
        if (onMatch && onMatch.GetTrans())
        {
            vector = transform.position;
            num = (trans.rect.height + 20f) * 0.5f;
            num2 = (trans.rect.width + 20f) * 0.5f;
            vector2 = onMatch.transform.position;
            num3 = (onMatch.GetTrans().rect.width + 20f) * 0.5f;
            num4 = (onMatch.GetTrans().rect.height + 20f) * 0.5f;
            if (onMatch.transform.position.x > transform.position.x + num2)
            {
                vector.x = transform.position.x + num2;
                vector2.x = vector.x + 50f;
                vector2.y = vector.y;
                this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
                vector.x = vector2.x;
                vector.y = vector2.y;
                vector2.y = onMatch.transform.position.y;
                vector2.x = vector.x;
                this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
                vector.x = vector2.x;
                vector.y = vector2.y;
                vector2.x = onMatch.transform.position.x - num3;
            }
            else if (onMatch.transform.position.x < transform.position.x - num2)
            {
                vector.x = transform.position.x - num2;
                vector2.x = onMatch.transform.position.x + num3;
            }
            else if (onMatch.transform.position.y > transform.position.y + num)
            {
                vector.y = transform.position.y + num;
                vector2.y = onMatch.transform.position.y - num4;
            }
            else if (onMatch.transform.position.y < transform.position.y - num)
            {
                vector.y = transform.position.y - num;
                vector2.y = onMatch.transform.position.y + num4;
            }
            this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
        }
        if (onMisMatch && onMisMatch.GetTrans())
        {
            vector = transform.position;
            num = (trans.rect.height + 20f) * 0.5f;
            num2 = (trans.rect.width + 20f) * 0.5f;
            vector2 = onMisMatch.transform.position;
            num3 = (onMisMatch.GetTrans().rect.width + 20f) * 0.5f;
            num4 = (onMisMatch.GetTrans().rect.height + 20f) * 0.5f;
            if (onMisMatch.transform.position.x > transform.position.x + num2)
            {
                vector.x = transform.position.x + num2;
                vector2.x = vector.x + 50f;
                vector2.y = vector.y;
                this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
                vector.x = vector2.x;
                vector.y = vector2.y;
                vector2.y = onMisMatch.transform.position.y;
                vector2.x = vector.x;
                this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
                vector.x = vector2.x;
                vector.y = vector2.y;
                vector2.x = onMisMatch.transform.position.x - num3;
            }
            else if (onMisMatch.transform.position.x < transform.position.x - num2)
            {
                vector.x = transform.position.x - num2;
                vector2.x = onMisMatch.transform.position.x + num3;
            }
            else if (onMisMatch.transform.position.y > transform.position.y + num)
            {
                vector.y = transform.position.y + num;
                vector2.y = onMisMatch.transform.position.y - num4;
            }
            else if (onMisMatch.transform.position.y < transform.position.y - num)
            {
                vector.y = transform.position.y - num;
                vector2.y = onMisMatch.transform.position.y + num4;
            }
            this.DrawGizmoLine(vector, vector2, EventOption.LineType.Default);
        }
    }

    public virtual void InputChanged(string u)
    {
        userInput = u;
    }

    public override bool Validate()
    {
        pop = EventPopup.GetInstance();
        input = pop.GetInput();
        if (!input)
        {
            Debug.Log("Did not find input field on " + pop.gameObject);
            return false;
        }
        pop.inputEventOption = this;
        // A character limit below 1 is raised to 1, and an empty prompt falls back to the default
        // text.
        if (in_charLimit < 1)
        {
            in_charLimit = 1;
        }
        if (in_textPrompt == string.Empty)
        {
            in_textPrompt = "Enter text...";
        }
        pop.inputPlaceholder.text = in_textPrompt;
        input.characterLimit = in_charLimit;
        // The popup input is set up before base.Validate, and the input field is shown afterwards.
        base.Validate();
        pop.DisplayInput(true);
        return true;
    }

    public override bool ChoiceIsValid()
    {
        // The choice cannot be confirmed until some text has been typed.
        return userInput != string.Empty;
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        // Empty input is ignored, and the popup input stays visible.
        if (userInput != string.Empty)
        {
            base.EvaluateChoice(callingEvent);
            callingEvent.isEnabled = true;
            bool flag = false;
            foreach (string b in keys)
            {
                if (!string.IsNullOrEmpty(b))
                {
                    if (b != string.Empty)
                    {
                        // The comparison is exact and case-sensitive. Empty or null keys are
                        // skipped.
                        if (userInput == b)
                        {
                            flag = true;
                            break;
                        }
                    }
                }
            }
            // With requireMatch off, every non-empty entry goes to onMatch.
            if (!requireMatch)
            {
                flag = true;
            }
            // The typed text is sent to shareInputWith before the branch is entered. Receivers are
            // optional.
            if (shareInputWith)
            {
                shareInputWith.SendMessage("SM_ShareInputText", userInput, SendMessageOptions.DontRequireReceiver);
            }
            // The chosen target must be assigned, because its fields are set without a null check.
            if (flag)
            {
                onMatch.trigger = trigger;
                onMatch.popUp = callingEvent.popUp;
                onMatch.popUpScript = callingEvent.popUpScript;
                onMatch.popUpScript.@event = onMatch;
                callingEvent.TransferTo(onMatch);
                onMatch.SM_Enter();
            }
            else
            {
                onMisMatch.trigger = trigger;
                onMisMatch.popUp = callingEvent.popUp;
                onMisMatch.popUpScript = callingEvent.popUpScript;
                onMisMatch.popUpScript.@event = onMisMatch;
                callingEvent.TransferTo(onMisMatch);
                onMisMatch.SM_Enter();
            }
            // The input field is hidden after the branch has been entered.
            pop.DisplayInput(false);
        }
    }

    public virtual void SM_SetKey(string k)
    {
        // Keys added at runtime accumulate, and a duplicate is harmless to matching.
        keys.Add(k);
    }
}
