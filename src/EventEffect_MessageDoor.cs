/*
 * When the event fires, unlocks the linked security door through HackingUnlock, if one is set. It
 * then sends the message string to the door at the navigation node nearest each locator.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable()]
public class EventEffect_MessageDoor : EventEffect
{
    public float delay;
    public string message;
    public GameObject[] locators;
    public SecurityDoor messageThisDoor;

    /// <summary>
    /// Registers with the map helper when one exists at the time the object is constructed.
    /// </summary>
    public EventEffect_MessageDoor()
    {
        this.message = string.Empty;
        if ((bool)Game.GetMapFoo())
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
    }

    /// <summary>
    /// Records the trigger on the current map when there is one.
    /// </summary>
    public override void LogTrigger()
    {
        if ((bool)Game.GetMap())
            Game.GetMap().LogEventEffectTrigger(this);
    }

    public override void TriggerEffect(EventClass caller)
    {
        this.SendTheMessage();
    }

    private void SendTheMessage()
    {
        if (messageThisDoor != null)
            this.messageThisDoor.HackingUnlock();
        // Locators whose nearest node has no door are skipped, and doors without a handler for the
        // message ignore it.
        for (int i = 0; i < this.locators.Length; ++i)
        {
            NavNode navNode = Game.GetMap().FindNearestNodeTo(locators[i].transform.position);
            if ((bool)navNode)
            {
                Door door = navNode.GetDoor();
                if ((bool)door)
                    door.gameObject.SendMessage(this.message, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
