/*
 * Asks the player for typed text in the shared event popup and branches on what was entered.
 * Validate takes the popup singleton's input field, records itself on the popup, applies the
 * character limit and placeholder, and shows the field. InputChanged stores the latest text, and
 * ChoiceIsValid allows the choice only once that text is non-empty. EvaluateChoice compares the
 * text with keys, optionally forwards it to another object, moves the popup to onMatch or
 * onMisMatch, and hides the field. SM_SetKey lets other objects add accepted keys by message.
 */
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
    /// <summary>
    /// Re-fetched from the popup on every Validate.
    /// </summary>
    private InputField input = null;
    /// <summary>
    /// Accepted answers. Null and empty entries are skipped during matching.
    /// </summary>
    public List<string> keys = new List<string>();
    /// <summary>
    /// Validate raises any value below 1 to 1 before applying it.
    /// </summary>
    public int in_charLimit = 10;
    public string in_textPrompt = "Enter text...";
    public EventClass onMatch = null;
    public EventClass onMisMatch = null;
    /// <summary>
    /// Holds the text last passed to InputChanged; it stays empty until then.
    /// </summary>
    private string userInput = string.Empty;
    private EventPopup pop = null;
    /// <summary>
    /// When false, every non-empty answer goes to onMatch.
    /// </summary>
    public bool requireMatch = true;
    /// <summary>
    /// If set, this object receives SM_ShareInputText with the raw answer.
    /// </summary>
    public GameObject shareInputWith = null;

    protected override void DrawChildGizmos()
    {
        Gizmos.color = Color.grey;
        Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20f, trans.rect.height + 20f, 1f));
        Vector3 lineStart = default(Vector3);
        Vector3 lineEnd = default(Vector3);
        float halfHeight = 0f;
        float halfWidth = 0f;
        float targetHalfWidth = 0f;
        float targetHalfHeight = 0f;
        // If the target lies to the right, the link is drawn as three segments: 50 units out from
        // the right edge, vertically to the target's y, then across to its left edge. Left, above
        // and below each get one line between the facing edges. An overlapping target gets a
        // centre-to-centre line. With width 100, halfWidth = (100 + 20) × 0.5 = 60.
        if (onMatch && onMatch.GetTrans())
        {
            lineStart = transform.position;
            halfHeight = (trans.rect.height + 20f) * 0.5f;
            halfWidth = (trans.rect.width + 20f) * 0.5f;
            lineEnd = onMatch.transform.position;
            targetHalfWidth = (onMatch.GetTrans().rect.width + 20f) * 0.5f;
            targetHalfHeight = (onMatch.GetTrans().rect.height + 20f) * 0.5f;
            if (onMatch.transform.position.x > transform.position.x + halfWidth)
            {
                lineStart.x = transform.position.x + halfWidth;
                lineEnd.x = lineStart.x + 50f;
                lineEnd.y = lineStart.y;
                this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
                lineStart.x = lineEnd.x;
                lineStart.y = lineEnd.y;
                lineEnd.y = onMatch.transform.position.y;
                lineEnd.x = lineStart.x;
                this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
                lineStart.x = lineEnd.x;
                lineStart.y = lineEnd.y;
                lineEnd.x = onMatch.transform.position.x - targetHalfWidth;
            }
            else if (onMatch.transform.position.x < transform.position.x - halfWidth)
            {
                lineStart.x = transform.position.x - halfWidth;
                lineEnd.x = onMatch.transform.position.x + targetHalfWidth;
            }
            else if (onMatch.transform.position.y > transform.position.y + halfHeight)
            {
                lineStart.y = transform.position.y + halfHeight;
                lineEnd.y = onMatch.transform.position.y - targetHalfHeight;
            }
            else if (onMatch.transform.position.y < transform.position.y - halfHeight)
            {
                lineStart.y = transform.position.y - halfHeight;
                lineEnd.y = onMatch.transform.position.y + targetHalfHeight;
            }
            this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
        }
        // Uses the same routing rules for the mismatch link.
        if (onMisMatch && onMisMatch.GetTrans())
        {
            lineStart = transform.position;
            halfHeight = (trans.rect.height + 20f) * 0.5f;
            halfWidth = (trans.rect.width + 20f) * 0.5f;
            lineEnd = onMisMatch.transform.position;
            targetHalfWidth = (onMisMatch.GetTrans().rect.width + 20f) * 0.5f;
            targetHalfHeight = (onMisMatch.GetTrans().rect.height + 20f) * 0.5f;
            if (onMisMatch.transform.position.x > transform.position.x + halfWidth)
            {
                lineStart.x = transform.position.x + halfWidth;
                lineEnd.x = lineStart.x + 50f;
                lineEnd.y = lineStart.y;
                this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
                lineStart.x = lineEnd.x;
                lineStart.y = lineEnd.y;
                lineEnd.y = onMisMatch.transform.position.y;
                lineEnd.x = lineStart.x;
                this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
                lineStart.x = lineEnd.x;
                lineStart.y = lineEnd.y;
                lineEnd.x = onMisMatch.transform.position.x - targetHalfWidth;
            }
            else if (onMisMatch.transform.position.x < transform.position.x - halfWidth)
            {
                lineStart.x = transform.position.x - halfWidth;
                lineEnd.x = onMisMatch.transform.position.x + targetHalfWidth;
            }
            else if (onMisMatch.transform.position.y > transform.position.y + halfHeight)
            {
                lineStart.y = transform.position.y + halfHeight;
                lineEnd.y = onMisMatch.transform.position.y - targetHalfHeight;
            }
            else if (onMisMatch.transform.position.y < transform.position.y - halfHeight)
            {
                lineStart.y = transform.position.y - halfHeight;
                lineEnd.y = onMisMatch.transform.position.y + targetHalfHeight;
            }
            this.DrawGizmoLine(lineStart, lineEnd, EventOption.LineType.Default);
        }
    }

    public virtual void InputChanged(string u)
    {
        // Each call overwrites the stored answer; EvaluateChoice reads only the latest value.
        userInput = u;
    }

    public override bool Validate()
    {
        // If the popup has no input field, Validate returns false before recording itself or
        // touching the popup.
        pop = EventPopup.GetInstance();
        input = pop.GetInput();
        if (!input)
        {
            Debug.Log("Did not find input field on " + pop.gameObject);
            return false;
        }
        pop.inputEventOption = this;
        // The limit is normalised before it is applied, so 0 becomes 1.
        if (in_charLimit < 1)
        {
            in_charLimit = 1;
        }
        // An empty prompt falls back to the default placeholder text.
        if (in_textPrompt == string.Empty)
        {
            in_textPrompt = "Enter text...";
        }
        pop.inputPlaceholder.text = in_textPrompt;
        input.characterLimit = in_charLimit;
        // The base validation runs after the field is configured and before it is shown.
        base.Validate();
        pop.DisplayInput(true);
        return true;
    }

    public override bool ChoiceIsValid()
    {
        // Empty input keeps the option unselectable.
        return userInput != string.Empty;
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        // Empty input does nothing, leaving the popup and the input field as they are.
        if (userInput != string.Empty)
        {
            base.EvaluateChoice(callingEvent);
            callingEvent.isEnabled = true;
            bool matched = false;
            // Matching uses exact, case-sensitive equality, so "Key" does not match "key". The
            // loop stops at the first hit.
            foreach (string b in keys)
            {
                if (!string.IsNullOrEmpty(b))
                {
                    if (b != string.Empty)
                    {
                        if (userInput == b)
                        {
                            matched = true;
                            break;
                        }
                    }
                }
            }
            // This override is applied after the search, so the keys have no effect on routing
            // when requireMatch is false.
            if (!requireMatch)
            {
                matched = true;
            }
            // The raw text is shared before branching, whether or not it matched.
            if (shareInputWith)
            {
                shareInputWith.SendMessage("SM_ShareInputText", userInput, SendMessageOptions.DontRequireReceiver);
            }
            if (matched)
            {
                // The target receives the trigger and the popup before TransferTo, and is then
                // entered.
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
            // The input field is hidden only after the chosen event has been entered.
            pop.DisplayInput(false);
        }
    }

    public virtual void SM_SetKey(string k)
    {
        // Keys are appended. Duplicates are harmless because matching stops at the first hit.
        keys.Add(k);
    }
}
