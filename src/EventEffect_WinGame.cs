/*
 * Wins the game once: the first trigger sets the ending title on the storyteller and passes
 * endingFaction to the game, and the triggered flag ignores later calls.
 */
using System;

[Serializable]
public class EventEffect_WinGame : EventEffect
{
    public string endingTitle;
    public string endingFaction;
    private bool triggered;
    
    public EventEffect_WinGame ()
    {
        endingTitle = String.Empty;
        endingFaction = "RAGNAROK";
    }
    
    public override void TriggerEffect (EventClass caller)
    {
        if (!triggered)
        {
            Storyteller.GetInstance().SetTheEndTitle(endingTitle);
            triggered = true;
            Game.GetInstance().WinGame(endingFaction);
        }
    }
}
