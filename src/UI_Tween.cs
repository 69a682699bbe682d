/*
 * Base tween that runs a 0-to-1 progress value through an AnimationCurve and passes the result to
 * Animate, which subclasses override. TweenOpen and TweenClosed set the direction and enable the
 * component. Update then steps progress by frame time over Duration, and CheckFinished disables
 * the component at the end, or restarts it when Loop is set.
 */
using System;
using UnityEngine;

[Serializable]
public partial class UI_Tween : MonoBehaviour
{
	[Serializable]
	private enum TweenState
	{
		Open = 0,
		Closed = 1,
		Opening = 2,
		Closing = 3
	}

	public float Duration;

	public AnimationCurve Curve;

	public bool ResetAfterOpen;

	public bool Loop;

	private float _lerp;

	private TweenState _state;

	public UI_Tween() : base()
	{
		Duration = 1f;
		Curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		_state = TweenState.Closed;
	}

	public virtual void TweenOpen()
	{
		_state = TweenState.Opening;
		enabled = true;
	}

	public virtual void TweenClosed()
	{
		_state = TweenState.Closing;
		enabled = true;
	}

	public virtual bool IsTweening()
	{
		bool result = false;
		if (_state == TweenState.Opening || _state == TweenState.Closing)
		{
			result = true;
		}
		return result;
	}

	public virtual void Reset()
	{
		_lerp = 0;
		_state = TweenState.Closed;
		Tween(0);
		CheckFinished();
	}

	protected virtual void Animate(float lerp)
	{
	}

	public virtual void Awake()
	{
		// With the initial Closed state and zero progress, this disables the component, so nothing
		// animates until TweenOpen is called.
		CheckFinished();
	}

	public virtual void Update()
	{
		// Example: Duration 0.5 at 60 frames per second adds about 0.033 per frame, so a full open
		// takes about 30 frames.
		float step = Time.deltaTime / Duration;
		if (_state == TweenState.Closing)
		{
			step *= -1;
		}
		Tween(step);
		CheckFinished();
	}

	private void Tween(float lerpDelta)
	{
		_lerp += lerpDelta;
		// Clamping lands the final step exactly on 1 or 0, which the equality checks in
		// CheckFinished rely on.
		_lerp = Mathf.Clamp01(_lerp);
		float lerp = ApplyCurve(_lerp);
		Animate(lerp);
	}

	private void CheckFinished()
	{
		if (_state == TweenState.Opening || _state == TweenState.Open)
		{
			if (_lerp == 1)
			{
				if (Loop)
				{
					// Reset ends in FinishClose, which disables the component; TweenOpen then
					// re-enables it, so the next loop starts from 0.
					Reset();
					TweenOpen();
				}
				else if (ResetAfterOpen)
				{
					Reset();
				}
				else
				{
					FinishOpen();
				}
			}
		}
		else if ((_state == TweenState.Closing || _state == TweenState.Closed) && _lerp == 0)
		{
			FinishClose();
		}
	}

	private void FinishOpen()
	{
		_state = TweenState.Open;
		enabled = false;
	}

	private void FinishClose()
	{
		_state = TweenState.Closed;
		enabled = false;
	}

	private float ApplyCurve(float lerp)
	{
		return Curve.Evaluate(lerp);
	}
}
