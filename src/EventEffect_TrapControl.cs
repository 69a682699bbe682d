/*
 * Drives a nanite swarm trap and a camera trap from inspector flags, handling each target
 * independently and only when it is assigned.
 */
using System;

[Serializable]
public class EventEffect_TrapControl : EventEffect
{
    public TRAP_NaniteSwarm myNanites;
    public bool Nan_Disperse;
    public bool Nan_Shutdown;
    public bool Nan_PissOff;
    public bool Nan_BeFriendly;

    public TrapTrigger_Camera myCamera;
    public bool Cam_Destroy;
    public bool Cam_DestroyAlarm;
    public bool Cam_Hack;
    public bool Cam_Miss;

    public override void TriggerEffect (EventClass caller)
    {
        // Nanite swarm
        if (myNanites)
        {
            // Flags are checked in priority order and only the first one set runs; with both
            // Nan_Disperse and Nan_Shutdown set, the swarm is only dispersed.
            if (Nan_Disperse)
            {
                myNanites.SM_DisperseSwarm();
            }
            else if (Nan_Shutdown)
            {
                myNanites.SM_ShutDown();
            }
            else if (Nan_PissOff)
            {
                myNanites.SM_PissedOffSwarm();
            }
            else if (Nan_BeFriendly)
            {
                myNanites.SM_HackedSwarm();
            }
        }
        
        // Camera
        if (myCamera)
        {
            // The camera follows the same first-match rule, with destroy outranking alarm, hack
            // and miss; with no flag set, the camera is left untouched.
            if (Cam_Destroy)
            {
                myCamera.SM_Destroyed();
            }
            else if (Cam_DestroyAlarm)
            {
                myCamera.SM_Destroyed_Alarm();
            }
            else if (Cam_Hack)
            {
                myCamera.SM_Hacked();
            }
            else if (Cam_Miss)
            {
                myCamera.SM_Missed();
            }
        }
    }
}
