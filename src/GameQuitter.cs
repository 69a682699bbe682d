/*
 * Quits through Game.Quit_NewGame, running Game's autosave first when doAutoSave is set.
 */
using System;
using UnityEngine;

[Serializable]
public class GameQuitter : MonoBehaviour
{
    public bool doAutoSave;

    public GameQuitter()
    {
    }

    public virtual void QuitGame()
    {
        if (doAutoSave)
        {
            Game.DoAutoSave();
        }
        Game.Quit_NewGame();
    }

    public virtual void Main()
    {
    }
}
