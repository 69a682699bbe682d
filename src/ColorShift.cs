using System;
using UnityEngine;

/// <summary>
/// Shifts the colour of its lights and renderers toward the colour given to ShiftColorTo, reaching
/// it in 1 / shiftSpeed seconds.
/// </summary>
[Serializable]
public class ColorShift : MonoBehaviour
{
	public Light[] lights;
	public Renderer[] renderers;
	public float shiftSpeed = 1f;
	private Color fromColor = Color.white;
	private Color toColor = Color.white;
	private float lerp = 1f;

	public virtual void ShiftColorTo(Color c)
	{
		fromColor = CurrentColor();
		toColor = c;
		lerp = 0;
	}

	private Color CurrentColor()
	{
		if (lights != null)
			foreach (Light l in lights)
				if (l) return l.color;
		if (renderers != null)
			foreach (Renderer r in renderers)
				if (r && r.material) return r.material.color;
		return toColor;
	}

	public virtual void Update()
	{
		if (lerp >= 1)
			return;
		lerp += Time.deltaTime * shiftSpeed;
		Color c = Color.Lerp(fromColor, toColor, lerp);
		if (lights != null)
			foreach (Light l in lights)
				if (l) l.color = c;
		if (renderers != null)
			foreach (Renderer r in renderers)
				if (r && r.material) r.material.color = c;
	}
}
