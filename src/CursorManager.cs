/*
 * Keeps the active custom cursor in a static field and applies it through Unity's cursor API;
 * passing null, or calling Reset, restores the system cursor.
 */
using System;

public static class CursorManager
{
	[NonSerialized]
	private static SCCursor _cursor;

	public static SCCursor GetCursor()
	{
		return _cursor;
	}

	public static void SetCursor(SCCursor cursor)
	{
		if (cursor != null)
		{
			UnityEngine.Cursor.SetCursor(cursor.CursorTexture, cursor.HotSpot, UnityEngine.CursorMode.Auto);
			_cursor = cursor;
		}
		else
		{
			UnityEngine.Cursor.SetCursor(null, UnityEngine.Vector2.zero, UnityEngine.CursorMode.Auto);
			_cursor = null;
		}
	}

	public static void Reset()
	{
		SetCursor(null);
	}
}
