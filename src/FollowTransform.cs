using System;
using UnityEngine;

/// <summary>
/// Keeps this object at targetTransform's position plus offset, every frame while enabled.
/// With X or Y set, that part of the offset is measured along the target's own right or up
/// axis instead of the world axis.
/// </summary>
[Serializable]
public class FollowTransform : MonoBehaviour
{
	public Transform targetTransform;
	public Vector3 offset = new Vector3(0, 0, 0);
	public bool X;
	public bool Y;

	public virtual void LateUpdate()
	{
		if (!targetTransform)
			return;
		Vector3 pos = targetTransform.position;
		if (X) pos += targetTransform.right * offset.x;
		else pos.x += offset.x;
		if (Y) pos += targetTransform.up * offset.y;
		else pos.y += offset.y;
		pos.z += offset.z;
		transform.position = pos;
	}
}
