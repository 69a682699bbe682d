using System;
using UnityEngine;

/// <summary>
/// Shock wave: grows from nothing to its prefab scale over slowTime, holds for idleTime, then
/// removes itself. Callers wait slowTime + idleTime for the wave to finish.
/// </summary>
[Serializable]
public class ThunderclapController : MonoBehaviour
{
	public float slowTime = 0.5f;
	public float idleTime = 0.5f;
	private Vector3 fullScale;
	private float timer;

	public virtual void Start()
	{
		fullScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}

	public virtual void Update()
	{
		timer += Time.deltaTime;
		if (timer < slowTime)
			transform.localScale = Vector3.Lerp(Vector3.zero, fullScale, timer / slowTime);
		else
			transform.localScale = fullScale;
		if (timer >= slowTime + idleTime)
			Destroy(gameObject);
	}
}
