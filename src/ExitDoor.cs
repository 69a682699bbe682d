/*
 * Exit-door variant of Door whose lock, open, close and node-enter overrides do nothing, so it
 * never changes state like a normal door. Awake only caches the collider. Start creates a minimap
 * marker, flags the nearest navigation node as an exit that carries the marker, and either
 * reparents the door to that node's room or detaches it from any room helper.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ExitDoor : Door
{
	public GameObject exitMarker;
	public GameObject exitMarkerLoc;
	private MiniMapMarker tile;
	public bool DoNotAttachToRoom = false;
	public override void Awake()
	{
		_collider = this.gameObject.GetComponent<Collider>();

	}
	public override void CheckDoorChange () {
	}
	public override void CharacterEnteredNode(Character c)
	{
	}
	public override void CharacterExitedNode(Character c)
	{	
	}
	public override void InstantOpen () {
	}
	public override void InstantClose () {
	}
	public virtual void Start()
	{
		// The marker is spawned at the door, then placed under the minimap tile container at
		// exitMarkerLoc with unit scale.
		tile = Instantiate(exitMarker, transform.position, transform.rotation).GetComponent<MiniMapMarker>();
		tile.transform.parent = Game.GetMiniMap().TileContainer.transform;
		tile.transform.position = exitMarkerLoc.transform.position;
		tile.transform.localScale = Vector3.one;

		NavNode node = Game.GetMap().FindNearestNodeTo(this.transform.position);
		node.isExitDoor = true;
		// The node holds a reference to the marker, which is hidden at the end of Start.
		node.MiniMapEnables.Add(tile.gameObject);


		if (!DoNotAttachToRoom)
			this.gameObject.transform.SetParent(node.GetRoom().gameObject.transform);
		else
		{
			// With DoNotAttachToRoom set, any MapHelper_AttachToRoom is removed and the door is
			// unparented.
			MapHelper_AttachToRoom helper = this.gameObject.GetComponent<MapHelper_AttachToRoom>();
			if ((helper))
			{
				Destroy(helper);
				this.gameObject.transform.parent = null;
			}
		}


		tile.gameObject.SetActive(false);
		// An EventTrigger_OnClick component must be present on the door, or this line throws.
		this.gameObject.GetComponent<EventTrigger_OnClick>().DoDelay = true;
	}
	public override void SetDoorLock(bool locked) {
	}
}
