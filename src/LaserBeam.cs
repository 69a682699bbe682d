/*
 * Forces the local Y scale to yScale every frame, overriding other changes.
 */
using System;
using UnityEngine;

[Serializable]
public class LaserBeam : MonoBehaviour
{
	public float yScale;

	public virtual void Update()
	{
		Vector3 localScale = transform.localScale;
		localScale.y = yScale;
		transform.localScale = localScale;
	}
}
