/*
 * Effect that holds an Event_Attempts reference and adds no behaviour.
 */
using System;

[Serializable]
public class Event_Attempts_Pointer : EventEffect
{
    public Event_Attempts attempts;
    
}
