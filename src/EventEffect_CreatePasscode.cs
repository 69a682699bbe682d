/*
 * Generates a three-letter passcode on Awake. It sends one letter to each of three PasscodeHook
 * objects through SendMessage with SM_SetPasscode and keeps the full code in passcode. Triggering
 * the effect does nothing, because the code is fixed when the component wakes.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System;
using Random = UnityEngine.Random;

[Serializable]
public class EventEffect_CreatePasscode : EventEffect
{

    public string passcode;
    public string code;
    public float delay;
    public PasscodeHook[] passcodeHooks;
    public int attemptsRemaining;
    public EventEffect_CreatePasscode()
    {
        attemptsRemaining = 3;
    }

    public override void Awake()
    {
        GeneratePasscode();
    }

    /// <summary>
    /// Builds the code letter by letter, so hook i receives the letter at position i. With any hook
    /// count other than three, passcode stays empty and only a log line is written.
    /// </summary>
    void GeneratePasscode()
    {
        passcode = string.Empty;
        bool threeHooks = UnityScript.Lang.Extensions.get_length(passcodeHooks) == 3;
        if (threeHooks)
        {
            for (int i = 0; i < 3; i++)
            {
                string randomLetter = GetRandomLetter();
                // DontRequireReceiver lets a hook without a matching method ignore the letter,
                // while the letter still goes into passcode.
                passcodeHooks[i].SendMessage("SM_SetPasscode", randomLetter, SendMessageOptions.DontRequireReceiver);
                passcode = RuntimeServices.op_Addition(passcode, randomLetter);
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition(this, " does not have 3 EventClasses in its eventHooks array to send passcode to - FIX THIS!"));
        }
    }

    string GetRandomLetter()
    {
        // Integer Random.Range excludes its upper bound, so roll is 1, 2 or 3 and each passcode is
        // one of the 27 strings made from A, B and C.
        int roll = Random.Range(1, 4);
        string text = string.Empty;
        bool isA = roll == 1;
        if (isA)
        {
            text = "A";
        }
        else
        {
            bool isB = roll == 2;
            if (isB)
            {
                text = "B";
            }
            else
            {
                bool isC = roll == 3;
                if (isC)
                {
                    text = "C";
                }
                else
                {
                    bool isD = roll == 4;
                    if (isD)
                    {
                        text = "D";
                    }
                    else
                    {
                        Debug.Log(RuntimeServices.op_Addition("Could not find result for rando: ", roll));
                    }
                }
            }
        }
        return text;
    }

    public override void TriggerEffect(EventClass caller)
    {
    }

}
