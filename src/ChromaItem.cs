/*
 * Holds one step of a lighting sequence: its target key or all keys, a fixed or random color, and
 * its sustain, fade and delay timings.
 */
using System;
using UnityEngine;
using Corale.Colore.Razer.Keyboard;

[Serializable]
public class ChromaItem
{
	public Key key;
	public bool useRandomKey = false;
	public bool useAllKeys = false;

	public Color color;
	public Color[] randomColor;
	
	public float sustain = 0;
	public float fadeTime = 1f;
	public float delay = 0f;
}
