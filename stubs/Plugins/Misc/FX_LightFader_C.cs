// Stand-in for the effects pack's light fader (FX_LightFader_C): while enabled, fades the Light on its object to dark over fadeTime, then switches the light and itself off.
using UnityEngine;

public class FX_LightFader_C : MonoBehaviour
{
	public float fadeTime = 1f;

	private Light fadedLight;
	private float startIntensity;
	private float elapsed;

	public void Start()
	{
		fadedLight = GetComponent<Light>();
		if (fadedLight) startIntensity = fadedLight.intensity;
	}

	public void Update()
	{
		if (!fadedLight)
		{
			enabled = false;
			return;
		}
		elapsed += Time.deltaTime;
		float t = fadeTime > 0f ? Mathf.Clamp01(elapsed / fadeTime) : 1f;
		fadedLight.intensity = Mathf.Lerp(startIntensity, 0f, t);
		if (t >= 1f)
		{
			fadedLight.enabled = false;
			enabled = false;
		}
	}
}
