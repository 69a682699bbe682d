/*
 * Drives an Animator from SM_ messages and from mouse clicks made within interactRange of the
 * player. A click can play a sound, play a state, alternate between two triggers or set a bool.
 * Bool names set to true can be recorded and set again in OnEnable so they hold across a disable
 * and enable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OnMessage_PlayAnim : MonoBehaviour
{
	public Animator anim;
	public bool playOnMouseDown = true;
	public string animToPlay;
	public string triggerToSet;
	public string altTriggerToSet;
	public string boolToSetTrue = string.Empty;
	public float interactRange = 200;
	public bool Debug_DrawInteractRange;
	public bool playOn_SMDied;
	public bool PreserveBoolTrues_OnDisable;
	/// <summary>
	/// Names of bools to set true again in OnEnable, each stored at most once.
	/// </summary>
	List<string> @params = new List<string>();
	List<bool> states = new List<bool>();
	public string interactSound = string.Empty;
	public bool oneShotSound = true;
	MusicPlayer MP;
	/// <summary>
	/// Holds the click alternation: false means the next click fires triggerToSet, true means it
	/// fires altTriggerToSet.
	/// </summary>
	bool altTrigger;

	public virtual void Start()
	{
		if(!MP)
			MP = MusicPlayer.GetInstance();

		if(!anim)
			anim = gameObject.GetComponent<Animator>();
	}

	public virtual void SM_Died()
	{
		if(playOn_SMDied)
			if (anim)
				anim.Play(animToPlay);
	}

	public virtual void SM_PlayAnim(string animString)
	{
		if(anim)
			anim.Play(animString);
	}

	public virtual void SM_SetTrigger(string animString)
	{
		if(anim)
			anim.SetTrigger(animString);
	}

	public virtual void SM_SetBool_True(string b)
	{
		if (anim)
		{
			anim.SetBool(b, true);
			if(PreserveBoolTrues_OnDisable && !System.Linq.Enumerable.Contains(@params, b))
				@params.Add(b);
		}
	}

	public virtual void OnEnable()
	{
		// On the first enable this runs before Start, but the list is still empty then.
		if (anim)
			foreach (string i in @params)
				if(!string.IsNullOrEmpty(i))
				{
					anim.SetBool(i, true);
				}
	}

	public virtual void OnMouseUpAsButton()
	{
		bool yes = true;

		if(playOnMouseDown && anim && PlayerIsWithinReach())
		{
			if(interactSound != string.Empty)
				if(MP)
				{
					MP.PlayAmbientEffect(interactSound, gameObject);
					// With oneShotSound set, clearing the name makes the sound play only on the
					// first successful click.
					if(oneShotSound)
						interactSound = string.Empty;
				}

			if(animToPlay != string.Empty)
				anim.Play(animToPlay);

			// With both triggers set, click 1 fires triggerToSet and returns before the bool step,
			// click 2 fires altTriggerToSet, and click 3 starts over; the sound and animToPlay run
			// on every click.
			if(triggerToSet != string.Empty && !altTrigger)
			{
				anim.SetTrigger(triggerToSet);
				if(altTriggerToSet != string.Empty)
				{
					altTrigger = true;
					return;
				}
			}

			if(altTriggerToSet != string.Empty && altTrigger == yes)
			{
				anim.SetTrigger(altTriggerToSet);
				altTrigger = false;
			}
			else
				if(boolToSetTrue != string.Empty)
				{
					anim.SetBool(boolToSetTrue, true);
					if(PreserveBoolTrues_OnDisable && !System.Linq.Enumerable.Contains(@params, boolToSetTrue))
						@params.Add(boolToSetTrue);
				}
		}
	}

	bool PlayerIsWithinReach()
	{
		// Distance is in world units, from this object's pivot to the player's.
		return(Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= interactRange);
	}

	public virtual void OnDrawGizmos()
	{
		if(!Application.isEditor)
			return;

		if(Debug_DrawInteractRange)
		{
			Gizmos.color = Color.green;
			float alpha = 0.5f;
			Color col = Gizmos.color;
			col.a = alpha;
			Gizmos.color = col;

			Gizmos.DrawSphere(transform.position, interactRange);
		}
	}
}
