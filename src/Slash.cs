/*
 * Slash effect that turns to a random z angle at start, then each frame grows its x and y scale by
 * speed times frame time.
 */
using UnityEngine;

[System.Serializable]
public class Slash : MonoBehaviour {

	public Vector3 speed = Vector3.one;

	// Use this for initialization
	void Start () {
		// Integer Range gives whole degrees from 0 to 359.
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Random.Range(0,360));
	}

	// Update is called once per frame
	void Update () {
		transform.localScale = new Vector3(transform.localScale.x + speed.x * Time.deltaTime, transform.localScale.y, transform.localScale.z);
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + speed.y * Time.deltaTime, transform.localScale.z);

		// A negative speed.y can push y below zero, so y is clamped at 0; x is not clamped.
		if(transform.localScale.y < 0)
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
	}

}
