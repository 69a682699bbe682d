/*
 * In Awake, every object in TurnOn is activated, then every object in TurnOff is deactivated, and
 * empty entries are skipped. Since the off pass runs second, an object listed in both lists ends
 * inactive.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DEBUG_SetActiveOnAwake : MonoBehaviour {
	
	public List<GameObject> TurnOn = new List<GameObject>();
	public List<GameObject> TurnOff = new List<GameObject>();

	// AWAKE
	public virtual void Awake () {

		//turn on
		foreach (GameObject go in TurnOn) {
			if (go) {
				go.SetActive(true);
			}
		}
		
		//turn off 
		foreach (GameObject go in TurnOff) {
			if (go) {
				go.SetActive(false);
			}
		}
	}
}
