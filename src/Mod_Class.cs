/*
 * Empty base type grouping the class-specific mods below; it adds nothing to Mod.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class : Mod {
	
}
