/*
 * Pairs a cursor texture with its hot spot, which defaults to zero.
 */
using System;
using UnityEngine;

[Serializable]
public class SCCursor
{
	public Texture2D CursorTexture;

	public Vector2 HotSpot;

	public SCCursor() : base()
	{
		HotSpot = Vector2.zero;
	}
}
