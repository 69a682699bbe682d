/*
 * Each frame, a press of the named input button opens TargetView. With IsToggle set, it goes back
 * instead when TargetView is already the current view. A null target only logs a warning.
 */
using UnityEngine;

[System.Serializable]
public class UI_Hotkey_ViewTransition : MonoBehaviour {

    public string HotkeyString;
    public UIView TargetView;
    public float TransitionDuration;

    /// <summary>
    /// When set, the open transition is skipped while player controls are locked. Toggling back is
    /// checked first, so it is never blocked.
    /// </summary>
    public bool LockWithExploreControls = true;
    public bool IsToggle;

    public virtual void Update()
    {
        if (Input.GetButtonDown(HotkeyString))
        {
            if (TargetView == null)
                Debug.LogWarning("Hotkey target view is null!");
            else if (IsToggle && (UIViewTransitioner.GetInstance().CurrentView()) == TargetView)
                UIViewTransitioner.GetInstance().TransitionBack(TransitionDuration);
            else if(!LockWithExploreControls || !PlayerControl.IsLocked())
                UIViewTransitioner.GetInstance().TransitionTo(TargetView, TransitionDuration);
        }
    }
}
