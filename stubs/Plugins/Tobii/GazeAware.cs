// Stand-in for the eye tracker's GazeAware component (Tobii.Gaming.GazeAware): whether the user looks at this object. Of
// the active GazeAware objects in front of the user's view camera (the one the game last set, else the main camera),
// the one whose position shows nearest the gaze point, within a tenth of the screen's height, has the focus.
using UnityEngine;

namespace Tobii.Gaming
{
	public class GazeAware : MonoBehaviour
	{
		public bool HasGazeFocus
		{
			get { return isActiveAndEnabled && Focused() == this; }
		}

		private static GazeAware Focused()
		{
			GazePoint gaze = TobiiAPI.GetGazePoint();
			Camera view = TobiiAPI.CurrentUserViewPointCamera;
			if (view == null || !view.isActiveAndEnabled) view = Camera.main;
			if (!gaze.IsValid || view == null) return null;
			GazeAware nearest = null;
			float best = Screen.height * 0.1f;
			foreach (GazeAware g in Object.FindObjectsOfType<GazeAware>())
			{
				if (!g.isActiveAndEnabled) continue;
				Vector3 p = view.WorldToScreenPoint(g.transform.position);
				if (p.z <= 0f) continue;
				float dx = p.x - gaze.Screen.x, dy = p.y - gaze.Screen.y;
				float d = Mathf.Sqrt(dx * dx + dy * dy);
				if (d < best)
				{
					best = d;
					nearest = g;
				}
			}
			return nearest;
		}
	}
}
