using System;
using UnityEngine;

/// <summary>
/// Shield-break burst: grows from its spawn scale to targetScale (the character's shield scale)
/// in 1 / growSpeed seconds and removes itself after lifeTime.
/// </summary>
[Serializable]
public class shieldShatter : MonoBehaviour
{
	public Vector3 targetScale = new Vector3(1, 1, 1);
	public float growSpeed = 8f;
	public float lifeTime = 1.5f;
	private Vector3 startScale;
	private float lerp;

	public virtual void Start()
	{
		startScale = transform.localScale;
		Destroy(gameObject, lifeTime);
	}

	public virtual void Update()
	{
		if (lerp >= 1)
			return;
		lerp += Time.deltaTime * growSpeed;
		transform.localScale = Vector3.Lerp(startScale, targetScale, lerp);
	}
}
