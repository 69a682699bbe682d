/*
 * Adjusts reputation with a resolved main faction and with each faction in a list, either at once
 * through the faction manager or, during a mission without applyInstantly, by cueing the change on
 * the player info. The main faction can come from the mission's target or assigning faction and
 * then from the calling event's cached faction. Besides the amount, it can force a reputation
 * value, set a named status flag and show a popup. By default the component destroys itself after
 * one trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_ModRep : EventEffect
{
    public bool useMapOwner;
    public bool useAssignerIfNoTarget;
    public Faction faction;
    public List<Faction> factions;
    public int amount;
    public int setTo;
    public bool showMessage;
    public bool useEventcachedFaction;
    public bool applyInstantly;
    public bool applyOnce;
    public bool canBreakNeutral;
    public string setStatusFlag;
    public bool setStatusFlagTo;
    public bool negateRepLossWithMapOwner;

    public EventEffect_ModRep()
    {
        this.useAssignerIfNoTarget = true;
        this.factions = new List<Faction>();
        this.setTo = 9999;
        this.applyOnce = true;
        this.canBreakNeutral = true;
        this.setStatusFlag = string.Empty;
    }

    public override void TriggerEffect(EventClass caller)
    {
        Mission referencingMission = Game.GetMission();
        PlayerInfo playerInfo = Game.GetPlayerInfo();
        FactionManager factionManager = FactionManager.GetInstance();

        // The cached-faction step runs after this, so when both options are on the cached faction
        // takes precedence over the map owner.
        if ((useMapOwner && referencingMission)) {
            this.faction = referencingMission.TargetFaction;
            if ((!this.faction && useAssignerIfNoTarget)) {
                this.faction = referencingMission.AssigningFaction;
            }
        }

        if (this.useEventcachedFaction) {
            if (caller) {
                if (caller.factionCached) {
                    this.faction = caller.factionCached;
                } else {
                    print("No cached faction defined for " + caller);
                }
            } else {
                print("Attempting to use event cachedFaction but caller is undefined");
            }
        }

        if ((this.faction != null)) {
            // A cued change carries only the amount; setTo and the status flag are applied only on
            // the immediate path.
            if (referencingMission && (!applyInstantly)) {
                playerInfo.CueChange_Add(this.faction, amount);
            }
            else {
                if (this.faction) {
                    factionManager.AdjustReputation(this.faction, amount, canBreakNeutral);
                    // 9999 means no forced value; any other setTo overwrites reputation after the
                    // amount has already been applied.
                    if (setTo != 9999) { factionManager.SetReputation(faction, setTo); }
                    if (setStatusFlag != string.Empty && this.faction) { this.faction.SetStatusFlag(this.setStatusFlag, this.setStatusFlagTo); }
                }
                
            }

            // The popup shows amount even when setTo has replaced the resulting reputation.
            if (showMessage) { PopupMessage.GetInstance().ShowMessage_Rep(this.faction, this.amount); }
        }

        Faction mainFaction = this.faction;
        foreach (Faction f in factions) {
            if (f) {
                // Each list entry overwrites the faction field for its own change; the main
                // faction is restored after the loop.
                this.faction = f;

                if (referencingMission && (!applyInstantly)) {
                    playerInfo.CueChange_Add(this.faction, amount);
                }
                else {
                    if (this.faction) {
                        factionManager.AdjustReputation(this.faction, amount, canBreakNeutral);
                        if (setTo != 9999) { factionManager.SetReputation(faction, setTo); }
                        if (setStatusFlag != string.Empty && this.faction) { this.faction.SetStatusFlag(this.setStatusFlag, this.setStatusFlagTo); }
                    }
                }

                if (showMessage) { PopupMessage.GetInstance().ShowMessage_Rep(this.faction, this.amount); }
            }
        }

        this.faction = mainFaction;

        // Runs once per trigger, after all reputation changes, and only inside a mission.
        if (negateRepLossWithMapOwner && referencingMission) { referencingMission.NegateRepLossWithMapOwner(); }

        if (applyOnce) { Destroy(this); }
    }
}
