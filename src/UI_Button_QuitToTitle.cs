/*
 * Return-to-title button that ignores clicks until Delay seconds have passed since Start.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Button_QuitToTitle : MonoBehaviour
{
    public UI_Button_QuitToTitle()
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
        // With the default Delay of 5, clicks in the first five seconds are ignored.
        if (!(timer < Delay))
        {
            Game.ReturnToTitle();
        }
    }
}
