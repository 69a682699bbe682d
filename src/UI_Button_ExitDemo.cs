/*
 * Quits the game when its button is clicked.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Button_ExitDemo : MonoBehaviour
{
    public virtual void OnClick()
    {
        Game.Quit();
    }
}
