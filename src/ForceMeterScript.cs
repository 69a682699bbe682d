/*
 * Shows a PASSIVE_ForceEnergy's energy as a label and a particle effect. Init copies the current
 * energy, shows the label and closes the meter. UpdateEnergy sets a new target that Update eases
 * toward each frame while the meter is open. Open and Close play the on and off animations and
 * switch particle emission.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ForceMeterScript : MonoBehaviour
{
	public PASSIVE_ForceEnergy myForceEnergy;
	public Animator anim;

	public CanvasRenderer canvasRenderer;

	public Text myLabel;

	/// <summary>
	/// The display value is the eased float shown on the label; the target is the latest value from
	/// Init or UpdateEnergy.
	/// </summary>
	public float forceEnergy_display;
	public int forceEnergy_target;
	public bool updateEnergy;
	public float updateSpeed;

	public bool markForRemove;

	public GameObject myTooltip;

	public ParticleSystem p;

	private bool isOpen;

	public ForceMeterScript ()
	{
		updateSpeed = 0.05f;
	}

	public virtual void ShowTooltip ()
	{
		if (myTooltip)
			myTooltip.SetActive(true);
	}

	public virtual void HideTooltip ()
	{
		if (myTooltip)
			myTooltip.SetActive(false);
	}

	public virtual void Awake ()
	{
		// The meter stays invisible until Init runs.
		canvasRenderer.SetAlpha(0);
		myLabel.gameObject.SetActive(false);
	}

	public virtual void Update ()
	{
		bool use_layered_dissolve = true;

		// Easing runs only while the meter is open, so a target set while closed is reached after
		// the next Open.
		if (isOpen && updateEnergy == use_layered_dissolve) {
			if (forceEnergy_display < forceEnergy_target) {
				// With the default updateSpeed of 0.05, the value rises 0.1 per frame and falls
				// 0.2 per frame. It clamps at the target and clears updateEnergy once reached, so
				// going from 10 to 12 takes 20 frames.
				forceEnergy_display += updateSpeed * 2;

				if (forceEnergy_display >= forceEnergy_target) {
					forceEnergy_display = forceEnergy_target;
					updateEnergy = false;
				}
			}

			if (forceEnergy_display > forceEnergy_target) {
				forceEnergy_display -= updateSpeed * 4;

				if (forceEnergy_display <= forceEnergy_target) {
					forceEnergy_display = forceEnergy_target;
					updateEnergy = false;
				}
			}

			myLabel.text = Mathf.Round(forceEnergy_display).ToString();

			if (p)
				p.emissionRate = (forceEnergy_display / 10.0f);
		}
	}

	public virtual void Init (PASSIVE_ForceEnergy script)
	{
		myForceEnergy = script;

		forceEnergy_display = myForceEnergy.forceEnergy;
		forceEnergy_target = myForceEnergy.forceEnergy;
		myLabel.text = myForceEnergy.forceEnergy.ToString();
		canvasRenderer.SetAlpha(1);
		myLabel.gameObject.SetActive(true);
		// The meter starts closed, with emission off and the tooltip hidden.
		ForceClose();
	}

	public virtual void UpdateEnergy (int energy)
	{
		forceEnergy_target = energy;
		updateEnergy = true;
	}

	public virtual void Open ()
	{
		anim.Play("UI_ForceMeter_On");
		isOpen = true;
        var emission = p.emission;
        emission.enabled = true;
    }

	public virtual void Close ()
	{
		ForceClose();
	}

	public virtual void ForceClose ()
	{
		HideTooltip();
		anim.Play("UI_ForceMeter_Off");
		isOpen = false;
        var emission = p.emission;
        emission.enabled = false;
    }

	public virtual void Main ()
	{
	}
}
