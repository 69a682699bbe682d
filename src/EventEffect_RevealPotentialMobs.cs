/*
 * Asks the MobManager to reveal possible mobs, passing a radius and a percent.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class EventEffect_RevealPotentialMobs : EventEffect
{
    public float deviationRadius;

    public float percent = 1f;

    public EventTrigger_HackNode hackingTrigger;

    public override void TriggerEffect(EventClass caller)
    {
        MobManager instance = MobManager.GetInstance();
        if ((bool)instance)
        {
            // With a hack trigger and its node, the radius and percent come from the node's
            // security level instead of the fields. A level below 1 gives 500 and percent, while
            // level 2 gives (5-2)*100 = 300 and 2/5 = 0.4.
            if (hackingTrigger != null)
            {
                if (hackingTrigger.myNode != null)
                {
                    if (hackingTrigger.myNode.GetSecurityLevel() < 1)
                    {
                        instance.RevealPossibleMobs(500, percent);
                    }
                    else
                    {
                        instance.RevealPossibleMobs((5 - hackingTrigger.myNode.GetSecurityLevel()) * 100, hackingTrigger.myNode.GetSecurityLevel() / 5f);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("HEY! node was found to be null...");
                    instance.RevealPossibleMobs((int)deviationRadius, percent);
                }
            }
            else
            {
                // Without a hack trigger, deviationRadius is truncated to int, so 12.7 becomes 12.
                instance.RevealPossibleMobs((int)deviationRadius, percent);
            }
        }
    }
}
