/*
 * Sends override text for a named speaker to the hub, and skips the call when either string is
 * empty.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetVendorText : EventEffect {
	
	public string who;
	public string setTo;
	
	public EventEffect_SetVendorText(){
		who = string.Empty;
		setTo = string.Empty;
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( who != string.Empty && setTo != string.Empty ) HubControl.GetInstance().SetOverrideText( who, setTo );
	}
	
}
