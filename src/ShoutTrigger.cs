/*
 * Queues a fixed list of shouts the first time the player's trap collider enters this trigger, or
 * when TriggerShout is called directly. Firing also destroys the listed objects and can fire the
 * EventEffect components on the same object. For collision triggers it then destroys the trigger
 * itself, which OnDestroy reports to the map unless the game is leaving the mission or quitting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ShoutOut_Trigger : MonoBehaviour
{
	public bool triggerOnCollision;

	private bool triggered;

	private ShoutOut shout;

	public List<Shout> shouts;

	public List<GameObject> destroyOnTrigger;

	public bool ignoreDestructionLog;

	public bool triggerEventEffects;

	public ShoutOut_Trigger() : base()
	{
		triggerOnCollision = true;
		shouts = new List<Shout>();
		destroyOnTrigger = new List<GameObject>();
		// Registers this component under its type name with the object from Game.GetMapFoo, when
		// that object exists.
		if ((bool)Game.GetMapFoo())
		{
			Game.GetMapFoo().RegisterComponent(this, "ShoutOut_Trigger");
		}
	}

	/// <summary>
	/// Destroys the listed objects without queuing shouts or setting the triggered flag.
	/// </summary>
	public virtual void SM_DestroyedOnLoad()
	{
		GameObject target = default(GameObject);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(destroyOnTrigger);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			target = (GameObject)((!(current is GameObject)) ? RuntimeServices.Coerce(current, typeof(GameObject)) : current);
			if ((bool)target)
			{
				UnityEngine.Object.Destroy(target);
				UnityRuntimeServices.Update(enumerator, target);
			}
		}
	}

	public virtual void OnDestroy()
	{
		if (Game.IsLeavingMission || Game.IsQuitting)
		{
			return;
		}
		if (triggerOnCollision && !ignoreDestructionLog && (bool)Game.GetMap())
		{
			Game.GetMap().LogDestruction(gameObject, this);
		}
	}

	public virtual void Start()
	{
		if (!shout)
		{
			shout = ShoutOut.GetInstance();
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// Only a collider tagged PlayerTrapCollider fires it, and only when triggerOnCollision is
		// set.
		if (!triggered && other.gameObject.tag == "PlayerTrapCollider" && triggerOnCollision)
		{
			TriggerShout();
		}
	}

	public virtual void TriggerShout()
	{
		// The triggered flag makes firing one-shot, even if TriggerShout is called again before
		// the object is destroyed.
		if (triggered)
		{
			return;
		}
		triggered = true;
		GameObject target = default(GameObject);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(destroyOnTrigger);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			target = (GameObject)((!(current is GameObject)) ? RuntimeServices.Coerce(current, typeof(GameObject)) : current);
			if ((bool)target)
			{
				UnityEngine.Object.Destroy(target);
				UnityRuntimeServices.Update(enumerator, target);
			}
		}
		if (!shout)
		{
			shout = ShoutOut.GetInstance();
		}
		if ((bool)shout)
		{
			Shout entry = default(Shout);
			IEnumerator shoutEnumerator = UnityRuntimeServices.GetEnumerator(shouts);
			while (shoutEnumerator.MoveNext())
			{
				object currentShout = shoutEnumerator.Current;
				entry = (Shout)((!(currentShout is Shout)) ? RuntimeServices.Coerce(currentShout, typeof(Shout)) : currentShout);
				// Each entry is copied into a new Shout, so ShoutOut's changes to queued shouts
				// never touch this list.
				shout.CreateShout(entry.speaker, entry.message, entry.image, entry.click, entry.extraTime, entry.sound);
				UnityRuntimeServices.Update(shoutEnumerator, entry);
			}
		}
		if (triggerEventEffects)
		{
			EventEffect[] effects = gameObject.GetComponents<EventEffect>();
			for (int i = 0; i < effects.Length; i++)
			{
				if ((bool)effects[i])
				{
					effects[i].SM_TriggerEffect();
				}
			}
		}
		// Collision triggers remove themselves after firing; manual ones stay in the scene.
		if (triggerOnCollision)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void Main()
	{
	}
}
