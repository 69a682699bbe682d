using System;
using UnityEngine;

/// <summary>
/// Bobs the object up and down about its starting local position: height times the sine of time
/// times bounceSpeed. doUpdate pauses the motion without resetting it.
/// </summary>
[Serializable]
public class SineWaveBounce : MonoBehaviour
{
	public float bounceSpeed = 2f;
	public float height = 0.02f;
	public bool doUpdate = true;
	private Vector3 startPos;
	private float phase;

	public virtual void Start()
	{
		startPos = transform.localPosition;
	}

	public virtual void Update()
	{
		if (!doUpdate)
			return;
		phase += Time.deltaTime * bounceSpeed;
		transform.localPosition = startPos + new Vector3(0, Mathf.Sin(phase) * height, 0);
	}
}
