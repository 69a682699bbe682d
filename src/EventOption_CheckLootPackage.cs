/*
 * Routes a chosen event to onHasItems when its loot package has items, and to onNoItems otherwise,
 * including when no package is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class EventOption_CheckLootPackage : EventOption
{
	public LootPackage lootPackage;
	public EventClass onHasItems;
	public EventClass onNoItems;

	protected override void DrawChildGizmos()
	{
		if(!Application.isEditor)
			return;

		Gizmos.color = Color.grey;
		Gizmos.DrawWireCube(transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

		// These lines use DrawConnection's edge anchoring in the default white.
		if(onHasItems != null)
			DrawConnection(onHasItems);
		if(onNoItems != null)
			DrawConnection(onNoItems);
	}

	/// <summary>
	/// The base result is discarded, so this option always reports as valid.
	/// </summary>
	public override bool Validate()
	{
		base.Validate();
		return true;
	}

	public virtual void SM_SetLootPackage(LootPackage p)
	{
		lootPackage = p;
	}

	public override void EvaluateChoice(EventClass callingEvent)
	{
		base.EvaluateChoice(callingEvent);
		callingEvent.isEnabled = true;

		if(lootPackage != null)
		{
			if(lootPackage.HasItems())
				UseLink(onHasItems, callingEvent);
			else
				UseLink(onNoItems, callingEvent);
		}
		else
			UseLink(onNoItems, callingEvent);
	}

	/// <summary>
	/// Unlike the attempts gate, only the trigger and the pop-up are handed over here; TransferTo
	/// is not called.
	/// </summary>
	private void UseLink(EventClass link, EventClass callingEvent)
	{
		link.trigger = trigger;
		link.popUp = callingEvent.popUp;
		link.popUpScript = callingEvent.popUpScript;
		link.popUpScript.@event = link;
		link.SM_Enter();
	}
}
