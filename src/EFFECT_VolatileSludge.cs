//RESOURCES
using UnityEngine;


[System.Serializable]
public class EFFECT_VolatileSludge : Effect
{
	int baseAmount;
	int baseDuration;
	
	public EFFECT_VolatileSludge ()
	{
	}
	
	public override void Init()
	{
		// The TU cost modifier is applied once here, and RemoveEffect takes back the whole current
		// amount.
		target.UpdateTuCostMod((int)(amount));
		
		// Kept so each Refresh adds one more base stack and resets the turn count.
		baseAmount = (int)amount;
		baseDuration = duration;
		
		isDebuff = true;
		
		if(!target.GetIsPlayer()) SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Sludge_PlayerTab"));
		else StartCoroutine(SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Other/Generic_Sludge_PlayerTab"), target.GetTab()));

	}

	public override void Start()
	{
		display_name = "Volatile Sludge";
		display_description = "Cost of actions increased by " +Mathf.Abs(amount) + " Time Units. " + duration + " turn duration. ";
		
		base.Start();
	}

	public override void Refresh()
	{
		// Stacking example: base 20 is applied as 20; a refresh removes 20, amount becomes 40 and
		// 40 is applied, so the net modifier is 40, not 60.
		target.UpdateTuCostMod((int)(-amount));
		amount += baseAmount;
		duration = baseDuration;
		
		target.UpdateTuCostMod((int)amount);
		
		Start();
	}
	
	public override float EffectUpdate()
	{
		duration--;
		
		if(duration <= 0) {		
			RemoveEffect();
			// Returns 0 instead of _effectDelay once the effect is removed.
			return 0;
		}
		
		Start();
		return _effectDelay;
	}
	
	
	public override void RemoveEffect()
	{	
		CleanParticle();
		target.UpdateTuCostMod((int)(-amount));
		Destroy(this);
	}
}
