/*
 * Serializable record of one door's name, state, flags and position.
 */
using System;

[Serializable]
public class DoorData
{
	public string DoorName;
	public string DoorState;

	public bool DoorDiscovered = false;
	public bool DoorIsLocked = false;
	
	public float x;
	public float y;
	public float z;
}
