/*
 * Spins the object by SpinSpeed degrees per second and toggles LightInstance whenever Time.time
 * passes the front of CueTimes, removing at most one cue per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class DemoSpinner : MonoBehaviour {
	
	public List<float> CueTimes = new List<float> ();
	public Light LightInstance;
	public Vector3 SpinSpeed;
	
	public virtual void Update () 
	{
		if (CueTimes.Count > 0 && Time.time >= CueTimes [0])
		{
			LightInstance.enabled = !LightInstance.enabled;
			CueTimes.RemoveAt (0);
		}

		var tempRot = this.transform.rotation;
		tempRot.eulerAngles = this.transform.rotation.eulerAngles + SpinSpeed * Time.deltaTime;
		this.transform.rotation = tempRot;
	}
}
