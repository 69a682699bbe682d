using System;
using UnityEngine;

/// <summary>
/// Barrage rocket: after Init it flies from startLoc to the target point. A hit spawns
/// explosionEffect there; a miss keeps flying past the target for as long again. Either way the
/// rocket then removes itself.
/// </summary>
[Serializable]
public class SoldierRocketController : MonoBehaviour
{
	public Vector3 startLoc = new Vector3(0, 0, 0);
	public float speed = 2f;
	public GameObject explosionEffect;
	private Vector3 targetLoc;
	private bool isMiss;
	private bool flying;
	private float derp;

	public virtual void Init(Vector3 target, bool miss)
	{
		targetLoc = target;
		isMiss = miss;
		derp = 0;
		flying = true;
	}

	public virtual void Update()
	{
		if (!flying)
			return;
		// startLoc is read every frame, so it may still be set after Init.
		derp += Time.deltaTime * speed;
		float end = isMiss ? 2f : 1f;
		if (derp > end) derp = end;
		transform.position = startLoc + (targetLoc - startLoc) * derp;
		if (derp >= end)
		{
			flying = false;
			if (!isMiss && explosionEffect)
				Instantiate(explosionEffect, targetLoc, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
