/*
 * Runs a door's open or close motion as a progress value from 0 to 1 that Update advances, shapes
 * through Curve and hands to Animate, which subclasses override to move their parts. The component
 * disables itself in Awake and after each finished motion, so Update runs only between Open or
 * Close and the end. A timed motion that ends calls the sibling Door's OpenComplete or
 * CloseComplete. InstantOpen and InstantClose jump to the end pose without calling the Door.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Door))]
public class DoorAnimator : MonoBehaviour
{
	[Serializable]
	public enum DoorAnimatorState
	{
		Open,
		Closed,
		Opening,
		Closing
	}

	public float Duration;

	public AnimationCurve Curve;

	protected DoorAnimatorState _state;

	private float _lerp;

	public DoorAnimator()
	{
		Duration = 1f;
		// The default curve is a straight line from (0,0) to (1,1), because both inner tangents
		// are 1.
		Curve = new AnimationCurve(new Keyframe[2]
		{
			new Keyframe(0f, 0f, 0f, 1f),
			new Keyframe(1f, 1f, 1f, 0f)
		});
		_state = DoorAnimatorState.Closed;
	}

	public virtual void Open()
	{
		_state = DoorAnimatorState.Opening;
		enabled = true;
	}

	public virtual void Close()
	{
		_state = DoorAnimatorState.Closing;
		enabled = true;
	}

	public virtual void InstantOpen()
	{
		_lerp = 1f;
		Animate(ApplyCurve(_lerp));
		FinishOpen();
	}

	public virtual void InstantClose()
	{
		_lerp = 0f;
		Animate(ApplyCurve(_lerp));
		FinishClose();
	}

	protected virtual void InitializeClosedPositions()
	{
	}

	protected virtual void Animate(float lerp)
	{
	}

	public virtual void Awake()
	{
		InitializeClosedPositions();
		enabled = false;
	}

	public virtual void Update()
	{
		if (_state == DoorAnimatorState.Opening)
		{
			// With Duration 1 at 60 frames per second, progress grows by about 0.0167 per frame,
			// so a full open takes about 60 frames.
			_lerp += Time.deltaTime / Duration;
			_lerp = Mathf.Clamp01(_lerp);
			// This runs only when fully open, so OpenComplete fires once, and before
			// FinishOpen.
			if (_lerp >= 1f)
			{
				gameObject.GetComponent<Door>().OpenComplete();
			}
			if (_lerp == 1f)
			{
				FinishOpen();
			}
		}
		else if (_state == DoorAnimatorState.Closing)
		{
			_lerp -= Time.deltaTime / Duration;
			_lerp = Mathf.Clamp01(_lerp);
			if (_lerp <= 0f)
			{
				gameObject.GetComponent<Door>().CloseComplete();
			}
			if (_lerp == 0f)
			{
				FinishClose();
			}
		}
		Animate(ApplyCurve(_lerp));
	}

	private float ApplyCurve(float lerp)
	{
		return Curve.Evaluate(lerp);
	}

	private void FinishOpen()
	{
		_state = DoorAnimatorState.Open;
		enabled = false;
	}

	private void FinishClose()
	{
		_state = DoorAnimatorState.Closed;
		enabled = false;
	}
}
