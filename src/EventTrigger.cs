/*
 * Runs a map event when something calls Trigger. PreTrigger first activates every TriggerCondition
 * under the object and can copy a random NPC template into slot 0. A progression key can then
 * block the trigger. A one-time random roll, or a missing or dead party NPC, switches it to the
 * alternate EventClass. Init must run once first: it can destroy the object on a mission mismatch,
 * strips editor components from events and caches the console that EventComplete shuts down.
 * Serialize and LoadFrom carry IsActive, and wasModified marks a changed state.
 */
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class TemplateNPC
{
    public string name = "Smith";
    public string job = "soldier";
    public string pro = "he";
    public string pospro = "his";
    public Sprite comImage;
}

[System.Serializable]
public class EventTriggerData
{
    public string objectName;
    public float x;
    public float y;
    public float z;
    public bool IsActive;
}

[System.Serializable]
public class EventTrigger : MonoBehaviour
{
    public List<MapTheme> EventThemes = new List<MapTheme>();
    public EventClass TriggeredEvent;
    public EventClass TriggeredEvent_Alt;
    /// <summary>
    /// Percent chance of using the alternate event, rolled at most once per component.
    /// </summary>
    public int AltChance;
    /// <summary>
    /// Name of a party NPC; if no NPC of that name is in the party, or it is dead, Trigger switches
    /// to the alternate event.
    /// </summary>
    public string REQ_NPC_OrAltTrigger = string.Empty;
    /// <summary>
    /// If the player's progression has this key, Trigger returns false without firing.
    /// </summary>
    public string REQ_NullKey = string.Empty;
    private bool altChecked;

    [HideInInspector]
    public bool UseAltEvent;

    public GameObject TriggeredObject;
    public string TriggeredObjectMesssage;
    public bool IsActive = true;
    public bool CanRepeat;
    public PlayerAccessConsole_Controller PAC;
    public List<GameObject> onTrigger_Destroy = new List<GameObject>();
    public List<GameObject> onTrigger_SetActive = new List<GameObject>();
    /// <summary>
    /// Mission internal name; Init destroys the object when a mission is loaded under another name.
    /// </summary>
    public string DestroyIfNotMission = string.Empty;
    public bool DestroyWhenResolved;
    public bool OnDestroyClearContext;
    public bool chooseRandomNpc;
    /// <summary>
    /// When chooseRandomNpc is set, slot 0 is overwritten in place by a randomly picked entry.
    /// </summary>
    public List<TemplateNPC> npcArray = new List<TemplateNPC>();
    private bool visualsDumped;
    public bool wasModified;
    protected bool initiated;

    public EventTrigger()
    {
        // Registers with the map object only if one exists when the component is constructed.
        if ((bool)Game.GetMapFoo())
            Game.GetMapFoo().RegisterComponent(this, "EventTrigger");
    }

    public virtual object Serialize()
    {
        var data = new EventTriggerData();

        // The object name joined with the component's string form makes the save key.
        data.objectName = gameObject.name + "_" + this;

        data.x = gameObject.transform.position.x;
        data.y = gameObject.transform.position.y;
        data.z = gameObject.transform.position.z;

        data.IsActive = IsActive;

        return data;
    }

    public virtual void LoadFrom(EventTriggerData data)
    {
        // Only IsActive is restored; the saved position is not applied here.
        IsActive = data.IsActive;

        wasModified = true; //ya we did something, I'm sure.
    }

    public virtual void OnDestroy()
    {
        // Returns early while quitting or leaving a mission, so no destruction is logged and the
        // collider and cursor are left in place.
        if (Game.IsQuitting)
            return;

        if (typeof(Game) != null) //prevents editor warnings if your doing work off game
        {
            if (Game.IsLeavingMission)
                return;

            if (Game.GetMap())
                Game.GetMap().LogDestruction(gameObject, this);
        }

        // Removing the collider stops further contact, which matters because EventComplete and
        // SM_DestroyTrigger call this on an object that still exists.
        if (gameObject.GetComponent<Collider>())
            Destroy(gameObject.GetComponent<Collider>());

        if (OnDestroyClearContext)
        {
            var g = gameObject;
            if (g)
            {
                ContextualCursor c = g.GetComponent<ContextualCursor>();
                if (c)
                    Destroy(c);
            }
        }
    }

