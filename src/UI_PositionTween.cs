/*
 * Moves the object from its starting local position by TweenDistance as the base tween's value
 * runs from 0 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_PositionTween : UI_Tween
{
	public Vector3 TweenDistance;

	private Vector3 _startPosition;

	public UI_PositionTween() : base()
	{
		TweenDistance = Vector3.zero;
	}

	public virtual void SetStartPosition(Vector3 pos)
	{
		_startPosition = pos;
	}

	protected override void Animate(float lerp)
	{
		Vector3 vector = Vector3.Lerp(_startPosition, _startPosition + TweenDistance, lerp);
		Vector3 delta = vector - transform.localPosition;
		// Example: start (10, 0, 0), distance (0, 50, 0) and lerp 0.5 give target (10, 25, 0); the
		// x and z deltas are zeroed, so only y changes and other code can still move x and z.
		if (TweenDistance.x == 0)
		{
			delta.x = 0;
		}
		if (TweenDistance.y == 0)
		{
			delta.y = 0;
		}
		if (TweenDistance.z == 0)
		{
			delta.z = 0;
		}
		transform.localPosition = transform.localPosition + delta;
	}

	public override void Awake()
	{
		_startPosition = transform.localPosition;
		base.Awake();
	}
}
