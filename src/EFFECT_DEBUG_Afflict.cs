using UnityEngine;

/// <summary>
/// Debug trigger that applies a burn to this object's Character, with the Character as its own
/// caster.
/// </summary>
[System.Serializable]
public class EFFECT_DEBUG_Afflict : EFFECT_Stun
{
	public bool APPLY_Burn;
	public int burnAmount;
	public int burnDuration;
	
	
	public bool trigger;
	
	
	public EFFECT_DEBUG_Afflict()
	{
		burnAmount = 10;
		burnDuration = 3;
	}
	
	
	
	
	public override void Update()
	{
		if (trigger)
		{
			// Cleared before the checks, so each trigger fires at most once, even if no Character
			// is found.
			trigger = false;
			
			// make sure the target is not null, use components on this Game Object
			if (!target)
			{	
				target = gameObject.GetComponent("Character") as Character;
				if (!target)
				{
					Debug.Log("DEBUG STUN not triggered: no Character component found ");
					return;
				}
			}
			caster = target;
			
			
			if (APPLY_Burn)
			{
				APPLY_Burn = false;
				ApplyBurn(target, caster, burnAmount, burnDuration, null);
			}
		}
	}
	
	
	// fork to handle multiple instances of burn
	public virtual void ApplyBurn(Character t, Character c, float dmg, int d, GameObject particleOverride)
	{
		if (!t) return;
		if (!t.GetIsAlive()) return;
		if (!c) return;
		
		
		// min 1 hp per turn
		if (dmg < 1) dmg = 1;
		
		// new burn heat value
		float heat = dmg * d;
		
		
		// check existing burns, use strongest only
		EFFECT_Burn[] burns = t.gameObject.GetComponents<EFFECT_Burn>();
		foreach (EFFECT_Burn burn in burns) 
		{
			if (burn)
			{
				if (burn.effectType == EffectType.Burn && burn.internal_name == "BURN") 
				{
					// get heat of existing burn
					float preHeat = burn.amount * burn.duration;
					// if old burn is higher
					if (heat <= preHeat) 
					{
						burn.RefreshDuration();
						// Returns on the first existing burn that is at least as strong, so later
						// burns in the list are not examined.
						return;
					}
					// remove weaker burn
					else
					{
						burn.RemoveEffect();
					}
				}
			}
		}
		
		// if it isn't already on, add new burn
		EFFECT_Burn p = t.gameObject.AddComponent(typeof(EFFECT_Burn)) as EFFECT_Burn;
		p.internal_name = "BURN";
		p.effectType = EffectType.Burn;
		p.display_name = "Burn";
		p.elementType = ElementType.Fire;
		p.particleOverride = particleOverride;
		p.Init(t, c, dmg, d);
		
	}
	
}
