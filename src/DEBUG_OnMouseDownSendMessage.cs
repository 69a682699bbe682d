/*
 * Sends a named message to a target object when this object's collider is clicked, optionally only
 * once until Reset turns the component back on.
 */
using System;
using UnityEngine;

[Serializable]
public class DEBUG_OnMouseDownSendMessage : MonoBehaviour
{
    public GameObject targetObject;

    public string message;

    public bool disableOnTrigger;

    public virtual void OnMouseDown()
    {
        // The enabled check is what makes disableOnTrigger work: once disabled, further clicks
        // send nothing.
        if (enabled && (bool)targetObject)
        {
            targetObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            if (disableOnTrigger)
            {
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Reset is also the callback Unity calls in the editor when the component is added or reset,
    /// so this runs there as well.
    /// </summary>
    public virtual void Reset()
    {
        enabled = true;
    }
}
