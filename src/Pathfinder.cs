/*
 * A* search over NavNodes, where each move costs 1 and the heuristic is a node's DistanceTo the
 * destination. Only nodes in the caller's list can be entered. FindPath fills the open set, closed
 * set and cost tables, and BuildPath turns the parent links into a path. FindStep keeps only the
 * path's first node. These tables are fields, shared by all calls on one instance.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;


public class Pathfinder {
	
	protected List<NavNode> openNodes;
	protected Dictionary<NavNode, NavNode> parentNodes;
	protected Dictionary< NavNode, int > fCosts;
	protected Dictionary< NavNode, int > gCosts;
	protected Dictionary< NavNode, int > hCosts;
	protected List<NavNode> closedNodes;
	
	protected NavNode Origin;
	protected NavNode Destination;
	protected List<NavNode> AvailableNodes;

	
	public Pathfinder () {
		openNodes = new List<NavNode>();
		parentNodes = new Dictionary< NavNode, NavNode >();
		fCosts = new Dictionary< NavNode, int >();
		gCosts = new Dictionary< NavNode, int >();
		hCosts = new Dictionary< NavNode, int >();
		closedNodes = new List<NavNode>();		
	}
	
	public virtual NavNode FindStep (NavNode from, NavNode to, List<NavNode> availableNodes) {
		List<NavNode> path = FindPath(from, to, availableNodes);
		if ( path.Count > 0 ) return path[0];
		
		return null;
	}
	
	public virtual List<NavNode> FindPath (NavNode from, NavNode to, List<NavNode> availableNodes) {
		bool foundFinish = false;
		
		if ( from == to ) return BuildPath();
		
		Origin = from;
		Destination = to;
		AvailableNodes = availableNodes.Distinct().ToList();
		
		openNodes.Add(Origin);
		// The origin has no f cost entry, but CheapestOpenStep still picks it first because the
		// null check short-circuits before fCosts is read.
		gCosts.Add(Origin, 0);

		while( !foundFinish ) {
			NavNode step = CheapestOpenStep();
			CloseStep(step);

			List<NavNode> adjacentNodes = AdjacentNodes(step);
			foreach( NavNode node in adjacentNodes ) {
				// The destination counts only if it is in the passable list, since AdjacentNodes
				// filters by that list. The search stops the first time the destination appears as
				// a neighbor, without expanding it.
				if ( node == Destination ) {
					RecordStep(step, node);
					foundFinish = true;
					break;
				}
				else if ( closedNodes.Contains(node) ) continue;
				else if ( !openNodes.Contains( node ) ) {
					openNodes.Add(node);
					RecordStep(step, node);
				}
				else if ( openNodes.Contains( node ) ) {
					// An open node is given a new parent only when reaching it through this step
					// is strictly cheaper. With unit costs, a node first reached at g 4 is updated
					// from a step whose g is 2.
					if ( gCosts[step] + 1 < gCosts[node] ) {
						RecordStep(step, node);
					}
				}
			}
			
			// An empty open set means no route exists. BuildPath then finds no parent chain back
			// to the origin and returns an empty list.
			if ( openNodes.Count <= 0 ) {
				break;
			}
		}
		
		return BuildPath();
	}
	
	private NavNode CheapestOpenStep () {
		NavNode cheapest = null;
		foreach ( NavNode node in openNodes ) {
			// On a tie the earlier node in list order is kept, since only a strictly lower f cost
			// replaces the current pick.
			if ( cheapest == null || fCosts[node] < fCosts[cheapest] ) {
				cheapest = node;
			}
		}
		return cheapest;
	}
	
	private void CloseStep ( NavNode step ) {
		openNodes.Remove(step);
		closedNodes.Add(step);
	}
	
	protected virtual List<NavNode> AdjacentNodes ( NavNode startnode ) {
		List<NavNode> adjacentNodes = startnode.GetAdjacentNodes();
		List<NavNode> returnNodes = new List<NavNode>();
		foreach ( NavNode node in adjacentNodes ) {
			if ( AvailableNodes.Contains( node ) ) {
				returnNodes.Add(node);
			}
		}
		return returnNodes;
	}

	protected virtual void RecordStep ( NavNode from, NavNode to ) {
		// A node that is already recorded has its entries overwritten, so its costs always follow
		// its latest parent.
		if ( parentNodes.ContainsKey(to) ) {
			parentNodes[to] = from;
			gCosts[to] = gCosts[from] + 1;
			hCosts[to] = to.DistanceTo(Destination);
			fCosts[to] = gCosts[to] + hCosts[to];
		}
		else {
			parentNodes.Add(to, from);
			gCosts.Add(to, gCosts[from] + 1);
			hCosts.Add(to, to.DistanceTo(Destination));
			fCosts.Add(to, gCosts[to] + hCosts[to]);
		}
	}
	
	/// <summary>
	/// Walks parent links back from the destination and stops at the origin, a null parent, or a
	/// missing entry. The origin is left out, so the first element is the first move. When the goal
	/// was not reached, the path is empty.
	/// </summary>
	protected virtual List<NavNode> BuildPath () {
		List<NavNode> path = new List<NavNode>();
		NavNode step = Destination;
		while ( step != Origin ) {
			path.Add(step);
			if ( parentNodes.ContainsKey(step) ) {
				if ( parentNodes[step] == null ) {
					break;
				}
				step = parentNodes[step];
			}
			else {
				break;
			}
		}
		if ( step != Origin ) path.Clear();
		path.Reverse();
		return path;
	}
	
	
}
