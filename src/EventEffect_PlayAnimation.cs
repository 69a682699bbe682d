/*
 * Drives an Animator from an event: when triggered it sets a bool parameter, then fires a trigger,
 * then plays a state, and it may then destroy the Animator component. While preserveBoolState is
 * on, each bool name it sets is remembered in a private list. OnEnable writes boolFlag back to
 * every remembered name, so those parameters are restored when the object is re-enabled. The
 * constructor registers the component with the map under "EventEffect". LogTrigger reports
 * triggers to the map unless ignoreLogging is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventEffect_PlayAnimation : EventEffect
{
    public Animator animator;

    public string play = string.Empty;

    public string @bool = string.Empty;

    public bool boolFlag = true;

    public string trigger = string.Empty;

    public bool preserveBoolState = true;

    /// <summary>
    /// Names of bool parameters to restore in OnEnable; the Contains check before adding keeps each
    /// name once.
    /// </summary>
    private List<string> @params = new List<string>();

    public bool destroyAnimator;

    public bool ignoreLogging;

    public EventEffect_PlayAnimation()
    {
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if (!ignoreLogging && (bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if ((bool)animator)
        {
            if (@bool != string.Empty)
            {
                animator.SetBool(@bool, boolFlag);
                if (preserveBoolState && !@params.Contains(@bool))
                {
                    @params.Add(@bool);
                }
            }
            if (trigger != string.Empty)
            {
                animator.SetTrigger(trigger);
            }
            if (play != string.Empty)
            {
                animator.Play(play);
            }
            // Destruction comes after the set, trigger and play calls so they still reach the
            // component; once it is gone, later triggers fail the animator check and do nothing.
            if (destroyAnimator)
            {
                UnityEngine.Object.Destroy(animator);
            }
        }
    }

    public virtual void OnEnable()
    {
        if ((bool)animator)
        {
            string item;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(@params);
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                current = RuntimeServices.Coerce(current, typeof(string));
                item = (string)current;
                if (!string.IsNullOrEmpty(item))
                {
                    // Each remembered parameter gets the current boolFlag, not the value it had
                    // when its name was stored.
                    animator.SetBool(item, boolFlag);
                    UnityRuntimeServices.Update(enumerator, item);
                }
            }
        }
    }
}
