/*
 * On Awake, parents this object under the combat manager's battle background camera when both
 * exist, keeping its local position, rotation and scale.
 */
using UnityEngine;

[System.Serializable]
public class AttachToBattleCam : MonoBehaviour {

	// Use this for initialization
	public virtual void Awake () {
	
		if(CombatManager.GetInstance() && CombatManager.GetInstance().GetBattleBgCam())
			transform.SetParent(CombatManager.GetInstance().GetBattleBgCam().transform,false);
	
	}
}
