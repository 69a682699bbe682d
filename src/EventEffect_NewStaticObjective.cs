/*
 * Adds an objective to the running mission after checking several gates: the mission's target
 * faction, an existing objective with the same key, a progression key, and a faction's discovery
 * and reputation. A passing trigger adds the linked objective and can create a custom keyed
 * objective that carries rewards, sharing its key with completion effects. A failing trigger can
 * destroy a fallback object and enable a fallback option. When duplicates stack, the existing
 * objective's count is raised instead, and OnDestroy lowers it again outside mission loading and
 * exit. Awake and Start can run the trigger themselves.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_NewStaticObjective : EventEffect
{
    // Adds a static objective to a running mission
    // Will only trigger once.

    public MissionObjective Objective;
    public bool CreateCustomObjective;
    public string ObjectiveKey;
    public string Debriefing_win;
    public string Debriefing_fail;
    public string IncompleteProgressText;
    public string CompleteProgressText;
    public float XpReward;
    public int CredReward;
    public bool isBonus;
    public bool isAlternative;
    /// <summary>
    /// Set by every gate failure and by the creation path and never cleared, so once it is set no
    /// later call creates anything.
    /// </summary>
    bool triggered;
    /// <summary>
    /// Set at the start of each trigger; it blocks repeat triggers only when triggerOnce is on.
    /// </summary>
    bool triggeredOnce;
    public bool triggerOnce;
    public bool appendRandomKey;
    public EventEffect_ObjectiveComplete[] shareWith;

    public string reqKey;
    public int reqKeyValue;
    public Faction reqFaction;
    public int reqFactionRep;
    public Faction[] reqMapOwnerIsNot;
    public GameObject ifNotTriggeredDestroyThis;
    public EventOption ifNotTriggeredEnableThis;

    public bool createOnAwake;
    public bool createOnStart;
    public bool objectiveKeyIsUnique;
    public bool stackObjectiveCountOnDuplication;
    public int objectiveLimit;
    public int objectiveAmountNeeded = 0;

    public string onSuccessSetKey;
    public int onSuccessSetKeyTo;

    public Faction onSuccessBoostRepWith;
    public int boostRepBy = 0;

    public Faction onSuccessModFavorWith;
    public int modFavorBy = 0;
    
    public bool destroyAfterTrigger;

    bool ignoreDestruction = false;
    /// <summary>
    /// True when this effect raised a stacked count or created a stacking objective; OnDestroy uses
    /// it to lower the count again.
    /// </summary>
    bool createdObjective = false;
    bool isInitial = false;

    public EventEffect_NewStaticObjective() {
        ObjectiveKey = string.Empty;
        IncompleteProgressText = string.Empty;
        CompleteProgressText = string.Empty;
        reqKey = string.Empty;
        // -999 marks reqKeyValue and reqFactionRep as unused, so only key presence or faction
        // discovery is checked.
        reqKeyValue = -999;
        reqFactionRep = -999;
        onSuccessSetKey = string.Empty;
        destroyAfterTrigger = true;
    }

    public override void Awake() {
        if ((triggerOnce == true) && (triggeredOnce == true)) { return; }

        if (createOnAwake == true) { TriggerEffect(null); }
    }

    public override void Start() {
        if ((triggerOnce == true) && (triggeredOnce == true)) { return; }

        if (createOnStart == true) { TriggerEffect(null); }
    }

    public override void TriggerEffect(EventClass caller) {
        if ((triggerOnce == true) && (triggeredOnce == true)) { return; }
        triggeredOnce = true;

        bool ifNotTriggered = false;
        bool cancelTrigger = false;

        Mission mission = Game.GetMission();

        // Any listed faction that equals the mission's target faction blocks creation and sends
        // the trigger to the fallback path.
        foreach (Faction f in reqMapOwnerIsNot) {
            if (f) {
                if (f == mission.TargetFaction) {
                    ifNotTriggered = true;
                    triggered = true;
                }
            }
        }

        if (!ifNotTriggered) {
            if (objectiveKeyIsUnique) {
                if (ObjectiveKey != string.Empty) {
                    if (mission.HasObjective(ObjectiveKey)) {
                        triggered = true;
                        ifNotTriggered = true;

                        // With stacking on, a duplicate raises the existing objective's count
                        // unless objectiveLimit is positive and already reached: with limit 3, a
                        // needed amount of 3 cancels, while 2 still stacks.
                        if (stackObjectiveCountOnDuplication) {
                            if (objectiveLimit > 0) {
                                if (mission.GetObjective(ObjectiveKey).GetObjectiveAmountNeeded() >= objectiveLimit) {
                                    cancelTrigger = true;
                                    ifNotTriggered = true;
                                    triggered = true;
                                }
                            }

                            if (!cancelTrigger) {
                                createdObjective = true;
                                mission.GetObjective(ObjectiveKey).StackObjectiveAmount();
                                // A stack counts as handled: clearing ifNotTriggered keeps the
                                // fallbacks from firing, and cancelTrigger skips the requirement
                                // checks.
                                ifNotTriggered = false;
                                cancelTrigger = true;
                                triggered = true;
                            }
                        }
                    }
                }
            }

            // The requirement gates only mark failure; every failing gate leads to the same
            // fallback handling.
            if (!cancelTrigger) {
                if (reqKey != string.Empty) {
                    if (!Game.GetPlayerInfo().Progression.HasKey(reqKey)) {
                        triggered = true;
                        ifNotTriggered = true;
                    } else {
                        if (reqKeyValue != -999) {
                            if (Game.GetPlayerInfo().Progression.GetKey(reqKey) != reqKeyValue) {
                                triggered = true;
                                ifNotTriggered = true;
                            }
                        }
                    }
                }

                if (reqFaction) {
                    if (!reqFaction.GetIsDiscovered()) {
                        triggered = true;
                        ifNotTriggered = true;
                    } else {
                        if (reqFactionRep != -999) {
                            // Reputation below reqFactionRep fails and an equal value passes, so
                            // rep 10 with reqFactionRep 10 lets creation proceed.
                            if (reqFaction.GetReputation() < reqFactionRep) {
                                triggered = true;
                                ifNotTriggered = true;
                            }
                        }
                    }
                }
            }
        }

        if (!triggered) {
            triggered = true;

            if (Objective) {
                mission.AddObjective(Objective);
            }

            if (ObjectiveKey != string.Empty) {
                // The instance ID suffix is added before the key is shared and before the custom
                // objective is created, so the shared key and the objective's key match.
                if (appendRandomKey) {
                    ObjectiveKey += "_" + gameObject.GetInstanceID();
                }

                if (shareWith.Length > 0) {
                    foreach (EventEffect_ObjectiveComplete objComp in shareWith) {
                        if (objComp) {
                            objComp.ShareKey(ObjectiveKey);
                        }
                    }
                }
            }

            if (CreateCustomObjective) {
                if (mission) {
                    Objective_EventControlled objective = mission.CreateNewObjective(ObjectiveKey, IncompleteProgressText, CompleteProgressText, isBonus, isAlternative, (int)XpReward, CredReward, Debriefing_win, Debriefing_fail);
                    

                    if (objective) {
                        // A new stacking objective gets StackObjectiveAmount twice, and
                        // createdObjective makes OnDestroy call ReduceObjectiveAmount on it later.
                        if (stackObjectiveCountOnDuplication) {
                            isInitial = true;
                            createdObjective = true;
                            objective.StackObjectiveAmount();
                            objective.StackObjectiveAmount();
                        }

                        if (onSuccessBoostRepWith) {
                            objective.onSuccessBoostRepWith = onSuccessBoostRepWith;
                            objective.boostRepBy = boostRepBy;

                            
                        }

                        if (onSuccessModFavorWith) {
                            objective.onSuccessModFavorWith = onSuccessModFavorWith;
                            objective.modFavorBy = modFavorBy;
                        }

                        if (onSuccessSetKey != string.Empty) {
                            objective.onSuccessSetKey = onSuccessSetKey;
                            objective.onSuccessSetKeyTo = onSuccessSetKeyTo;
                        }

                        // Zero or less keeps whatever amount the mission gave the new objective.
                        if (objectiveAmountNeeded > 0) {
                            objective.ObjectiveAmountNeeded = objectiveAmountNeeded;
                        }
                    }
                }
            }
        }

        // The fallbacks run only when a gate failed, not after a creation or a stack.
        if (ifNotTriggered) {
            if (ifNotTriggeredDestroyThis) {
                Destroy(ifNotTriggeredDestroyThis);
            }

            if (ifNotTriggeredEnableThis) {
                ifNotTriggeredEnableThis.SetIsActive(true);
            }
        }
    }

    public override void OnDestroy() {
        // Skips the count reduction while quitting, leaving a mission, loading a mission or
        // executing a mission load, so teardown does not change objective counts.
        if (Game.IsQuitting) return;

        if (typeof(Game) != null) {
            if (Game.IsLeavingMission || Game.IsLoadingMission || Game.GetIsExecutingMissionLoad()) return;
        }

        if ((createdObjective == true) && !Game.IsLeavingMission && Game.GetMission()) {
            // Looks the objective up by ObjectiveKey, including any instance ID suffix appended at
            // creation.
            Game.GetMission().GetObjective(ObjectiveKey).ReduceObjectiveAmount();
        }
    }
}
