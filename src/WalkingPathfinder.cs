/*
 * Finds walking routes for an enemy AI by filling the parent and cost tables inherited from
 * Pathfinder. Each node's total cost is step count plus distance to Destination plus a walking
 * penalty from GetICost. BuildPath then follows parents back from Destination and checks every
 * step's penalty again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WalkingPathfinder : Pathfinder
{
	/// <summary>
	/// Per-node walking penalty, added into fCosts alongside gCosts and hCosts.
	/// </summary>
	protected Dictionary<NavNode, int> iCosts;
	protected Enemy_AI_Explore _ai;

	public WalkingPathfinder(Enemy_AI_Explore ai)
	{
		iCosts = new Dictionary<NavNode, int>();
		_ai = ai;
		if (_ai) _ai.DEBUG_ClearInvalidNodes();
	}
	
	//Records a step for BuildPath()
	protected override void RecordStep(NavNode from, NavNode to) {
		// A node reached again has its parent and all costs overwritten. Example: from g=3,
		// distance 5, one penalty gives g=4 and f=4+5+1=10.
		if(parentNodes.ContainsKey(to)) {
			parentNodes[to] = from;
			gCosts[to] = gCosts[from] + 1;
			hCosts[to] = to.DistanceTo(Destination);
			iCosts[to] = GetICost(@from, to);
			fCosts[to] = gCosts[to] + hCosts[to] + iCosts[to];
		} else {
			parentNodes.Add(to, @from);
			gCosts.Add(to, gCosts[from] + 1);
			hCosts.Add(to, to.DistanceTo(Destination));
			iCosts.Add(to, GetICost(@from, to));
			fCosts.Add(to, gCosts[to] + hCosts[to] + iCosts[to]);
		}
	}
	
	//Calculates the special G Cost for walking agents
	private int GetICost(NavNode from, NavNode to) {
		int cost = 0;
		// Each failed check adds 1, so the penalty ranges from 0 to 3; Destination is exempt from
		// the occupancy check.
		if (!_ai.canOpenDoors && !from.DoorIsClearTo(to)) cost++;
		if (to.IsOccupied() && to != Destination) cost++;
		Vector3 v = new Vector3(0, 0, 0);
		if (from && to) {
			// Horizontal unit direction from the entered node back toward the node being left.
			v = from.transform.position - to.transform.position;
			v.y = 0;
			v.Normalize();
			if (to.CheckBlockedMovement_Enter(v)) {
				if (_ai) _ai.DEBUG_Log( "Path from " + from.gameObject + " to " + to.gameObject + " is blocked on LOCAL DIRECTION " + to.GetBlockedMovement_Enter(v), from.gameObject );
				cost++;
			}
		}
		if (cost > 0 && to && _ai) _ai.DEBUG_AddInvalidNodes(to);
		return cost;
	} 
	
	//Trace a valid path by working backwards from the destination
	protected override List<NavNode> BuildPath() {
		var list = new List<NavNode>();
		var navNode = Destination;

		if(_ai) _ai.DEBUG_ClearPathNodes();

		while(navNode != Origin) {
			if(parentNodes.ContainsKey(navNode)) {
				// Clearing drops everything collected nearer Destination. For Origin→A→B→D with
				// step A→B penalized, the result is [A].
				if(GetICost(parentNodes[navNode], navNode) > 0) {
					//Clear out the list and start over, something changed since the pathfinding was done
					list.Clear();
				} else {
					list.Add(navNode);
					if(_ai) _ai.DEBUG_AddPathNode(navNode);
				}
				
				navNode = parentNodes[navNode];
			} else {
				if(_ai) _ai.DEBUG_Log( _ai.gameObject + " : No parent node found for: " + navNode, _ai.gameObject);
				list.Clear();
				return new List<NavNode>();
			}
		}
		// The list was filled from Destination backward, so it is reversed to start next to
		// Origin; Origin itself is never included.
		list.Reverse();
		return list;
	}
}
