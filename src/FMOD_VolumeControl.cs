using System;
using UnityEngine;

/// <summary>
/// Sets the volume of the FMOD bus that carries the sound effects. Sounds created straight from
/// FMOD (abilities, props) set no volume of their own, so the effect volume option reaches them
/// here.
/// </summary>
public static class FMOD_VolumeControl
{
	public static string BusPath = "bus:/SFX";

	/// <summary>
	/// v runs from 0 (silent) to 1 (full).
	/// </summary>
	public static void SetVolume(float v)
	{
		FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus(BusPath);
		bus.setVolume(Mathf.Clamp01(v));
	}
}
