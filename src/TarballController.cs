using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tar ball that drops from where it was placed by dropHeight in dropTime seconds, spawns its
/// splash and removes itself. Init is run as a coroutine by the caster.
/// </summary>
[Serializable]
public class TarballController : MonoBehaviour
{
	public float dropHeight = 0.8f;
	public float dropTime = 0.3f;
	public GameObject splashEffect;

	public virtual IEnumerator Init()
	{
		Vector3 from = transform.position;
		Vector3 to = from - new Vector3(0, dropHeight, 0);
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime / dropTime;
			if (!this)
				yield break;
			transform.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
		if (splashEffect)
			Instantiate(splashEffect, to, Quaternion.identity);
		Destroy(gameObject);
	}
}
