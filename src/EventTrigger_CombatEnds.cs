/*
 * Fires the inherited trigger once after combat. Init registers the component with CombatManager
 * before the base setup, and it runs on Start when initOnStart is set, or on load while active.
 * SM_CombatComplete, guarded by triggered and IsActive, reactivates the object, locks the player
 * into the event state, updates the room's traps and then calls Trigger.
 */
using UnityEngine;

[System.Serializable]
public class EventTrigger_CombatEnds : EventTrigger
{
    public bool initOnStart;
    private bool triggered;

    public override void LoadFrom(EventTriggerData data)
    {
        base.LoadFrom(data);
        if (IsActive)
            Init();
    }

    public virtual void Start()
    {
        if (initOnStart)
            Init();
    }

    public override void Init()
    {
        if (this.initiated)
            return;

        CombatManager.GetInstance().AddListener(this);

        // The base Init sets initiated and runs the trigger's own setup.
        base.Init();
    }

    public virtual void SM_CombatComplete()
    {
        if (triggered || !IsActive)
            return;

        triggered = true;

        gameObject.SetActive(true);

        if (CombatManager.GetInstance())
            CombatManager.GetInstance().EnteringEventAfterCombat();

        if (PlayerControl.GetInstance())
        {
            PlayerControl.SetIsLocked(true);

            PlayerControl.GetInstance().ResetContextCursor();
            PlayerControl.GetInstance().UpdateGameState("event");

            Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), false);
        }

        Trigger();

        IsActive = false;
    }
}
