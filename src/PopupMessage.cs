/*
 * Shows one toast message at a time and queues the rest. ShowMessage starts DoMessage when nothing
 * is showing and otherwise appends to MessageList. DoMessage shows the text, plays an optional UI
 * sound, hides it after 3.1 seconds, then calls CheckMessages, which passes the next queued
 * message back through ShowMessage. The typed helpers build the texts and follow the toggles
 * loaded by UpdatePlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class PopupMessage : MonoBehaviour
{
	public Canvas myCanvas;
	public GameObject Message;
	public Text MessageText;
	public List<MessageObject> MessageList = new List<MessageObject>();

	public bool showing;
	bool SHOW_LootMessage = true;
	bool SHOW_RepMessage = true;
	bool SHOW_XpMessage = true;
	bool SHOW_DiscoverFaction = true;

	MusicPlayer MP;

	[System.NonSerialized]
	static PopupMessage _instance;

	public virtual void SetIsHacking( bool hacking )
	{
		bool isHacking = true;

		// While hacking, the popup canvas is raised to sorting order 3, otherwise 2, and higher
		// orders draw on top.
		if ( hacking == isHacking )
			myCanvas.sortingOrder = 3;
		else
			myCanvas.sortingOrder = 2;
	}

	public virtual void Start()
	{
		_instance = this;
		showing = false;
		Message.gameObject.SetActive( false );

		UpdatePlayerPrefs();
	}

	public virtual void OnEnable()
	{
		_instance = this;
		Message.gameObject.SetActive( false );
		// Deactivating the object stops running coroutines, so showing is reset here and the queue
		// is restarted. Without this, a popup cut off mid-display would leave showing true, and
		// every later message would only queue.
		showing = false;
		CheckMessages();
	}

	public virtual void UpdatePlayerPrefs()
	{
		// A missing key defaults to 1, so each message type is shown until the player stores 0.
		if ( !PlayerPrefs.HasKey( "PREF_SHOW_LootMessage" ) )
			PlayerPrefs.SetInt( "PREF_SHOW_LootMessage", 1 );
		if ( PlayerPrefs.GetInt( "PREF_SHOW_LootMessage" ) != 0 )
			SHOW_LootMessage = true;
		else
			SHOW_LootMessage = false;

		if ( !PlayerPrefs.HasKey( "PREF_SHOW_RepMessage" ) )
			PlayerPrefs.SetInt( "PREF_SHOW_RepMessage", 1 );
		if ( PlayerPrefs.GetInt( "PREF_SHOW_RepMessage" ) != 0 )
			SHOW_RepMessage = true;
		else
			SHOW_RepMessage = false;

		if ( !PlayerPrefs.HasKey( "PREF_SHOW_XpMessage" ) )
			PlayerPrefs.SetInt( "PREF_SHOW_XpMessage", 1 );
		if ( PlayerPrefs.GetInt( "PREF_SHOW_XpMessage" ) != 0 )
			SHOW_XpMessage = true;
		else
			SHOW_XpMessage = false;
	}

	public virtual void ShowMessage( string m )
	{
		ShowMessage( m, string.Empty );
	}

	public virtual void ShowMessage( string m, string sound )
	{
		// make a new message and add it to the queue
		var newM = new MessageObject();
		newM.message = m;
		newM.sound = sound;

		// While a message is up, new ones wait in MessageList in the order they arrive.
		if ( showing )
		{
			// add to list
			MessageList.Add( newM );
		} else {
			showing = true;
			StartCoroutine( DoMessage( newM ) );
		}
	}

	public virtual void ShowMessage_Map()
	{
		ShowMessage( "Your map has been updated!" );
	}

	public virtual void ShowMessage_DiscoverFaction( Faction f )
	{
		if ( f && SHOW_DiscoverFaction )
			ShowMessage( "You have met " + f.GetDisplayName() );
	}

	public virtual void ShowMessage_Ding( PlayerCharacter c, int lvl )
	{
		if ( c && lvl > 1 && SHOW_XpMessage )
			ShowMessage( c.GetName() + " leveled up!", "event:/ui/victory_levelup" );
	}

	public virtual void ShowMessage_Currency( InventoryItem i )
	{
		if ( i )
			ShowMessage( "You collected 1 " + i.GetDisplayName() );
	}

	public virtual void ShowMessage_Credits( int i )
	{
		// Zero falls to the red form with no plus sign, giving "0 credits".
		if ( i > 0 )
			ShowMessage( "<color=#35d05d>+" + i + " credits</color>" );
		else
			ShowMessage( "<color=#d03535>" + i + " credits</color>" );
	}

	public virtual void ShowMessage_CurrencySpend( int i, string curr )
	{
		if ( i > 0 )
			ShowMessage( "<color=#35d05d>+" + i + " " + curr + "</color>" );
		else
			ShowMessage( "<color=#d03535>" + i + " " + curr + "</color>" );
	}

	public virtual void ShowMessage_Xp( PlayerCharacter c, int xp )
	{
		if ( c && xp > 0 && SHOW_XpMessage )
			ShowMessage( c.GetName() + " gains " + xp + " xp" );
	}

	public virtual void ShowMessage_Loot( InventoryItem i )
	{
		StartCoroutine( DelayLootMessage( i ) );
	}

	IEnumerator DelayLootMessage( InventoryItem i )
	{
		// Waits one frame, so the item is checked and its text built on the next frame rather than
		// at the call.
		yield return null;

		if ( i && SHOW_LootMessage )
			if ( !i.GetIsCrated() )
				ShowMessage( "Looted " + i.DisplayName );
			else
				ShowMessage( "Looted " + i.crateText );
	}

	public virtual void ShowMessage_Secret()
	{
		ShowMessage( "<color=#feaf35>SECRET DISCOVERED!</color>", "event:/env/general/secret_discovered" );
	}

	public virtual void ShowMessage_Rep( Faction f, int amount )
	{
		if ( SHOW_RepMessage && f && f.Discovered )
			if ( amount > 0 )
				ShowMessage( "Reputation with " + f.GetDisplayName() + " increased", "event:/ui/reputation_up" );
			else if ( amount < 0 )
				ShowMessage( "Reputation with " + f.GetDisplayName() + " decreased", "event:/ui/reputation_down" );
	}

	public virtual void ShowMessage_Favor( Faction f, int amount )
	{
		if ( SHOW_RepMessage && f && f.Discovered )
			if ( amount > 0 )
				ShowMessage( "Favor with " + f.GetDisplayName() + " increased" );
			else if ( amount < 0 )
				ShowMessage( "Favor with " + f.GetDisplayName() + " decreased" );
	}

	// coroutine to show message and hide it after duration

	IEnumerator DoMessage( MessageObject m )
	{
		// set message
		Message.SetActive( true );
		MessageText.text = m.message;

		// Messages built without a sound carry string.Empty, which skips the music player lookup.
		if ( m.sound != string.Empty )
		{
			if ( !MP )
				MP = MusicPlayer.GetInstance();
			if ( MP )
				MP.PlayUiPreset( m.sound );
		}

		yield return new WaitForSeconds( 3.1f );
		Message.SetActive( false );
		// showing is cleared before CheckMessages, so the ShowMessage call it makes starts a new
		// coroutine instead of queueing the message again.
		showing = false;

		// check queue
		CheckMessages();
	}

	void CheckMessages()
	{
		// Only one queued message is taken per call, and the next one is taken when that message's
		// coroutine ends.
		if ( MessageList.Count > 0 )
		{
			ShowMessage( MessageList[0].message, MessageList[0].sound );
			MessageList.RemoveAt( 0 );
		}
	}

	public static PopupMessage GetInstance()
	{
		if ( _instance == null )
		{
			// Falls back to a scene search when Start or OnEnable has not yet set the instance,
			// and caches the result.
			_instance = (PopupMessage)FindObjectOfType( typeof( PopupMessage ) );
			if ( _instance == null )
			{
				Debug.LogError( "ErrorPanel.GetInstance(): No PopupMessage component found!  Make sure there's exactly one in the scene somewhere if it will be used!" );
			}
		}
		return _instance;
	}

	[Serializable]
	public class MessageObject
	{
		public string message;
		public string sound;

		public MessageObject()
		{
			message = string.Empty;
			sound = string.Empty;
		}
	}
}
