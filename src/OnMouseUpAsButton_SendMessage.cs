/*
 * Sends a configured message, with an optional string argument, to a target when the object is
 * clicked or, with useOnInteractWithProp, when an OnInteractWithProp message arrives, both only
 * while PlayerControl is unlocked. Each send is logged so TriggerEffectFromSave can replay it.
 */
using System;
using UnityEngine;

[Serializable]
public class OnMouseUpAsButton_SendMessage : MonoBehaviour
{
    public GameObject target;
    public string message;
    public string argument;
    public bool disableOnSend;
    private bool _validMouseDown;
    public bool useOnInteractWithProp;
    public bool ignoreLogging;
    public OnMouseUpAsButton_SendMessage()
    {
        argument = string.Empty;
    }

    public virtual void LogTrigger()
    {
        if (!ignoreLogging && Game.GetMap())
            Game.GetMap().LogOnMouseUpAsButton_SendMessage(this);
    }

    public virtual void TriggerEffectFromSave()
    {
        if (!ignoreLogging)
        {
            // Replay re-enables the component first so the enabled guard in Execute passes, and it
            // skips the lock and mouse checks.
            enabled = true;
            Execute();
        }
    }

    public virtual void OnMouseDown()
    {
        // A click counts only if the press started while the player was unlocked; OnMouseUp clears
        // this flag.
        if (!PlayerControl.IsLocked()) _validMouseDown = true;
    }

    public virtual void OnMouseUpAsButton()
    {
        if (_validMouseDown && !PlayerControl.IsLocked() && !useOnInteractWithProp) Execute();
    }

    public virtual void OnInteractWithProp()
    {
        if (useOnInteractWithProp && !PlayerControl.IsLocked()) Execute();
    }

    private void Execute()
    {
        if (!enabled) return;
        LogTrigger();
        if (target && message != string.Empty)
        {
            if (argument != string.Empty)
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            else
                target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            if (disableOnSend) enabled = false;
        }
    }

    public virtual void OnMouseUp()
    {
        _validMouseDown = false;
    }
}
