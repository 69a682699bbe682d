using System;
using UnityEngine;

/// <summary>
/// Drives myLight's intensity between minIntensity and maxIntensity: a pulse sweeps back and forth
/// at pulseSpeedMod, a flicker random-walks at flickerSpeedMod. Pulse wins when both are set. The
/// same sweep and walk that Terminal uses for its display.
/// </summary>
[Serializable]
public class FlickerLight : MonoBehaviour
{
	public Light myLight;
	public float minIntensity = 5;
	public float maxIntensity = 8;
	public bool doPulse = true;
	public float pulseSpeedMod = 2;
	public bool doFlicker;
	public float flickerSpeedMod = 2;
	private Vector2 targetIntensity = new Vector2(0, 0);
	private float tempIntensity;
	private float slerpTimer;

	public virtual void Start()
	{
		if (!myLight)
			myLight = GetComponent<Light>();
		targetIntensity.x = minIntensity;
		targetIntensity.y = maxIntensity;
		tempIntensity = maxIntensity;
	}

	public virtual void Update()
	{
		if (doPulse)
		{
			doFlicker = false;
			slerpTimer += Time.deltaTime * pulseSpeedMod;
			tempIntensity = Mathf.Lerp(targetIntensity.x, targetIntensity.y, slerpTimer);
			if (slerpTimer > 1)
			{
				slerpTimer = 0;
				float temp = targetIntensity.x;
				targetIntensity.x = targetIntensity.y;
				targetIntensity.y = temp;
			}
			if (myLight) myLight.intensity = tempIntensity;
		}
		if (doFlicker)
		{
			doPulse = false;
			float flick = Time.deltaTime * flickerSpeedMod;
			if (UnityEngine.Random.Range(0, 100) < 50)
				flick = -flick;
			tempIntensity = Mathf.Clamp(tempIntensity + flick, minIntensity, maxIntensity);
			if (myLight) myLight.intensity = tempIntensity;
		}
	}
}
