/*
 * Changes the player's favor with one faction, or with every live, discovered faction that uses
 * favor, by a random whole amount between amountMin and amountMax inclusive. The single target is
 * the serialized faction field, which the calling event's cached faction can replace before use.
 * When canBreakNeutral is off, a change that would carry favor across zero stops at zero instead.
 * An optional popup shows the rolled amount, and applyOnce removes the component after one
 * trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_ModFavor : EventEffect
{
    /// <summary>
    /// Target used when applyToAllFactions is off; a cached faction found on the caller overwrites
    /// it and stays in place.
    /// </summary>
    public Faction faction;
    public bool useEventcachedFaction;
    public bool applyToAllFactions;
    public int amountMin;
    public int amountMax;
    /// <summary>
    /// Set to true in the constructor; when false, favor can reach zero but cannot change sign in
    /// one trigger.
    /// </summary>
    public bool canBreakNeutral;
    public bool applyOnce;
    public bool showMessage;

    public EventEffect_ModFavor()
    {
        this.canBreakNeutral = true;
    }

    public override void TriggerEffect(EventClass caller)
    {
        int amount = 0;

        // The cached faction is written into the field itself, so it remains the target for later
        // triggers even if a later caller has none.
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

        if ((!applyToAllFactions)) {
            // Use specific faction.
            if (faction) {
                // Integer Random.Range leaves out its upper bound, so amountMin 2 and amountMax 5
                // roll 2, 3, 4 or 5.
                amount = Random.Range(amountMin, amountMax + 1); // +1 accommodates "inclusive" between the provided values

                if (!canBreakNeutral) {
                    if (amount < 0) {
                        // Favor 3 with amount -5: 3 is not negative and 3 - 5 is -2, so the drop
                        // is clamped and favor is set to 0 rather than -2.
                        if ((faction.GetFavor() >= 0 && faction.GetFavor() + amount < 0)) {
                            // At 0 favor a reduction does nothing at all, nor is the popup shown;
                            // below 0 it takes the branch below, as it crosses nothing.
                            if (faction.GetFavor() > 0) {
                                Debug.Log($"Favor with {faction} is being reduced from {faction.GetFavor()} by {amount} but it cannot break neutral - setting to 0");
                                // The popup is given the rolled amount, not the smaller change the
                                // clamp actually makes.
                                if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                faction.SetFavor(0);
                            }
                        } else {
                            if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                            faction.ModFavor(amount);
                        }
                    } else {
                        // Zero and positive amounts take this branch. Favor -4 with +6 clamps to
                        // 0; at 0 favor a rise does nothing, above 0 it adds on.
                        if ((faction.GetFavor() <= 0 && faction.GetFavor() + amount > 0)) {
                            if (faction.GetFavor() < 0) {
                                Debug.Log($"Favor with {faction} is being increased from {faction.GetFavor()} by +{amount} but it cannot break neutral - setting to 0");
                                if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                faction.SetFavor(0);
                            }
                        } else {
                            if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                            faction.ModFavor(amount);
                        }
                    }
                } else {
                    if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                    faction.ModFavor(amount);
                }
            }
        }
        else {
            // Use all discovered factions
            List<Faction> factions = FactionManager.GetFactions();

            // Each qualifying faction rolls its own amount and goes through the same neutral clamp
            // as the single-faction path.
            foreach (Faction faction in factions) {
                if (faction) {
                    if (faction.isLive && faction.Discovered && faction.usesFavor) {
                        amount = Random.Range(amountMin, amountMax + 1);

                        if (!canBreakNeutral) {
                            if (amount < 0) {
                                if ((faction.GetFavor() >= 0 && faction.GetFavor() + amount < 0)) {
                                    if (faction.GetFavor() > 0) {
                                        Debug.Log($"Favor with {faction} is being reduced from {faction.GetFavor()} by {amount} but it cannot break neutral - setting to 0");
                                        if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                        faction.SetFavor(0);
                                    }
                                } else {
                                    if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                    faction.ModFavor(amount);
                                }
                            } else {
                                if ((faction.GetFavor() <= 0 && faction.GetFavor() + amount > 0)) {
                                    if (faction.GetFavor() < 0) {
                                        Debug.Log($"Favor with {faction} is being increased from {faction.GetFavor()} by +{amount} but it cannot break neutral - setting to 0");
                                        if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                        faction.SetFavor(0);
                                    }
                                } else {
                                    if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                                    faction.ModFavor(amount);
                                }
                            }
                        } else {
                            if (showMessage) { PopupMessage.GetInstance().ShowMessage_Favor(faction, amount); }
                            faction.ModFavor(amount);
                        }

                        // Reseeds Unity's generator with the next seed value after each faction
                        // that was processed.
                        Random.seed += 1;
                    }
                }
            }
        }

        // Destroys only this component, after every faction has been handled.
        if (applyOnce) { Destroy(this); }

    }
}
