/*
 * Makes the final boss's health mirror the summed health of up to four linked printers during
 * phase one, keeps the boss itself unharmable and strips incoming debuffs. Init sums the printers'
 * max health once, and every hit, death check, damage event or update recomputes the mirror. When
 * no printer is alive, EffectUpdate pins the boss at 1 health and hands control to phase two.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_FinalBoss_Phase01 : Effect 
{
	private FinalBossControl fbc;
	public Character printer01;
	public Character printer02;
	public Character printer03;
	public Character printer04;
	public bool phaseOneComplete;
	/// <summary>
	/// While false, UpdateHealth also adds each living printer's max health into maxHealth; Init
	/// lowers it for exactly one pass.
	/// </summary>
	private bool maxSet = true;
	private int maxHealth;
	private bool alive = true;
	
	
	public override float IncomingAttack(Character attacker, float amount, ElementType type)
	{
		// Both paths return -amount; the only difference is whether mirrored health is refreshed
		// first.
		if(phaseOneComplete) return -amount;
		UpdateHealth();
		return -amount;
	}
	
	public override int IncomingDeath(Character c)
	{
		if(phaseOneComplete) return 1;
		UpdateHealth();
		return 1;
	}
	
	public override void Start()
	{
		isSyndrome = true;
		display_name = "Overlord";
		display_description = "The Overlord seems invulnerable to harm!";
		base.Start();
		
	}
	
	public override void Init()
	{
		doParticleFollow = false;
		maxHealth = 0;
		if(caster == null) caster = gameObject.GetComponent<Character>();
		fbc = FinalBossControl.GetInstance();
		maxSet = false;
		UpdateHealth();
		maxSet = true;
	}
	
	public override void SM_TookDamage(float d)
	{
		if(phaseOneComplete) return;
		UpdateHealth();
		if(caster!=null) caster.UpdateTab();
	}
	
	public override float EffectUpdate()
	{
		if(phaseOneComplete) return 0;
		UpdateHealth();
		if(!alive)
		{
			phaseOneComplete = true;
			// Health is pinned to 1 rather than 0 before phase two starts.
			caster.SetHealth(1);
			caster.UpdateTab();
			fbc.BeingPhase02();
			return 1f; //effect has finished its job
		}else{
			return 0;
		}
	}
	
	public override void SM_IncomingDebuff(Effect effect)
	{
		if(effect != null) effect.RemoveEffect();
	}
	
	public virtual void UpdateHealth()
	{
		if(phaseOneComplete) return;
		alive = false;
		float startHealth = 0;
		if(caster.GetIsAlive())startHealth = caster.GetHealth();
		
		amount = 0;
		
		if(printer01!=null && printer01.GetIsAlive()) 
		{
			alive = true;
			amount += printer01.GetHealth();
			if(!maxSet) maxHealth+= (int)printer01.GetMaxHealth();
		}
		if(printer02!=null && printer02.GetIsAlive()) 
		{
			alive = true;
			amount += printer02.GetHealth();
			if(!maxSet) maxHealth+= (int)printer02.GetMaxHealth();
		}
		if(printer03!=null && printer03.GetIsAlive()) 
		{
			alive = true;
			amount += printer03.GetHealth();
			if(!maxSet) maxHealth+= (int)printer03.GetMaxHealth();
		}
		if(printer04!=null && printer04.GetIsAlive())
		{
			alive = true;
			amount += printer04.GetHealth();
			if(!maxSet) maxHealth+= (int)printer04.GetMaxHealth();
		}
		
		if(caster!=null){
			// Floors the mirrored total at 1, so this sync never drops the boss to zero; e.g.
			// printers at 0.4 and 0.3 sum to 0.7 and become 1.
			if(amount<1) amount = 1;
			if(amount<startHealth) caster.DoFlinch();
			caster.SetHealth(amount);
			caster.UpdateTab();
		}
		
		if(!maxSet && caster!=null)
		{
			caster.SetMaxHealth(maxHealth);
			maxSet = true;
			caster.UpdateTab();
		}
	}
	
	public override void RemoveEffect()
	{
		if(spawnedParticle!=null)Destroy(spawnedParticle);
		Destroy(this);
	}
}
