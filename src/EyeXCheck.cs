using System;
using Tobii.Gaming;

/// <summary>
/// Eye-tracking switches. Tracking counts as in use while the tracker delivers a valid gaze point;
/// the lock keeps gaze-driven panels (the minimap) still while a screen such as the debrief is
/// up.
/// </summary>
public static class EyeXCheck
{
	[NonSerialized] private static bool eyeXLock = false;

	public static bool UsingEyeTracking()
	{
		return TobiiAPI.GetGazePoint().IsValid;
	}

	public static void SetEyeXLock(bool locked)
	{
		eyeXLock = locked;
	}

	public static bool GetEyeXLock()
	{
		return eyeXLock;
	}
}
