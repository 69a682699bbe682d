/*
 * When a click is released over this object's collider, targetObject is set active to setTo, or
 * flipped when doToggle is on. With reqPlayerControlUnlocked, clicks are ignored while
 * PlayerControl reports it is locked.
 */
using UnityEngine;

[System.Serializable]
public class DEBUG_OnMouseDownSetActive : MonoBehaviour {
	
	public GameObject targetObject;
	public bool setTo=true;
	public bool doToggle=false;
	public string message="";
	
	public bool reqPlayerControlUnlocked = false;
	private PlayerControl pc;
	
	// ON MOUSE UP AS BUTTON
	public virtual void OnMouseUpAsButton () {
		if(reqPlayerControlUnlocked)
		{
			if(!pc) pc = PlayerControl.GetInstance();
			
			// If no PlayerControl instance is found, the lock is not checked and the click goes
			// through.
			if(pc && PlayerControl.IsLocked())
				return;
		}
		
		
		// Safety
		if(!targetObject)
			return;
		
		// Toggling reads activeInHierarchy, so a target hidden only by an inactive parent counts
		// as inactive and is set to true.
		if(doToggle)
			targetObject.SetActive(!targetObject.activeInHierarchy);
		else
			targetObject.SetActive(setTo);

	}//End OnMouseUpAsButton
}
