/*
 * Debug effect whose name, description and buff and debuff flags are set through the DEBUG_
 * fields. Start copies them into the Effect before base setup. Ticking update copies them again
 * once and refreshes the target's battle icon effects.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_DEBUG_EFFECT : Effect
{
	
	public string DEBUG_name;
	public string DEBUG_description;
	public bool DEBUG_isDebuff;
	public bool DEBUG_isBuff;
	
	public bool update;
	
	
	public EFFECT_DEBUG_EFFECT()
	{
		DEBUG_name = "Debug Debuff";
		DEBUG_description = "Debuff Test";
		// The defaults mark it as a buff, not a debuff.
		DEBUG_isBuff = true;
	}

	
	public override void Start()
	{
		if (!target) target = gameObject.GetComponent("Character") as Character;
		
		isDebuff = DEBUG_isDebuff;
		isBuff = DEBUG_isBuff;
		display_name = DEBUG_name;
		display_description = DEBUG_description;
		
		base.Start();
	}
	
	
	
	public override void Update()
	{
		if (update)
		{
			update = false;
			
			isDebuff = DEBUG_isDebuff;
			isBuff = DEBUG_isBuff;
			display_name = DEBUG_name;
			display_description = DEBUG_description;
			
			target._battleIconScript.UpdateEffects();
		}
	}
	
	
}
