/*
 * Declares an empty serializable MonoBehaviour component with no fields or behavior of its own.
 */
using System;
using UnityEngine;
[Serializable]
public class EventOptionEffect : MonoBehaviour
{
	public EventOptionEffect()
	{
	}
}
