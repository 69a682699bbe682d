/*
 * Makes a gas trap nozzle clickable to disarm. A click counts only when the mouse went down and
 * came up on the nozzle while the player was not locked, the nozzle was active and the player was
 * within disarm_range. Disarming either fires the assigned event trigger or smashes the nozzle
 * directly, which tells the trap, stops the particles and removes the context cursor.
 */
using System;
using UnityEngine;

[Serializable]
public class GasNozzle : MonoBehaviour
{
	public TRAP_Gas myTrap;

	public ParticleSystem myParticle;

	public GameObject myStuffing;

	public bool isActive;

	protected ContextualCursor contextCursor;

	private bool _validMouseDown;

	public float disarm_range = 100f;

	public EventTrigger disarm_eventTrigger;

	public virtual void SetEmission(bool emit)
	{
		myParticle.enableEmission = emit;
	}

	public virtual void OnMouseDown()
	{
		if (!PlayerControl.IsLocked())
		{
			_validMouseDown = true;
		}
	}

	public virtual void OnMouseUpAsButton()
	{
		if (_validMouseDown && !PlayerControl.IsLocked() && isActive && PlayerIsWithinReach())
		{
			if (disarm_eventTrigger)
			{
				disarm_eventTrigger.Trigger();
			}
			else
			{
				SM_SmashNozzle();
			}
		}
	}

	public virtual void UpdateCursor()
	{
		if (!contextCursor)
		{
			contextCursor = gameObject.GetComponent<ContextualCursor>();
		}
		contextCursor.ContextRange = disarm_range;
		contextCursor._isActive = isActive;
		// Calling exit on the cursor clears any hover state that is left once the nozzle becomes
		// inactive.
		if (!isActive)
		{
			contextCursor.OnMouseExit();
		}
	}

	public virtual void SM_SmashNozzle()
	{
		if (myStuffing)
		{
			myStuffing.SetActive(true);
		}
		if (myTrap)
		{
			myTrap.SmashNozzle(gameObject);
		}
		SetEmission(false);
		isActive = false;
		UpdateCursor();
		// Adds a cursor when none is found, so the following Destroy always has a component to
		// remove.
		if (!contextCursor)
		{
			contextCursor = gameObject.AddComponent<ContextualCursor>();
		}
		UnityEngine.Object.Destroy(contextCursor);
	}

	public virtual void DestroyContextCursor()
	{
		if (!contextCursor)
		{
			contextCursor = gameObject.AddComponent<ContextualCursor>();
		}
		UnityEngine.Object.Destroy(contextCursor);
	}

	public virtual void OnMouseUp()
	{
		_validMouseDown = false;
	}

	protected virtual bool PlayerIsWithinReach()
	{
		return Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= disarm_range;
	}
}
