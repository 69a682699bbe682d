/*
 * Destroys a list of GameObjects, after an optional delay, when this object is clicked, looked at
 * while the gaze interact key is released, or sent OnInteractWithProp, depending on
 * useOnInteractWithProp. Every run goes through DoDestroy, which logs with the map so
 * TriggerEffectFromSave can repeat it on load.
 */
using System;
using System.Collections;
using Tobii.Gaming;
using UnityEngine;

[Serializable]
public class OnMouseUpAsButton_DestroyObjects : MonoBehaviour
{
    public float delay;
    public GameObject[] objects;
    public bool useContextualCursor = true;
    private ContextualCursor cC;
    public bool useOnInteractWithProp;
    public GazeAware gazeAware;
    private bool isBeingLookedAt;
    public bool ignoreLogging;
    /// <summary>
    /// Registers this component with the map object under this name while it is constructed.
    /// </summary>
    public OnMouseUpAsButton_DestroyObjects()
    {
        if (Game.GetMapFoo()) Game.GetMapFoo().RegisterComponent(this, "OnMouseUpAsButton_DestroyObjects");
    }

    public virtual void LogTrigger()
    {
        if (!ignoreLogging && Game.GetMap())
            Game.GetMap().LogOnMouseUpAsButton_DestroyObjects(this);
    }

    public virtual void TriggerEffectFromSave()
    {
        if (!ignoreLogging)
        {
            StartCoroutine(DoDestroy());
        }
    }

    public virtual void Start()
    {
        // Gaze triggering needs eye tracking, the interact preference at 1 and a BoxCollider; an
        // existing GazeAware is reused.
        if (EyeXCheck.UsingEyeTracking() &&
            PlayerPrefs.HasKey("PREF_EYEX_interact") &&
            PlayerPrefs.GetInt("PREF_EYEX_interact") == 1 &&
            gameObject.GetComponent<BoxCollider>())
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
        // In interact mode clicks and gaze triggers are ignored, leaving OnInteractWithProp and
        // replay as the only triggers.
        if (useOnInteractWithProp)
        {
            return;
        }

        if (useContextualCursor)
        {
            if (!cC)
                cC = gameObject.GetComponent<ContextualCursor>();
            if (cC && !cC.PlayerIsWithinReach())
            {
                return;
            }
        }

        if (!enabled) return;
        // Nothing disables the component after a run, so each qualifying click starts another
        // DoDestroy and logs again.
        StartCoroutine(DoDestroy());
    }

    public virtual void OnInteractWithProp()
    {
        // Unlike a click, this path checks neither reach nor enabled.
        if (useOnInteractWithProp) StartCoroutine(DoDestroy());
    }

    private IEnumerator DoDestroy()
    {
        // Logging happens before the delay, so the trigger is on record before anything is
        // destroyed.
        LogTrigger();
        if (delay > 0.0) yield return new WaitForSeconds(delay);
        var length = objects.Length;
        var i = 0;
        while (i < length)
        {
            // Null entries, including objects already destroyed, are skipped.
            if (objects[i])
                Destroy(objects[i]);
            i++;
        }
    }

    public virtual void Main()
    {
    }
}
