/*
 * Plays a scripted elevator call. SM_CallElevator locks the player, triggers the lift and starts
 * turning the camera toward playerLookAt, then waits liftDelay seconds before entering the event.
 * ForcePlayerLook only records the start and target rotations. Update does the turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RiggoCutscene : MonoBehaviour 
{
	public NavRoomLiftController liftScript;
	public float liftDelay = 0f;

	public EventClass @event;
	
	float testTimer;
	bool doTestTimer = false;

	public GameObject playerLookAt;
	public bool doForceLook;
	public virtual IEnumerator SM_CallElevator ()
	{
		PlayerControl.SetIsLocked(true);
		liftScript.SM_Trigger();
		
		doTestTimer = true;
		
		ForcePlayerLook();
		
		yield return new WaitForSeconds(liftDelay);
		
		@event.SM_Enter_Parent(null);
	}

	float lerp = 0;
	public float forceLookSpeedMod = 1;
	public Quaternion from, to;
	public virtual void  ForcePlayerLook ()
	{
		lerp = 0;
		
		// The target rotation comes from a temporary LookAt; the camera is then put back, so the
		// turn starts from where it was.
		from = PlayerControl.PlayerCam.transform.rotation;
		
		PlayerControl.PlayerCam.transform.LookAt(playerLookAt.transform.position);
		
		to = PlayerControl.PlayerCam.transform.rotation;
		
		PlayerControl.PlayerCam.transform.rotation = from;
		
		doForceLook = true;
	}
	
	
	
	public virtual void  Update ()
	{
		if(doForceLook == true)
		{
			
			// lerp grows by forceLookSpeedMod per second: 1 finishes in one second, 2 in half a
			// second.
			lerp += Time.deltaTime * forceLookSpeedMod;
			PlayerControl.PlayerCam.transform.rotation = Quaternion.Slerp(from,to,lerp);
			
			// Once lerp reaches 1 the camera is set exactly to the target and the turn stops.
			if(lerp >= 1)
			{
				lerp = 0;
				doForceLook = false;
				
				PlayerControl.PlayerCam.transform.rotation = to;
				
			}
		}
	}
}
