// What the scenes wire in the inspector and the host's builders would otherwise leave out: drop targets' EventTrigger
// entries and buttons' onClick, each calling the handler the scene gives it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UITrigger = UnityEngine.EventSystems.EventTrigger;

public static class Wiring
{
	// The object's EventTrigger (added if it has none) gets an entry for the event that calls the handler.
	public static void On(Component target, EventTriggerType id, UnityAction<BaseEventData> handler)
	{
		UITrigger trigger = target.GetComponent<UITrigger>() ?? target.gameObject.AddComponent<UITrigger>();
		var entry = new UITrigger.Entry { eventID = id };
		entry.callback.AddListener(handler);
		trigger.triggers.Add(entry);
	}

	// The character menu's equipment slots take an item dropped on them.
	public static void Loadout(Menu_CharacterInventory menu)
	{
		foreach (LoadoutSlotIcon slot in new[] { menu.Weapon, menu.Armor, menu.Shield, menu.Accessory })
			On(slot, EventTriggerType.Drop, slot.AcceptDroppedItem);
	}
}
