/*
 * Plays Animator triggers on this object when nav nodes near its anchor objects are entered or
 * left. At Start, Init finds the map node nearest each anchor and adds an
 * EnvironmentObjectAnimator_Trigger there, which calls back TriggerEnter or TriggerExit. Init then
 * destroys the anchor, so anchors only serve placement, shown in the editor by OnDrawGizmos.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class EnvironmentObjectAnimator : MonoBehaviour
{
	public bool isLive;

	public Animator myAnimator;

	public string OnEnter_TriggerName;

	public string OnExit_TriggerName;

	public GameObject[] myNodeAnchors;

	public Color anchorColor;

	public EnvironmentObjectAnimator()
	{
		isLive = true;
		anchorColor = Color.green;
	}

	public virtual void Start()
	{
		Init();
	}

	public virtual void OnDrawGizmos()
	{
		if (!Application.isEditor)
		{
			return;
		}
		// Draws a radius-12 sphere at each anchor and a line back to this object, skipping null
		// entries.
		if (Extensions.get_length(myNodeAnchors) > 0)
		{
			int i = 0;
			int length = myNodeAnchors.Length;
			while (i < length)
			{
				if (myNodeAnchors[i] != null)
				{
					Gizmos.color = anchorColor;
					Gizmos.DrawSphere(myNodeAnchors[i].transform.position, 12);
					Gizmos.DrawLine(transform.position, myNodeAnchors[i].transform.position);
				}
				i++;
			}
		}
	}

	private void Init()
	{
		Map map = Game.GetMap();
		if (Extensions.get_length(myNodeAnchors) > 0)
		{
			int i = 0;
			int length = myNodeAnchors.Length;
			while (i < length)
			{
				// The Unity bool test skips anchors that are null or already destroyed.
				if ((bool)myNodeAnchors[i])
				{
					NavNode navNode = map.FindNearestNodeTo(myNodeAnchors[i].transform.position);
					EnvironmentObjectAnimator_Trigger environmentObjectAnimator_Trigger = navNode.gameObject.AddComponent<EnvironmentObjectAnimator_Trigger>();
					environmentObjectAnimator_Trigger.Init(this);
					UnityEngine.Object.Destroy(myNodeAnchors[i]);
				}
				i++;
			}
		}
	}

	public virtual void TriggerEnter()
	{
		// Both trigger methods do nothing unless isLive is set and an Animator is assigned.
		if (isLive && myAnimator != null)
		{
			myAnimator.SetTrigger(OnEnter_TriggerName);
		}
	}

	public virtual void TriggerExit()
	{
		if (isLive && myAnimator != null)
		{
			myAnimator.SetTrigger(OnExit_TriggerName);
		}
	}

	public virtual void Main()
	{
	}
}
