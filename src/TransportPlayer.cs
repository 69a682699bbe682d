/*
 * Teleports the player to a fixed nav node and facing when this object is clicked within range,
 * and shows a custom cursor while it is hovered in range. Range is the distance from this object
 * to the player's current nav node.
 */
using UnityEngine;
using UnityScript.Lang;
using System;

[Serializable]
public class TransportPlayer : MonoBehaviour {

	public Vector3 targetCoords;
	public Vector3 targetFacing;
	public float interactionRange;
	private NavNode _containingNode;
	public bool isBeingUsed;
	public PlayerControl playerControl;
	public Texture2D cursorTexture;
	public CursorMode cursorMode;
	public Vector2 hotSpot;

	public virtual void OnMouseOver(){
		if (!playerControl) playerControl = PlayerControl.GetInstance();
		// Measured to the player's current nav node rather than the player model. With the default
		// range of 150, a node 200 units away resets the cursor instead.
		float dist = Vector3.Distance(transform.position, PlayerControl.GetCurrentNavNode().transform.position);
		if (dist > interactionRange) {
			this.OnMouseExit();
		} else {
			Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
		}
	}

	public virtual void OnMouseExit(){
		Cursor.SetCursor(null, Vector2.zero, cursorMode);
	}

	/// <summary>
	/// A click in range runs DoInteraction once, unless the player is locked, the component is
	/// disabled or it is already in use.
	/// </summary>
	public virtual void OnMouseDown(){
		if (!playerControl) playerControl = PlayerControl.GetInstance();
		float dist = Vector3.Distance(transform.position, PlayerControl.GetCurrentNavNode().transform.position);
		if (dist > interactionRange) {
			return;
		}
		if (!PlayerControl.IsLocked()) {
			if (!base.enabled) {
				return;
			}
			if (this.isBeingUsed == true) {
				return;
			}
			this.isBeingUsed = true;
			this.DoInteraction();
		}
	}

	public virtual void DoInteraction(){
		// Snaps to the node nearest targetCoords, so the player lands on that node and not exactly
		// on the coordinates.
		NavNode nextNode = Cartographer.FindNearestNodeTo(targetCoords);
		playerControl.Mover.SetCurrentNode(nextNode);
		playerControl.transform.localEulerAngles = targetFacing;
		MapOccluder.CheckOcclusion();
		// Cleared in the same call because the move is immediate, so isBeingUsed only blocks
		// re-entry while this method runs.
		isBeingUsed = false;
	}

	public virtual void Main(){
	}

	public TransportPlayer() {
		this.targetCoords = new Vector3(0f, 0f, 0f);
		this.targetFacing = new Vector3(0f, 0f, 0f);
		this.interactionRange = 150f;
		this.cursorMode = CursorMode.Auto;
		this.hotSpot = Vector2.zero;
	}

}
