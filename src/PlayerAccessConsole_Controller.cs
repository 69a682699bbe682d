using UnityEngine;

/// <summary>
/// The screen of an access console on an interactive prop. The prop (Objective_Shutdown) or its
/// event trigger (a finished one-time event) shuts the screen down; isQuestPAC marks consoles that
/// belong to a mission objective.
/// </summary>
[System.Serializable]
public class PlayerAccessConsole_Controller : MonoBehaviour
{
	public bool isQuestPAC;

	public virtual void SM_ShutdownScreen()
	{
		foreach (Renderer screen in GetComponentsInChildren<Renderer>())
			screen.enabled = false;
	}
}
