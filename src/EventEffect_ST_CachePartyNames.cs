/*
 * Appends the names of chosen party classes to the Storyteller's string array when the event
 * fires. Each of the eight flags gates one class, and a name is added only if the caller reports
 * that class in the party. The whole array is then printed to the log.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_ST_CachePartyNames : EventEffect {

	public bool cache_soldier;
	public bool cache_ninja;
	public bool cache_hacker;
	public bool cache_voidpsyker;
	public bool cache_forcepsyker;
	public bool cache_engineer;
	public bool cache_smuggler;
	public bool cache_prototype;
	
	/// <summary>
	/// Every class is on by default, so an effect left unedited caches all eight names.
	/// </summary>
	public EventEffect_ST_CachePartyNames(){
		cache_soldier = true;
		cache_ninja = true;
		cache_hacker = true;
		cache_voidpsyker = true;
		cache_forcepsyker = true;
		cache_engineer = true;
		cache_smuggler = true;
		cache_prototype = true;
	}

	public override void TriggerEffect( EventClass caller ){
		Storyteller st = Storyteller.GetInstance();
		// The class strings must match what REQ_DoesPartyContainClass and GetPartyMemberName
		// accept. The order of these checks sets the order of the names in the array, soldier
		// first and prototype last.
		if( cache_soldier ) if( caller.REQ_DoesPartyContainClass( "Soldier" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Soldier", false ) );
		if( cache_ninja ) if( caller.REQ_DoesPartyContainClass( "Cyberninja" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Cyberninja", false ) );
		if( cache_hacker ) if( caller.REQ_DoesPartyContainClass( "Hacker" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Hacker", false ) );
		if( cache_voidpsyker ) if( caller.REQ_DoesPartyContainClass( "VoidPsyker" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "VoidPsyker", false ) );
		if( cache_forcepsyker ) if( caller.REQ_DoesPartyContainClass( "ForcePsyker" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "ForcePsyker", false ) );
		if( cache_engineer ) if( caller.REQ_DoesPartyContainClass( "Engineer" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Engineer", false ) );
		if( cache_smuggler ) if( caller.REQ_DoesPartyContainClass( "Smuggler" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Smuggler", false ) );
		if( cache_prototype ) if( caller.REQ_DoesPartyContainClass( "Prototype" ) ) st.AddTo_StringArray( caller.GetPartyMemberName( "Prototype", false ) );
		// The array is fetched with a null argument, and each entry is written to the debug log
		// through MonoBehaviour.print.
		foreach( string s in st.Get_StringArray( null ) ) print( s );
	}
	
}
