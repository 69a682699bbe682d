using System;
using UnityEngine;

/// <summary>
/// Spore shot of the shroom summoner. Launch sends it straight up out of view from its spawn point;
/// Land drops it from where it was spawned onto a point, where it spawns landEffect. Either way it
/// removes itself when the flight ends.
/// </summary>
[Serializable]
public class SporeShot : MonoBehaviour
{
	public float speed = 2f;
	public float launchHeight = 2f;
	public GameObject landEffect;
	private Vector3 from;
	private Vector3 to;
	private bool flying;
	private bool landing;
	private float derp;

	public virtual void Launch(int id)
	{
		from = transform.position;
		to = from + new Vector3(0, launchHeight, 0);
		landing = false;
		derp = 0;
		flying = true;
	}

	public virtual void Land(Vector3 pos)
	{
		from = transform.position;
		to = pos;
		landing = true;
		derp = 0;
		flying = true;
	}

	public virtual void Update()
	{
		if (!flying)
			return;
		derp += Time.deltaTime * speed;
		if (derp > 1) derp = 1;
		transform.position = Vector3.Lerp(from, to, derp);
		if (derp >= 1)
		{
			flying = false;
			if (landing && landEffect)
				Instantiate(landEffect, to, Quaternion.identity);
			Destroy(gameObject);
		}
	}
}
