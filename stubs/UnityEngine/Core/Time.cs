// Stand-in for the engine's Time (UnityEngine): frame times advanced by EngineHost.Frame; realtimeSinceStartup is the wall clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static float s_timeScale = 1f;

		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

		public static float unscaledTime { get; internal set; }

		internal static float unscaledDeltaTime { get; set; }

		internal static int frameCount { get; set; }

		internal static void Advance(float delta)
		{
			if (delta < 0f) delta = 0f;
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			// The delta is not capped in this stub, unlike Unity, which limits Time.deltaTime to
			// Time.maximumDeltaTime.
			deltaTime = delta * s_timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
