/*
 * On Start, moves this object to the scene root and resets its rotation and scale.
 */
using System;
using UnityEngine;

[Serializable]
public class NullParent : MonoBehaviour
{
	public NullParent()
	{
	}

	public virtual void Start()
	{
		transform.SetParent(null);
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	public virtual void Main()
	{
	}
}
