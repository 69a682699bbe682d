/*
 * Marks a player spawn point and maps it to the nearest unoccupied nav node of the Map found on
 * this object or its closest ancestor.
 */
using UnityEngine;


public class PlayerSpawn : MonoBehaviour {
	private NavNode _node;
	
	public virtual void Awake () {
		LocateNode();
	}
	
	private void LocateNode () {
		Map map = null;
		Transform parent = transform;
		while (map == null && parent != null) {
			map = parent.GetComponent<Map>();
			parent = parent.parent;
		}
		if (map == null) {
			Debug.Log("Could not locate map!");
		} else {
			_node = map.FindNearestUnoccupiedNodeTo(transform.position);		
		}
		
	}
	
	public virtual NavNode GetNode () {
		// While no node has been found, such as when no Map was found at Awake, each call tries
		// the lookup again.
		if ( _node == null ) LocateNode();
		return _node;
	}
	
	public virtual Room GetRoom () {
		Room room = null;
		if ( GetNode() != null ) room = _node.GetRoom();
		return room;
	}
	public virtual Map GetMap () {
		Map map = null;
		if ( GetNode() != null ) map = _node.GetRoom().GetMap();
		return map;
	}
	
	public virtual void OnDrawGizmos() {
		Gizmos.DrawIcon (transform.position, "PlayerSpawnIcon.psd");
	}
	
}
