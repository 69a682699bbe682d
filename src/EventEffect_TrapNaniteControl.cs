/*
 * Sends one state change to the assigned nanite swarm when fired, choosing the first set flag in
 * the order disperse, shut down, anger, befriend; with no swarm or no flag set, it does nothing.
 */
using System;

[Serializable]
public class EventEffect_TrapNaniteControl : EventEffect
{
    public TRAP_NaniteSwarm myNanites;
    public bool Disperse;
    public bool Shutdown;
    public bool PissOff;
    public bool BeFriendly;
    
    public override void TriggerEffect (EventClass caller)
    {
        if (myNanites)
        {
            if (Disperse)
            {
                myNanites.SM_DisperseSwarm();
            }
            else if (Shutdown)
            {
                myNanites.SM_ShutDown();
            }
            else if (PissOff)
            {
                myNanites.SM_PissedOffSwarm();
            }
            else if (BeFriendly)
            {
                myNanites.SM_HackedSwarm();
            }
        }
    }
}
