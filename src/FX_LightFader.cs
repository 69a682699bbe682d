using System;
using UnityEngine;

/// <summary>
/// Added to a light to fade it out: the intensity falls to zero over fadeTime, then the light is
/// switched off and this component removes itself.
/// </summary>
[Serializable]
public class FX_LightFader : MonoBehaviour
{
	public float fadeTime = 1f;
	private Light myLight;
	private float startIntensity;
	private float timer;

	public virtual void Start()
	{
		myLight = GetComponent<Light>();
		if (myLight) startIntensity = myLight.intensity;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (myLight)
			myLight.intensity = startIntensity * Mathf.Clamp01(1 - timer / fadeTime);
		if (timer >= fadeTime)
		{
			if (myLight) myLight.enabled = false;
			Destroy(this);
		}
	}
}
