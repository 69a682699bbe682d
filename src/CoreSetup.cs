/*
 * Creates the core prefab only when no Game object exists yet, then removes this setup object.
 */
using UnityEngine;
using System;

[Serializable]
public class CoreSetup : MonoBehaviour {

	public GameObject CorePrefab;

	public void Awake()
	{
		Game game = (Game)FindObjectOfType (typeof(Game));
		if (game == null)
			Instantiate (CorePrefab);
		Destroy (gameObject);
	}

	public void Main () {}
	
}