    public virtual void Init()
    {
        // Makes Init idempotent; subclasses check the same flag before their own setup.
        if (this.initiated)
            return;

        this.initiated = true;

        if (DestroyIfNotMission != string.Empty)
        {
            Mission m = Game.GetMission();
            // With no mission loaded, the trigger is kept.
            if (m && m.InternalName != DestroyIfNotMission)
            {
                Destroy(gameObject);
                return;
            }
        }

        if (!this.visualsDumped)
            CleanupEditorVisuals();

        gameObject.SendMessage("SM_InitEvent", SendMessageOptions.DontRequireReceiver);

        // PAC stays null until Init runs, so EventComplete skips the console shutdown on an
        // uninitialised trigger.
        this.PAC = gameObject.GetComponentInChildren<PlayerAccessConsole_Controller>();
    }

    public virtual void ToggleIsActive()
    {
        IsActive = !IsActive;
        wasModified = true;
    }

    public virtual void SetIsActive(bool b)
    {
        IsActive = b;

        if (gameObject.GetComponent<ContextualCursor>())
            gameObject.GetComponent<ContextualCursor>().enabled = b;

        wasModified = true;
    }

    public virtual bool GetIsActive()
    {
        return IsActive;
    }

    public virtual void EventComplete()
    {
        this.wasModified = true; //either way, something all in event happens to make it change

        if (CanRepeat == false)
        {
            if (this.PAC)
                PAC.SM_ShutdownScreen();
        }

        // Deactivates the object and runs the OnDestroy cleanup by hand; the GameObject itself is
        // not destroyed.
        if (DestroyWhenResolved == true)
        {
            if (gameObject)
            {
                gameObject.SetActive(false);
                OnDestroy();
            }
        }
    }

    private void PreTrigger()
    {
        TriggerCondition[] conditions;
        if (gameObject)
        {
            // Passing true includes inactive children.
            conditions = gameObject.GetComponentsInChildren<TriggerCondition>(true);
            for (int i = 0, conditions_len = conditions.Length; i < conditions_len; i++)
            {
                TriggerCondition ui = conditions[i];
                ui.Activate();
            }
        }


        if (chooseRandomNpc)
        {
            if (npcArray != null && npcArray.Count > 1)
            {
                // The integer Range excludes the max, so with 3 entries ch is 0, 1 or 2, and 0
                // leaves slot 0 unchanged. The template first in slot 0 is lost once another entry
                // is copied over it.
                int ch = UnityEngine.Random.Range(0, npcArray.Count);
                npcArray[0].name = npcArray[ch].name;
                npcArray[0].job = npcArray[ch].job;
                npcArray[0].pro = npcArray[ch].pro;
                npcArray[0].pospro = npcArray[ch].pospro;
                npcArray[0].comImage = npcArray[ch].comImage;
            }
        }
    }

    public virtual void UseAltTrigger()
    {
        UseAltEvent = true;
    }

    public virtual void TriggerInHub()
    {
        Trigger();
    }

