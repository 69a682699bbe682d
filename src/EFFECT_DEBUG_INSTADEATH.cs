/*
 * Debug effect: ticking trigger calls DoDeath on this object's Character, clearing the flag first
 * so it fires once.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_DEBUG_INSTADEATH : Effect
{
	
	public bool trigger;
	
	
	public EFFECT_DEBUG_INSTADEATH()
	{
		
	}
	
	
	public override void Start()
	{
		target = gameObject.GetComponent(typeof(Character)) as Character;
	}
	
	
	
	public override void Update()
	{
		bool yes = true;
		if (trigger == yes) 
		{
			trigger = false;
			
			if (target != null) target.DoDeath();
		}
	}
}
