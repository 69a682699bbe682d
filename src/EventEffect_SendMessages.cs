/*
 * Calls the same SendMessage method, with code as its string argument, on each object in
 * objectsToMessage, either at once or through one delay coroutine per object. A missing object or
 * a null message is logged and skipped for that element only, so the rest of the array is still
 * sent to. The constructor registers with the map, and LogTrigger reports to it unless
 * ignoreLogging is set.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EventEffect_SendMessages : EventEffect
{
    public new string message;

    public string code;

    public float delay;

    public GameObject[] objectsToMessage;

    public bool ignoreLogging;

    public EventEffect_SendMessages()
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

    public override void TriggerEffect(EventClass caller)
    {
        int i = 0;
        // Length is read directly, so the array itself must be non-null; an empty array sends
        // nothing.
        int length = objectsToMessage.Length;
        while (i < length)
        {
            if ((bool)objectsToMessage[i])
            {
                if (message != null)
                {
                    MessageTarget(objectsToMessage[i]);
                }
                else
                {
                    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ERROR! Attempted to send a message to: ", objectsToMessage[i]), " via event, but message was null"));
                }
            }
            else
            {
                UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ERROR! Attempted to send a message (", message), ") to: "), objectsToMessage[i]), " via event, but target object was null"));
            }
            i++;
        }
    }

    private void MessageTarget(GameObject receiver)
    {
        // Each receiver gets its own coroutine started in the same frame, so with delay 2 and
        // three objects all three are messaged about 2 seconds later, not one after another.
        if (!(delay <= 0))
        {
            StartCoroutine(DelayMessageTarget(receiver));
        }
        else
        {
            receiver.SendMessage(message, code, SendMessageOptions.DontRequireReceiver);
        }
    }

    private IEnumerator DelayMessageTarget(GameObject receiver)
    {
        yield return new WaitForSeconds(delay);
        // message and code are read after the wait, so changing them during the delay changes what
        // is sent.
        receiver.SendMessage(message, code, SendMessageOptions.DontRequireReceiver);
    }

    public override void SetTarget(GameObject zelda)
    {
        target = zelda;
    }
}
