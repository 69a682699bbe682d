/*
 * Sets up a debug test room. At Start it spawns a configured event at a marker and adds one button
 * per battle room. UI calls start a hacking test or show the chosen battle room. GetInstance finds
 * a scene instance once and caches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class DEBUG_TestChamberEvent : UnityEngine.MonoBehaviour
{
	public GameObject	testEvent	;
	public EventTrigger	loc	;
	private GameObject			e	;
	public List<GameObject>		battlerooms	;
	public Button			battleroomBtn	;
	public Transform		battleroomContainer	;
	public Text			battleroomText	;
	public Toggle			battleroomToggleRandom	;
	public InputField			hackNodeSecLevel	;

	[NonSerialized()]
	private static DEBUG_TestChamberEvent _instance	;

	public DEBUG_TestChamberEvent()
	{
		battlerooms	= new List<GameObject>();
	}

	public virtual void BTN_TestHack()
	{
		var	secLevel	= 1;
		if ( hackNodeSecLevel.text != string.Empty )
		{
			secLevel	= int.Parse( hackNodeSecLevel.text );
			// Empty text keeps security level 1. Any other text must parse as an integer and is
			// clamped to 1..5, so 9 becomes 5.
			secLevel	= Mathf.Clamp( secLevel, 1, 5 );
		}
		HackingControl.GetInstance().InitTestHack( secLevel );
	}

	public virtual void Start()
	{
		if ( (bool)testEvent && (bool)loc )
		{
			SpawnEvent();
		}
		foreach ( object item in battlerooms )
		{
			var	go	= ( (GameObject)item );
			if ( (bool)go )
			{
				// Each button shows the room's name and passes the room to its DEBUG_MapRelay,
				// which the button prefab must carry.
				Button	button	= UnityEngine.Object.Instantiate( battleroomBtn );
				button.transform.SetParent( battleroomContainer );
				Text	text	= button.GetComponentInChildren<UnityEngine.UI.Text>();
				if ( (bool)text )
				{
					 text.text	= go.name;
				}
				button.GetComponent<DEBUG_MapRelay>().reference	= go;
				button.transform.localScale	= Vector3.one;
			}
		}
	}

	public virtual void BattleroomSet( string s )
	{
		if ( (bool)battleroomText )
		{
			battleroomText.text	= RuntimeServices.op_Addition( "BATTLE ROOM SET TO\n", s );
		}
		if ( (bool)battleroomToggleRandom )
		{
			 // Picking a room by hand turns off the random battle room toggle.
			 battleroomToggleRandom.isOn	= false;
		}
	}

	private void SpawnEvent()
	{
		e	= UnityEngine.Object.Instantiate( testEvent );
		if ( !e )
		{
			return;
		}
		EventTrigger	et	= e.GetComponent<EventTrigger>();
		EventTrigger_WalkOver	newTrigger	= e.GetComponent<EventTrigger_WalkOver>();
		// An existing walk-over trigger is reused; otherwise one is added. It copies the event and
		// NPCs from an EventTrigger if one is present, or else takes the EventClass on the first
		// child, which must exist. The trigger is then made repeatable and moved to loc.
		if ( !newTrigger )
		{
			 newTrigger	= e.AddComponent<EventTrigger_WalkOver>();
		}
		if ( (bool)et )
		{
			 newTrigger.TriggeredEvent	= et.TriggeredEvent;
			 newTrigger.npcArray	= et.npcArray;
		}
		else
		{
			 newTrigger.TriggeredEvent	= e.transform.GetChild( 0 ).gameObject.GetComponent<EventClass>();
			 newTrigger.TriggeredEvent.isRepeatable	= true;
		}
		 newTrigger.CanRepeat	= true;
		newTrigger.transform.position	= loc.transform.position;
		newTrigger.Init();
	}

	public static DEBUG_TestChamberEvent GetInstance()
	{
		if ( _instance == null )
		{
			DEBUG_TestChamberEvent._instance	= ( (DEBUG_TestChamberEvent)UnityEngine.Object.FindObjectOfType( typeof( DEBUG_TestChamberEvent ) ) );
		}
		return _instance;
	}
}
