/*
 * Serializable data naming an effect, with optional color override and speed.
 */
using UnityEngine;
using System;

[Serializable]
public class ChromaAbilityObject {
	public string name;
	public bool useColorOverride;
	public Color colorOverride;
	public float speedMod = 1f;
}
