/*
 * Drives a timed damage effect that, on each effect update, asks one or both referenced abilities
 * to deal damage on behalf of the caster. The effect ends early once the caster is gone or dead.
 * Removal happens once and tells the Miasma ability that it has ended.
 */
using UnityEngine;

public class EFFECT_Miasma : Effect
{
		public Ability_Miasma reference = null;
	 	public int blindChance = 0;
	 	
	 	public Ability abilityReference = null;
	 	
	 	//---------------------------------
	 	public override void Start()
	 	{
		 		showAsBuff = true;
		 		
		 		if(display_name == string.Empty)
		 				display_name = "Miasma";

		 		if(display_description == string.Empty)
		 				display_description = "Dealing "+Mathf.Round(amount*100)+"% weapon damage each turn. "+duration+" turn duration.";
		 				
		 		base.Start();
	 	}
	 	//---------------------------------
	 	public virtual void Init(Character c, Character t, float a, int d, ElementType e)
	 	{
		  	caster = c;
		  	target = t;
		  	amount = a;
		  	duration = d;
		  	elementType = e;
	 	}
	 	
	 	//---------------------------------
	 	//---------------------------------
	 	public override float EffectUpdate()
	 	{
		  		// A delay of 1 is returned only when an ability actually dealt damage this tick.
		  		_effectDelay = 0;
		  		// Duration drops before anything else. A duration of 3 fires on the updates that
		  		// leave it at 2 and 1, and is removed on the one that reaches 0.
		  		duration--;
		  	
		  		if(!caster)
		  		{
				 		RemoveEffect();
						return 0;
		  		}
		  		else if(!caster.GetIsAlive())
		  		{
				 		RemoveEffect();
						return 0;
		  		}
		  		else
		  		{
			 				if(reference)
			 				{
				 					reference.DoMiasmaDamage(amount,blindChance);
				 					
				 					display_description = "Dealing "+Mathf.Round(amount*100)+"% weapon damage each turn. "+duration+" turn duration.";

	 								_effectDelay = 1;
			 				}

							if(abilityReference)
							{
					  				abilityReference.ApplyAOEDamage(caster,amount,elementType);
					  				_effectDelay = 1;
							}


                   			// The final tick returns 1 whether or not damage was dealt.
                   			if(duration<=0)
                   			{
						 				RemoveEffect();
								 		return 1;
								}
								else
										return _effectDelay;
			 	}
	 	}

		//---------------------------------
		//---------------------------------
	 	public override void RemoveEffect()
	 	{
		  	// Guards against double removal, which would call MiasmaEnded twice.
		  	if(removed)
		  		return;
		  
		  	removed = true;

		  	if(reference)
		  		reference.MiasmaEnded();
		  
		  	Destroy(this);
	 	}

}
