/*
 * Grows the object from a collapsed scale to its authored scale as the tween runs; only the axes
 * flagged TweenX, TweenY and TweenZ collapse to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_ScaleTween : UI_Tween
{
	public bool TweenX;

	public bool TweenY;

	public bool TweenZ;

	private Vector3 _fullScale;

	public UI_ScaleTween() : base()
	{
		TweenX = true;
		TweenY = true;
	}

	protected override void Animate(float lerp)
	{
		Vector3 closedScale = GetClosedScale();
		Vector3 fullScale = _fullScale;
		transform.localScale = Vector3.Lerp(closedScale, fullScale, lerp);
	}

	public override void Awake()
	{
		// The authored scale must be read before collapsing; for example, (2, 3, 1) with X and Y
		// flagged starts at (0, 0, 1) and reaches (1, 1.5, 1) at lerp 0.5.
		_fullScale = transform.localScale;
		transform.localScale = GetClosedScale();
		base.Awake();
	}

	private Vector3 GetClosedScale()
	{
		Vector3 fullScale = _fullScale;
		if (TweenX)
		{
			fullScale.x = 0;
		}
		if (TweenY)
		{
			fullScale.y = 0;
		}
		if (TweenZ)
		{
			fullScale.z = 0;
		}
		return fullScale;
	}
}
