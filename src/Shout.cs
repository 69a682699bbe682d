/*
 * Holds one queued message: speaker, text, optional picture and sound, a click-to-dismiss flag and
 * extra seconds on screen.
 */
using System;
using UnityEngine;

[Serializable]
public class Shout
{
	public string speaker;

	public string message;

	public Sprite image;

	public string sound;

	public bool click;

	public float extraTime;

	public Shout() : base()
	{
	}
}
