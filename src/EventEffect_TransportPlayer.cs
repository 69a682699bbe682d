/*
 * Moves the player to a map node, either at once or through a coroutine that waits travelTime
 * seconds between fading out and fading in. Both paths mark the player as being moved, resolve a
 * destination node, set it on the player's mover, optionally apply the stored facing, enable and
 * discover the node's room, enter the node and end the player's turn. They then clear the moving
 * flag and run the node's event check.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class EventEffect_TransportPlayer : EventEffect
{
    public NavNode targetNode;
    public GameObject targetGameObject;
    public Vector3 targetCoords;
    public Vector3 targetFacing;
    public bool useTargetFacing;
    /// <summary>
    /// Cached across calls and fetched from PlayerControl only while still null.
    /// </summary>
    private PlayerControl playerControl;
    
    public bool doFade;
    public float travelTime;
    
    public EventEffect_TransportPlayer ()
    {
        targetCoords = new Vector3(0, 0, 0);
        targetFacing = new Vector3(0, 0, 0);
        doFade = true;
        travelTime = 0.5f;
    }
    
    public override void TriggerEffect (EventClass caller)
    {
        // Zero or negative travel time takes the instant path; the default of 0.5 starts the
        // coroutine, which waits 0.5 seconds before moving and then fades in over 0.5 seconds.
        if (!(travelTime <= 0))
        {
            StartCoroutine(TransportPlayer());
        }
        else
        {
            TransportPlayer_Instant();
        }
    }
	
	private void TransportPlayer_Instant()
	{
        if (doFade)
            CameraFader.GetInstance().FadeOutInstant();
		var map = Game.GetMap();
		if (map)
        {
			if (playerControl == null)
			{
				playerControl = PlayerControl.GetInstance();
			}
			if (playerControl)
			{
				playerControl.SetIsBeingMoved(true);
			}
		}
		if (map)
        {
			if (playerControl == null)
			{
				playerControl = PlayerControl.GetInstance();
			}
			// A target object always overrides the other two sources; coordinates are used only
			// when no node is set. The resolved node stays in targetNode, so a later call without
			// a target object reuses it instead of searching from targetCoords again.
			if (!targetNode && !targetGameObject)
			{
				targetNode = map.FindNearestNodeTo(targetCoords);
			}
			if (targetGameObject)
			{
				targetNode = map.FindNearestNodeTo(targetGameObject.transform.position);
			}
			playerControl.Mover.SetCurrentNode(targetNode);
			if (useTargetFacing)
			{
				playerControl.LoadRotation(targetFacing.x, targetFacing.y);
			}
		}
        if (doFade)
		    CameraFader.GetInstance().FadeIn(travelTime);
		if (map)
        {
			targetNode.GetRoom().Enable();
			targetNode.GetRoom().Discover();
			targetNode.EnterNode(playerControl.Mover.GetCharacter());
			PlayerControl.GetInstance().PlayerTurnOver();
		}
		playerControl.SetIsBeingMoved(false);
		if (targetNode)
        {
			targetNode.EventCheck();
		}
	}
	
	private IEnumerator TransportPlayer()
    {
        if (doFade)
		    CameraFader.GetInstance().FadeOut(travelTime);
		var map = Game.GetMap();
		if (map)
        {
			if (playerControl == null)
			{
				playerControl = PlayerControl.GetInstance();
			}
			if (playerControl)
			{
				playerControl.SetIsBeingMoved(true);
			}
		}
		// The move waits here, so it happens only after the fade-out has had travelTime to run.
		yield return new WaitForSeconds(travelTime);
		if (map)
        {
			if (playerControl == null)
			{
				playerControl = PlayerControl.GetInstance();
			}
			if (!targetNode && !targetGameObject)
			{
				targetNode = map.FindNearestNodeTo(targetCoords);
			}
			if (targetGameObject)
			{
				targetNode = map.FindNearestNodeTo(targetGameObject.transform.position);
			}
			playerControl.Mover.SetCurrentNode(targetNode);
			if (useTargetFacing)
			{
				playerControl.LoadRotation(targetFacing.x, targetFacing.y);
			}
		}
        if (doFade)
            CameraFader.GetInstance().FadeIn(travelTime);
		if (map)
        {
			targetNode.GetRoom().Enable();
			targetNode.GetRoom().Discover();
			targetNode.EnterNode(playerControl.Mover.GetCharacter());
			PlayerControl.GetInstance().PlayerTurnOver();
		}
		playerControl.SetIsBeingMoved(false);
		if (targetNode)
        {
			targetNode.EventCheck();
		}
	}
}
