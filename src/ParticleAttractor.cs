using System;
using UnityEngine;

/// <summary>
/// Stream of particles drawn toward attractObject: faces it each frame, and removes itself once
/// the object it was drawn to is gone.
/// </summary>
[Serializable]
public class ParticleAttractor : MonoBehaviour
{
	public GameObject attractObject;
	private bool attached;

	public virtual void LateUpdate()
	{
		if (attractObject)
		{
			attached = true;
			transform.LookAt(attractObject.transform.position);
		}
		else if (attached)
		{
			Destroy(gameObject);
		}
	}
}
