using System;
using UnityEngine;

/// <summary>
/// Mark left on an exposed target: stays on myTransform each frame; Die stops its particles and
/// removes it after fadeTime.
/// </summary>
[Serializable]
public class Ninja_ExposeWeaknessScript : MonoBehaviour
{
	public Transform myTransform;
	public float fadeTime = 1f;
	private bool dying;

	public virtual void LateUpdate()
	{
		if (myTransform && !dying)
			transform.position = myTransform.position;
	}

	public virtual void Die()
	{
		if (dying)
			return;
		dying = true;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
			if (p) p.enableEmission = false;
		Destroy(gameObject, fadeTime);
	}
}
