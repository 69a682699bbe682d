/*
 * Drives a two-use summon ability: the first use spends junk to spawn a Thumper construct, and the
 * second orders that construct to barrage. The phase field picks the behaviour in Init,
 * RefreshDisplay, GetTooltip, RequirementsAreMet and Execute. DeployThumper wires the spawned
 * construct's shooter and AI back to this ability, so that DoBarrage, BarrageDamage,
 * StandardAttack and ConstructEnded can act on it later. ConstructEnded, SM_CombatStart and
 * CombatOver each return phase to 1, so the next use deploys again. Junk spent on deploy is the
 * current _junkCost, and ConstructEnded regenerates that same amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;

[Serializable]
public class Ability_Summon_Launcher : Ability 
{
	
	/// <summary>
	/// Shooter component on the deployed construct; DoBarrage starts its barrage, so phase 2 relies
	/// on DeployThumper having set it.
	/// </summary>
	public NPCA_Shoot_Launcher launcherShoot;
	float _secondaryDmgMod;
	float _constructHp; //Used for health percentage calculation;
	/// <summary>
	/// Working junk cost, rebuilt from _junkCost_Launcher minus any Master Builder reduction each
	/// time GetTooltip runs; deploy spends it and ConstructEnded refunds it.
	/// </summary>
	int _junkCost = 2;
	int _junkCost_Launcher = 2;
	public AI_Engineer_Construct constructAi;

	/// <summary>
	/// Set only by DeployThumper; the clone's damage boost checks it before naming the first
	/// Thumper.
	/// </summary>
	Character myLauncher = null;

	public int tuCost = -1; //For caching TU Cost - ONLY valid for tooltip use

	public bool constructDeployed = false;
	public int phase = 1; //1st phase is summoning, 2nd phase is barrage

	public int junkCount; //Used by Tooltip to determine availablity of ability
	public PASSIVE_EngineerJunk junkScript;

	/// <summary>
	/// Overwritten with _duration at the end of Init, so the barrage cooldown matches how many
	/// turns the Thumper lasts, e.g. 4 at rank 2.
	/// </summary>
	int _barrageCooldown = 3;

	//Construct Stats:
	int _attackMin = 1;
	int _attackMax = 3;

	/// <summary>
	/// Percent chance, rolled as Random.Range(1,101), which yields 1 to 100, so values up to 30
	/// stun: 30 of 100 outcomes.
	/// </summary>
	int stunChance = 30;
	int stun = 25;
	int dazeAmount = 10;

	//Bonus stats:
	public int bleedChance = 50;
	public float bleedAmount = 0.3f;
	public float bleedDuration = 3;

	
	/// <summary>
	/// Multiplier on weapon TU for the construct's own attacks, used by GetSummonTuCost instead of
	/// _tuMod.
	/// </summary>
	float summonAtkSpeed = 1.0f;

	override public void Init()
	{
		if (phase == 1)
		{
			_name = "Deploy Thumper";
			
			_cooldown = 0;
			_cooldownRemaining = 0;
		}
		else if (phase == 2)
		{
			_name = "Barrage";
			_cooldown = _barrageCooldown;
		}
		
		_tuMod = 1.00f;
		_duration = 0;
		_dmgMod = 0.0f;
		
		// Runs before the next line so _barrageCooldown picks up the leveled _duration rather than
		// its initial 3.
		SetLeveledStats(PointsInvested());
		
		
		_barrageCooldown = _duration;
	}
	
	public override void RefreshDisplay()
	{
		if (phase == 1)
		{
			_name = "Deploy Thumper";
			_iconSprite = _defaultSprite;
			
			_cooldown = 0;
			_cooldownRemaining = 0;
		}
		else if (phase == 2)
		{
			_name = "Thumper Barrage";
			_iconSprite = _iconSpriteAlt;
			
			_cooldown = _barrageCooldown;
		}
	}

	public override void SetLeveledStats(int points)
	{
		// Builds the requirement-failure text first, then replaces it with the reduced cost when
		// the owner has a Master Builder component reporting a non-zero launcher discount.
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to deploy ";

		//Check for master builder skill
		PASSIVE_MasterBuilder master =  _owner.gameObject.GetComponent<PASSIVE_MasterBuilder>();
		if(master && master.Check_Launcher() != 0)
			_useReqMetText = "Costs " + (_junkCost - master.Check_Launcher()) + " " + jigaWord + " to deploy ";

		// Ranks 0 and 1 share the base stats; points above 3 match no branch and leave the
		// previous values in place.
		int leveled = points; //Linear scaling
		if (leveled == 0 || leveled == 1) //Base level 1
		{
			//Deploy data (health)
			_constructHp = 0.2f;
			
			//Attack data
			_dmgMod = 0.6f;
			_secondaryDmgMod = 0.6f;
			
			//Duration
			_duration = 3;
			
			//General attack
			_attackMin = 1;
			_attackMax = 1;
		}
		else if (leveled == 2)
		{
			//Deploy data (health)
			_constructHp = 0.25f;
			
			//Attack data
			_dmgMod = 0.7f;
			_secondaryDmgMod = 0.7f;
			
			//Duration
			_duration = 4;
			
			//General attack
			_attackMin = 1;
			_attackMax = 2;
		}
		else if (leveled == 3)
		{
			//Deploy data (health)
			_constructHp = 0.3f;
			
			//Attack data
			_dmgMod = 0.8f;
			_secondaryDmgMod = 0.8f;
			
			//Duration
			_duration = 5;

			//General attack
			_attackMin = 2;
			_attackMax = 3;
		}
	}

	public override string GetDescriptiveText()
	{
		string myText = string.Empty;

		// Percentages come from rounding fractions, e.g. _constructHp 0.25 shows as 25% and
		// _dmgMod 0.7 as 70%.
		myText += oC + "1st use : " + lCe + "Deploy Thumper with " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health. ";
		myText += "Each turn, Thumper deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to a random target and adjacent foes";
		
		if(PointsInvested() >= 3) 	myText += " with a " + lC + stunChance + "%" + lCe + " chance to " + stunWord + " the primary target for " + lC + stun + lCe + " Time Units.";
		else 						myText += ".";
		
		myText += "\n\n";
		
		myText += oC + "2nd use : " + lCe + "Order Thumper to Barrage all targets.\n";

		// Singular wording when the barrage hits exactly once, which is the rank 1 case
		// (_attackMin and _attackMax both 1).
		if(_attackMax == 1)			myText += "Thumper attacks all enemies " + lC + _attackMax + lCe + " time. ";
		else 						myText += "Thumper attacks all enemies " + lC + _attackMin + lCe + " to " + lC + _attackMax + lCe + " times. ";

		if(PointsInvested() >= 2)	
		{
			myText += "Barrage will " + burnWord + " for " + lC + Mathf.Round(burnDmg * 100) + "%" + lCe + " of damage over " + burnDmgDuration + " turns";

			if(PointsInvested() >= 3)myText += " and has a chance to " + stunWord + ".";
			else					 myText += ".";
		}
		
		myText += "\n\n";
		myText += "Thumper lasts " + lC + _duration + lCe + " turns before deconstructing.";
		
		return myText;
	}

	public override string GetMenuText()
	{
		string myText = GetDescriptiveText();

		// Appends previews only for ranks not yet reached, after the full current description.
		if(PointsInvested() < 1)	myText += "\n" + _rankTwoTextPreview + lG + "Barrage Burns for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		if(PointsInvested() < 2)	myText += "\n" + _rankThreeTextPreview + lG + "Thumper's default and Barrage attacks have a " + stunChance + "% chance to Stun the primary target for " + stun + " Time Units." + lCe;
		
		return myText;
	}

	public override string GetMenuText_NextLevel()
	{
		string myText = string.Empty;
		
		myText += "Thumper deploys with " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health " ;
		myText += "and deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage.";

		myText += "\n";

		myText += "Barrage attacks all enemies " + lC + _attackMin + lCe + " to " + lC + _attackMax + lCe + " times."; 
		
		if(PointsInvested() == 1)
		{
			myText += "\n";
			myText += _rankTwoText + lC + "Barrage Burns for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
		}
		if(PointsInvested() == 2)	myText += "\n" + _rankThreeText + lC + "Thumper's default and Barrage attacks have a " + stunChance + "% chance to Stun the primary target for " + stun + " Time Units." + lCe;
		
		return myText;
	}

	public override int GetTuCost()
	{	
		// Rounds weapon TU to a multiple of 5 before adding the caster modifier, e.g. TUCost 50
		// with _tuMod 1 gives round(10)*5 = 50, plus _casterTuMod; the result is floored at 5.
		int myTUCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod)*5 + _casterTuMod);
		
		if(myTUCost < 5)
			myTUCost = 5;
		
		return myTUCost;
	}

	public override int GetSummonTuCost()
	{	
		// Same rounding as GetTuCost but with summonAtkSpeed and no caster modifier; this is the
		// TU cost handed to the construct's shooter.
		int myTUCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * summonAtkSpeed)*5);

		if(myTUCost < 5)
			myTUCost = 5;
		
		return myTUCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		//Calculate junk needed
		if(!junkScript) junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		junkCount = junkScript.GetJunk();
		// Resetting from the base value first keeps repeated tooltip calls from subtracting the
		// Master Builder discount more than once.
		_junkCost = _junkCost_Launcher;

		PASSIVE_MasterBuilder master =  _caster.gameObject.GetComponent<PASSIVE_MasterBuilder>();
		if(master)  _junkCost -= master.Check_Launcher();

		tuCost = GetTuCost();

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Displayed per-target damage is the weapon's range scaled by the rank's damage fraction,
		// e.g. 10-20 at 0.6 shows 6 - 12.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		
		hC = GetHitChance();	
		string toHitText = GetHitString(hC);
		
		tooltip.text_hit.text = toHitText;
		
		
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		
		tooltip.text_title.text = _name;

		if(phase == 1) //Phase One
		{
			tooltip.text_special.text = "Thumper damages up to 3 targets each turn and lasts " + _duration + " turns.";
			tooltip.ShowJunkCost(_junkCost);
		}
		if(phase == 2) //Phase Two
		{
			
			tooltip.text_special.text = "Thumper Barrages all enemies " + _attackMin + " to " + _attackMax + " times";
			if(PointsInvested() >= 3) 			tooltip.text_special.text += " and will " + burnWord + " targets for " + Mathf.Round(burnDmg * 100) + "% of damage over " + burnDmgDuration + " turns.";
			else								tooltip.text_special.text += ".";


			// Barrage is shown at double the normal TU cost.
			tuCost = (int)(tuCost * 2.0f);
		}
		
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";




		
		tooltipCreated = tooltip;

		// Only the deploy phase needs junk; with too little, AbilityFail receives the requirement
		// text built in SetLeveledStats before TargetAllMobs runs.
		if(phase == 1) //Phase One
		if(junkCount < _junkCost)
			AbilityFail(_useReqMetText); //Abandon generation info


		TargetAllMobs();
		

		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Syncs name, icon and cooldown to the current phase before deciding.
		RefreshDisplay();
		
		if(phase == 1) //Phase One
		{
			// Caches the junk component on first use; the comparison uses whatever _junkCost was
			// last computed, so the tooltip's Master Builder discount carries over.
			if(!junkScript) junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk();
			
			if(junkCount < _junkCost)
				return false;
			else
					return true;
		}
		else
			return true;
	}
	
	public override IEnumerator Execute()
	{
		if(phase == 1) //Use up construct
		{
			// Deployment runs as its own coroutine and is not awaited, so phase flips to 2 and
			// Complete is called while the construct is still being set up.
			StartCoroutine(DeployThumper());

			DoChromaEffect();


			//Energy synergy 2
			EFFECT_Twofer twofer = _caster.gameObject.GetComponent<EFFECT_Twofer>();
			if(twofer)
			{
				// With a Twofer effect present, a second, cloned Thumper is deployed after the
				// delay and the Twofer is consumed.
				yield return new WaitForSeconds(0.5f);    //Wait; UI needs time to display abilities so Completing an ability doesn't break;
				twofer.ConstructCloned();
				StartCoroutine(DeployThumper_Clone(twofer));
				twofer.RemoveEffect();
			}
			phase = 2;

			Complete(0.4f);
		}
		else if (phase == 2)
			DoBarrage();
	}


	public virtual IEnumerator DeployThumper()
	{
		// Junk is spent and the deployed flag set before spawning; ConstructEnded reverses both.
		junkScript.SM_LoseJunk(_junkCost);
		constructDeployed = true;

		PlaySound("event:/abilities/engineer/thumper_deploy");
		
		int summonTu = 5; //Key value to spawn delay
		if(summonTu < 5)
			summonTu = 5;
		
		// Spawns the launcher prefab into combat with a fixed spawn delay of 5 TU.
		Character construct = CombatManagerScript.AddNpc((GameObject)Resources.Load("Prefabs/Npcs/Combat/Engineer_Launcher"), summonTu, true);
		myLauncher = construct;

		launcherShoot = construct.gameObject.GetComponent<NPCA_Shoot_Launcher>();
		if (!launcherShoot) launcherShoot = construct.gameObject.AddComponent<NPCA_Shoot_Launcher>();


		// Weapon, damage fractions, rank and barrage hit range are copied onto the shooter so it
		// can attack and barrage without reading back from this ability, except through reference.
		launcherShoot._master = _caster; // set to leader; copied in case the inventory changes via effects
		launcherShoot._masterWeapon = _caster.Inventory.GetWeapon();
		
		//Set right weapon
		launcherShoot.enabled = true;
		launcherShoot.reference = this;
		launcherShoot._tuCost = GetSummonTuCost();
		launcherShoot._casterWeapon = _casterWeapon;
		
		
		//Activate in AI attack mode
		launcherShoot._dmgMod = _dmgMod;
		launcherShoot._secondaryDmgMod = _secondaryDmgMod;

		launcherShoot.level = (PointsInvested());
		launcherShoot.barrageMin = _attackMin;
		launcherShoot.barrageMax = _attackMax;

		constructAi = construct.gameObject.GetComponent<AI_Engineer_Construct>();
		if (!constructAi) constructAi = construct.gameObject.AddComponent<AI_Engineer_Construct>();
			
		constructAi.Duration = _duration;
		// Gives the AI a link back so it can report the construct ending to this ability.
		constructAi.launcherAbility_reference = this;
		constructAi.master = _caster;
		
		yield return null; //So the max health stuff works out for some reason
		// Construct HP is a fraction of the caster's max, truncated: 210 max at 0.25 gives 52, and
		// the construct starts at full health.
		construct.hP_max = (int)(_caster.hP_max * _constructHp);
		construct.hP_current = construct.hP_max;
		
		construct.UpdateTab();


	}



	public virtual IEnumerator DeployThumper_Clone(EFFECT_Twofer x)
	{
		PlaySound("event:/abilities/engineer/thumper_deploy");
		
		int summonTu = 5; //Key value to spawn delay
		
		if(summonTu < 5)
			summonTu = 5;
		
		Character construct = CombatManagerScript.AddNpc((GameObject)Resources.Load("Prefabs/Npcs/Combat/Engineer_Launcher"), summonTu, true);

		// The clone is renamed and its battle icon label refreshed so the two constructs can be
		// told apart.
		construct.DisplayName = construct.DisplayName + " Clone";
		construct.GetBattleIcon().SetName(construct.DisplayName, construct);


		if(x.speedBoost > 0) //Overdrive
		{
			EFFECT_ModTuCosts af_1 = construct.gameObject.AddComponent<EFFECT_ModTuCosts>();
			af_1.display_name = "Overdrive";
			af_1.isBuff = true;
			af_1.isPersistent=true;

			// Overdrive lowers the clone's TU costs by an amount derived from the Twofer's
			// speedBoost.
			af_1.Init(construct, _caster, -GetTuModAmount(x.speedBoost), 5);
		}
		if(x.booster > 0) //Laser booster
		{
			if(myLauncher)
			{
				EFFECT_ModDamageCaused af_3 = construct.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				af_3.display_name = "Power Up!";
				af_3.display_description = "Boosting damage of " + myLauncher.GetName() + "!";
				af_3.isPersistent=true;
				// The boost's text names the first Thumper, so it is added only when myLauncher
				// exists.
				af_3.Init(myLauncher, construct, x.booster, 2);
			}
		}
		NPCA_Shoot_Launcher launcherShoot_2 = construct.gameObject.GetComponent<NPCA_Shoot_Launcher>();
		if (!launcherShoot_2) launcherShoot_2 = construct.gameObject.AddComponent<NPCA_Shoot_Launcher>();
			
			
		//Set right weapon
		launcherShoot_2.reference = this;
		launcherShoot_2._master = _caster; // set to leader; copied in case the inventory changes via effects
		launcherShoot_2._masterWeapon = _caster.Inventory.GetWeapon();
		
		launcherShoot_2.enabled = true;
		launcherShoot_2._tuCost = GetSummonTuCost();
		launcherShoot_2._casterWeapon = _casterWeapon;
		
			
		//Activate in AI attack mode
		launcherShoot_2._dmgMod = _dmgMod;
		launcherShoot_2._secondaryDmgMod = _secondaryDmgMod;
		launcherShoot_2.level = (PointsInvested());
		launcherShoot_2.barrageMin = _attackMin;
		launcherShoot_2.barrageMax = _attackMax;
		
		AI_Engineer_Construct constructAi_2 = construct.gameObject.GetComponent<AI_Engineer_Construct>();
		if (!constructAi_2) constructAi_2 = construct.gameObject.AddComponent<AI_Engineer_Construct>();
		
		// The clone's lifetime comes from the Twofer rather than this ability's _duration.
		constructAi_2.Duration = x.duration;
		constructAi_2.master = _caster;

		EFFECT_ModDamageCaused af_2 = constructAi_2.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		af_2.isPersistent=true;
		af_2.display_name = "Twofer";
		// A persistent damage modifier from the Twofer's dmgMod is added to the clone.
		af_2.Init(construct, construct, x.dmgMod, 10);

		EFFECT_Twofer twofer_2 = construct.gameObject.GetComponent<EFFECT_Twofer>();
		if(twofer_2)
		{
			twofer_2.RemoveEffect();
			Debug.Log("You should never see this");
		}
		// A fresh Twofer in summon mode is attached to the clone and shares the original's
		// reference.
		twofer_2 = construct.gameObject.AddComponent<EFFECT_Twofer>();
		twofer_2.reference = x.reference;
		twofer_2.summonMode = true;

		yield return null; //So the max health stuff works out for some reason
		construct.hP_max = (int)(_caster.hP_max * _constructHp);
		construct.hP_current = construct.hP_max;

		construct.UpdateTab();
	}

	public virtual void DoBarrage()
	{
		// Cooldown is set from _barrageCooldown right before starting it, then the construct's
		// shooter runs the barrage as a coroutine.
		_cooldown = _barrageCooldown;
		StartCooldown();
		StartCoroutine(launcherShoot.Execute_Barrage());
	}

	public virtual void SelfDestruct()
	{

	}

	public override void SM_CombatStart()
	{
		SetCooldownRemaining(0);
		// Each combat starts in deploy phase with no cooldown pending.
		phase = 1;
	}

	public override void CombatOver()
	{
		base.CombatOver();
		
		phase = 1;
		SetCooldownRemaining(0);
		
		// Re-running Init and RefreshDisplay after resetting phase restores the deploy name, icon
		// and zero cooldown for the next fight.
		Init();
		RefreshDisplay();
	}

	public virtual void BarrageDamage(Character t, float amount)
	{

		if(PointsInvested() >= 2) //Burn
		{
			// Burn per turn spreads the barrage hit evenly and rounds up; for instance, with
			// burnDmg 0.5 over 2 turns a hit of 15 burns ceil(3.75) = 4 each turn. Rank 3 adds a
			// stun roll on top.
			ApplyBurn(t, _caster, Mathf.Ceil(amount * burnDmg / burnDmgDuration), burnDmgDuration);
			
			if(PointsInvested() >= 3)
				if(UnityEngine.Random.Range(1,101) <= stunChance) //Stun
					ApplyStun(t, _caster, stun);
		}
	}

	public virtual void StandardAttack(Character t)
	{
		// Called for the construct's regular attacks; only rank 3 adds the stun roll.
		if(PointsInvested() >= 3) //Bonus
			if(UnityEngine.Random.Range(1,101) <= stunChance) //Stun
				ApplyStun(t, _caster, stun);
	}

	/// <summary>
	/// Called when a construct finishes; resets to deploy phase and refunds the junk cost.
	/// </summary>
	public override void ConstructEnded()
	{
		SetCooldownRemaining(0);
		phase = 1;
		constructDeployed = false;

		junkScript.RegenJunk(_junkCost);
	}


}
