/*
 * Trap subclass holding a GameObject to spawn and an overridable, empty SpawnTrap method.
 */
using UnityEngine;

[System.Serializable]
public class Trap_Spawner : Trap {
	
	public GameObject trapToSpawn;

	public virtual void SpawnTrap ()
	{
	}
}
