using System;
using UnityEngine;

/// <summary>
/// Expose-weakness strike effect, spawned as a child of the target. Init picks the point the hit
/// effect is placed on (one of hitPoints at random, or this object) and returns it.
/// </summary>
[Serializable]
public class Ninja_ExposeWeaknessAttack : MonoBehaviour
{
	public Transform[] hitPoints;
	public float lifeTime = 1f;

	public virtual Transform Init()
	{
		Destroy(gameObject, lifeTime);
		if (hitPoints != null && hitPoints.Length > 0)
		{
			Transform t = hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)];
			if (t) return t;
		}
		return transform;
	}
}
