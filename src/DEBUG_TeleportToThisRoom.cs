/*
 * Setting teleport moves the player's mover to the navigation node nearest this object's Room and
 * then reruns map occlusion. The flag clears itself, so each set causes one teleport.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_TeleportToThisRoom : MonoBehaviour {

	public bool teleport = false;

	public Room room;
	public PlayerControl playerControl;

	// AWAKE
	public virtual void Awake() {
		room = this.gameObject.GetComponent<Room>();
	}

	// UPDATE
	public virtual void Update () {
		if (teleport == true)
		{
			teleport = false;

			// The Room lookup is retried here in case it was missing at Awake. Without a Room,
			// nothing moves.
			if (!room)
				room = this.gameObject.GetComponent<Room>();

			if(room)
			{

                if (playerControl == null)
                    playerControl = PlayerControl.GetInstance();

                NavNode startNode = Cartographer.FindNearestNodeTo(room.transform.position);

                playerControl.Mover.SetCurrentNode(startNode);

                // Occlusion is checked only after the current node is set, so the check runs
                // against the new position.
                MapOccluder.CheckOcclusion();
			}
		}	
	}
}
