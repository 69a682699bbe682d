/*
 * Locks or unlocks the door at the nearest map node. Start waits a frame, finds that node's door,
 * and then either acts at once or hands the lock settings to a NavNode_DoorLockListener added to
 * the node, which acts when something enters it. SM_Lock and SM_Unlock change the door later and
 * message MessageTargets. Destruction is logged with the map and can unlock the door.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class NavNode_DoorLock : MonoBehaviour
{
	public bool triggerOnStart;

	public bool triggerOnEnter;

	public bool setLockTo;

	public bool triggerOnEnterIsRepeatable;

	public bool destroyOnTrigger;

	public bool destroyOnEnter;

	public bool unlockOnDestroy;

	private bool destroyed;

	public bool mobCanTrigger;

	private NavNode node;

	private Door door;

	public List<GameObject> MessageTargets;

	public string OnUnlockMessage;

	public string OnLockMessage;

	public bool OnLockShowBarrier;

	public GameObject helper;

	public NavNode_DoorLock()
	{
		triggerOnStart = true;
		setLockTo = true;
		mobCanTrigger = true;
		MessageTargets = new List<GameObject>();
		OnUnlockMessage = string.Empty;
		OnLockMessage = string.Empty;
		if ((bool)Game.GetMapFoo())
		{
			Game.GetMapFoo().RegisterComponent(this, "NavNode_DoorLock");
		}
	}

	public virtual IEnumerator Start()
	{
		if ((bool)helper)
		{
			UnityEngine.Object.Destroy(helper);
		}
		// Defers the node and door lookup to the next frame.
		yield return null;
		node = Game.GetMap().FindNearestNodeTo(transform.position);
		door = node.GetDoor();
		NavNode_DoorLockListener trigger = null;
		// An enter-triggered lock clears triggerOnStart, so the code below stops and the listener
		// does the work.
		if (triggerOnEnter)
		{
			triggerOnStart = false;
			trigger = node.gameObject.AddComponent<NavNode_DoorLockListener>();
			trigger.destroyOnEnter = destroyOnEnter;
			trigger.setLockTo = setLockTo;
			trigger.door = door;
			trigger.isRepeatable = triggerOnEnterIsRepeatable;
			trigger.mobCanTrigger = mobCanTrigger;
		}
		if (!triggerOnStart)
		{
			yield break;
		}
		triggerOnEnter = false;
		if ((bool)door)
		{
			if (setLockTo)
			{
				if (OnLockShowBarrier)
				{
					door.SetDoorLock(true, true);
				}
				else
				{
					door.SetDoorLock(true, false);
				}
			}
			else
			{
				door.SetDoorLock(false);
			}
		}
		if (!destroyOnEnter)
		{
			yield break;
		}
		// A second listener, carrying only lockObject and no door, destroys this lock object when
		// the node is entered.
		trigger = node.gameObject.AddComponent<NavNode_DoorLockListener>();
		trigger.destroyOnEnter = destroyOnEnter;
		trigger.mobCanTrigger = mobCanTrigger;
		trigger.lockObject = gameObject;
		yield break;
	}

	public virtual void OnDestroy()
	{
		bool isSet = true;
		// destroyed is set first, so an SM_Unlock call from unlockOnDestroy below does not destroy
		// this object a second time.
		if (!destroyed)
		{
			destroyed = true;
		}
		// No logging or unlocking when there is no Game instance, or while quitting or leaving a
		// mission.
		if (!(bool)Game.GetInstance())
		{
			return;
		}
		if ((object)GetType() != null && Game.IsQuitting)
		{
			return;
		}
		if ((object)GetType() != null && Game.IsLeavingMission == isSet)
		{
			return;
		}
		if ((object)GetType() != null && (bool)Game.GetMap())
		{
			Game.GetMap().LogDestruction(gameObject, this);
		}
		if (unlockOnDestroy)
		{
			SM_Unlock();
		}
	}

	public virtual void SM_Unlock()
	{
		if ((bool)door)
		{
			door.SetDoorLock(false);
			// Messages go out only when there are targets and the message name is not empty;
			// targets without a receiver are ignored.
			if (MessageTargets.Count > 0 && OnUnlockMessage != string.Empty)
			{
				GameObject gameObject;
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(MessageTargets);
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					if (!(item is GameObject))
					{
						item = RuntimeServices.Coerce(item, typeof(GameObject));
					}
					gameObject = (GameObject)item;
					if ((bool)gameObject)
					{
						gameObject.SendMessage(OnUnlockMessage, SendMessageOptions.DontRequireReceiver);
						UnityRuntimeServices.Update(enumerator, gameObject);
					}
				}
			}
		}
		// With destroyOnTrigger, the lock removes itself after its first lock or unlock, and the
		// destroyed flag stops a repeat.
		if (destroyOnTrigger && !destroyed)
		{
			destroyed = true;
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void SM_Lock()
	{
		if ((bool)door)
		{
			if (OnLockShowBarrier)
			{
				door.SetDoorLock(true, true);
			}
			else
			{
				door.SetDoorLock(true, false);
			}
			if (MessageTargets.Count > 0 && OnLockMessage != string.Empty)
			{
				GameObject gameObject;
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(MessageTargets);
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					if (!(item is GameObject))
					{
						item = RuntimeServices.Coerce(item, typeof(GameObject));
					}
					gameObject = (GameObject)item;
					if ((bool)gameObject)
					{
						gameObject.SendMessage(OnLockMessage, SendMessageOptions.DontRequireReceiver);
						UnityRuntimeServices.Update(enumerator, gameObject);
					}
				}
			}
		}
		if (destroyOnTrigger && !destroyed)
		{
			destroyed = true;
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}
