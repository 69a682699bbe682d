/*
 * A serializable record of a secret button's object name, x, y and z values, and flags.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Secret_ButtonData {
	
	public string objectName;
	public float x;
	public float y;
	public float z;
	
	public bool unlocked;
	public bool IsActive;
}
