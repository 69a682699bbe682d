using System;
using UnityEngine;

/// <summary>
/// Force hammer swing effect: after impactDelay it shows the hit or the miss part, as isHit says,
/// and removes itself after lifeTime.
/// </summary>
[Serializable]
public class ForceHammerController : MonoBehaviour
{
	public bool isHit = true;
	public GameObject hitEffect;
	public GameObject missEffect;
	public float impactDelay = 0.3f;
	public float lifeTime = 1.5f;
	private float timer;
	private bool impacted;

	public virtual void Start()
	{
		if (hitEffect) hitEffect.SetActive(false);
		if (missEffect) missEffect.SetActive(false);
		Destroy(gameObject, lifeTime);
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (!impacted && timer >= impactDelay)
		{
			impacted = true;
			GameObject shown = isHit ? hitEffect : missEffect;
			if (shown) shown.SetActive(true);
		}
	}
}
