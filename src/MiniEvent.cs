/*
 * Picks an event prefab and an item label for a map spot, reproducibly. Start seeds
 * UnityEngine.Random from the mission's original seed, or Time.time without a mission, plus the
 * spot's x and y, so the same mission and placement give the same picks. Spots that are neither
 * wall events nor robots instantiate one of events as a child, or the debug pick in the editor.
 * They then point eventTrigger at that child's MINIEVENT_TRIGGER EventClass, and with no events
 * the spot destroys itself. A name drawn from itemNames becomes the contextual cursor text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MiniEvent : MonoBehaviour {

	public bool isLive = true;

	public bool isWallEvent = false;
	public bool isRobot = false;
	
	public List<GameObject> events = new List<GameObject>();
	public List<MapTheme> Themes = new List<MapTheme>();

	private GameObject myEvent;
	private string itemName;
	public List<string> itemNames = new List<string>();

	public int maxPlacement = -1;

	public EventTrigger eventTrigger;

	public ContextualCursor cc;

	UnityEngine.Random rando = new UnityEngine.Random();
	float seed;

	public GameObject DEBUG_PickThisEvent;

	public virtual void Start ()
	{
		if(Game.GetMission())
			seed = Game.GetMission().GetOriginalMissionSeed();
		else
			seed = Time.time;

		// Example: seed 1000 at position (2.5, 3.7) gives 1006.2, truncated to 1006 when set
		// below.
		seed += this.gameObject.transform.position.x + this.gameObject.transform.position.y;

		UnityEngine.Random.seed = (int)seed;

		if(isWallEvent == false && isRobot == false)
		{
			if(events.Count <= 0)
			{
				GameObject.Destroy(this.gameObject);
				return;
			}

			if(DEBUG_PickThisEvent != null && Application.isEditor)
			{
				myEvent = UnityEngine.Object.Instantiate(DEBUG_PickThisEvent);
			}
			else
				myEvent = UnityEngine.Object.Instantiate(events[UnityEngine.Random.Range(0,events.Count)]);
			// Reseeding and incrementing gives the item pick its own seed: the event uses 1006 and
			// the item 1007, while a wall or robot spot uses 1006 for the item.
			UnityEngine.Random.seed = (int)seed;
			seed++;

			myEvent.transform.SetParent(this.gameObject.transform);

			myEvent.transform.localPosition = Vector3.zero;
			myEvent.transform.localScale = Vector3.one;

			// Each event prefab must have a direct child named MINIEVENT_TRIGGER carrying an
			// EventClass.
			eventTrigger.TriggeredEvent = myEvent.transform.Find("MINIEVENT_TRIGGER").gameObject.GetComponent<EventClass>();
		}

		//items by seed
		if(itemNames.Count > 0)
		{
			UnityEngine.Random.seed = (int)seed;
			seed++;

			itemName = itemNames[UnityEngine.Random.Range(0, itemNames.Count)];
		}
		
		if(!cc)
		{
			cc = this.gameObject.GetComponent<ContextualCursor>();
		}

		if(cc)
		{
			// With no itemNames, itemName stays null and the cursor text is set to null.
			cc.ContextText = itemName;
		}
	}

	public virtual void DestroyMiniEvent()
	{
		ContextualCursor.ClearImmediate();

		Destroy(this.gameObject.GetComponent<ContextualCursor>());
		Destroy(this.gameObject.GetComponent<EventTrigger_OnClick>());
		Destroy(this.gameObject.GetComponent<InteractiveProp>());

		Destroy(this);
	}
}
