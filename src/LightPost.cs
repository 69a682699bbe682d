/*
 * Spins the outer ring, inner ring and symbol every frame and animates a light's intensity and
 * range, either as a sine pulse or as a random flicker. An optional timer alternates flicker
 * bursts with pauses. Start takes each ring's per-object material copy from Renderer.material, and
 * Refresh writes myColor into their _TintColor. OnDestroy frees those copies unless the game is
 * quitting. When both effects are switched on, the pulse branch turns flicker off first, so pulse
 * wins.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class LightPost : MonoBehaviour
{
	public GameObject outerRing;
	public GameObject innerRing;
	public GameObject symbol;
	public Light myLight;
	public float myLightMinIntensity = 1;
	public float myLightMaxIntensity = 8;
	public bool doPulse;
	public float pulseSpeed = 1;
	public float myLightMinRadius = 1;
	public float myLightMaxRadius = 70;
	public bool doFlicker;
	public float flickerMod = 25;
	public bool doFlickerDelay;
	public float flickerDurationMin = 1;
	public float flickerDurationMax = 2;
	public float flickerMinDelay = 1;
	public float flickerMaxDelay = 5;
	public Color myColor;
	public Vector3 outerRingDirec = new Vector3(0,0,1);
	public Vector3 innerRingDirec = new Vector3(0.2f, 0.5f, -1); 
	public Vector3 symbolDirec = new Vector3(0,0,-0.5f);
	public float outerRingSpeed = 1;
	public float innerRingSpeed = 1;
	public float symbolSpeed = 1;
	float tempIntensity = 8f;
	float tempRange;
	/// <summary>
	/// Pulse clock in seconds, advanced only while pulsing.
	/// </summary>
	float index;
	Material mymat_a;
	Material mymat_b;
	Material mymat_c;
	/// <summary>
	/// Each flicker Temp value holds a rolled duration, and 0 means it has not been rolled yet.
	/// </summary>
	float flickerPlayTimer;
	float flickerDelayTimer;
	float flickerPlayTemp;
	float flickerDelayTemp;

	public virtual void OnDestroy()
	{
		if(Game.IsQuitting) return;

		if(mymat_a)
			DestroyImmediate(mymat_a);
		if(mymat_b)
			DestroyImmediate(mymat_b);
		if(mymat_c)
			DestroyImmediate(mymat_c);
	}

	public virtual void Start()
	{
		mymat_a = outerRing.transform.gameObject.GetComponent<Renderer>().material;
		mymat_b = innerRing.transform.gameObject.GetComponent<Renderer>().material;
		mymat_c = symbol.transform.gameObject.GetComponent<Renderer>().material;

		Refresh();
	}

	public virtual void Update()
	{
		bool yes = true;

		// Rotations are applied once per call with no deltaTime factor, so the speeds are in
		// degrees per frame.
		outerRing.transform.Rotate(outerRingDirec * outerRingSpeed);
		innerRing.transform.Rotate(innerRingDirec * innerRingSpeed);
		symbol.transform.Rotate(symbolDirec * symbolSpeed);

		if(doPulse == yes)
		{
			doFlicker = false;

			index += Time.deltaTime;
			// Using |sin| repeats the pulse every π/pulseSpeed seconds; with max 8, pulseSpeed 1
			// and index π/6 this gives 4, and the clamp keeps it at or above the minimum.
			tempIntensity = Mathf.Abs(myLightMaxIntensity * Mathf.Sin(pulseSpeed * index));
			tempIntensity = Mathf.Clamp(tempIntensity, myLightMinIntensity, myLightMaxIntensity);
			tempRange = Mathf.Abs(myLightMaxRadius * Mathf.Sin(pulseSpeed * index));
			tempRange = Mathf.Clamp(tempRange, myLightMinRadius, myLightMaxRadius);
			myLight.intensity = tempIntensity;
			myLight.range = tempRange;
			// Alpha is a fixed intensity/8, so intensity 8 gives alpha 1 and intensity 4 gives
			// 0.5, whatever myLightMaxIntensity is.
			myColor.a = tempIntensity/8f;
			// doPulse is true here, so Refresh only retints the materials and leaves the light
			// alone.
			Refresh();
		}

		if(doFlicker == yes)
		{
			doPulse = false;
			tempIntensity = 0;
			tempRange = 0;
			// Random-walk step: with the defaults (1..8, flickerMod 25) the value is divided by
			// 12.5, giving ±0.08 to ±0.64 per frame.
			tempIntensity = Random.Range(myLightMinIntensity, myLightMaxIntensity);
			tempIntensity /= flickerMod/2;
			if(Random.Range(0,100) < 50)
				tempIntensity = -tempIntensity;
			myLight.intensity += tempIntensity;
			myLight.intensity = Mathf.Clamp(myLight.intensity, myLightMinIntensity, myLightMaxIntensity);
			// tempRange was zeroed above, so range changes only through the clamp.
			myLight.range += tempRange;
			myLight.range = Mathf.Clamp(myLight.range, myLightMinRadius, myLightMaxRadius);
			myColor.a = myLight.intensity/8f;
			Refresh();

			if(doFlickerDelay == yes)
			{
				if(flickerPlayTemp == 0)
					flickerPlayTemp = Random.Range (flickerDurationMin, flickerDurationMax);
				
				flickerPlayTimer += Time.deltaTime;
				// At the end of a burst the light is restored to its maxima, so it stays steady
				// during the pause.
				if(flickerPlayTimer >= flickerPlayTemp)
				{
					flickerPlayTemp = 0;
					flickerPlayTimer = 0;
					doFlicker = false;
					myLight.intensity = myLightMaxIntensity;
					myLight.range = myLightMaxRadius;
				}
			}
		}

		// The pause runs only while not flickering; when it expires, flicker is switched back on.
		if(doFlickerDelay == yes && !doFlicker)
		{
			if(flickerDelayTemp == 0)
				flickerDelayTemp = Random.Range (flickerMinDelay, flickerMaxDelay);
				
			flickerDelayTimer += Time.deltaTime;
			if(flickerDelayTimer >= flickerDelayTemp)
			{
				flickerDelayTemp = 0;
				flickerDelayTimer = 0;
				doFlicker = true;
			}
		}
	}

	public virtual void Refresh()
	{
		// The light is reset only when no effect is animating it; otherwise Refresh would undo
		// Update's values.
		if(!doPulse && !doFlicker && myLight != null)
		{
			myLight.color = myColor;
			myLight.intensity = myLightMaxIntensity;
			myLight.range = myLightMaxRadius;
		}

		// The materials are null until Start runs, so an earlier Refresh affects only the light.
		if(mymat_a)
			mymat_a.SetColor("_TintColor", myColor);

		if(mymat_b)
			mymat_b.SetColor("_TintColor", myColor);

		if(mymat_c)
			mymat_c.SetColor("_TintColor", myColor);
	}
}
