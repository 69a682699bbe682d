/*
 * Serializable medkit settings: by default humans may use it, protos may not, and no consume event
 * is set.
 */
using System;

[Serializable]
internal class MedkitItemData
{
	public Item_Medkit.MedkitCategory Category;
	public bool protoCanUse;
	public bool humanCanUse;
	public string consumeFMODEvent;

	public MedkitItemData()
	{
		humanCanUse = true;
		consumeFMODEvent = string.Empty;
	}
}
