using System;
using UnityEngine;

/// <summary>
/// Damage-over-time particle (fire, poison, bleed...). RemoveEffect stops its particles, fades its
/// lights over fadeTime and then removes the object.
/// </summary>
[Serializable]
public class FireEffectController : MonoBehaviour
{
	public float fadeTime = 1f;
	private bool dying;
	private float timer;
	private Light[] lights;
	private float[] startIntensity;

	public virtual void RemoveEffect()
	{
		if (dying)
			return;
		dying = true;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			if (p) p.enableEmission = false;
		lights = GetComponentsInChildren<Light>();
		startIntensity = new float[lights.Length];
		for (int i = 0; i < lights.Length; i++)
			if (lights[i]) startIntensity[i] = lights[i].intensity;
	}

	public virtual void Update()
	{
		if (!dying)
			return;
		timer += Time.deltaTime;
		float k = Mathf.Clamp01(1 - timer / fadeTime);
		for (int i = 0; i < lights.Length; i++)
			if (lights[i]) lights[i].intensity = startIntensity[i] * k;
		if (timer >= fadeTime)
			Destroy(gameObject);
	}
}
