using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class HackingPathfinder {

	protected List<HackNode> openNodes;
	protected Dictionary<HackNode, HackNode> parentNodes;
	protected Dictionary<HackNode, int> fCosts;
	protected Dictionary<HackNode, int> gCosts;
	protected Dictionary<HackNode, int> hCosts;
	
	protected List<HackNode> closedNodes;
	
	protected HackNode Origin;
	protected HackNode Destination;
	protected List<HackNode> AvailableNodes;

	public HackingPathfinder()  {
		openNodes = new List<HackNode>();
		parentNodes = new Dictionary<HackNode, HackNode>();
		fCosts = new Dictionary<HackNode, int>();
		gCosts = new Dictionary<HackNode, int>();
		hCosts = new Dictionary<HackNode, int>();
		
		closedNodes = new List<HackNode>();
	}
	
	public virtual HackNode FindStep(HackNode from, HackNode to, List<HackNode> availableNodes) {
		List<HackNode> pathList = FindPath(from, to, availableNodes);
		// First node on the path after the origin, or null when the path is empty (same node, or
		// no route found).
		return (pathList.Count > 0) ? pathList[0] : null;
	}

	private void Clear() {
		
		Origin = null;
		Destination = null;
		AvailableNodes = null;
		
		openNodes = new List<HackNode>();
		closedNodes = new List<HackNode>();
		
		parentNodes.Clear();
		fCosts.Clear();
		gCosts.Clear();
		hCosts.Clear();
	}

	public virtual List<HackNode> FindPath(HackNode from, HackNode to, List<HackNode> availableNodes) {
		bool foundDestination = false;
		// Resets all state from the previous search, so one pathfinder can be reused for many
		// queries.
		Clear();
		
		if(from == to)
			return BuildPath();
		
		Origin = from;
		Destination = to;
		// Duplicates are dropped so the membership checks see each node once.
		AvailableNodes = availableNodes.Distinct().ToList();

		openNodes.Add(Origin);
		// The origin gets no fCost entry; it is closed in the first pass, before any cost lookup
		// on it.
		gCosts.Add(Origin, 0);
		
		while(!foundDestination){
			
			HackNode currentNode = CheapestOpenStep();
			CloseStep(currentNode);
			
			var adjacents = AdjacentNodes(currentNode, Destination);
			foreach(HackNode n in adjacents){
			
				// we found it, record the step that leads to it
				if(n == Destination){
					// The search stops as soon as the destination shows up as a neighbour, without
					// waiting for it to become the cheapest open node.
					RecordStep(currentNode, n);
					foundDestination = true;
					break;
				}
				
				if(closedNodes.Contains(n))										// ignore already planned steps
					continue;											
				
				if(!openNodes.Contains(n)){										// this node isn't in the open nodes yet, we need to add it
					openNodes.Add(n);
					RecordStep(currentNode, n);										
				}
				
				// Every edge costs 1, so a node reached in 3 steps is re-parented when a 2-step
				// route appears.
				if(openNodes.Contains(n) && gCosts[currentNode] + 1 < gCosts[n])	// that node is already in the open nodes, but this way to it is cheaper
					RecordStep(currentNode, n);
				
			}
			
			// if open nodes run out, bail out
			if(openNodes.Count <= 0)
				break;
		}

		// build the path from start to destination
		return BuildPath();
	}

	private HackNode CheapestOpenStep() {
		HackNode result = null;
		
		foreach(HackNode n in openNodes){
			// Ties keep the earliest node in the open list.
			if((result == null) || (fCosts[n] < fCosts[result]))
				result = n;
		}
		
		return result;
	}

	private void CloseStep(HackNode step) {
		openNodes.Remove(step);
		closedNodes.Add(step);
	}

	protected virtual List<HackNode> AdjacentNodes(HackNode startnode, HackNode target) {

		// Neighbours outside the allowed set are dropped, so the search never leaves the given
		// nodes.
		List<HackNode> res = startnode.GetAdjacentNodes(target);
		List<HackNode> adjacents = new List<HackNode>();
		foreach(HackNode n in res){
			if(AvailableNodes.Contains(n))
				adjacents.Add(n);
		}
		
		
		return adjacents;
	}
	
	protected virtual void RecordStep(HackNode from, HackNode to) {
		
		if(parentNodes.ContainsKey(to)){
			parentNodes[to] = from;
			gCosts[to] = gCosts[from] + 1;
			
			// heuristic: manhattan distance between the two nodes
			hCosts[to] = (int)(Mathf.Abs(to.transform.position.x - from.transform.position.x) + Mathf.Abs(to.transform.position.y - from.transform.position.y)); 		
			fCosts[to] = gCosts[to] + hCosts[to];
		}
		else{
			parentNodes.Add(to, from);
			gCosts.Add(to, gCosts[from] + 1);
						
			// heuristic: manhattan distance between the two nodes
			hCosts.Add(to, (int)(Mathf.Abs(to.transform.position.x - from.transform.position.x) + Mathf.Abs(to.transform.position.y - from.transform.position.y)));
			fCosts.Add(to, gCosts[to] + hCosts[to]);
		}
	}
	
	protected virtual List<HackNode> BuildPath() {
		
		List<HackNode> path = new List<HackNode>();
		
		HackNode node = Destination;
		
		// The walk stops at the origin, so the origin is never part of the path, and an unreached
		// destination yields an empty path.
		while(node != Origin){
			
			path.Add(node);
			
			if(parentNodes.ContainsKey(node)){
			
				if(parentNodes[node] == null){
					
					break;
				}
				
				node = parentNodes[node];
				continue;
			}
			
			break;	
		}
		
		// A walk that never got back to the origin means no route was found.
		if(node != Origin)
			path.Clear();
		
		path.Reverse();
		return path;
	}
}
