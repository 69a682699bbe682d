/*
 * Sets a list of GameObjects active or inactive when this component is enabled, or, with onEnable
 * cleared, when it is disabled. Enabling with a positive delay steps through the list instead, and
 * only that delayed path honours destroyTargets.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class OnEnable_SetActive : MonoBehaviour
{
    public bool onEnable = true;
    public GameObject[] targets;
    public bool setTo = true;
    public float delay = 0.0f;
    public bool destroyTargets;
    public bool DisableMustBeInHub;
    public virtual void OnEnable()
    {
        if (onEnable)
        {
            if ((double) delay <= 0)
                SetTargets();
            else
                StartCoroutine(SetTargets_Delay());
        }
    }

    public virtual void OnDisable()
    {
        // With DisableMustBeInHub set, disabling outside the hub location leaves targets alone;
        // without a HubControl instance the check is skipped.
        if (DisableMustBeInHub && HubControl.GetInstance() && HubControl.GetInstance().GetLocation() != "hub")
        {
            return;
        }

        if (!onEnable)
        {
            SetTargets();
        }
    }

    private void SetTargets()
    {
        foreach (GameObject ui in targets)
        {
            if (ui && ui.activeInHierarchy != setTo) ui.SetActive(setTo);
        }
    }

    private IEnumerator SetTargets_Delay()
    {
        var length = targets.Length;
        var i = 0;
        while (i < length)
        {
            GameObject gameObject = targets[i];
            if (gameObject)
            {
                if (destroyTargets)
                    Destroy(gameObject);
                else if (gameObject.activeInHierarchy != setTo)
                    gameObject.SetActive(setTo);
                // The wait follows each non-null target, so three targets with a 0.5 s delay
                // change at 0, 0.5 and 1.0 s; null entries cause no wait.
                if (delay > 0.0) yield return new WaitForSeconds(delay);
            }

            i++;
        }
    }

    public virtual void Main()
    {
    }
}
