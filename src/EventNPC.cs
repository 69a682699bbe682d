/*
 * Holds an event character's name and a reward multiplier that defaults to 1.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EventNPC : MonoBehaviour {

	public string Name;

	public float rewardMultiplier = 1.0f;
}
