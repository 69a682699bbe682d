/*
 * At start, overwrites the rotation's x, y and z components one at a time, each from a fresh
 * Random.rotation sample, and reads the rotation back between steps.
 */
using UnityEngine;

[System.Serializable]
public class Randomrotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Quaternion rot = gameObject.transform.rotation;
        rot.x = Random.rotation.x;
        gameObject.transform.rotation = rot;
        rot = gameObject.transform.rotation;
        rot.y = Random.rotation.y;
        gameObject.transform.rotation = rot;
        rot = gameObject.transform.rotation;
        rot.z = Random.rotation.z;
        gameObject.transform.rotation = rot;



    }

}
