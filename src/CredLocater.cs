/*
 * A component with no behaviour: its constructor, Start and Main are all empty.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CredLocater : MonoBehaviour
{
	public CredLocater()
	{
	}

	public virtual void Start()
	{
	}

	public virtual void Main()
	{
	}
}
