using System;
using UnityEngine;

/// <summary>
/// Burning shard thrown out of a burst: TriggerExplosiveForce gives it an upward push of yForce and
/// a sideways push of up to explosionPower in a random direction; it then falls under gravity and
/// removes itself after lifeTime.
/// </summary>
[Serializable]
public class BurningShardParticle : MonoBehaviour
{
	public float yForce = 1f;
	public float explosionPower = 1f;
	public float gravity = 9.8f;
	public float lifeTime = 2f;
	private Vector3 velocity;
	private bool launched;

	public virtual void TriggerExplosiveForce()
	{
		Vector3 dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
		velocity = dir * explosionPower + new Vector3(0, yForce, 0);
		launched = true;
		Destroy(gameObject, lifeTime);
	}

	public virtual void Update()
	{
		if (!launched)
			return;
		velocity.y -= gravity * Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
	}
}
