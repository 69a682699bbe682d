using System;
using UnityEngine;

/// <summary>
/// Sits disabled on an effect. Once enabled it stops every particle system below it and removes
/// the object after lingerTime, when the emitted particles have died out.
/// </summary>
[Serializable]
public class ParticleCleaner : MonoBehaviour
{
	public float lingerTime = 2f;
	private bool cleaning;
	private float timer;

	public virtual void Update()
	{
		if (!cleaning)
		{
			cleaning = true;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				if (p) p.enableEmission = false;
		}
		timer += Time.deltaTime;
		if (timer >= lingerTime)
			Destroy(gameObject);
	}
}
