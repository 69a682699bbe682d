using System;
using UnityEngine;

[Serializable]
public class bfg : MonoBehaviour
{
    public bfg()
    {
    }

    /// <summary>
    /// Returns to the title through the new game route.
    /// </summary>
    public virtual void ReturnToTitle()
    {
        Game.ReturnToTitle_NewGame();
    }

    public virtual void Main()
    {
    }
}
