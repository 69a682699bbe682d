/*
 * Calls a Unity SendMessage method, named by message, on the target GameObject, either at once or
 * after delay seconds. Its argument is code, a random pick from chooseFromCodes, or messageSprite.
 * The codes "SM_Block" and "SM_Unblock" also call the matching method on every NavNode_Blocker of
 * the target. messageOnce limits the effect to one send. The constructor registers with the map,
 * and a restore from save resends and relogs unless ignoreLogging is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EventEffect_SendMessage : EventEffect
{
    /// <summary>
    /// Hides the base member of the same name; it holds the method name passed to SendMessage.
    /// </summary>
    public new string message;

    public string code = string.Empty;

    public List<string> chooseFromCodes = new List<string>();

    public float delay;

    public bool ignoreLogging;

    public bool messageOnce;

    /// <summary>
    /// Set on every trigger but read only when messageOnce is on.
    /// </summary>
    private bool messaged;

    public Sprite messageSprite;

    public EventEffect_SendMessage()
    {
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if (!ignoreLogging && (bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffectFromSave()
    {
        if (!ignoreLogging)
        {
            TriggerEffect(null);
            LogTrigger();
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (!messageOnce || !messaged)
        {
            messaged = true;
            // Activation and the messaged flag come before the target check, so a trigger with no
            // target still activates this object and counts as the single send.
            gameObject.SetActive(true);
            if (target != null)
            {
                if (message != null)
                {
                    if (!(delay <= 0))
                    {
                        StartCoroutine(MessageTarget_Delay());
                    }
                    else
                    {
                        MessageTarget();
                    }
                }
                else
                {
                    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ERROR! Attempted to send a message to: ", target), " via event, but message was null"));
                }
            }
        }
    }

    private IEnumerator MessageTarget_Delay()
    {
        yield return new WaitForSeconds(delay);
        MessageTarget();
    }

    private void MessageTarget()
    {
        // The pick overwrites code and stays there after the send. Range(0, Count) excludes Count,
        // so with two entries the index is 0 or 1.
        if (chooseFromCodes.Count > 0)
        {
            code = chooseFromCodes[UnityEngine.Random.Range(0, chooseFromCodes.Count)];
        }
        // The block codes call each NavNode_Blocker component directly and then still go through SendMessage
        // below with the same code.
        if (code == "SM_Unblock" || code == "SM_Block")
        {
            NavNode_Blocker[] components = target.GetComponents<NavNode_Blocker>();
            if (components != null)
            {
                int i = 0;
                int length = components.Length;
                while (i < length)
                {
                    if ((bool)components[i])
                    {
                        if (code == "SM_Unblock")
                        {
                            UnityEngine.Debug.Log(RuntimeServices.op_Addition("Explicit Unblock() call to ", target), target);
                            components[i].SM_Unblock();
                        }
                        else if (code == "SM_Block")
                        {
                            UnityEngine.Debug.Log(RuntimeServices.op_Addition("Explicit SM_Block() call to ", target), target);
                            components[i].SM_Block();
                        }
                    }
                    i++;
                }
            }
        }
        // "SET_ITEM_SPRITE" passes the sprite instead of a string, any other non-empty code is
        // passed as the string argument, and an empty code sends with no argument.
        // DontRequireReceiver means no error when nothing on the target handles the method.
        if (code == "SET_ITEM_SPRITE")
        {
            target.SendMessage(message, messageSprite, SendMessageOptions.DontRequireReceiver);
        }
        else if (code != string.Empty)
        {
            target.SendMessage(message, code, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Replaces the inherited target that MessageTarget sends to.
    /// </summary>
    public override void SetTarget(GameObject zelda)
    {
        target = zelda;
    }
}
