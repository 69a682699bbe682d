/*
 * Watches the final boss's third phase: once the boss's health falls to 1 or below, EffectUpdate
 * notifies the boss-mode ability of the death, zeroes health, refreshes the tab and tells
 * FinalBossControl the phase has ended.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_FinalBoss_Phase03 : Effect 
{
	private FinalBossControl fbc;
	private CombatManager cm;
	private bool alive = true;
	private bool phaseThreeComplete;
	private MA_Boss bossMode;

	public override void Start()
	{
		if(caster == null) caster = gameObject.GetComponent<Character>();
		if(cm == null) cm = CombatManager.GetInstance();
		fbc = FinalBossControl.GetInstance();
		isSyndrome = true;
		display_name = "Overlord";
		display_description = "The Overlord is really quite pissed.";
		base.Start();
	}
	
	public override float EffectUpdate()
	{
		if(phaseThreeComplete) return 0;		
		if(caster.GetHealth()<=1)alive = false;
		if(!alive)
		{
			var ba = gameObject.GetComponent<MA_Boss>();
			ba.SM_Died();
			phaseThreeComplete = true;
			// Unlike phase two, this effect is not removed here; phaseThreeComplete makes later
			// updates return 0.
			caster.SetHealth(0);
			caster.UpdateTab();
			fbc.EndPhase03();
			return 1f; //effect has finished its job
		}else{
			return 0;
		}
	}
	
	public override void RemoveEffect()
	{
		if(spawnedParticle!=null)Destroy(spawnedParticle);
		Destroy(this);
	}
}
