using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_HAM : Ability 
{
	/// <summary>
	/// Per-malfunction range of attacks; Execute rolls an integer in atkMin..atkMax for each
	/// malfunction and sums the rolls.
	/// </summary>
	int atkMin;
	int atkMax;
	/// <summary>
	/// Cached by SetMals, so Execute uses the count from the last RequirementsAreMet or GetTooltip
	/// call rather than re-reading it.
	/// </summary>
	int mals; //Proto's malfunctions
	/// <summary>
	/// Subtracted from _hitMod after every attack, so each hit is harder than the previous one
	/// until Complete resets it.
	/// </summary>
	float accNerf;
	
	int regenMin;
	int regenMax;
	
	float dmgBoost;
	float critBoost;
	
	/// <summary>
	/// Keeps ChromaLoop running; Execute clears it at the very end to stop the effect.
	/// </summary>
	bool isChromaing;


	/// <summary>
	/// Defaults only; Init overwrites the attack range and damage through SetLeveledStats.
	/// </summary>
	public Ability_HAM ()
	{
		atkMin = 1;
		atkMax = 3;
		
		regenMin = 1;
		regenMax = 5;
		
		dmgBoost = .10f;
		critBoost = .03f;
	}
	public override void Init()
	{
		_name = "H.A.M"; //Ability name
		
		_useReqMetText = "Requires 1 malfunction to activate "; //Text that displays when this ability fails to meet requirements
		
		_dmgMod = .19f; //Damage multiplier
		_tuMod = .5f; //TU multiplier based on Weapon's TU Cost
		
		_cooldown = 8; //Cooldown after use
		
		_useCasterWeapon = true;
		TargetsSingleEnemy = true;
		
		SetLeveledStats(PointsInvested());
		
		_baseErrorChance = 0;
	}
	/// <summary>
	/// Point counts 0 and 1 share rank-one values; a count above 3 matches no case and leaves the
	/// previous values in place.
	/// </summary>
	public override void SetLeveledStats (int points)
	{
		switch(points)
		{
			case 0:
			case 1:
				_dmgMod = .19f;
				atkMin = 1;
				atkMax = 2;
				accNerf = 6;
				break;
			case 2:
				_dmgMod = .20f;
				atkMin = 1;
				atkMax = 3;
				accNerf = 4;
				break;
			case 3:
				_dmgMod = .21f;
				atkMin = 1;
				atkMax = 4;
				accNerf = 2;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	
	void SetMals() { mals = MalfunctionCount(); } //Set Proto's Malfunction count
	/// <summary>
	/// Pieces are wrapped in lC/lCe or lG/lCe around highlighted values, and rank previews appear
	/// only while the matching rank is not yet bought.
	/// </summary>
	public override string GetMenuText()
	{
		bool isTrue = true;

		string description = string.Empty;
		
		description += "Activate Heavy Auto Mode.";
		description += "\nClear all malfunctions. For each, ";
		// The verb follows the equipped weapon's melee or ranged flag.
		if(_owner.Inventory.GetWeapon().isMelee == isTrue) 
		description += "strike";
		if(_owner.Inventory.GetWeapon().isRanged == isTrue) 
		description += "shoot";
		description +=" random targets "+ lC + atkMin + lCe + " to " + lC + atkMax + lCe + " times for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		description += "and reduce the hit chance of H.A.M "+ lC + accNerf + "%" + lCe;
		
		if(PointsInvested() >= 2)
			description += " and boost crit "+ lC + Mathf.Round(critBoost * 100) + "%" + lCe + ".";
		
		else
			description += ".";

		description += "\n\n";
		description += "When H.A.M ends, you must shutdown to reboot.";
		
		if(PointsInvested() >= 3)
			description += "\n"+ "If you go H.A.M with "+ lC + "5" + lCe + " malfunctions, all damage you deal is boosted "+ lC + Mathf.Round(dmgBoost*100) + "%" + lCe + " for the rest of combat.";
			
		if(PointsInvested() < 1)
			description += "\n" +_rankTwoTextPreview + lG +"Each attack boosts crit chance of the next "+ Mathf.Round(critBoost*100) + "%" +"." + lCe;
			
		if(PointsInvested() < 2)
			description += "\n"+_rankThreeTextPreview + lG + "If you go H.A.M with "+ "5" + " malfunctions, all damage you deal is boosted "+ Mathf.Round(dmgBoost*100) + "%" +
			" for the rest of combat." + lCe;

		return description;
	}
	/// <summary>
	/// Shows the stats already applied by SetLeveledStats plus the single rank feature unlocked at
	/// the current point count.
	/// </summary>
	public override string GetMenuText_NextLevel() //Text for new level
	{
		string description = string.Empty;
		
		description += "Attack " + lC + atkMin + lCe + " to " + lC + atkMax + lCe + " times for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		description += "and reduce hit chance " + lC + accNerf + "%" + lCe + ". ";

		if(PointsInvested() == 1)
			description += "\n"+ _rankTwoText + lC + "Each attack boosts crit chance of the next "+ Mathf.Round(critBoost*100) + "%" +"." + lCe;
			
		if(PointsInvested() == 2)
			description += "\n" + _rankThreeText + lC + "If you go H.A.M with "+ "5" + " malfunctions, all damage you deal is boosted "+ Mathf.Round(dmgBoost*100) + "%" +
							" for the rest of combat." + lCe;

		return description;
	}
	
	override public int GetTuCost()
	{
		// Example: TUCost 40 and _tuMod .5 give 40/5 = 8, times .5 = 4, times 5 = 20, plus the
		// caster modifier.
		int value = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		
		// Floor of 5 TU however low the weapon cost and modifiers go.
		if(value < 5)
			value = 5;
		
		return value;
	}
	
	override public int GetTooltip(FloatingTooltipController tooltip)
	{
		Ability_HAM effectClassName = this;
		int value = 5;

		value = GetTuCost();
		
		// Clears crit bonus stacked by a previous HamAttack run.
		_critChanceMod = 0;
		
		effectClassName.SetMals();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Attack count scales with malfunctions; 2 malfunctions at rank three (1 to 4 each) give 2
		// to 8 attacks.
		int minAttacks = (mals * atkMin);
		int maxAttacks = (mals * atkMax);
		
		// Weapon 10-20 at .21 gives 10*.21*2 = 4.2 up to 20*.21*8 = 33.6 before the caster damage
		// mod.
		dmgMin *= (_dmgMod) * minAttacks;
		dmgMax *= (_dmgMod) * maxAttacks;
		
		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
		
		hC = GetHitChance();
		
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = value + " Time Units";
		tooltip.text_title.text = _name;
		
		Proto();
		
		if(mals > 0)
		{
			tooltip.text_hit.text = hitString;
			tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
			tooltip.SetDamageHeader("DAMAGE ( " + minAttacks + " TO " + maxAttacks + " ATTACKS )");
			tooltip.text_special.text = "Clears all malfunctions to attack. ";
			tooltip.text_special.text = "Each attack reduces hit chance of the next " + accNerf + "%.";
			
			if(PointsInvested() >= 3)
				tooltip.text_special.text += "\n"+ "If used with "+ "5" +" malfunctions, damage is boosted for the rest of battle.";
		}
	
		tooltipCreated = tooltip;
		
		Character[] mobs;

		// With malfunctions every mob is marked as a possible target, since the real targets are
		// chosen at random.
		if(mals > 0)
		{
			mobs = CombatManagerScript.GetMobArray();
			
			foreach(Character chara in mobs)
				CombatTargetingScript.CreateElipse(chara, false);
		}
		else
			AbilityFail(_useReqMetText);
		
		return value;
	}
	
	/// <summary>
	/// The ability is usable only while at least one malfunction is present.
	/// </summary>
	override public bool RequirementsAreMet(Character caster, Character target)
	{
		Ability_HAM effectClassName = this;
		
		// Stores the caster when none is assigned yet, before SetMals reads the count.
		if(!_caster)
			_caster = caster;
			
		effectClassName.SetMals();
		
		if(mals < 1)
			return false;
			
		return true;
	}
	
	/// <summary>
	/// Calls DoChromaEffect every .03 seconds until isChromaing goes false.
	/// </summary>
	IEnumerator ChromaLoop()
	{
		while(isChromaing)
		{
			DoChromaEffect();
			yield return new WaitForSeconds(.03f);
		}
	}
	
	override public IEnumerator Execute()
	{
		isChromaing = true;
		StartCoroutine(ChromaLoop());
		
		PlaySound("event:/abilities/prototype/ham_on");
		yield return new WaitForSeconds(.5f);
		
		_hitMod = 0;
		_completeDelay = 0;
		
		int counter = 0;
		
		// Random.Range on ints excludes its maximum, hence atkMax + 1; with 3 malfunctions and
		// range 1-2 the total is 3 to 6.
		for(int hits = 0; hits < mals; hits++)
			counter += Random.Range(atkMin, atkMax + 1);

		_damageCaused = 0;
		_hitTarget = false;
		_critTarget = false;

		int testCount = counter;
		
		print("H.A.M will attack " + counter + " times");
		
		_target = CombatManagerScript.GetRandomMob();

		while(counter > 0)
		{
			_completeDelay = 0;
			Debug.Log("H.A.M Attack #"+ (testCount - counter));
			counter--;
			
			// Each attack tries up to three random mobs; && stops at the first HamAttack that
			// finds a living target.
			if(!HamAttack() && !HamAttack() && !HamAttack())
				Debug.Log("HAM failed to find any valid targets 3 times ");
			
			// HamAttack zeroes _completeDelay before attacking, so this waits only as long as the
			// attack itself leaves in it.
			yield return new WaitForSeconds(_completeDelay);
		}
		
		yield return new WaitForSeconds(_completeDelay);
		
		// Malfunctions are cleared before the rank-three check, which still works because mals
		// holds the earlier cached count.
		Proto().CleanseMalfunctions();
		HAMHaiku();
		
		yield return new WaitForSeconds(_errorResolveTime * .5f);

		Proto().TriggerProtoShutdown();
		yield return new WaitForSeconds(.1f);
		
		// Rank three with at least 5 malfunctions adds a lasting damage buff for a living caster.
		if(PointsInvested() >= 3)
		{
		if(mals >= 5)
		{
			if(_caster)
			{
			if(_caster.GetIsAlive())
			{
				float mod = dmgBoost;
				
				// Existing buffs with the same internal name are summed into the new one, so one
				// earlier .10 buff makes the new one .20.
				EFFECT_ModDamageCaused[] effects = _caster.gameObject.GetComponents<EFFECT_ModDamageCaused>();
				
				foreach(EFFECT_ModDamageCaused eff in effects)
				{
					if(eff != null)
					{
						if(eff.internal_name == "PROTO_HAM_JAM")
						{
							mod += eff.amount;
						}
					}
				}

				EFFECT_ModDamageCaused effect = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effect.internal_name = "PROTO_HAM_JAM";
				effect.display_name = "H.A.M Rage";
				effect.isPersistent = true;
				effect.showAsBuff = true;
				effect.Init(_caster, _caster, mod, 999);
			}
			}
		}
		}
					
		// Complete also resets the accumulated hit penalty.
		Complete(.1f + _completeDelay);
		
		isChromaing = false;
	}
	
	void HAMHaiku()
	{
		int randomNum = Random.Range(1, 2);
		
		if(randomNum == 1)
			CreateProtoErrorEvent("Phew! That was tiring...\nI think I will go nap now..\nWake me in five mins.", false, true);
						
		else
			CreateProtoErrorEvent("Phew! That was tiring...\nI think I will go nap now..\nWake me in five mins.", false, true);
	}
	
	/// <summary>
	/// Returns false when the random pick is missing or dead, which lets Execute retry.
	/// </summary>
	bool HamAttack()
	{
		// Local flag compared with GetIsAlive; it hides the class's lC text tag inside this
		// method.
		bool lC = true;
			
			_target = CombatManagerScript.GetRandomMob(); //Character getting attacked
			
			if(_target)
			if(_target.GetIsAlive() == lC)
			{
				_completeDelay = 0;
			
				DoWeaponAttack(_dmgMod, true);
				
				// Stacks cumulatively: with accNerf 6 the third attack is at -12 and the fourth at
				// -18.
				_hitMod -= accNerf;
			
				if(PointsInvested() >= 2)
				{
					// Crit bonus also stacks per attack and is cleared only when GetTooltip runs.
					_critChanceMod += critBoost;
					
					Debug.Log("Crit chance boosted to " + Mathf.Round(_critChanceMod*100) + "%!");
				}
				
				return true;
			}
			
		return false;
	}

	public override void Complete(float timer)
	{
		// Reset before base completion so the stacked hit penalty doesn't carry into later
		// abilities.
		_hitMod = 0;
		
		base.Complete(timer);
	}
}
