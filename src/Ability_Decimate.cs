/*
 * Defines a ranged ability that fires at every mob in combat. It deals a rank-scaled share of
 * weapon damage to each mob, and sometimes adds a bonus equal to a tenth of the target's max
 * health. Init sets base values and then calls SetLeveledStats, whose rank table feeds the text
 * methods and the tooltip. GetTooltip gathers all mobs and shows per-target damage. Execute
 * gathers targets again in a fixed slot order for a randomly chosen sweep direction, then attacks
 * them one by one as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Decimate : Ability {
	
	/// <summary>
	/// Percent chance, on a 1 to 100 scale, that a hit also deals the max-health bonus; at rank 3 a
	/// critical hit skips this roll.
	/// </summary>
	int _bonusChance;
	public GameObject bulletsParticle;
	
	public Ability_Decimate(){
		_bonusChance = 5;

	}
	
	public override void Init(){
		
		_name = "Decimate";
		_tuMod = 0.2f;
		_dmgMod = 1.0f;
		_cooldown = 5;
		
		_useReqMetText = "Requires Ranged Weapon";
		
		_useCasterWeapon = true;
		
		// Runs after the base values so the rank table overrides _dmgMod. The 1.0 set above only
		// lasts if the invested points fall outside 0 to 3, since the switch has no case for them.
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points){
		// Ranks 0 and 1 share the same values; any other point count leaves both fields unchanged.
		switch (points){
		case 0: 
			_dmgMod = 0.50f;
			_bonusChance = 5;			
			break;
		
		case 1: 
			_dmgMod = 0.50f;
			_bonusChance = 5;			
			break;
		
		case 2: 
			_dmgMod = 0.75f;
			_bonusChance = 7;
			break;
		
		case 3: 
			_dmgMod = 1.00f;
			_bonusChance = 10;
			break;
		
		}
	}
	
	public override string GetDescriptiveText(){
		string output = string.Empty;

		output += "Open fire to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to each enemy. ";
		output += _name + " has a " + lC + _bonusChance + "%" + lCe + " chance to deal bonus damage equal to " + lC + "10%" + lCe + " of target's max health.";
		if (PointsInvested() >=3)
			output += "\n\n" + _name + " critical hits always deal bonus damage.";

		return output;
	}
	
	
	public override string GetMenuText(){
		string output = GetDescriptiveText();
		
		// The rank-3 preview is appended only below rank 2; at rank 2 the next-level text carries
		// it instead.
		if (PointsInvested() < 2)
			output += "\n" + _rankThreeTextPreview + lG + _name + " critical hits always deal bonus damage." + lCe;
		
		return output;	
	}
	
	public override string GetMenuText_NextLevel(){
		string output = string.Empty;


		output += "Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to each enemy. ";
		output += lC + Mathf.Round(_bonusChance) + "%" + lCe + " chance to deal bonus damage. ";
		if (PointsInvested() == 2)
			output +="\n" + _rankThreeText + lC + _name + " critical hits always deal bonus damage." + lCe;
		
		return output;	
	}
	
	public override int GetTuCost(){
		// TU cost is the weapon's cost scaled by _tuMod and rounded to a multiple of 5. For
		// example, a TUCost of 40 gives 40/5 = 8, 8 * 0.2 = 1.6, which rounds to 2, and 2 * 5 =
		// 10, plus the caster modifier. The result is clamped to at least 5.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (tu < 5)
			tu = 5;
		return tu;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip){
		int tu = -1;
		tu = GetTuCost();
		
		// Fills _targets with every present mob and draws a targeting ellipse under each, so the
		// preview covers the whole enemy side.
		CalculateTargets();
		
		dmgMin = _casterWeapon.DamageMin;

		dmgMax = _casterWeapon.DamageMax;


		// Rank scaling is applied before the caster bonus. For example, weapon damage 10-20 with
		// _dmgMod 0.75 becomes 7.5-15, and a caster mod of 0.2 raises that to 9-18.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		dmgMin += (dmgMin * _casterDmgMod);
		dmgMax += (dmgMax * _casterDmgMod);

		hC = GetHitChance();

		string hString = GetHitString(hC);

		tooltip.text_hit.text = hString;
		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		
		// Reads _target, so a target must already be set when the tooltip is built.
		tooltip.text_special.text = _bonusChance + "% chance to deal " + Mathf.Round(_target.GetMaxHealth() * 0.1f) + " bonus damage.";
		if (PointsInvested() >= 3)
			tooltip.text_special.text += "\nCritical hits always deal bonus damage.";
		
		tooltipCreated = tooltip;
		
		// The tooltip is filled in before the ranged check, so the failure text sits on an
		// otherwise complete tooltip.
		if (_casterWeapon.isRanged == false)
			AbilityFail(_useReqMetText);
		
		return tu;
	}
	
	/// <summary>
	/// Only the caster's equipped weapon is checked; the target is not examined.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target){
		if (caster.Inventory.GetWeapon().isRanged == true)
			return true;
		else
			return false;
	}
	
	public override IEnumerator Execute(){
		bool isAlive = true;     
	        
		_completeDelay = 0.1f;
        
		GameObject bullets = null;
		
		// Integer Random.Range excludes its upper bound, so this draws 0 to 99. The left-to-right
		// branch therefore wins 51 times in 100.
		if (Random.Range(0, 100) <= 50){
			
			PlaySound("event:/abilities/soldier/best_defense", "side", 0);
			
			bullets = Instantiate(bulletsParticle, new Vector3(0f, 0f, 1.8f), Quaternion.identity);
		
			// Replaces the list built for the tooltip with mobs in slot order 4, 2, 0, 1, 3; the
			// other branch uses the reverse order.
			MobsLeftToRight();
		}
		else{
			PlaySound("event:/abilities/soldier/best_defense", "side", 1);
			
			bullets = Instantiate(bulletsParticle, new Vector3(0f, 0f, 1.8f), Quaternion.identity);
			
			int rot = 180;
			
			Quaternion bRot = bullets.transform.localRotation;
			
			bRot.y = rot;
			
			bullets.transform.localRotation = bRot;
		
			MobsRightToLeft();
		}
		
		bool isSingleTarget = false;
		
		// Passed into each weapon attack so the attack can tell a lone target from a spread.
		if (_targets.Count == 1)
			isSingleTarget = true;
		
		foreach (Character curTarget in _targets){
			if (curTarget){
				
				_target = curTarget;
				
				// Dead targets are skipped, but they still incur the 0.05 s pause below.
				if (_target.GetIsAlive() == isAlive){
					_completeDelay = 0;
					
					ignoreWeaponSound = true;
					
					bool doBonus = false;
					
					// The coroutine is not awaited. It runs only to its first yield before the
					// alive check and the _critTarget read below, so the bonus depends on whatever
					// state that part has already set.
					StartCoroutine(DoWeaponAttack(_dmgMod, isSingleTarget, false));
					
					//if target is still alive, do bonus damage based on chance
					if (_target && _target.GetIsAlive() == isAlive){
						//crit has extra effects		
						if(PointsInvested() >= 3 && _critTarget){
							Debug.Log("Critical Decimate hit always gets bonus!");
							doBonus = true;
						}
						
						//otherwise roll the base chance
						if(doBonus == false && Random.Range(1,101) <= _bonusChance)
							doBonus = true;
						
						// Range(1,101) yields 1 to 100, so a _bonusChance of 7 passes on 7 rolls
						// in 100. The bonus is a tenth of max health, rounded; for example, 120
						// max health gives 12.
						if(doBonus){
							Debug.Log("Decimate! " + Mathf.Round((_target.GetMaxHealth() * 0.1f)) + " bonus damage");
							InflictDamage(_target, _caster, Mathf.Round(_target.GetMaxHealth() * 0.1f), true, true, true, ElementType.Weapon);
						}
						
					}
					
					yield return new WaitForSeconds(_completeDelay + 0.1f);	
				}
                                
				yield return new WaitForSeconds(0.05f);
			}
		}
		
		Complete(0.1f);
	}
	
	
	
	/// <summary>
	/// Empty slots are skipped, so the list holds only present mobs, in the order they are
	/// attacked.
	/// </summary>
	void MobsLeftToRight(){
		_targets = new List<Character>();
		
		if (CombatManagerScript.GetMobInSlot(4))
			_targets.Add(CombatManagerScript.GetMobInSlot(4));
		if (CombatManagerScript.GetMobInSlot(2))
			_targets.Add(CombatManagerScript.GetMobInSlot(2));
		if (CombatManagerScript.GetMobInSlot(0))
			_targets.Add(CombatManagerScript.GetMobInSlot(0));
		if (CombatManagerScript.GetMobInSlot(1))
			_targets.Add(CombatManagerScript.GetMobInSlot(1));
		if (CombatManagerScript.GetMobInSlot(3))
			_targets.Add(CombatManagerScript.GetMobInSlot(3));
	}
	
	void MobsRightToLeft(){
		_targets = new List<Character>();
		
		if (CombatManagerScript.GetMobInSlot(3))
			_targets.Add(CombatManagerScript.GetMobInSlot(3));
		if (CombatManagerScript.GetMobInSlot(1))
			_targets.Add(CombatManagerScript.GetMobInSlot(1));
		if (CombatManagerScript.GetMobInSlot(0))
			_targets.Add(CombatManagerScript.GetMobInSlot(0));
		if (CombatManagerScript.GetMobInSlot(2))
			_targets.Add(CombatManagerScript.GetMobInSlot(2));
		if (CombatManagerScript.GetMobInSlot(4))
			_targets.Add(CombatManagerScript.GetMobInSlot(4));
	}
	
	
	
	void CalculateTargets(){
		_targets = new List<Character>();
		
		// Clears earlier ellipses first so that a previous selection does not linger.
		CombatTargetingScript.ClearElipseArray();
		
		Character[] mobsInCombat = CombatManagerScript.GetMobArray();
        
        foreach (Character mob in mobsInCombat){
        	if (mob){
        		_targets.Add(mob);
        		
        		CombatTargetingScript.CreateElipse(mob, false);       		
        	}        	
		}
		
	}
	
	
}
