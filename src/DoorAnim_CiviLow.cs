/*
 * Extends the two-panel sliding door with a lock hinge that turns about its local z axis from 0 to
 * 270 degrees over the first LockHingeFinishPercentage of the curved progress, then holds at 270;
 * with the default 0.5, a progress of 0.25 gives 135 degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorAnim_CiviLow : DoorAnim_TrekStyle
{
	public Transform LockHinge;

	public float LockHingeFinishPercentage;

	public DoorAnim_CiviLow()
	{
		LockHingeFinishPercentage = 0.5f;
	}

	protected override void Animate(float lerp)
	{
		base.Animate(lerp);
		float hingeLerp = Mathf.Clamp01(lerp / LockHingeFinishPercentage);
		float angle = hingeLerp * 270f;
		Quaternion localRotation = LockHinge.transform.localRotation;
		Vector3 eulerAngles = localRotation.eulerAngles;
		eulerAngles.z = angle;
		localRotation.eulerAngles = eulerAngles;
		LockHinge.transform.localRotation = localRotation;
	}
}
