/*
 * MonoBehaviour whose constructor, Start, Update and Main contain no code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIVendor_Smalltalk : MonoBehaviour
{
	public UIVendor_Smalltalk()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
