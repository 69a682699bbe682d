using System;
using UnityEngine;

/// <summary>
/// Void psyker bolt: waits until go is set, then flies from startPos to targetPos. On arrival it
/// sets isHit, spawns its impact and explosionCount explosions, sends SM_Activate to its own object
/// and removes itself after destroyDelay, which leaves the trail time to fade.
/// </summary>
[Serializable]
public class VPsyker_Bolt : MonoBehaviour
{
	public Vector3 startPos = new Vector3(0, 0, 0);
	public Vector3 targetPos = new Vector3(0, 0, 0);
	public bool go;
	public bool isHit;
	public int explosionCount;
	public float speed = 2f;
	public TrailRenderer myTrail;
	public GameObject impactParticle;
	public GameObject explosionParticle;
	public float destroyDelay = 1f;
	public GameObject target;
	private float derp;

	public virtual void Awake()
	{
		// Callers set the trail's width; a bolt without a trail of its own gets one.
		if (!myTrail)
			myTrail = GetComponentInChildren<TrailRenderer>();
		if (!myTrail)
			myTrail = gameObject.AddComponent<TrailRenderer>();
	}

	public virtual void SM_SetTarget(GameObject t)
	{
		target = t;
	}

	public virtual void Update()
	{
		if (!go)
			return;
		derp += Time.deltaTime * speed;
		if (derp > 1) derp = 1;
		transform.position = Vector3.Lerp(startPos, targetPos, derp);
		if (derp >= 1)
		{
			go = false;
			derp = 0;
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
}
