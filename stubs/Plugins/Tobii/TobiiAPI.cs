// Stand-in for the eye tracker API (Tobii.Gaming.TobiiAPI): no tracker is attached; the gaze point is invalid unless the host or a test sets one.
using UnityEngine;

namespace Tobii.Gaming
{
	public static class TobiiAPI
	{
		private static GazePoint gazePoint = GazePoint.Invalid;

		/// <summary>The camera the user looks through, as the game last set it.</summary>
		public static Camera CurrentUserViewPointCamera { get; private set; }

		public static GazePoint GetGazePoint()
		{
			return gazePoint;
		}

		public static void SetCurrentUserViewPointCamera(Camera camera)
		{
			CurrentUserViewPointCamera = camera;
		}

		/// <summary>Stand-in setter (host/tests): the user now looks at this screen position (pixels); the point is valid.</summary>
		public static void SetGazePoint(Vector2 screenPosition)
		{
			gazePoint = new GazePoint(screenPosition, true);
		}

		/// <summary>Stand-in setter (host/tests): no gaze point any more (the point read is invalid).</summary>
		public static void ClearGazePoint()
		{
			gazePoint = GazePoint.Invalid;
		}
	}
}
