/*
 * A serializable pair of a target GameObject and a message string.
 */
using UnityEngine;
using System;

[Serializable]
public class MessageTarget
{
	public GameObject target;

	public string message;
}
