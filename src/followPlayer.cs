/*
 * Each frame, copies parentObject's world position onto this object when one is set.
 */
using System;
using UnityEngine;

[Serializable]
public class followPlayer : MonoBehaviour
{
	public GameObject parentObject;

	public followPlayer()
	{
	}

	public virtual void Update()
	{
		if ((bool)parentObject)
		{
			transform.position = parentObject.transform.position;
		}
	}

	public virtual void Main()
	{
	}
}
