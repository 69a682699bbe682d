/*
 * Plays a two-step lift. The base rises from baseHeight_down to baseHeight_up over 1/baseMoveSpeed
 * seconds, then after a 0.2 s delay the rails drop from railHeight_up to railHeight_down.
 * SM_Trigger starts the sequence, shows stuntRiggo and plays an ambient event. Setting doReset
 * snaps both parts back through Init and then retriggers.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NavRoomLiftController : MonoBehaviour
{
	public GameObject myRails;
	public GameObject myBase;

	public bool doRailsDown;
	public float railMoveSpeed = 1;
	float railLerp;
	public float railHeight_down = -240.7377f;
	public float railHeight_up;

	public bool doReset;

	public bool doBaseUp;
	public float baseHeight_down;
	public float baseHeight_up;
	public float baseMoveSpeed = 1;
	float baseLerp;

	public GameObject stuntRiggo;

	public virtual void Update () 
	{
		bool yes = true;

		if (doReset == yes)
		{
			doReset = false;
			Init();
			SM_Trigger();
		}

		float yValue;
		Vector3 currentPos;

		if (doBaseUp == yes)
		{
			baseLerp += Time.deltaTime * baseMoveSpeed;
			// On the frame the lerp reaches 1 no position is written, so the base stays at the
			// last sub-1 step; at speed 1 with frames at 0.98 then 1.01, that is 98% of the way.
			if (baseLerp >= 1)
			{
				baseLerp = 0;
				doBaseUp = false;
				// The rails start only after the base has finished.
				StartCoroutine(RailDropDelay());
			}
			else
			{
				yValue = Mathf.Lerp(baseHeight_down, baseHeight_up, baseLerp);
				currentPos = myBase.transform.localPosition;
				currentPos.y = yValue;
				myBase.transform.localPosition = currentPos;
			}
		}

		if (doRailsDown == yes)
		{
			// At railMoveSpeed 2 the drop takes about 0.5 s.
			railLerp += Time.deltaTime * railMoveSpeed;
			if (railLerp >= 1)
			{
				railLerp = 0;
				doRailsDown = false;
			}
			else
			{
				yValue = Mathf.Lerp(railHeight_up, railHeight_down, railLerp);
				currentPos = myRails.transform.localPosition;
				currentPos.y = yValue;
				myRails.transform.localPosition = currentPos;
			}
		}
	}

	IEnumerator RailDropDelay()
	{
		yield return new WaitForSeconds (0.2f);
		doRailsDown = true;
	}

	public virtual void Init()
	{
		doBaseUp = false;
		doRailsDown = false;

		float yValue = baseHeight_down;
		Vector3 currentPos = myBase.transform.localPosition;
		currentPos.y = yValue;
		myBase.transform.localPosition = currentPos;

		baseLerp = 0;
		railLerp = 0;

		yValue = railHeight_up;
		currentPos = myRails.transform.localPosition;
		currentPos.y = yValue;
		myRails.transform.localPosition = currentPos;

		// Init hides stuntRiggo so that SM_Trigger can show it again.
		stuntRiggo.SetActive(false);
	}

	public virtual void SM_Trigger()
	{
		// Zeroing the lerp makes a retrigger during a rise restart from baseHeight_down on the
		// next frame.
		baseLerp = 0;
		doBaseUp = true;

		if (stuntRiggo)
			stuntRiggo.SetActive(true);

		if (MusicPlayer.GetInstance())
			MusicPlayer.GetInstance().PlayAmbientEffect("event:/env/mission/02/riggo_arrive", gameObject);
	}
}
