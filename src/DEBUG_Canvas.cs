/*
 * Shows text on an on-screen debug canvas and, when logExceptions is set, copies exceptions from
 * Unity's log into it. Every member works through GetInstance, which finds a DEBUG_Canvas in the
 * scene once and caches it statically. Calls therefore act on that cached instance, which need not
 * be the object they were called on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class DEBUG_Canvas : UnityEngine.MonoBehaviour
{
	public bool			logExceptions	;
	public Text			text			;
	public GameObject	canvas			;

	[NonSerialized()]
	private static DEBUG_Canvas _instance	;

	public DEBUG_Canvas()
	{
	}

	public virtual void Clear()
	{
		GetInstance().text.text	= string.Empty;
	}

	public virtual void Show()
	{
		GetInstance().canvas.SetActive( true );
	}

	public virtual void Close()
	{
		GetInstance().canvas.SetActive( false );
	}

	public static void Log( string @string )
	{
		GetInstance().Show();
		// Each message goes on a new line below the existing text, so the display keeps growing
		// until Clear empties it.
		GetInstance().text.text	= RuntimeServices.op_Addition( GetInstance().text.text, "\n" );
		GetInstance().text.text	= RuntimeServices.op_Addition( GetInstance().text.text, @string );
	}

	public virtual void OnEnable()
	{
		if ( this.logExceptions )
		{
			Application.RegisterLogCallback( HandleLog );
		}
	}

	public virtual void OnDisable()
	{
		Application.RegisterLogCallback( null );
	}

	public virtual void HandleLog( string logString, string stackTrace, LogType type )
	{
		if ( type == LogType.Exception )
		{
			// Only exceptions are shown. Each message is added twice, first with a prefix and then
			// on its own, and the stack trace is not shown.
			DEBUG_Canvas.Log( RuntimeServices.op_Addition( "SOMETHING EXPLODED: ", logString ) );
			DEBUG_Canvas.Log( logString );
		}
	}

	public static DEBUG_Canvas GetInstance()
	{
		if ( _instance == null )
		{
			DEBUG_Canvas._instance	= ( (DEBUG_Canvas)UnityEngine.Object.FindObjectOfType( typeof( DEBUG_Canvas ) ) );
			if ( _instance == null )
			{
				Debug.LogError( "DEBUG_Canvas.GetInstance(): No DEBUG_Canvas component found!  Make sure there's exactly one in the scene somewhere if it will be used!" );
			}
		}
		return _instance;
	}
}
