// Stand-in for the eye tracker's gaze point (Tobii.Gaming.GazePoint): a screen position with a validity flag.
using UnityEngine;

namespace Tobii.Gaming
{
	public struct GazePoint
	{
		private readonly Vector2 screen;
		private readonly bool valid;

		internal GazePoint(Vector2 screen, bool valid)
		{
			this.screen = screen;
			this.valid = valid;
		}

		internal static GazePoint Invalid
		{
			get { return new GazePoint(default(Vector2), false); }
		}

		public bool IsValid
		{
			get { return valid; }
		}

		/// <summary>The position on the screen in pixels.</summary>
		public Vector2 Screen
		{
			get { return screen; }
		}
	}
}
