using System;
using UnityEngine;

/// <summary>
/// Tar pit under a slowed target. TriggerDeath stops its particles and removes it after fadeTime.
/// </summary>
[Serializable]
public class TarPitEffectController : MonoBehaviour
{
	public float fadeTime = 1f;
	private bool dying;

	public virtual void TriggerDeath()
	{
		if (dying)
			return;
		dying = true;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			if (p) p.enableEmission = false;
		Destroy(gameObject, fadeTime);
	}
}
