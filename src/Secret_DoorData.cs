/*
 * Serializable save record for one secret door's name, position and triggered flag.
 */
using System;

[Serializable]
public class Secret_DoorData
{
	public Secret_DoorData () {}
	
	public string objectName;
	public float x;
	public float y;
	public float z;
	public bool triggered;
}
