/*
 * Blocks the map node nearest this object by calling its EnterNode with null, and unblocks it with
 * ExitNode. Start finds the node, can strip its door, and blocks it by default. After that, SM_
 * calls, enabling, disabling and destroying toggle the block. Serialize and LoadFrom save and
 * restore isBlocking together with the object's name and position.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class NavNode_BlockerData
{
	public string objectName;
	public float x;
	public float y;
	public float z;
	public bool isBlocking;
}

public class NavNode_Blocker : MonoBehaviour
{
	NavNode nodeToBlock;

	public bool hideNodeOnMap;
	public bool blockOnStart = true;
	public bool removeDoor;
	public bool unblockOnDestroy = true;
	public bool unblockOnDisable;
	public bool blockOnEnable;

	public GameObject mapMarker;
	public bool isBlocking;

	public bool serialize;

	/// <summary>
	/// Registers the component for saving while it is constructed, if a map object already exists.
	/// </summary>
	public NavNode_Blocker()
	{
		if ( Game.GetMapFoo() )
			Game.GetMapFoo().RegisterComponent( this, "NavNode_Blocker" );
	}

	public virtual object Serialize()
	{
		NavNode_BlockerData nbd = new NavNode_BlockerData();
		nbd.objectName = this.gameObject.name;
		nbd.x = this.gameObject.transform.position.x;
		nbd.y = this.gameObject.transform.position.y;
		nbd.z = this.gameObject.transform.position.z;
		nbd.isBlocking = isBlocking;
		return nbd;
	}

	public virtual void LoadFrom( NavNode_BlockerData data )
	{
		if ( data != null )
		{
			if ( data.isBlocking )
			{
				// Block and Unblock are skipped when the state already matches, so loading never
				// enters or exits the node twice.
				if ( !isBlocking )
					Block();
				Debug.Log( this.gameObject + " loaded as blocking", this.gameObject );
			}
			else
			{
				if ( isBlocking )
					Unblock();
				Debug.Log( this.gameObject + " loaded as NOT BLOCKING", this.gameObject );
			}
		}
	}

	public virtual void Start()
	{
		// Block and Unblock do nothing while nodeToBlock is null. OnEnable, which runs before
		// Start, looks the node up only when blockOnEnable is set.
		nodeToBlock = Game.GetMap().FindNearestNodeTo( this.transform.position );
		if ( removeDoor && nodeToBlock )
		{
			nodeToBlock.DoorPrefab = null;
			nodeToBlock.SetDoor( null );
		}
		if ( blockOnStart )
		{
			Block();
			if ( hideNodeOnMap )
				nodeToBlock.useMiniMapTile = false;
		}
		if ( mapMarker )
			Destroy( mapMarker );
	}

	public virtual void SM_SetBlockNode( bool block )
	{
		if ( block )
			Block();
		else
			Unblock();
	}

	public virtual void OnDrawGizmos()
	{
		if ( !Application.isEditor )
			return;

		if ( isBlocking )
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere( this.transform.position, 25f );
		}
	}

	void Block()
	{
		if ( nodeToBlock )
		{
			nodeToBlock.EnterNode( null );
			// isBlocking changes only when a node exists, so it keeps in step with what was sent
			// to the node.
			isBlocking = true;
		}
	}

	void Unblock()
	{
		if ( nodeToBlock )
		{
			nodeToBlock.ExitNode( null );
			isBlocking = false;
		}
	}

	public virtual void SM_Block()
	{
		Block();
	}

	public virtual void SM_Unblock()
	{
		Unblock();
	}

	public virtual void OnDisable()
	{
		if ( unblockOnDisable )
			Unblock();
	}

	public virtual void OnEnable()
	{
		if ( blockOnEnable )
		{
			if ( !nodeToBlock )
				nodeToBlock = Game.GetMap().FindNearestNodeTo( this.transform.position );
			Block();
		}
	}

	public virtual void OnDestroy()
	{
		bool isSet = true;
		// Leaving a mission or quitting returns early, so the destruction is not logged and the
		// node is not unblocked.
		if ( typeof( Game ) != null && Game.IsLeavingMission == isSet )
			return;
		if ( typeof( Game ) != null && Game.IsQuitting == isSet )
			return;

		if ( typeof( Game ) != null && Game.GetMap() )
			Game.GetMap().LogDestruction( this.gameObject, this );

		if ( unblockOnDestroy && nodeToBlock )
			Unblock();
	}
}
