/*
 * Moves an elevator platform and its navigation node from StartTransform to TargetTransform,
 * optionally carrying the player along, and rebuilds the node's links at the destination.
 * StartElevator finds the nodes nearest the locator transforms and caches them, clears the
 * elevator node's links, locks player movement and sets doUpdate. Update then advances lerp every
 * frame until it reaches 1, then snaps everything to the target, relinks the node, unlocks the
 * player and activates ActivateOnComplete. StartElevatorFromSave skips the ride and puts the
 * platform and node straight at the target. Serialize records the object's name and world position
 * as ElevatorData.
 */
using System;
using UnityEngine;

/*
 *	Used for Savepoints
 */
[System.Serializable]
public class ElevatorData
{
	/// <summary>
	/// Savepoint record filled by Serialize: the GameObject's name and its world position split
	/// into three floats.
	/// </summary>
	public string objectName;
	public float x;
	public float y;
	public float z;
}

[System.Serializable]
public class Elevator : MonoBehaviour {
	private PlayerControl pc;
	
	public Transform StartTransform;
	public Transform TargetTransform;
	public float moveSpeed = 1f;
	public GameObject elevatorObject;
	
	public Transform ElevatorNodeLocator;
	private NavNode ElevatorNode;
	public Transform StartNodeLocator;
	private NavNode StartNode;
	public Transform ConnectNodeLocator;
	private NavNode ConnectNode;
	
	/// <summary>
	/// Set by StartElevator and cleared when the ride ends; Update does nothing while it is false.
	/// </summary>
	private bool doUpdate;
	/// <summary>
	/// Travel fraction from 0 to 1, grown by Time.deltaTime * moveSpeed each frame; with moveSpeed
	/// 0.5 the ride takes about two seconds.
	/// </summary>
	private float lerp;
	
	public bool movePlayer=true;
	
	public GameObject ActivateOnComplete;
	
	// cache
	private Vector3 cache_elevatorPos = new Vector3(0,0,0);
	private Vector3 cache_startPos = new Vector3(0,0,0);
	private Vector3 cache_connectPos = new Vector3(0,0,0);
	public bool breakLinksOnStart=false;
	
	
	public virtual object Serialize()
	{
		ElevatorData data = new ElevatorData();
		
		data.objectName = gameObject.name;
		data.x = gameObject.transform.position.x;
		data.y = gameObject.transform.position.y;
		data.z = gameObject.transform.position.z;
		return data;
	}
	
	public virtual void StartElevatorFromSave()
	{

		
		Debug.Log (this + " was triggered from save");
		
		Game.GetMap().RegisterComponent(this, "Elevator");
		
		// Node lookups happen only on the first call; later calls reuse the cached nodes.
		if (!ElevatorNode)
		{
			ElevatorNode = Game.GetMap().FindNearestNodeTo(ElevatorNodeLocator.position);
			
			cache_elevatorPos = ElevatorNode.transform.position;
		}
		
		
		if (!StartNode)
		{
			StartNode = Game.GetMap().FindNearestNodeTo(StartNodeLocator.position);
			cache_startPos = StartNode.transform.position;
		}

		if (breakLinksOnStart)
		{
			// Each linked neighbour drops its own link back to the elevator node, so no node keeps
			// pointing at it once it moves.
			foreach (NavNode n in ElevatorNode.GetLinks())
			{
				if ((n))
					n.ClearLinkTo(ElevatorNode);
			}
		}
		// Links are cleared before the node moves and rebuilt by FindLinks at the new position.
		ElevatorNode.ClearLinks();
		elevatorObject.transform.position = TargetTransform.position;
		ElevatorNode.transform.position = TargetTransform.position;
		
		ElevatorNode.FindLinks();
		
		if ((ActivateOnComplete))
			ActivateOnComplete.SetActive(true);
	}
	
	public virtual void StartElevator()
	{
		
		
		Game.GetMap().RegisterComponent(this, "Elevator");
		if (!(pc)) pc = PlayerControl.GetInstance();
		
		if (!ElevatorNode)
		{
			ElevatorNode = Game.GetMap().FindNearestNodeTo(ElevatorNodeLocator.position);
			
			cache_elevatorPos = ElevatorNode.transform.position;

		}
		if (breakLinksOnStart)
		{
			foreach (NavNode n in ElevatorNode.GetLinks())
			{
				if ((n))
					n.ClearLinkTo(ElevatorNode);
			}
		}
		
		if (!StartNode)
		{
			StartNode = Game.GetMap().FindNearestNodeTo(StartNodeLocator.position);
			cache_startPos = StartNode.transform.position;
		}
		
		// Without a player instance the ride never starts: doUpdate stays false and the elevator
		// node keeps its links.
		if ((pc))
		{
			ElevatorNode.ClearLinks();
			pc.LockMovement(true);
			
			doUpdate = true;
			lerp = 0;
		}
		
		
	}
	
	public virtual void Update()
	{

		if (doUpdate)
		{
			lerp += Time.deltaTime * moveSpeed;
			elevatorObject.transform.position = Vector3.Lerp(StartTransform.position, TargetTransform.position, lerp);
			// The node is moved along with the platform, so paths computed after arrival use the
			// new location.
			ElevatorNode.transform.position = Vector3.Lerp(StartTransform.position, TargetTransform.position, lerp);
			
			// The player follows the same point, raised by playerYOffset so it stands on the
			// platform rather than at its origin.
			if (movePlayer)
				pc.transform.position = Vector3.Lerp(StartTransform.position, TargetTransform.position, lerp) + pc.playerYOffset;
			
			// END CONDITION
			if (lerp >= 1)
			{
				lerp = 0;
				doUpdate = false;

				// Exact final placement; relinking, unlocking movement and activation happen only
				// in this branch, once per ride.
				elevatorObject.transform.position = TargetTransform.position;
				ElevatorNode.transform.position = TargetTransform.position;
				
				if (movePlayer)
					pc.transform.position = TargetTransform.position + pc.playerYOffset;
				
				ElevatorNode.FindLinks();
				pc.LockMovement(false);
				
				if ((ActivateOnComplete))
					ActivateOnComplete.SetActive(true);
				
			}
		}
	}
	
}
