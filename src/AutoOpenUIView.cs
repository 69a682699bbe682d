/*
 * Opens a chosen UI view when the component starts, and logs a warning if no view is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoOpenUIView : MonoBehaviour
{
    public UIView TargetView;

    public float TransitionDuration;

    public virtual void Start()
    {
        // The transition goes through the shared transitioner instance, so TransitionDuration is
        // passed straight through to it.
        if (TargetView != null)
        {
            UIViewTransitioner.GetInstance().TransitionTo(TargetView, TransitionDuration);
        }
        else
        {
            Debug.LogWarning("Target view is null!");
        }
    }
}
