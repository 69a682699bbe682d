/*
 * On the SM_Died message, sends a configured message to a target or to the current battle room,
 * and can also send it when the component is disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class OnDeath_SendMessage : MonoBehaviour
{
    public GameObject target;
    public string message;
    public bool disableOnSend;
    public bool sendToBattleRoom;
    public bool sendOnDisable;
    public virtual void OnDisable()
    {
        if (sendOnDisable && target && message != string.Empty) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void SM_Died()
    {
        if (!enabled) return;
        if (sendToBattleRoom) target = CombatManager.GetInstance().GetBattleRoom();
        if (target && message != string.Empty)
        {
            target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            // With sendOnDisable also set, disabling here runs OnDisable, which sends the message
            // a second time.
            if (disableOnSend) enabled = false;
        }
    }

    public virtual void Main()
    {
    }
}
