/*
 * Defines a rank-based ability that spends void energy on each shield the target holds, deals
 * weapon damage per shield, and then applies a burn. Init and SetLeveledStats load the per-rank
 * numbers that the tooltip, the menu texts and Execute all read. RequirementsAreMet and GetTooltip
 * recompute the void cost and store it in the shared ve and vc fields. Execute charges that cost
 * first, then strips one shield per hit while summing damage rolls. It then applies the summed
 * damage and a burn derived from it. At rank three it also lowers the shield's maximum capacity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ability_VP_Ignite : Ability
{
	 /// <summary>
	 /// Void cost for the current target, always shield count times voidCost. It is recomputed by
	 /// each method that reads it.
	 /// </summary>
	 private int vc;
	 private int ve;
	 
	 public GameObject vFire;
	 public GameObject vCharge;
	 public GameObject p_burn;
	 
	 /// <summary>
	 /// Fraction of the total ignite damage that becomes burn, spread over igniteDuration turns.
	 /// </summary>
	 private float igniteDmg;
	 private int igniteDuration;
	 
	 public Ability_VP_Ignite()
	 {
			igniteDuration = 1;
	 }
		
	 public override void Init()
	 {
			_name = "Ignite";
			_tuMod = 1.0f;
		 _useReqMetText = "Requires shields on target";
		 SetLeveledStats(PointsInvested());
	 }
	 
	 /// <summary>
	 /// Ranks 0 and 1 share the weakest stats. Any other point count leaves every field at its
	 /// previous value.
	 /// </summary>
	 public override void SetLeveledStats(int points)
	 {
		 	switch(points)
		 	{
					case 0:
					case 1:
							_dmgMod = 0.4f;
							igniteDmg = 0.3f;
			  			igniteDuration = 1;
							
							voidCost = 10;
							
							_abilityCanMiss = true;
					break;
					case 2:
							_dmgMod = 0.45f;
							igniteDmg = 0.6f;
			  			igniteDuration = 2;
							
							voidCost = 8;
						
							_abilityCanMiss = false;
					break;
					case 3:
							_dmgMod = 0.5f;
							igniteDmg = 1.0f;
			  			igniteDuration = 3;
						
							voidCost = 5;
							
							_abilityCanMiss = false;
					break;
			}					
	 }
	 //---------------------------------
	 public override bool RequirementsAreMet(Character caster, Character target)
	 {
		  _caster = caster;
		  
		  // The target must have at least one shield. The cost scales with shields, so three
		  // shields at rank 1 cost 30 void energy.
		  int shields = target.Inventory.GetShield().CurrentCapacity;
		  if(shields <= 0)
		  		return false;

			 ve = GetVoidEnergy(_caster).GetVoidEnergy();

			 vc = target.Inventory.GetShield().CurrentCapacity * voidCost;

			 if(ve < vc)
				  return false;
		 	
		  return true;
	 }
	 
	 public override string GetDescriptiveText()
	 {
		  string txt = string.Empty;
		  		
			 txt += "Consume "+vC+voidCost+lCe+" "+voidWord+" for each shield on a target, igniting the shields to ";
		  
	 		txt += "deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage per shield and ";
		  		
		  	txt += burnWord+" for "+lC+Mathf.Round(igniteDmg*100)+"%"+lCe+" damage over ";
		  			if(igniteDuration > 1)
						 		txt +=lC+igniteDuration+lCe+" turns.";
						else
						  	txt +=lC+igniteDuration+lCe+" turn.";
						
						if(PointsInvested()>=2)
						{
				  		txt += "\n\n"+_name;
				  		txt += " cannot miss or dodged";
				  		if(PointsInvested()>=3)
				  				txt += " and ignited shields are permanently destroyed.";
				  		else
						  	 txt += ".";
		  			}
						
		  return txt;
	 }
	 
	 public override string GetMenuText()
	 {
		 	string txt = GetDescriptiveText();
				
				if(PointsInvested() < 1)
		  		txt += "\n"+_rankTwoTextPreview+lG+_name+" cannot miss or be dodged."+lCe;
				
				if(PointsInvested() < 2)
		  		txt += "\n"+_rankThreeTextPreview+lG+"Ignited shield are permanently destroyed."+lCe;
				
				
				
				return txt;
   }
	 	
	 public override string GetMenuText_NextLevel()
	 {
		 	string txt = string.Empty;
				
				txt += "Consume "+vC+voidCost+lCe+" "+voidWord+" per shield to ";
				txt += "deal "+lC+Mathf.Round(_dmgMod*100)+"%"+lCe+" weapon damage per shield. ";
	 		txt += burnWord+" for "+lC+Mathf.Round(igniteDmg*100)+"%"+lCe+" of damage over "+lC+igniteDuration+lCe+" turns.";

				if(PointsInvested()==1)
		  		txt += "\n"+_rankTwoText+lC+_name+" cannot miss or be dodged."+lCe;
				
				if(PointsInvested()==2)
		  		txt += "\n"+_rankThreeText+lC+"Ignited shields are permanently destroyed."+lCe;
				
				return txt;
   }
	 //---------------------------------
	 
	 public override int GetTuCost()
	 {
		  // Rounds the weapon's cost to a multiple of five, scaled by _tuMod, then adds the caster
		  // modifier. The result never drops below 5.
		  int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5 *_tuMod) *5 + _casterTuMod);
		  if(cost < 5)
				 cost = 5;
		  
		  return cost;
	 }
	 
	 //---------------------------------
	 public override void DoAttackParticle(bool isHit)
	 {
				// Jitters the effect position by up to 0.1 on x and y, so repeated hits in
				// Execute's loop do not stack exactly.
				Vector3 hitLoc = _target.myHitFx.transform.position + new Vector3(Random.Range(-0.1f,0.1f),Random.Range(-0.1f,0.1f),0);
				
				if(isHit)
				{
		  		GameObject cleaveObj = Instantiate(vFire, hitLoc, Quaternion.identity);
				
					DoScreenShake(0.1f,2);
				}
				else
					DoAbility_Miss(_target,0);
	 }
	 
	 //---------------------------------
	 public override int GetTooltip(FloatingTooltipController tooltip)
	 {  
			int tu = -1;
		  tu = GetTuCost();
			 
			    int shields = _target.Inventory.GetShield().CurrentCapacity;

				   ve = GetVoidEnergy(_caster).GetVoidEnergy();

				   vc = shields * voidCost;
			 		
					 // The preview range is scaled by shield count, because Execute rolls once per
					 // shield.
					 CalculateDamageRange(_dmgMod * shields);
					 
					 _abilityCanMiss = true;
					 string hitCalc = null;
					 // From rank 2 the ability cannot miss, so no hit chance is computed and
					 // hitCalc stays null.
					 if(PointsInvested()>=2)
					 {
							_abilityCanMiss = false;
					 }
					 else
					 {
						 hC = GetHitChance();

								hitCalc = GetHitString(hC);
					 }	
		  
			  tooltip.text_TU.text = tu+" Time Units";
			  tooltip.text_title.text = _name;
					
				// If requirements fail, the damage text is blanked, but the TU cost is still
				// returned and the failure reasons are raised below.
				if((shields <= 0) || (ve < vc))
				{
						 tooltip.text_damage.text = string.Empty;
					  	tooltip.SetDamageHeader(string.Empty);
				}
				else
				{
			  		tooltip.text_damage.text	= (Mathf.Round(dmgMin)).ToString()+" - "+(Mathf.Round(dmgMax)).ToString();
							
				  		if(shields == 1)
				  				tooltip.SetDamageHeader("DAMAGE ( "+shields+" SHIELD )");
				  		else
				  			tooltip.SetDamageHeader("DAMAGE ( "+shields+" SHIELDS )"); 
				}
			
			  tooltip.text_hit.text = hitCalc;
			  tooltip.text_special.text = "Ignite shields to deal damage for each shield and Burn targets.";
				
				if(vc > 0)
			 			tooltip.ShowVoidCost(vc);
			 			
		  tooltipCreated = tooltip;
		  
				CombatTargetingScript.CreateElipse(_target,true);	
		  	
				if(ve < vc)
		 				AbilityFail("Requires "+vc+" Void Energy");
				
				if(shields <= 0)
		 				AbilityFail(_useReqMetText);
		 				
		  return tu;
	 }
	 //---------------------------------
	 //---------------------------------
	 public override IEnumerator Execute()
	 {
		 // handle void energy requirement
		  int targetShields = _target.Inventory.GetShield().CurrentCapacity;
		  
		  ve = GetVoidEnergy(_caster).GetVoidEnergy();

		  vc = targetShields * voidCost;

		  // Void energy is spent before the hit check, so a miss at ranks 0–1 still costs the full
		  // amount.
		  GetVoidEnergy(_caster).SM_LoseVoidEnergy(vc);
		  
		 bool isHit = false;
		 
		 if(PointsInvested()>=2)
		 {
		 		isHit = true;
		 }
		 else
		 {
		  isHit = CombatManagerScript.HitCheck(_caster,_target,_hitMod);
 		 }

 		 if(isHit)
	  			PlaySound("event:/abilities/void_psyker/ignite","hit",1,_target);
	  	else
		  		PlaySound("event:/abilities/void_psyker/ignite","hit",0,_target);
	  
 		// With no shields the ability completes without any charge effect or damage.
 		if(targetShields <= 0)
			  {
					  Complete(0.5f);
					yield break;
			  }
					
		  GameObject spellCast = Instantiate(vCharge, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		  // Gives the charge particle a second to play before any shield is consumed.
		  yield return new WaitForSeconds(1.0f);
		  
		  dmgMin = _casterWeapon.DamageMin;
		  dmgMax = _casterWeapon.DamageMax;

		  int damageCaused = 0;
		  float damage = 0;
		  
		  int shieldsToRemove = targetShields;
		  
		  int hits = 0;
		  
		  // One iteration per shield. On a miss nothing is removed and no damage accumulates, but
		  // a miss effect still plays for each shield.
		  for(int i = 0; i < shieldsToRemove; i++)
		  {
					if(isHit)
					{
			  			DoChromaEffect();
						DoAttackParticle(isHit);//play
						hits++;
						
						ApplyShieldDamage(_target,1);

						// Recomputes the roll range from the per-shield modifier before each roll.
						CalculateDamageRange(_dmgMod);
						
					 	// damage accumulates and damageCaused follows the running total; with
					 	// rolls 10 and 12, both end at 22.
					 	damage +=(Random.Range(dmgMin,dmgMax));

					 	damageCaused = (int)damage;
				  		// Destroys the charge particle on the last shield only. After a miss it is
				  		// never destroyed here.
				  		if((i == (shieldsToRemove-1)) && spellCast)
				  			GameObject.Destroy(spellCast);
					}
					else
					   DoAttackParticle(isHit);//play
		   }

					// At rank 3 each ignited shield permanently lowers the maximum capacity, and
					// only if the target survived the shield damage.
					if((hits > 0) && _target && (PointsInvested()>=3) && _target.GetIsAlive())
					{
							Item_Shield shield = _target.Inventory.GetShield();
							if(shield!=null)
							{
									shield.ModMaxCapacity(-hits);
									_target.UpdateTab();
							}
					}					

		   if(damageCaused >= 1)
		   { 
		   	  InflictDamage(_target,_caster,damage,true,true,true);

					// APPLY BURN
					ApplyBurn(_target,_caster,Mathf.Ceil(damageCaused * igniteDmg/igniteDuration),igniteDuration, p_burn);
				}
					
		   Complete(0.5f);
	 }
	 //---------------------------------
}
