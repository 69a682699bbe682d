// The seasonal content of the title and the hub, for each holiday in the order Game.HolidayCheck numbers them
// (0 halloween, 1 xmas, 2 lunar): the title's room, the hub's event, set dressing and seasonal item, in plainest form.
using UnityEngine;
using static GameObjects;

public static class SeasonContent
{
	public static readonly string[] Holidays = { "halloween", "xmas", "lunar" };

	static GameObject[] s_events, s_items;

	public static string SeasonalItemName(int holiday)
	{
		return "Seasonal treat (" + Holidays[holiday] + ")";
	}

	// The title's holiday rooms, off until SetHolidayTitle picks one.
	public static void AddTitle(MainScreen main)
	{
		main.holidayRooms = new GameObject[Holidays.Length];
		for (int i = 0; i < Holidays.Length; i++) main.holidayRooms[i] = Child(main.gameObject, "TitleRoom_" + Holidays[i], false);
	}

	// The hub's holiday arrays: an event a hub arrival plays once (a trigger with its event: a greeting and an option
	// that closes it), the set dressing shown while the holiday is on, and the item the holiday adds to missions.
	public static void AddToHub(HubControl hub)
	{
		if (s_events == null)
		{
			s_events = new GameObject[Holidays.Length];
			s_items = new GameObject[Holidays.Length];
			for (int i = 0; i < Holidays.Length; i++)
			{
				s_events[i] = EngineHost.NewPrefab("HOLIDAY_Event_" + Holidays[i]);
				EventTrigger trigger = s_events[i].AddComponent<EventTrigger>();
				EventContent.OneOptionEvent(trigger, "Event_" + Holidays[i], "Season's greetings: " + Holidays[i] + " on the station.", "Option_Leave", "Leave.");

				// The seasonal item: a prop the map places on its item locators, taken as a faction item is.
				FactionLootItem prop = EngineHost.NewPrefab("HOLIDAY_Item_" + Holidays[i]).AddComponent<FactionLootItem>();
				prop.gameObject.AddComponent<InteractiveProp>();
				prop.ignoreFaction = true;
				prop.itemNames.Add(SeasonalItemName(i));
				InventoryItem item = EngineHost.NewPrefab("HOLIDAY_Treat_" + Holidays[i]).AddComponent<Item_Consumable>();
				item.Type = InventoryItem.ItemType.Consumable;
				item.BaseName = item.DisplayName = SeasonalItemName(i);
				prop.itemPrefab = item;
				prop.@event = FactionItemContent.Popup();
				s_items[i] = prop.gameObject;
			}
		}
		hub.HOLIDAY_allEvents = s_events;
		hub.HOLIDAY_seasonalItems = s_items;
		hub.HOLIDAY_setDressings = new GameObject[Holidays.Length];
		for (int i = 0; i < Holidays.Length; i++) hub.HOLIDAY_setDressings[i] = Child(hub.gameObject, "HolidayDressing_" + Holidays[i], false);
	}
}
