using System;
using UnityEngine;

/// <summary>
/// Spins the object about its own z axis at spinSpeed degrees per second.
/// </summary>
[Serializable]
public class Spinner : MonoBehaviour
{
	public float spinSpeed = 10f;

	public virtual void Update()
	{
		transform.Rotate(0, 0, Time.deltaTime * spinSpeed);
	}
}
