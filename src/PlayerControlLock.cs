/*
 * Lock always locks player control; Unlock releases it only outside combat and event game states.
 */
using UnityEngine;

public class PlayerControlLock : MonoBehaviour
{
	public virtual void Lock()
	{
		PlayerControl.SetIsLocked(true);
	}
	public virtual void Unlock()
	{
		string gameState = PlayerControl.GetInstance().GetGameState();
		if (gameState == "combat") return;
		if (gameState == "event") return;
		PlayerControl.SetIsLocked(false);
	}
}