    public virtual bool Trigger()
    {
        PreTrigger();

        // Runs after PreTrigger, so conditions are activated even when this key blocks the
        // trigger.
        if (REQ_NullKey != string.Empty && Game.GetPlayerInfo().Progression.HasKey(REQ_NullKey)) //this key will prevent an event
        {
            Debug.Log("Player has key " + REQ_NullKey + " " + gameObject + " will not trigger", gameObject);
            return false;
        }

        bool returnValue = false;

        //needs to be done before the if so we don't potentially get a new seed
        if (AltChance > 0 && !this.altChecked)
        {
            // The integer Range gives 1 to 99, so an AltChance of 25 picks the alternate on 25 of
            // 99 rolls. altChecked is set even on a miss, so later calls keep the first result.
            if (Random.Range(1, 100) <= AltChance)
                UseAltTrigger();
            altChecked = true;
        }

        // This check runs on every call, but it only ever sets UseAltEvent to true.
        if (REQ_NPC_OrAltTrigger != string.Empty && (bool)Game.GetPlayerInfo().Party)
        {
            //we have a string in the field, look for that member
            if (Game.GetPlayerInfo().Party.GetNpc(REQ_NPC_OrAltTrigger) == null)
                UseAltEvent = true;
            else
            {
                if (Game.GetPlayerInfo().Party.GetNpc(REQ_NPC_OrAltTrigger).GetIsAlive() == false)
                    UseAltEvent = true; //true will trigger the alt event instead
            }
        }

        if (IsActive)
        {
            if (UseAltEvent) //alt event
            {
                // Without an alternate event, the main event is used instead.
                if (TriggeredEvent_Alt != null)
                {
                    TriggeredEvent_Alt.triggerName = gameObject.name;
                    TriggeredEvent_Alt.SM_Enter_Parent(this);
                    returnValue = true;
                }
                else if (TriggeredEvent != null)
                {
                    TriggeredEvent.SM_Enter_Parent(this);
                    TriggeredEvent.triggerName = gameObject.name;
                    returnValue = true;
                }
            }
            else
            {
                if (TriggeredEvent != null)
                {
                    TriggeredEvent.triggerName = gameObject.name;
                    TriggeredEvent.SM_Enter_Parent(this);
                    returnValue = true;
                }
            }

            // The message is sent whenever the trigger is active, even if no event was entered.
            if (TriggeredObject != null && TriggeredObjectMesssage != null)
                TriggeredObject.SendMessage(TriggeredObjectMesssage, SendMessageOptions.DontRequireReceiver);

            // Deactivates only after an event was actually entered, so a trigger with no event
            // assigned stays active.
            if (returnValue && CanRepeat == false)
                IsActive = false;
        }

        // An inactive trigger returns false here, and its onTrigger_Destroy objects survive.
        if (returnValue)
        {
            this.wasModified = true; //we did something, if only to add a key
            OnTriggerDestroy();
        }

        return returnValue;
    }

    protected virtual void OnTriggerDestroy()
    {
        GameObject gg;
        // Elements are coerced to GameObject, and entries that are null or already destroyed fail
        // the Unity bool test and are skipped.
        var enumerator = UnityRuntimeServices.GetEnumerator(onTrigger_Destroy);
        while (enumerator.MoveNext())
        {
            var g = enumerator.Current;
            if (!(g is GameObject))
                g = RuntimeServices.Coerce(g, typeof (GameObject));
            gg = (GameObject) g;
            if (gg)
            {
                Destroy(gg);
                UnityRuntimeServices.Update(enumerator, gg);
            }
        }
    }

    protected virtual void OnTriggerSetActive()
    {
        GameObject gg;
        var enumerator = UnityRuntimeServices.GetEnumerator(onTrigger_SetActive);
        while (enumerator.MoveNext())
        {
            var g = enumerator.Current;
            if (!(g is GameObject))
                g = RuntimeServices.Coerce(g, typeof (GameObject));
            gg = (GameObject) g;
            if (gg)
            {
                gg.SetActive(true);
                UnityRuntimeServices.Update(enumerator, gg);
            }
        }
    }

    /// <summary>
    /// Same teardown as the DestroyWhenResolved path in EventComplete.
    /// </summary>
    public virtual void SM_DestroyTrigger()
    {
        gameObject.SetActive(false);
        OnDestroy();
    }

    public virtual void ValidateEvent()
    {
    }

    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws a fixed 50-unit cube at the position, whatever the collider's size.
        Gizmos.DrawWireCube(transform.position, new Vector3(50, 50, 50));
    }

    private void CleanupEditorVisuals()
    {
        if (this.visualsDumped)
            return;

        this.visualsDumped = true;

        // Passing true includes inactive child events.
        EventClass[] events = gameObject.GetComponentsInChildren<EventClass>(true);
        EventClass e;
        for (int i = 0, events_len = events.Length; i < events_len; i++)
        {
            e = events[i];
            
            if (e)
                e.DumpEditorComponents();
        }

        // TriggeredEvent may sit outside this object's children, so it is dumped separately.
        if (this.TriggeredEvent != null)
            this.TriggeredEvent.DumpEditorComponents();
    }
}
