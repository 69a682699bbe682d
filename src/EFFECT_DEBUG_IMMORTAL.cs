/*
 * Debug effect: while toggle is set, every frame resets the Character's max and current HP to
 * permHealth, 10000 by default.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_DEBUG_IMMORTAL : Effect
{
	// debug immortality
	
	public int permHealth;
	public bool toggle;
	
	public EFFECT_DEBUG_IMMORTAL()
	{
		permHealth = 10000;
		toggle = true;
	}
	
	
	public override void Start()
	{
		target = gameObject.GetComponent(typeof(Character)) as Character;
		
		target.hP_max = permHealth;
	}
	
	
	
	public override void Update()
	{
		bool yes = true;
		if (target != null && toggle == yes) 
		{
			target.hP_max = permHealth;
			target.hP_current = target.hP_max;
		}
	}
	
	
}
