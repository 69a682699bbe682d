/*
 * Passes the return to Game.ReturnToTitle_NewGame and keeps no state of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class TitleReturner : MonoBehaviour
{
    public TitleReturner()
    {
    }

    public virtual void ReturnToTitle()
    {
        Game.ReturnToTitle_NewGame();
    }

    public virtual void Main()
    {
    }
}
