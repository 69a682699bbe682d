/*
 * Fires an EventTrigger once, at the end of an explore turn, when the player stands inside this
 * object's box. SetEventTrigger registers the object as an explore-turn listener and stores the
 * event. SM_ExploreTurnOver tests the player's position against bounds, which the editor gizmo
 * pass sets from the transform's local position and scale.
 */
using UnityEngine;
using System;

[Serializable]
public class EventHelper_EventLocation : MonoBehaviour
{
	public bool IsActive;

	private bool triggered;

	public bool BlockTriggerIfMobIsNear;

	private NavNode node;

	private PlayerControl player;

	public Bounds bounds;

	public EventTrigger @event;

	private Room room;

	public EventHelper_EventLocation()
	{
		BlockTriggerIfMobIsNear = true;
		bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 1f));
	}

	public virtual Room GetRoom()
	{
		if (!room)
		{
			room = Cartographer.FindNearestNodeTo(transform.position).GetRoom();
		}
		return room;
	}

	public virtual void OnDrawGizmos()
	{
		if (!Application.isEditor)
		{
			return;
		}
		bounds.size = gameObject.transform.localScale;
		bounds.center = gameObject.transform.localPosition;
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}

	public virtual void SetEventTrigger(EventTrigger e)
	{
		Game.Add_ExploreTurnListener(gameObject);
		@event = e;
	}

	public virtual NavNode FindNode()
	{
		node = Cartographer.FindNearestNodeTo(transform.position);
		return node;
	}

	public virtual void SM_ExploreTurnOver()
	{
		if (triggered)
		{
			return;
		}
		if (!player)
		{
			player = PlayerControl.GetInstance();
		}
		// The player must be inside the box, not locked, and in the "explore" state.
		if ((bool)player && bounds.Contains(player.gameObject.transform.position) && !PlayerControl.IsLocked() && player.GetGameState() == "explore")
		{
			// A blocked check returns without setting triggered, so the event can still fire on a
			// later turn once the room has no mob.
			if (BlockTriggerIfMobIsNear && GetRoom().ContainsMob())
			{
				return;
			}
			if ((bool)@event && !triggered)
			{
				triggered = true;
				@event.Trigger();
			}
		}
	}
}
