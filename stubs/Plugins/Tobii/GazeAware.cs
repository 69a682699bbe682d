// Stand-in for the eye tracker's GazeAware component (Tobii.Gaming.GazeAware): whether the user looks at this object; false unless the host or a test sets it.
using UnityEngine;

namespace Tobii.Gaming
{
	public class GazeAware : MonoBehaviour
	{
		/// <summary>True while the user looks at this object; settable by the host or a test.</summary>
		public bool HasGazeFocus { get; set; }
	}
}
