/*
 * Removes one entry from the Storyteller's string array, either by index or by matching text; the
 * two SM_ setters let a message choose which.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_ST_RemoveFromStringArray : EventEffect {
	
	public int stringByIndex;
	public string stringToRemove;
	
	public EventEffect_ST_RemoveFromStringArray(){
		stringByIndex = -1;
	}
	
	public override void TriggerEffect( EventClass caller ){
		Storyteller st = Storyteller.GetInstance();
		// The index path runs only for values above zero, so index 0 and the default -1 fall
		// through to removal by text.
		if( stringByIndex > 0 ) st.RemoveFrom_StringArray( stringByIndex );
		else if( !string.IsNullOrEmpty( stringToRemove ) ) st.RemoveFrom_StringArray( stringToRemove ); 
	}
	
	public virtual void SM_SetStringToRemove( string @string ){ stringToRemove = @string; }
	public virtual void SM_SetStringToRemove( int index ){ stringByIndex = index;  }
	
}
