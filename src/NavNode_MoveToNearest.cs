/*
 * Snaps the object onto myNode, or onto the node nearest its position plus positionOffset, then
 * removes this component.
 */
using UnityEngine;

public class NavNode_MoveToNearest : MonoBehaviour
{
	public NavNode myNode;
	public Vector3 positionOffset = new Vector3(0,0,0);

	public virtual void Start()
	{
		if ( !myNode )
		{
			myNode = Game.GetMap().FindNearestNodeTo( transform.position + positionOffset );
		}
		if ( myNode )
			transform.position = myNode.transform.position;

		Destroy( this );
	}
}
