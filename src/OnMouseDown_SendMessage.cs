/*
 * Sends a configured message, with an optional string argument, to a target when this object is
 * clicked or, with eye tracking on, looked at while the gaze interact key is released. Each
 * trigger is logged with the map so TriggerEffectFromSave can replay it, and the component can
 * disable or destroy itself after firing.
 */
using System;
using Tobii.Gaming;
using UnityEngine;

[Serializable]
public class OnMouseDownSendMessage : MonoBehaviour
{
    public GameObject targetObject;
    public string message;
    public string argument;
    public bool disableOnTrigger;
    public bool destroyOnTrigger = false;
    public bool useContextualCursor = true;
    private ContextualCursor cC;
    public bool destroyCursorOnDestroy;
    public GazeAware gazeAware;
    private bool isBeingLookedAt;
    public bool ignoreLogging;
    public OnMouseDownSendMessage()
    {
        argument = string.Empty;
        // Registration happens in the constructor and only when the map object already exists.
        if (Game.GetMapFoo()) Game.GetMapFoo().RegisterComponent(this, "OnMouseDownSendMessage");
    }

    public virtual void LogTrigger()
    {
        if (!ignoreLogging && Game.GetMap())
            Game.GetMap().LogOnMouseDownSendMessage(this);
    }

    public virtual void TriggerEffectFromSave()
    {
        if (!ignoreLogging)
        {
            OnMouseUpAsButton();
        }
    }

    public virtual void Start()
    {
        // Gaze triggering is set up only with eye tracking active, the interact preference at 1
        // and a BoxCollider on the object; an existing GazeAware is reused.
        if (EyeXCheck.UsingEyeTracking() && PlayerPrefs.HasKey("PREF_EYEX_interact") &&
            PlayerPrefs.GetInt("PREF_EYEX_interact") == 1 && gameObject.GetComponent<BoxCollider>())
        {
            gazeAware = gameObject.GetComponent<GazeAware>();
            if (!gazeAware)
                gazeAware = gameObject.AddComponent<GazeAware>();
        }
    }

    public virtual void Update()
    {
        if (gazeAware)
        {
            if (gazeAware.HasGazeFocus)
            {
                if (!isBeingLookedAt) isBeingLookedAt = true;
                if (cInput.GetKeyUp("EyeX"))
                {
                    if (PlayerStatus.IsInEvent()) return;
                    OnMouseUpAsButton();
                }
            }
            else if (isBeingLookedAt) isBeingLookedAt = false;
        }
    }

    public virtual void OnMouseUpAsButton()
    {
        // Logging comes before the reach check, so a click from out of reach is logged even though
        // nothing is sent.
        LogTrigger();
        if (useContextualCursor)
        {
            if (!cC) cC = gameObject.GetComponent<ContextualCursor>();
            if (cC && !cC.PlayerIsWithinReach()) return;
        }

        if (targetObject)
        {
            if (argument == string.Empty)
                targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            else
                targetObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (disableOnTrigger) enabled = false;
            if (destroyOnTrigger)
            {
                if (destroyCursorOnDestroy && cC)
                    UnityEngine.Object.Destroy(cC);
                // Only this component is removed; the cursor component goes too when
                // destroyCursorOnDestroy is set and one was found.
                UnityEngine.Object.Destroy(this);
            }
        }
    }

    public virtual void Reset()
    {
        enabled = true;
    }

    public virtual void Main()
    {
    }
}
