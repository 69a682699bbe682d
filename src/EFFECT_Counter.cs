/*
 * An Effect subclass with only an empty constructor, so it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Counter : Effect {
	
	public EFFECT_Counter()
	{
	}
}
