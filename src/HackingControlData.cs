/*
 * Serializable hacking state holding a crash flag, equipped and library program names, and
 * inventory data. The constructor gives a new instance empty, non-null lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HackingControlData
{
	public bool mapCrashed;
	public List<string> equippedPrograms;
	public List<string> programLibrary;
	public CharacterInventoryData InventoryData;

	public HackingControlData()
	{
		equippedPrograms = new List<string>();
		programLibrary = new List<string>();
	}
}
