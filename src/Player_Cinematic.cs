/*
 * Runs a free-flying debug camera that the player drives from the keyboard and mouse while
 * cinematic mode is on. ToggleUnlockCam enters the mode: it turns off the listed colliders and
 * behaviours and the contextual cursor canvas, shows the help canvas, and fetches the map's doors
 * once. While the component is enabled, Update reads keys every frame to move, turn and raise the
 * camera, and to toggle mouse look, smoothing and world-axis movement. Keypad keys tune the speeds
 * through gated coroutines. After each move, DoorCheck opens nearby doors and closes distant ones.
 * Escape restores the camera pose saved in Start, turns everything back on and disables the
 * component.
 */
using System.Collections;
using UnityEngine;
using UI = UnityEngine.UI;

[System.Serializable]
public class Player_Cinematic : MonoBehaviour
{
	/// <summary>
	/// Every movement acts on this camera's transform, and Escape restores the local pose it had at
	/// Start.
	/// </summary>
	public Camera playerCam;
	
	/// <summary>
	/// Local rotation and position captured in Start; Escape writes them back so the camera returns
	/// to where it sat before flying.
	/// </summary>
	Quaternion initCamRot;
	Vector3 initCamLoc = new Vector3 (0, 0, 0);
	
	/// <summary>
	/// Seconds that each keypad adjustment locks its own setting; this caps how fast a held key can
	/// step a value.
	/// </summary>
	public float adjustDelay = .1f;
	/// <summary>
	/// DoorCheck opens doors closer than doorDistance and closes doors farther than
	/// doorCloseDistance; between the two, a door is left as it is. With 200 and 500, a door 300
	/// away keeps its current state, so it does not flicker while the camera moves near one
	/// threshold.
	/// </summary>
	public float doorDistance = 200;
	public float doorCloseDistance = 500;
	
	public bool unlockCam = false;
	
	public float speed = 1;
	public float rotSpeed = 1;
	public float heightSpeed = 1;
	public float lookSpeed = 1;
	public float smooth = 1;
	/// <summary>
	/// Toggled with Left Control; chooses between easing toward targetRot and applying mouse
	/// rotation directly.
	/// </summary>
	bool doSmooth = false;
	
	public Canvas debugCanvas;
	Canvas contextCanvas;
	public UI.Text debugText;
	
	Map map;
	Door[] doors;

	/// <summary>
	/// Colliders and behaviours switched off on entering cinematic mode and back on at Escape; null
	/// entries are skipped both times.
	/// </summary>
	public Collider[] camColliders;
	public Behaviour[] camComponents;

	/// <summary>
	/// When true, WASD moves along world axes; when false, it moves along the camera's own facing.
	/// </summary>
	bool GlobalMode = false;
	
	/// <summary>
	/// Mouse look is applied only while this is true.
	/// </summary>
	bool camFlying = false;
	
	float dist;
	
	/// <summary>
	/// Accumulated mouse-look target; it is re-seeded from the live rotation on entering and on
	/// Escape so smoothing never eases toward an old orientation.
	/// </summary>
	Quaternion targetRot;
	Door closestDoor;
	
	public void  Start ()
	{
		initCamLoc = playerCam.transform.localPosition;
		initCamRot = playerCam.transform.localRotation;
		// Disabled at start so Update ignores input until cinematic mode is entered.
		this.enabled = false;
	}
	
	public void ToggleUnlockCam ()
	{
		//Enables or disables cinematic mode and related elements
		unlockCam = !unlockCam;
		
		PlayerControl.GetInstance().SetCinematicMode (true);
		
		// Only the entering branch does any setup; toggling off through this method just flips the
		// flag.
		if (unlockCam)
		{
			//Handle world components to remove
			for (int c = 0, cn = camColliders.Length; c < cn; c++)
			{
				if (camColliders[c])
				{
					camColliders[c].enabled = false;
				}
			}
			
			for (int c = 0, cn = camComponents.Length; c < cn; c++)
			{
				if (camComponents[c])
				{
					camComponents[c].enabled = false;
				}
			}
			
			// The canvas is cached on first use so Escape can turn it back on.
			if (!contextCanvas)
			{
				contextCanvas = ContextualCursor.GetContextCanvas ();
			}
			if (contextCanvas)
			{
				contextCanvas.enabled = false;
			}
			
			//Targetting updates
			targetRot = playerCam.transform.localRotation;
			
			//UI updates
			debugCanvas.enabled = true;
			
			//Map Updates
			if (!map)
			{
				map = Game.GetMap ();
			}
			
			// Doors are gathered once, including inactive children, and the array is reused on
			// later entries, so doors added to the map afterwards are not checked.
			if (doors == null)
			{
				doors = map.gameObject.GetComponentsInChildren <Door>(true);
			}
			
			UpdateText ();
		}
	}
	
