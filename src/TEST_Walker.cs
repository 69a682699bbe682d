/*
 * Test mover that, while doWalk is on, moves by moveDirection times walkSpeed each frame, not
 * scaled by frame time. Inspector flags capture the current position as the start or reset back to
 * it.
 */
using UnityEngine;

[System.Serializable]
public class TEST_Walker : MonoBehaviour {

	public bool doWalk;
	public bool doReset;
	public float walkSpeed = 1;
	public Vector3 startLocation = new Vector3(0, 0, 0);
	public Vector3 moveDirection = new Vector3(0, 0, 0);
	public bool doCaptureLocation = false;

	// Use this for initialization
	void Start () {
		startLocation = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
		// A capture uses the whole frame; reset and input are handled from the next frame.
		if (doCaptureLocation == true)
		{
			startLocation = transform.position;
			doCaptureLocation = false;
		}
		else
		{
			if (doReset == true)
			{
				Reset();
				doReset = false;
			}
		
			// Jump while walking stops the walker; Jump while stopped reverses direction but does
			// not restart walking.
			if (Input.GetButtonDown("Jump") && doWalk == true)
			{
				print ("STOP");
				doWalk = false;
			}
			else
			{
				if (Input.GetButtonDown("Jump") && doWalk == false)
				{
					print ("REVERSE");
					moveDirection *= -1;
				}

				if (doWalk == true)
					transform.position += moveDirection * walkSpeed;
			}
		}
	}

	public void Reset()
	{
		transform.position = startLocation;

		doWalk = false;
	}
}
