/*
 * Lets keys confirm a button or event trigger on the same object by invoking it from Update. Awake
 * finds the Button, or with useEventTrigger finds the EventTrigger and drops the Button.
 * InvokeButton fires whichever is set, once, and with disableAfterUse turns this component off so
 * it stops checking keys.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ModalConfirm : MonoBehaviour
{
    public bool useAnyKey;

    public bool anyKeyIncludesMouse;

    public bool useEscape;

    public bool useReturn;

    public bool useSpace;

    public bool useKeycode;

    public KeyCode keycode;

    public bool ignoreDuringEvent;

    public bool ignoreIfInactive;

    public bool disableAfterUse;

    public UnityEngine.UI.Button b;

    public UnityEngine.EventSystems.EventTrigger e;

    public bool useEventTrigger;

    /// <summary>
    /// Guards against firing twice. It stays true after a use when disableAfterUse is on, so later
    /// key presses in the same frame return early.
    /// </summary>
    private bool invoked;

    public ModalConfirm()
    {
        anyKeyIncludesMouse = true;
        useEscape = true;
        useReturn = true;
        useSpace = true;
        ignoreIfInactive = true;
        disableAfterUse = true;
    }

    public virtual void Awake()
    {
        if (!b)
        {
            b = gameObject.GetComponent<UnityEngine.UI.Button>();
        }
        if (useEventTrigger)
        {
            if (!e)
            {
                e = gameObject.GetComponent<UnityEngine.EventSystems.EventTrigger>();
            }
            b = null;
        }
    }

    public virtual void Update()
    {
        // When ignoreIfInactive is on, an assigned but non-interactable button makes every key do
        // nothing.
        if (b && ignoreIfInactive && !b.interactable)
        {
            return;
        }
        if (Input.anyKeyDown)
        {
            // During an event this return skips every key check for the frame, not just the
            // any-key one.
            if (ignoreDuringEvent && Game.GetEventStatus() == true)
            {
                return;
            }
            if (useAnyKey == true)
            {
                // useAnyKey fires only together with anyKeyIncludesMouse. With that flag off,
                // any-key is ignored and the specific keys below still apply.
                if (anyKeyIncludesMouse)
                {
                    InvokeButton();
                    return;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Space) == true && useSpace)
        {
            InvokeButton();
        }
        if (Input.GetKeyDown(KeyCode.Return) == true && useReturn)
        {
            InvokeButton();
        }
        // The cInput EyeX key counts as Return when eye tracking is in use and useReturn is on.
        if (cInput.GetKeyUp("EyeX") == true && EyeXCheck.UsingEyeTracking() == true && useReturn)
        {
            InvokeButton();
        }
        if (Input.GetKeyDown(KeyCode.Escape) == true && useEscape)
        {
            InvokeButton();
        }
        if (Input.GetKeyDown(keycode) == true && useKeycode == true)
        {
            InvokeButton();
        }
    }

    public virtual void InvokeButton()
    {
        if (b)
        {
            if (invoked == true)
            {
                return;
            }
            invoked = true;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            b.onClick.Invoke();
            if (disableAfterUse == true)
            {
                enabled = false;
            }
            else
            {
                invoked = false;
            }
        }
        // When both a button and a trigger are set, the trigger also fires only if disableAfterUse
        // is off; otherwise invoked is still true here.
        if (e)
        {
            if (invoked == true)
            {
                return;
            }
            invoked = true;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            e.OnPointerClick(null);
            if (disableAfterUse == true)
            {
                enabled = false;
            }
            else
            {
                invoked = false;
            }
        }
    }

    public virtual void DoInvoke()
    {
        InvokeButton();
    }
}
