/*
 * Applies a self-buff that changes the caster's damage-taken modifier by amount and keeps a
 * particle on the caster's tab. Init applies the base amount. Stack rescales it as base times
 * stack count, and RemoveEffect subtracts whatever amount is current, so the modifier is undone
 * exactly. Mob attackers are handed to the Void Shell ability for corruption and, when _reflectMod
 * is positive, for reflected damage scaled by stacks. While abilityLevel is zero or below, Init,
 * Start and IncomingAttack do nothing, so it must be set before Init.
 */
using UnityEngine;
using System.Collections;

public class EFFECT_VoidShell : Effect
{
		public float _shellAmount = 0.0f;
		public float _reflectMod = 0.0f;
		
		public Ability_VoidShell reference = null;
		
		public int abilityLevel = 0;
	 	
	 	//---------------------------------
	 	public virtual void Init(Character cas, float amo)
	 	{
		  	if(abilityLevel <= 0)
		  		return;
		  	
		  	duration = 1;
		  	amount = amo;
		  	
		  	// Keeps the per-stack base, because amount is overwritten with the stacked total.
		  	_shellAmount = amo;

		  	caster = cas;
		  	// The shield is on the caster itself, so caster and target are the same character.
		  	target = cas;
		   
		   	if(!spawnedParticle)
        	{
            	spawnedParticle = GameObject.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/VoidShell/VoidShell_Particle") as GameObject, caster.GetTab().transform.position, Quaternion.identity);
							spawnedParticle.transform.SetParent(caster.GetTab().transform);
							spawnedParticle.transform.localScale = Vector3.one;
							spawnedParticle.transform.localPosition = Vector3.zero;
         }

     	caster.UpdateDamageTakenMod(amount);
	 	}
	 	
	 	//---------------------------------
	 	public override void Start()
	 	{
		  	if(abilityLevel <= 0)
		  		return;
		  		
		  	if(display_name == string.Empty)
		  	 		display_name = "Void Shell "+TextFormatter.IntToNumeral(GetStackCount());
		  
		  	if(display_description == string.Empty)
		  	 		display_description = "Incoming damage reduced by "+Mathf.Abs(Mathf.Round(amount*100))+"%. ";
		  	
		  	if(_reflectMod > 0)
		  		 display_description += "\nDeal "+Mathf.Round(_reflectMod*GetStackCount()*100)+"% weapon damage when attacked.";
		  		
		  		
		  	isBuff = true;

		  	base.Start();
		  	
		  	if(spawnedParticle)
		  		spawnedParticle.transform.localPosition = Vector3.zero;
	 	}
	 	
	 	//---------------------------------
	 	//---------------------------------
	 	public override float IncomingAttack(Character attacker, float amount, ElementType type)
	 	{
			 if(abilityLevel <= 0)
			 		return 0;
			 		
			 		
			 	if(spawnedParticle)
					spawnedParticle.transform.localPosition = Vector3.zero;	
			 			
			 if(attacker && attacker.GetIsMob() && reference)
	  				reference.CorruptTarget(attacker,caster);
	  		
	  		if(_reflectMod > 0)
	  		if(attacker && attacker.GetIsMob() && reference)
				 	reference.ReflectDamage(caster,attacker,GetStackCount());
				 	  			
		   	// Always returns 0. The reduction comes from the damage-taken modifier, not from this
		   	// hook.
		   	return 0;
	 	}
	 	
	 	//---------------------------------
	 	//---------------------------------
	 	public override void Stack()
	 	{
		   	AddStackCount(1);
		   	
		   	if(spawnedParticle)
					spawnedParticle.transform.localPosition = Vector3.zero;		   		
		   		
		    // Removes the old total before applying the new one. With a base of 0.1 at two stacks,
		    // 0.1 is removed and 0.2 applied.
		    caster.UpdateDamageTakenMod(-amount); 
		   	
		   	amount = _shellAmount * GetStackCount();
		   	
		    caster.UpdateDamageTakenMod(amount); 
		   	
		   	
		   	display_name = "Void Shell "+TextFormatter.IntToNumeral(GetStackCount());
		  	isBuff = true;
		  	
		   display_description = "Incoming damage reduced "+Mathf.Abs(Mathf.Round(amount*100))+"%. ";
		  	if(_reflectMod > 0)
		  		 display_description += "\nDeal "+Mathf.Round(_reflectMod*GetStackCount()*100)+"% weapon damage when attacked.";
		  	
		  	
	 	}
	 	
	 	//---------------------------------
	 	//---------------------------------
	 	public override float EffectUpdate()
	 	{
		   	if(spawnedParticle)
					spawnedParticle.transform.localPosition = Vector3.zero;
		   	
		   
	 			duration --;
	 			
	 			// Duration is set to 1 in Init, so the shell is removed on the first update after
	 			// it is applied.
	 			if(duration <= 0)
	 					RemoveEffect();
	 			
		   		return 0;
	 	}
	 	//---------------------------------
	 	public override void RemoveEffect()
	 	{
		 	if(removed)
				 return;
				 
				removed = true;
				
				if(spawnedParticle)
		  		Destroy(spawnedParticle);

				// Subtracts the current stacked amount, which matches everything added through
				// Init and Stack.
				if(caster)
		  		caster.UpdateDamageTakenMod(-amount);
		  		
				Destroy(this);
	 	}
}
