/*
 * Slides two panels apart along their local x axis as the curved progress goes from 0 to 1, from
 * the closed positions recorded in Awake: LeftDoor moves by -OpenWidth and RightDoor by
 * +OpenWidth. With OpenWidth 1, a progress of 0.5 puts each panel 0.5 units from its closed spot.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorAnim_TrekStyle : DoorAnimator
{
	public float OpenWidth;

	public Transform LeftDoor;

	public Transform RightDoor;

	private Vector3 _leftDoorClosedPos;

	private Vector3 _rightDoorClosedPos;

	public DoorAnim_TrekStyle()
	{
	}

	protected override void InitializeClosedPositions()
	{
		_leftDoorClosedPos = LeftDoor.transform.localPosition;
		_rightDoorClosedPos = RightDoor.transform.localPosition;
	}

	protected override void Animate(float lerp)
	{
		Vector3 localPosition = Vector3.Lerp(_leftDoorClosedPos, _leftDoorClosedPos - new Vector3(OpenWidth, 0f, 0f), lerp);
		LeftDoor.transform.localPosition = localPosition;
		Vector3 localPosition2 = Vector3.Lerp(_rightDoorClosedPos, _rightDoorClosedPos + new Vector3(OpenWidth, 0f, 0f), lerp);
		RightDoor.transform.localPosition = localPosition2;
	}
}
