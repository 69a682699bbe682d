/*
 * Moves one panel, LeftDoor, from its closed local position toward negative x by OpenWidth as the
 * curved progress goes from 0 to 1. The closed position is captured once in Awake through
 * InitializeClosedPositions.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorAnim_SlidingDoor : DoorAnimator
{
	public float OpenWidth;

	public Transform LeftDoor;

	private Vector3 _leftDoorClosedPos;

	public DoorAnim_SlidingDoor()
	{
	}

	protected override void InitializeClosedPositions()
	{
		_leftDoorClosedPos = LeftDoor.transform.localPosition;
	}

	protected override void Animate(float lerp)
	{
		Vector3 localPosition = Vector3.Lerp(_leftDoorClosedPos, _leftDoorClosedPos - new Vector3(OpenWidth, 0f, 0f), lerp);
		LeftDoor.transform.localPosition = localPosition;
	}
}
