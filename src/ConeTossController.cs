/*
 * Spins the object and flies it along tossDirection once Pull detaches it from its parent, bending
 * the path downward a little more every frame.
 */
using UnityEngine;
using UnityScript;
using Boo;

[System.Serializable]
public class ConeTossController : MonoBehaviour {
	public bool isTossed = false;
	public float rotSpeed = 10f;
	public Vector3 tossDirection = new Vector3(-1, 0, 1);
	public float dropSpeed = 0.1f;
	public float tossSpeed = 1;
	void  Start () {
	}
	void  Update () {
		if (isTossed == true)
		{
			transform.Rotate(0, 0, (Time.deltaTime * rotSpeed));
			transform.Translate(tossDirection * tossSpeed, Space.World);
			// The fall grows per frame rather than per second, so with the default dropSpeed of
			// 0.1 the y component goes from 0 to -1 after ten frames.
			tossDirection.y -= dropSpeed;
		}
	}
	public void  Pull (){
		isTossed = true;
		gameObject.transform.parent = null;
	}
}