	/// <summary>
	/// Rebuilds the whole help text from current values; every setting change calls it so the
	/// display stays in step. Rich-text red tags mark the OFF states.
	/// </summary>
	void UpdateText ()
	{
		string t = string.Empty;
		
		t +="Move Speed : " + speed + " (Keypad 7/4 to +/-)";
		t +="\nRotation Speed : " + rotSpeed + " (Keypad 8/5 to +/-)";
		t +="\nElevation Speed : " + heightSpeed + " (Keypad 9/6 to +/-)";
		t +="\nLook Speed : " + lookSpeed + " (Keypad 1/2 to +/-)";
		
		// This note has no leading newline, so it ends the Look Speed line.
		if (doSmooth)
		{
			t += " (Smoothing ON - Left Control to toggle & Keypad 3/. to +/-)";
		}
		else
		{
			t += " (Smoothing <color=red>OFF</color> - Left Control to toggle & Keypad 3/. to +/-)";
		}
		
		if (camFlying)
		{
			t += "\nMouse Control ON (Left Alt to toggle)";
		}
		else
		{
			t += "\nMouse Control <color=red>OFF</color> (Left Alt to toggle)";
		}
		if (GlobalMode)
		{
			t += "\nGlobal Movement ON (Right Control to toggle)";
		}
		else
		{
			t += "\nGlobal Movement <color=red>OFF</color> (Right Control to toggle)";
		}
		
		t +="\nX : toggle this interface - ESC : exit cinematic mode";
		
		debugText.text = t;
	}
	
	void ToggleCamMode ()
	{
		camFlying = !camFlying;
		UpdateText ();
	}
	
	/// <summary>
	/// Walks every door and compares its distance to the camera with the two thresholds. It runs
	/// once for each movement key held, so holding W and A runs it twice in a frame.
	/// </summary>
	void DoorCheck ()
	{
		for (int d = 0, dn = doors.Length; d < dn; d ++)
		{
			if (doors[d])
			{
				dist = Vector3.Distance (doors[d].transform.position, playerCam.transform.position);
				if (dist < doorDistance)
				{
					// Only doors reported as "closed" are opened; a locked one is unlocked first.
					if (doors[d].GetState () == "closed")
					{
						if (doors[d].GetIsLocked ())
						{
							doors[d].SetDoorLock (false);
						}
						doors[d].DebugOpen ();
					}
				}
				else
				{
					if (dist > doorCloseDistance)
					{
						// Only doors that are opening or open get closed, which avoids closing a
						// door that is already shut.
						if (doors[d].GetState () == "opening" || doors[d].GetState () == "open")
						{
							doors[d].DebugClose ();
						}
					}
				}
			}
		}
	}
	
