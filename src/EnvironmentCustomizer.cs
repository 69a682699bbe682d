/*
 * Component whose virtual Start and Update have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentCustomizer : MonoBehaviour {

	public virtual void Start () {
	
	}
	
	public virtual void Update () {
	
	}
}
