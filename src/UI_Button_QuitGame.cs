/*
 * Quit button that ignores clicks until Delay seconds have passed since Start.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Button_QuitGame : MonoBehaviour
{
    public UI_Button_QuitGame()
    {
        Delay = 5f;
    }

    public float Delay;

    private float timer;

    public virtual void Start()
    {
        timer = 0;
    }

    public virtual void Update()
    {
        // Counts scaled time, so a time scale of 0 stops the countdown.
        timer += Time.deltaTime;
    }

    public virtual void OnClick()
    {
        // Example: with Delay 5, a click at 3 s is ignored and a click at 5 s or later quits.
        if (!(timer < Delay))
        {
            Game.Quit();
        }
    }
}
