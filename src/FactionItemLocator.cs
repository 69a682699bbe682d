/*
 * Marks a spot where an item may be placed, with flags describing the kind of spot. GetRoom finds
 * the room through the nearest navigation node and caches it. PlaceTestItem and ClearTestItem
 * preview DEBUG_TestThisItem at the spot, hiding the helper object while the preview is shown.
 */
using UnityEngine;

[System.Serializable]
public class FactionItemLocator : MonoBehaviour {

	private GameObject test;
	public GameObject helper;
	
	public bool isWall;
	public bool isHatch;
	public bool valid_wallSafe;
	public bool valid_hotLootPreferred;
	
	// test item placement
	public GameObject DEBUG_TestThisItem;
	
	private Room room;
	
	
	public virtual Room GetRoom() {

			// The lookup runs only while room is unset; later calls return the cached room.
			if (!room) room = Game.GetMap().FindNearestNodeTo(this.transform.position).GetRoom();
		return room;
	}
	
	public virtual void PlaceTestItem() {
		if (!DEBUG_TestThisItem) return;
		
		// Any earlier preview is destroyed first, so at most one exists. DestroyImmediate also
		// works outside play mode.
		if ((test)) DestroyImmediate(test.gameObject);
		test = Instantiate(DEBUG_TestThisItem);
		if ((this.transform.parent))
			test.transform.SetParent(this.transform.parent.transform);
		test.transform.position = this.transform.position;
		// Local angles are copied after the preview is given the same parent, so both face the
		// same way.
		test.transform.localEulerAngles = this.transform.localEulerAngles;
		if ((helper)) helper.SetActive(false);
	}
	public virtual void ClearTestItem() {
		if ((test)) DestroyImmediate(test.gameObject);
		if ((helper)) helper.SetActive(true);
	}
}