	public void Update ()
	{
		//Debug canvas
		if (Input.GetKeyDown(KeyCode.X))
		{
			// Hides or shows the help canvas only; its text is kept.
			debugCanvas.enabled = !debugCanvas.enabled;
		}

        //toggle global/local control mode        
		if (Input.GetKeyUp(KeyCode.RightControl))
		{
		    GlobalMode = !GlobalMode;
            UpdateText();
		}

        //movements
		if (GlobalMode)
		{
			if (Input.GetKey (KeyCode.W))
			{
				playerCam.transform.Translate(Vector3.forward * (Time.deltaTime * speed), Space.World);
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.A))
			{
				playerCam.transform.Translate(Vector3.left * (Time.deltaTime * speed), Space.World);
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.D))
			{
				playerCam.transform.Translate(Vector3.right * (Time.deltaTime * speed), Space.World);
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.S))
			{
				playerCam.transform.Translate(Vector3.forward * (Time.deltaTime * -speed), Space.World);
				DoorCheck ();
			}
		}
		else
		{
			if (Input.GetKey (KeyCode.W))
			{
				playerCam.transform.Translate(Vector3.forward * (Time.deltaTime * speed));
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.A))
			{
				playerCam.transform.Translate(Vector3.left * (Time.deltaTime * speed));
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.D))
			{
				playerCam.transform.Translate(Vector3.right * (Time.deltaTime * speed));
				DoorCheck ();
			}
			
			if (Input.GetKey (KeyCode.S))
			{
				playerCam.transform.Translate(Vector3.forward * (Time.deltaTime * -speed));
				DoorCheck ();
			}
		}

		// Turns about the camera's local up axis at rotSpeed degrees per second.
		if (Input.GetKey (KeyCode.LeftArrow))
		{
			playerCam.transform.Rotate(Vector3.up * (Time.deltaTime * -rotSpeed));
		}
		
		if (Input.GetKey (KeyCode.RightArrow))
		{
			playerCam.transform.Rotate(Vector3.up * (Time.deltaTime * rotSpeed));
		}

        //movementas on vertical axis
		if (Input.GetKey (KeyCode.UpArrow))
		{
			float y = playerCam.transform.localPosition.y + Time.deltaTime * heightSpeed;
			Vector3 localScale = playerCam.transform.localPosition;
			float newY = y;
			localScale.y = newY;
			var newPos = localScale;
			playerCam.transform.localPosition = newPos;
			
			DoorCheck ();
		}
		
		if (Input.GetKey (KeyCode.DownArrow))
		{
			float y = playerCam.transform.localPosition.y + Time.deltaTime * -heightSpeed;
			Vector3 localScale = playerCam.transform.localPosition;
			float newY = y;
			localScale.y = newY;
			var newPos = localScale;
			playerCam.transform.localPosition = newPos;
			
			DoorCheck ();
		}
		
		if (Input.GetKeyUp (KeyCode.LeftAlt))
		{
			ToggleCamMode ();
		}
		
		if (Input.GetKeyUp (KeyCode.LeftControl))
		{
			doSmooth = !doSmooth;
			UpdateText ();
		}
		
        //mouse movement extras
		if (camFlying)
		{
			float yaw = Input.GetAxis("Mouse X") * lookSpeed;
			float pitch = Input.GetAxis("Mouse Y") * lookSpeed;
			
			// targetRot is accumulated even with smoothing off, so turning smoothing on continues
			// from the mouse-driven orientation.
			targetRot *= Quaternion.Euler (-pitch, yaw, 0);
			
			if (doSmooth)
			{
				// Slerp eases by a fraction smooth × deltaTime of the remaining angle. With smooth
				// 1 and a 0.02 s frame, that is 2% per frame. Unity clamps the fraction to 0..1,
				// and smooth 0 freezes the rotation.
				playerCam.transform.localRotation = Quaternion.Slerp (playerCam.transform.localRotation, targetRot, (smooth * Time.deltaTime));
			}
			else
			{
				playerCam.transform.localRotation = playerCam.transform.localRotation * Quaternion.Euler (-pitch, yaw, 0);
			}
			
			// Roll is forced to zero after each mouse update so the horizon stays level.
			int y = 0;
			Vector3 localEulerAngles = playerCam.transform.localEulerAngles;
			float newZ = y;
			localEulerAngles.z = newZ;
			var newAngles = localEulerAngles;
			playerCam.transform.localEulerAngles = newAngles;
		}
		
        //player speed adjust
		if (Input.GetKey (KeyCode.Keypad7))
		{
			StartCoroutine(SpeedAdjust (1));
		}
		
		if (Input.GetKey (KeyCode.Keypad4))
		{
			StartCoroutine(SpeedAdjust (-1));
		}
		
        //rotation speed adjust
		if (Input.GetKey (KeyCode.Keypad8))
		{
			StartCoroutine(RotAdjust (1));
		}
		
		if (Input.GetKey (KeyCode.Keypad5))
		{
			StartCoroutine(RotAdjust (-1));
		}
		
        //vertical movement adjust
		if (Input.GetKey (KeyCode.Keypad9))
		{
			StartCoroutine(HeightAdjust (1));
		}
		
		if (Input.GetKey (KeyCode.Keypad6))
		{
			StartCoroutine(HeightAdjust (-1));
		}
		
		if (Input.GetKey (KeyCode.Keypad1))
		{
			StartCoroutine(LookAdjust (1));
		}
		
		if (Input.GetKey (KeyCode.Keypad2))
		{
			StartCoroutine(LookAdjust (-1));
		}
		
		if (Input.GetKey (KeyCode.Keypad3))
		{
			StartCoroutine(SmoothAdjust (1));
		}
		
		if (Input.GetKey (KeyCode.KeypadPeriod))
		{
			StartCoroutine(SmoothAdjust (-1));
		}
		
        //exit cinematic mode
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			// Leaving the mode undoes everything the entering branch did, then disables this
			// component so Update stops reading keys.
			unlockCam = false;
			PlayerControl.GetInstance().SetCinematicMode (false);
			debugCanvas.enabled = false;
			playerCam.transform.localPosition = initCamLoc;
			playerCam.transform.localRotation = initCamRot;
			
			// Reset after the pose restore so targetRot matches the restored rotation.
			targetRot = playerCam.transform.localRotation;
			
			if (contextCanvas)
			{
				contextCanvas.enabled = true;
			}

			for (int c = 0, cn = camColliders.Length; c < cn; c++)
			{
				if (camColliders[c])
				{
					camColliders[c].enabled = true;
				}
			}
			
			for (int c = 0, cn = camComponents.Length; c < cn; c++)
			{
				if (camComponents[c])
				{
					camComponents[c].enabled = true;
				}
			}
			this.enabled = false;
		}
	}
	
	/// <summary>
	/// One gate per setting, so different settings can step at the same time. While a gate is
	/// false, new calls for that setting exit at once.
	/// </summary>
	bool adjustAllowed = true;
	bool adjustAllowedb = true;
	bool adjustAllowedc = true;
	bool adjustAllowedd = true;	
	bool adjustAllowede = true;	
	
	/// <summary>
	/// Steps speed by a, clamps it at zero from below with no upper bound, refreshes the text, then
	/// reopens the gate after adjustDelay.
	/// </summary>
	IEnumerator SpeedAdjust (float a)
	{
		if (adjustAllowed)
		{
			adjustAllowed = false;
			speed += a;
			if (speed < 0)
			{
				speed = 0;
			}
			
			UpdateText ();
			yield return new WaitForSeconds (adjustDelay);
			adjustAllowed = true;
		}
	}
	
	IEnumerator RotAdjust (float a)
	{
		if (adjustAllowedb)
		{
			adjustAllowedb = false;
			rotSpeed += a;
			if (rotSpeed < 0)
			{
				rotSpeed = 0;
			}
			
			UpdateText ();
			yield return new WaitForSeconds (adjustDelay);
			adjustAllowedb = true;
		}
	}
	
	IEnumerator HeightAdjust (float a)
	{
		if (adjustAllowedc)
		{
			adjustAllowedc = false;
			heightSpeed += a;
			if (heightSpeed < 0)
			{
				heightSpeed = 0;
			}
			
			UpdateText ();
			yield return new WaitForSeconds (adjustDelay);
			adjustAllowedc = true;
		}
	}	

	IEnumerator LookAdjust (float a)
	{
		if (adjustAllowedd)
		{
			adjustAllowedd = false;
			lookSpeed += a;
			
			if (lookSpeed < 0)
			{
				lookSpeed = 0;
			}
			
			UpdateText ();
			yield return new WaitForSeconds (adjustDelay);
			adjustAllowedd = true;
		}
	}
	
	/// <summary>
	/// Same gated step as the other adjusters. Here smooth 0 stops smoothed rotation entirely.
	/// </summary>
	IEnumerator SmoothAdjust (float a)
	{
		if (adjustAllowede)
		{
			adjustAllowede = false;
			smooth += a;
			
			if (smooth < 0)
			{
				smooth = 0;
			}
			
			UpdateText ();
			yield return new WaitForSeconds (adjustDelay);
			adjustAllowede = true;
		}
	}
}
