/*
 * Unlocks a Secret_Door once, after activating this GameObject, and can also complete a named
 * mission objective as won or failed. It registers with the map as "EventEffect" when constructed
 * and logs triggers to the map. SetDoor assigns the door, and SecretButton_Pushed fires the effect
 * with no caller.
 */
using System;

[Serializable]
public class EventEffect_SecretDoor : EventEffect
{
    public Secret_Door secretDoor;

    public float delay;

    private bool triggered;

    public string completeMissionObjective = string.Empty;

    public bool isWin;

    public bool isFail;

    public EventEffect_SecretDoor()
    {
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if ((bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (!triggered)
        {
            // Set before the door check, so a trigger with no door assigned still uses up the
            // single firing.
            triggered = true;
            gameObject.SetActive(true);
            if ((bool)secretDoor)
            {
                secretDoor.Unlock();
                // The objective is completed only when a door exists. isWin takes precedence over
                // isFail, and with neither set the objective is left alone.
                if (completeMissionObjective != string.Empty && (bool)Game.GetMission())
                {
                    if (isWin)
                    {
                        Game.GetMission().CompleteObjective(completeMissionObjective, true);
                    }
                    else if (isFail)
                    {
                        Game.GetMission().CompleteObjective(completeMissionObjective, false);
                    }
                }
            }
        }
    }

    public virtual void SetDoor(Secret_Door d)
    {
        secretDoor = d;
    }

    public virtual void SecretButton_Pushed()
    {
        TriggerEffect(null);
    }
}
