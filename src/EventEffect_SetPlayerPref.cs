/*
 * Writes an integer PlayerPrefs value and saves it at once. An empty key or the -999 default marks
 * the effect as unset and skips the write.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetPlayerPref : EventEffect {
	

	public string key;
	public int setTo;
	
	public EventEffect_SetPlayerPref(){
		key = string.Empty;
		setTo = -999;
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( key != string.Empty && setTo != -999 ){
			PlayerPrefs.SetInt( key, setTo );
			PlayerPrefs.Save();
			// Setting FLAG_WirePrompt to 0 also asks the hub to show the wire prompt, when a hub
			// exists.
			if( key == "FLAG_WirePrompt" && setTo == 0 && HubControl.GetInstance() ) HubControl.GetInstance().ShowWirePrompt();
		}
	}
	
}
