/*
 * Shows or hides one combo point orb, playing a sound keyed by comboId on showing and spawning a
 * used effect on hiding.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboPointController : MonoBehaviour
{
    public GameObject comboOrb;
    public GameObject usedEffect;
    public int comboId;

    public ComboPointController()
    {
    }

    public virtual void TurnOn(EFFECT_ComboPoint e)
    {
        // Returns if the orb is missing or already active, so the combo sound plays only when the
        // orb goes from hidden to shown.
        if (!comboOrb || comboOrb.activeInHierarchy)
            return;
        if ((bool)e)
            e.PlayComboSound(comboId);
        comboOrb.SetActive(true);
    }

    public virtual void TurnOff()
    {
        if (comboOrb)
            comboOrb.SetActive(false);
    }

    public virtual void Activate(EFFECT_ComboPoint e)
    {
        TurnOn(e);
    }

    public virtual void Deactivate()
    {
        // The used effect spawns only if the orb was visible, so hiding an already hidden orb
        // spawns nothing.
        if ((bool)comboOrb && comboOrb.activeInHierarchy && usedEffect != null)
            UnityEngine.Object.Instantiate(usedEffect, this.transform.position, Quaternion.identity);
        TurnOff();
    }

    public virtual void Main()
    {
    }
}
