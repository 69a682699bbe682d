using UnityEngine;

/// <summary>
/// Debug effect that deals Meta damage large enough to kill its target, ignoring resistance, either
/// in EffectUpdate or in the late update when delayDoom is set.
/// </summary>
[System.Serializable]
public class EFFECT_DEBUG_DOOM : Effect
{
	// debug doom
	
	public bool delayDoom;
	public int doomDamage;
	
	
	public EFFECT_DEBUG_DOOM()
	{
		doomDamage = 10000000;
	}

	
	public override void Start()
	{
		if (!target) target = gameObject.GetComponent("Character") as Character;
		
		if (!showAsDebuff) isDebuff = true;
		
		if (display_name == string.Empty) display_name = "Doom!";
		if (display_description == string.Empty) display_description = "Your demise is imminent...";
		
		base.Start();
	}
	
	
	public override float EffectUpdate()
	{
		
		if (!target) target = gameObject.GetComponent("Character") as Character;
		
		// instant kill
		if (!delayDoom && target)
		{
			StartCoroutine(
				target.TakeDamage(
					target,
					doomDamage, // amount
					false, // sap?
					true, // react?
					true, // display num?
					true, // ignore resistance?
					ElementType.Meta
				)
			);
			// Returns 0.2 after starting the kill and 0 when no damage is dealt.
			return 0.2f;
		}
		return 0;
	}
	
	
	
	
	public override void SM_EffectLateUpdate()
	{
		
		// While delayDoom stays true, damage is started on every late update.
		if (delayDoom)
		{
			if (!target) target = gameObject.GetComponent("Character") as Character;
		
			// instant kill, but when it's another combatants turn
			if (target)
			StartCoroutine(
				target.TakeDamage(
					target,
					doomDamage, // amount
					false, // sap?
					true, // react?
					true, // display num?
					true, // ignore resistance?
					ElementType.Meta
				)
			);
		}
	}
	
}
