/*
 * Saved per-trap record: a tag, an integer state and an on flag.
 */
using System;

[Serializable]
public class TrapData
{
	public string trapTag;

	public int trapState;

	public bool trapOn;
}
