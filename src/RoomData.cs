/*
 * Serializable per-room record of a name, a discovery flag and untyped trap data.
 */
using UnityEngine;

[System.Serializable]
public class RoomData
{
	public string roomName;
	public bool _isDiscovered;
	public System.Object trapControlData;
	public System.Object trapTriggerControlData;
}
