/*
 * Chooses a faction and hands it to the calling event through CacheFaction. A faction already
 * stored in cacheThisFaction is used as is, and can first be marked discovered. Otherwise the
 * faction comes from the current mission's target or assigning faction and may then be swapped for
 * a random enemy of that faction. The result is written back into cacheThisFaction, so later
 * triggers reuse it.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;

[Serializable]
public class EventEffect_CacheFaction : EventEffect
{
    /// <summary>
    /// Once set, either in the inspector or by a successful trigger, every later trigger caches
    /// this faction instead of choosing again.
    /// </summary>
    public Faction cacheThisFaction;
    public bool discoverCachedFaction;
    public bool useTarget;
    public bool useAssignerIfNullTarget;
    public bool useAssigner;
    public bool useRandomEnemy;
    public bool triggerOnce;
    public EventEffect_CacheFaction()
    {
        useTarget = true;
        useAssignerIfNullTarget = true;
        useRandomEnemy = true;
        triggerOnce = true;
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (caller)
        {
            Faction faction = null;
            // Discovery applies to whatever faction is stored when the trigger starts, so a
            // faction chosen on an earlier trigger is also marked discovered on later ones.
            bool discover = discoverCachedFaction && cacheThisFaction;
            if (discover)
            {
                cacheThisFaction.SetIsDiscovered(true);
            }
            if (!cacheThisFaction)
            {
                if (useTarget)
                {
                    faction = Game.GetMission().TargetFaction;
                    bool useAssignerInstead = !faction && useAssignerIfNullTarget;
                    if (useAssignerInstead)
                    {
                        faction = Game.GetMission().AssigningFaction;
                    }
                }
                // Runs after the target lookup and overwrites its result, so useAssigner takes
                // precedence over useTarget when both are set.
                if (useAssigner)
                {
                    faction = Game.GetMission().AssigningFaction;
                }
                // With the defaults (useTarget, useAssignerIfNullTarget and useRandomEnemy), a
                // mission with no target faction caches a random enemy of the assigning faction.
                bool pickEnemy = faction && useRandomEnemy;
                if (pickEnemy)
                {
                    faction = faction.GetRandomEnemy();
                }
                // Stored even when null, so a trigger that found no faction chooses again on the
                // next trigger.
                cacheThisFaction = faction;
            }
            else
            {
                Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " set the cached faction to "), faction));
                faction = cacheThisFaction;
                bool cachedFactionMissing = !faction;
                if (cachedFactionMissing)
                {
                    Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " found 'cacheThisFaction' to be null - setting the cached faction to assigner "), Game.GetMission().AssigningFaction));
                    faction = Game.GetMission().AssigningFaction;
                }
            }
            if (faction)
            {
                caller.CacheFaction(faction);
            }
            else
            {
                print(RuntimeServices.op_Addition(this, " was not able to define a faction to cache"));
            }
        }
        else
        {
            print(RuntimeServices.op_Addition(this, " cannot cache faction - no caller event defined"));
        }
    }
}
