/*
 * Passes ante events to two abilities, each only while its level is positive. Every AnteUp call
 * increments ante and sends the new count to reference. The count goes to referenceB only when no
 * Ability a is passed.
 */
using System;
using UnityEngine;

[Serializable]
public class PASSIVE_AnteUp : Effect
{
	public Ability_AnteUp reference;
	public Ability_DoubleDown referenceB;
	
	public int level;
	public int levelB;
	
	private int ante;
	
	public void AnteUp (int c) { AnteUp (c, null); }
	public void AnteUp (int c, Ability a)
	{
		ante++;
		if (level > 0 && reference) reference.AnteUp (c, ante);
		if (a) return;
		if (levelB > 0 && referenceB) referenceB.AnteUp (c);
	}

	public void DoublingDown (bool s)
	{
		if (levelB > 0 && referenceB) referenceB.DoublingDown (s);
	}
}
