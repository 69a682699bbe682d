/*
 * Coroutines that fade the scene fog in RenderSettings. updateFog switches fog on at zero density
 * if it is off, then blends colour and density from their current values to the targets. removeFog
 * eases density toward zero and turns fog off once it drops to 0.0001 or below. Both run a
 * per-frame loop, so they must be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class fogControl : MonoBehaviour
{
	public Color currentColor = new Color(1, 1, 1);
	
	
	/// <summary>
	/// Maps progress 0 to 1 onto a blend factor from 0 to 1.
	/// </summary>
	private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	private float currentDensity = 0.001f;
	
	
	
	public virtual IEnumerator updateFog (float duration,float density, Color fogColor)
	{
		if (!RenderSettings.fog)
		{
			RenderSettings.fogDensity = 0;
			RenderSettings.fog = true;
		}
		
		
		Debug.Log ("Color Lerp:");
		// Start values are captured once, so each frame blends from the same origin.
		currentDensity = RenderSettings.fogDensity;
		currentColor = RenderSettings.fogColor;
	    float t = 0;
	    while ( t <= 1f )
	    {
			RenderSettings.fogColor = Color.Lerp(currentColor, fogColor, curve.Evaluate(t));
	        RenderSettings.fogDensity =  Mathf.Lerp(currentDensity, density, curve.Evaluate(t));

	        // Each frame adds deltaTime/duration plus 0.01. With a duration of 2 at 60 fps that is
	        // about 0.0183 per frame, ending after about 55 frames, roughly 0.9 seconds.
	        t += Time.deltaTime / duration;
	        yield return null;
	        t+= 0.01f;
	    }
	}
	
	public virtual IEnumerator removeFog (float duration)
	{
		float t = 0;
		while (t <= 1f)
		{
			// Each frame blends from the current density rather than from a fixed start, so the
			// remaining fog shrinks step by step.
			RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, 0, curve.Evaluate(t));
			
			t += Time.deltaTime / duration;
			
			// Fog is switched off as soon as density is near zero, even if the loop keeps running.
			if (RenderSettings.fogDensity <= 0.0001f) RenderSettings.fog = false;
			yield return null;
			t += 0.01f;
		}
	}
	
}
