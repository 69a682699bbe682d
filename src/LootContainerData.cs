/*
 * Serializable snapshot of a container's name, position, state flags and serialized items.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LootContainerData
{
	public string lootContainerName;
	public float x;
	public float y;
	public float z;
	public List<object> Items;
	public bool WasDisabled;
	public bool GeneratedLoot;
	public bool WasOpened;
}
