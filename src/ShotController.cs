using System;
using UnityEngine;

/// <summary>
/// Shot from a mob's weapon: Trigger sends it from startPos to targetPos at speed, where it spawns
/// impactEffect and removes itself.
/// </summary>
[Serializable]
public class ShotController : MonoBehaviour
{
	public Vector3 startPos = new Vector3(0, 0, 0);
	public Vector3 targetPos = new Vector3(0, 0, 0);
	public float speed = 3f;
	public GameObject impactEffect;
	public float destroyDelay = 0.5f;
	private bool flying;
	private float derp;

	public virtual void Trigger()
	{
		transform.position = startPos;
		derp = 0;
		flying = true;
	}

	public virtual void Update()
	{
		if (!flying)
			return;
		derp += Time.deltaTime * speed;
		if (derp > 1) derp = 1;
		transform.position = Vector3.Lerp(startPos, targetPos, derp);
		if (derp >= 1)
		{
			flying = false;
			if (impactEffect)
				Instantiate(impactEffect, targetPos, Quaternion.identity);
			Destroy(gameObject, destroyDelay);
		}
	}
}
