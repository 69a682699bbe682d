/*
 * Holds an attempts counter that starts at 3 and can be decremented.
 */
using System;
using UnityEngine;

[Serializable]
public class Event_Attempts : MonoBehaviour
{
    public int attemptsRemaining;
    
    public Event_Attempts ()
    {
        attemptsRemaining = 3;
    }
    
    public virtual void SM_ReduceAttempts ()
    {
        attemptsRemaining--;
    }
    
    /// <summary>
    /// Replaces the local count with the mission's value, discarding earlier decrements, and clamps
    /// negatives, so a mission value of -1 returns 0.
    /// </summary>
    public virtual int GetAttempts ()
    {
        attemptsRemaining = Game.GetMission().AttemptsRemaining;
        if (attemptsRemaining < 0)
        {
            attemptsRemaining = 0;
        }
        return attemptsRemaining;
    }
    
    public virtual void Main ()
    {
    }
}
