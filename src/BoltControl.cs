using System;
using UnityEngine;

/// <summary>
/// Projectile bolt: once go is set it flies from startPos to targetPos, then spawns its impact
/// and explosionCount explosions, sends SM_Activate to its own object and removes itself after
/// destroyDelay (long enough for the trail to fade).
/// </summary>
[Serializable]
public class BoltControl : MonoBehaviour
{
	public enum MovementType
	{
		Linear,
		Arc
	}

	public Vector3 startPos = new Vector3(0, 0, 0);
	public Vector3 targetPos = new Vector3(0, 0, 0);
	public bool go;
	public bool isHit;
	public int explosionCount;
	public float speed = 2f;
	public float speedMod = 1f;
	public MovementType Movement = MovementType.Linear;
	public float arcHeight = 0.2f;
	public TrailRenderer myTrail;
	public GameObject impactParticle;
	public GameObject explosionParticle;
	public float destroyDelay = 1f;
	private float derp;

	public virtual void Awake()
	{
		// Callers set the trail's width; a bolt without a trail of its own gets one.
		if (!myTrail)
			myTrail = GetComponentInChildren<TrailRenderer>();
		if (!myTrail)
			myTrail = gameObject.AddComponent<TrailRenderer>();
	}

	public virtual void Update()
	{
		if (!go)
			return;
		// derp runs 0 to 1; at speed 2 and speedMod 1 the flight takes half a second.
		derp += Time.deltaTime * speed * speedMod;
		if (derp > 1) derp = 1;
		Vector3 pos = Vector3.Lerp(startPos, targetPos, derp);
		if (Movement == MovementType.Arc)
			pos.y += Mathf.Sin(derp * Mathf.PI) * arcHeight;
		transform.position = pos;
		if (derp >= 1)
		{
			go = false;
			derp = 0;
			Arrive();
		}
	}

	protected virtual void Arrive()
	{
		isHit = true;
		if (impactParticle)
			Instantiate(impactParticle, targetPos, Quaternion.identity);
		for (int i = 0; i < explosionCount; i++)
			if (explosionParticle)
				Instantiate(explosionParticle, targetPos, Quaternion.identity);
		gameObject.SendMessage("SM_Activate", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject, destroyDelay);
	}
}
