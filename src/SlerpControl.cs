/*
 * Moves its object along a curved path from startLoc to targetLoc by spherically interpolating the
 * two endpoint offsets around a pivot set arc units below their midpoint. Update advances progress
 * by speed per second. When progress reaches 1 the run stops, and Complete runs after
 * completeDelay: it plays a sound, spawns a particle and sends SM_Activate and
 * SM_SlerpControlComplete. Complete then restarts the run, destroys the object or deactivates it,
 * depending on the flags. If setPositionOnStart is false and SetBounce is never called, both
 * endpoints stay at the origin.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SlerpControl : MonoBehaviour
{
	public bool setPositionOnStart = true;
	public Vector3 startLoc = new Vector3(0,0,0);
	public Vector3 targetLoc = new Vector3(0,0,0);
	public float speed = 1;
	private float derp;

	public float arc = 0.1f;
	private Vector3 bounceStart = new Vector3(0,0,0);
	private Vector3 bounceEnd = new Vector3(0,0,0);

	public bool go = true;
	public float completeDelay = 1;
	public GameObject completeParticle;
	public bool destroyOnComplete;
	public virtual void Start()
	{
		if (setPositionOnStart)
		{
			base.transform.position = startLoc;
			bounceStart = startLoc;
			bounceEnd = targetLoc;
		}
		if (DoArcJiggle)
		{
			// arcJiggle gets a random size between JiggleMin and JiggleMax, with a 50 in 100
			// chance of being negative.
			arcJiggle = UnityEngine.Random.Range(JiggleMin, JiggleMax);
			if (UnityEngine.Random.Range(0,100) < 50)
				arcJiggle = -arcJiggle;
		}
	}

	public virtual void SetBounce ()
	{
		if ((bool)this)
		{
			base.transform.position = startLoc;
			bounceStart = startLoc;
			bounceEnd = targetLoc;
		}
	}

	public bool debugLoop = true;
	public bool disableOnComplete;
	public bool flipArcOnComplete;
	public virtual void Reset ()
	{
		debugTimer = 0;
		derp = 0;
	}

	public bool isHit;

	public GameObject Listener;
	public Character targetCharacter;
	public string tagPhrase = string.Empty;
	public float dmg;
	public bool isFinal;
	public bool DoArcJiggle;
	public float JiggleMin = 0.1f;
	public float JiggleMax = 0.5f;
	public float ArcMin = 2;
	public float ArcMax = 6;
	private float arcJiggle;
	public bool lookAtPosition;
	public bool sendActivateMessage = true;
	public bool printCompleteTime = true;
	private float debugTimer;
	public virtual void Update ()
	{
		if (go)
		{
			debugTimer += Time.deltaTime;
			// Example: from (0,0,0) to (4,0,0) with arc 0.1, the pivot is (2,-0.1,0) and the
			// offsets are (-2,0.1,0) and (2,0.1,0); at derp 0.5 the object is near (2,1.9,0). A
			// small arc therefore gives nearly a half circle, a larger arc a flatter curve, and a
			// negative arc bends the path downward.
			Vector3 pivot = (bounceStart + bounceEnd) * 0.5f;
			pivot -= new Vector3(0, arc, 0);
			if (DoArcJiggle)
			{
				arc += arcJiggle;
				// Once arc leaves the range ArcMin to ArcMax the step points back into it, so it oscillates
				// between them, overshooting by at most one step.
				if (arc <= ArcMin || !(arc < ArcMax))
				{
					arcJiggle = (arc <= ArcMin) ? Mathf.Abs(arcJiggle) : -Mathf.Abs(arcJiggle);
				}
			}
			Vector3 startOffset = bounceStart - pivot;
			Vector3 endOffset = bounceEnd - pivot;
			// derp is progress from 0 to 1, so at speed 1 a run lasts about one second;
			// Vector3.Slerp clamps its fraction, so the overshoot past 1 on the last frame lands
			// exactly on the end point.
			derp += Time.deltaTime * speed;
			Vector3 position = new Vector3(0,0,0);
			position = Vector3.Slerp (startOffset, endOffset, derp);
			position += pivot;
			if (lookAtPosition)
			{
				base.gameObject.transform.LookAt(position);
			}
			base.transform.position = position;
			// go turns false before Complete's delay starts, so the object holds still while
			// Complete waits; derp is already back at 0 for a restart.
			if (!(derp < 1))
			{
				derp = 0;
				StartCoroutine(Complete());
				if (flipArcOnComplete)
				{
					arc = -arc;
				}
				go = false;
			}
		}
	}

	public string SFX_arrivalEvent = string.Empty;
	private IEnumerator Complete ()
	{
		yield return new WaitForSeconds(completeDelay);
		if (printCompleteTime)
		{
			MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(base.gameObject, " complete: "), debugTimer));
		}
		debugTimer = 0;
		if (SFX_arrivalEvent != string.Empty && (bool)MusicPlayer.GetInstance())
		{
			MusicPlayer.GetInstance().PlayUiSound(SFX_arrivalEvent);
		}
		if ((bool)completeParticle)
		{
			GameObject impact = UnityEngine.Object.Instantiate(completeParticle, base.transform.position, Quaternion.identity);
			// This line needs a CombatManager instance with a BattleBox whenever completeParticle
			// is set.
			impact.transform.parent = CombatManager.GetInstance().BattleBox.transform;
		}
		if (sendActivateMessage)
		{
			base.gameObject.SendMessage("SM_Activate", SendMessageOptions.DontRequireReceiver);
		}
		if ((bool)Listener)
		{
			Listener.SendMessage("SM_SlerpControlComplete", this, SendMessageOptions.DontRequireReceiver);
		}
		// With debugLoop the run repeats from startLoc using the current arc, which
		// flipArcOnComplete may have negated; the destroy and disable options apply only when
		// debugLoop is off.
		if (debugLoop)
		{
			base.transform.position = startLoc;
			go = true;
		}
		else
		{
			if (destroyOnComplete)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
			else
			{
				if (disableOnComplete)
				{
					base.gameObject.SetActive(false);
				}
			}
		}
	}
}
