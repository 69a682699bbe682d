using UnityEngine;
using UnityScript;
using Boo;

/// <summary>
/// Fades this object's lens flare and light, if present, a little every frame.
/// </summary>
[System.Serializable]
public class Flare_Fader : MonoBehaviour {
	public float _time = 3;
	LensFlare flare;
	Light myLight;
	void  Start () {
		flare = (LensFlare)gameObject.GetComponent(typeof(LensFlare));
		myLight = (Light)gameObject.GetComponent(typeof(Light));
	}
	void  Update () {
		if (flare != null) {
			var a = flare.brightness; //set variables
			// Brightness drops by 1 every _time seconds, e.g. over 3 seconds with the default.
			a = flare.brightness - Time.deltaTime / _time; //fade the flare
			flare.brightness = a; //assign the variables
		}
		
		// Intensity drops 10 units per second.
		if (myLight != null)
			myLight.intensity -= Time.deltaTime * 10; //fade the light out
	}
}
