/*
 * Serializable record holding an escort's health value and alive flag.
 */
using UnityEngine;

[System.Serializable]
public class EscortData
{
	public float EscortHealth;
	public bool EscortIsAlive;
}
