// Stand-in for the engine's small enums (UnityEngine): SendMessageOptions, HideFlags, Space, cursor, render, quality, platform and log kinds.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
		DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
	}

	public enum Space { World = 0, Self = 1 }

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	/// <summary>
	/// Only desktop player and editor platforms are defined here, with Unity's numbers. Unity's
	/// other platforms have no member.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
