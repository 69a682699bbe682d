/*
 * Serializable save record for a secret panel's name, position, and opened and door-triggered
 * flags.
 */
using System;

[Serializable]
public class Secret_PanelData
{
	public Secret_PanelData () {}
	
	public string objectName;
	public float x;
	public float y;
	public float z;
	public bool doorTriggered;
	public bool opened;
	public bool closed;
}
