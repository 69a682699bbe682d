/*
 * Counts an integer up from CurrentValue to Target at Rate units per second. Reset sets both ends,
 * Go enables the component so Update runs, and Update disables it again once the target is
 * reached.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UI_Countup : MonoBehaviour
{
	public int CurrentValue;

	public int Target;

	public float Rate = 100f;

	public bool AddCommas = true;

	private float _floatValue;

	public virtual void Reset(int current, int target)
	{
		CurrentValue = current;
		_floatValue = UnityBuiltins.parseFloat(current);
		Target = target;
	}

	public virtual void Go()
	{
		enabled = true;
	}

	public virtual void Stop()
	{
		enabled = false;
	}

	public virtual void Update()
	{
		// Counts only upward; if the current value is at or above Target, the next frame stops it.
		if (CurrentValue < Target)
		{
			// Accumulates in a float so fractional steps carry over. At Rate 100 and 60 fps, each
			// frame adds about 1.67.
			_floatValue += Time.deltaTime * Rate;
			// The clamp keeps the value from passing Target on a long frame, so the last frame
			// lands on Target exactly.
			_floatValue = Mathf.Clamp(_floatValue, CurrentValue, Target);
			CurrentValue = (int)Mathf.Floor(_floatValue);
		}
		else
		{
			Stop();
		}
	}
}
