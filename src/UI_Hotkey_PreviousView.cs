/*
 * Each frame, a press of the input button named by HotkeyString sends the transitioner back to the
 * previous view over TransitionDuration.
 */
using System;
using UnityEngine;


[System.Serializable]
public class UI_Hotkey_PreviousView : MonoBehaviour
{
    public string HotkeyString;
    public float TransitionDuration;

    public virtual void Update()
	{
        if (Input.GetButtonDown(HotkeyString))
        {
            UIViewTransitioner.GetInstance().TransitionBack(TransitionDuration);
        }
    }
}
