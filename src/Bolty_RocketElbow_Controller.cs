using System;
using UnityEngine;

/// <summary>
/// Rocket elbow effect that flies across the target's head.
/// Once go is set the effect sweeps across its spawn point, left to right when direc is true and
/// right to left otherwise, covering travel units in sweepTime seconds; it removes itself
/// lifeTime seconds after the sweep starts.
/// </summary>
[Serializable]
public class Bolty_RocketElbow_Controller : MonoBehaviour
{
	public bool direc;
	public bool go;
	public float travel = 0.8f;
	public float sweepTime = 0.3f;
	public float lifeTime = 1f;
	private bool started;
	private Vector3 center;
	private float timer;

	public virtual void Update()
	{
		if (!go)
			return;
		if (!started)
		{
			started = true;
			center = transform.position;
			// A mirrored x scale makes the art face the way it moves.
			Vector3 scale = transform.localScale;
			scale.x = direc ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
			transform.localScale = scale;
		}
		timer += Time.deltaTime;
		float side = direc ? 1f : -1f;
		float t = Mathf.Clamp01(timer / sweepTime);
		transform.position = center + new Vector3(side * travel * (t - 0.5f), 0, 0);
		if (timer >= lifeTime)
			Destroy(gameObject);
	}
}
