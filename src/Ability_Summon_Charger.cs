using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class Ability_Summon_Charger : Ability
{
	// Summon a construct that drains shields, then detonate it on the second use.
	private int _startCharge = 1;			// Starting charge
	private int _crankCharge = 1;			// Ongoing charge drain
	private int _persistChance = 30;
	private int _junkCost = 2;
	public NPCA_Charger_ShieldCharge SapperAbility;
	public AI_Engineer_Construct SapperAi;
	public bool SapperDeployed;
	public int _chargeCooldown = 5;
	public int tuCost = -1;					// Set to a positive value to override weapon TU cost.
	public int phase = 1;
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;
	
	private float summonAtkSpeed = 1f;
	private int maxCharge = 2;				// Maximum stored charge
	private float heal = 1;				// Health heal of trigger
	private string constructName = "Sapper";
	private Character Sapper;
	public Character SapperClone;

	public Ability_Summon_Charger () {}


	// Initialize values	
	// Here the values of your variables are set.
	public override void Init()
	{
		_name = "Deploy " + constructName;				// State your ability's name.
		_cooldown = 0;							// State how long the cooldown on this ability should be when activated.
		_tuMod = 1.0f;							// Set to a positive value to increase the TU cost, or negative to decrease it.
		_duration = 6;							// The duration of your buff/debuff. Change in SetLeveledStats as needed
		_dmgMod = 0.1f;
		_abilityCanCrit = false;

		SetLeveledStats (PointsInvested());

		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to deploy ";
	}


	public override void RefreshDisplay()
	{
		if (phase == 1)
		{
			_name = "Deploy " + constructName;				// State your ability's name.
			_iconSprite = _defaultSprite;
			_abilityCanCrit = false;
			_cooldown = 0;
		}
		if (phase == 2)
		{
			_name = "Detonate " + constructName;				// State your ability's name.
			_iconSprite = _iconSpriteAlt;
			_cooldown = _chargeCooldown;
			_abilityCanCrit = true;
		}
	}

	/// <summary>
	/// Points 0 and 1 share the lowest rank; any other value leaves the stats as they were last
	/// set.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			case 0:
			case 1:
				_startCharge = 1;
				_crankCharge = 1;
				_dmgMod = 0.3f;
				maxCharge = 3;
				break;
			case 2:
				_startCharge = 1;
				_crankCharge = 2;
				_dmgMod = 0.35f;
				maxCharge = 5;
				break;
			case 3:
				_startCharge = 2;
				_crankCharge = 3;
				_dmgMod = 0.4f;
				maxCharge = 6;
				break;
		}
	}

	public override string GetDescriptiveText ()
	{
		string s = string.Empty;

		s = s + oC + "1st use : " + lCe + "Deploy " + constructName + " with " + "20%" + " of your max health." + "\n";

		// generate shield drain description
		if (_crankCharge == 1)
			s = s + "Each turn it drains " + lC + _crankCharge + lCe + " shield from all enemies ";
		else
			s = s + "Each turn it drains " + lC + _startCharge + lCe + " to " + lC + _crankCharge + lCe + " shields from all enemies ";

		// shock (only appears if points >= 2)
		if (PointsInvested() >= 2)
			s = s + "and will " + shockWord + " them, reducing Energy resistance " + Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns, ";

		// generate shield gain description
		if (_crankCharge == 1)
			s = s + "and gain " + lC + _crankCharge + lCe + " shield. ";
		else
			s = s + "and gain " + lC + _startCharge + lCe + " to " + lC + _crankCharge + lCe + " shields. ";

		// describe explosion
		s = s + constructName + " stores up to " + lC + maxCharge + lCe + " shields." + "\n" + "\n";
		s = s + oC + "2nd use : " + lCe + "Detonate " + constructName + ", restoring shields it has divided between each ally and "
		+ "dealing " + lC + Mathf.Round (_dmgMod * 100) + "%" + lCe + " weapon damage per shield to all enemies." + "\n";

		if (PointsInvested() >= 3)
			s = s + "\n" + "Detonate heals your constructs for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " health." + "\n";

		// describe duration
		s = s + "\n" + constructName + " lasts " + lC + _duration + lCe + " turns before deconstructing.";
		
		return s;
	}
	
	/// <summary>
	/// This function sets the string that appears in the ability menu.
	/// </summary>
	public override string GetMenuText()
	{
		string s = GetDescriptiveText ();

		// Previews of locked ranks: fewer than 1 point previews the rank-two Shock, fewer than 2
		// previews the rank-three heal.
		if (PointsInvested () < 1)
			s = s + "\n" + _rankTwoTextPreview + lG + "Draining a shield Shocks the target, reducing Energy resistance " + Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns." + lCe;

		if (PointsInvested () < 2)
			s = s + "\n" + _rankThreeTextPreview + lG + "Detonate heals your constructs for " + Mathf.Round(heal * 100) + "% health and extends their duration by 1 turn." + lCe;
		
		return s;	
	}

	/// <summary>
	/// This function sets the string that appears in the ability menu for the next level.
	/// </summary>
	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;

		// generate shield drain description
		s = s + "Drains " + lC + _startCharge + lCe + " to " + lC + _crankCharge + lCe + " shields each turn, ";

		// describe explosion
		s = s + "stores up to " + lC + maxCharge + lCe + ", and " 
		+ "Detonate deals " + lC + Mathf.Round (_dmgMod * 100) + "%" + lCe + " weapon damage per shield.";

		// Only the rank reached by the next point is described, so at most one of these blocks is
		// appended.
		if (PointsInvested () == 1)
			s = s + "\n" + _rankTwoText + lC + "Draining a shield Shocks the target, reducing Energy resistance " + Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns." + lCe;

		if (PointsInvested () == 2)
			s = s + "\n" + _rankThreeText + lC + "Detonate heals your constructs for " + Mathf.Round(heal * 100) + "% health and extends their duration by 1 turn." + lCe;
		
		return s;	
	}


	/// <summary>
	/// This is the function used to find the TU cost of the Ability, to be displayed on the UI.
	/// </summary>
	/// <returns>The tu cost.</returns>
	public override int GetTuCost()
	{
		// The weapon cost is scaled in steps of 5 and never drops below 5; TUCost is divided
		// before scaling, so with integer TUCost 23 and _tuMod 1 this gives 4 * 5 = 20 plus the
		// caster modifier.
		int myTUcost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);	//TU cost as recorded in Unity	
		if (myTUcost < 5)
			myTUcost = 5;
		return myTUcost;
	}

	public override int GetSummonTuCost()
	{
		// Uses summonAtkSpeed instead of _tuMod and ignores the caster modifier, so the
		// construct's own action cost follows only the weapon; a TUCost of 12 gives 2 * 5 = 10.
		int myTUcost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * summonAtkSpeed) * 5);	//TU cost as recorded in Unity	
		if (myTUcost < 5)
			myTUcost = 5;
		return myTUcost;
	}

	/// <summary>
	/// This is the function that creates the hover-tooltip when over the Ability's icon.
	/// Generate a custom description using tooltip.text_title, tooltip.text_special, tooltip.text_hit and tooltip.text_damage.
	/// </summary>
	/// <returns>The total TU cost of the Ability.</returns>
	public override int GetTooltip(FloatingTooltipController tooltip)
	{			
		tuCost = GetTuCost();

		if(!junkScript)
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		junkCount = junkScript.GetJunk ();

		// What this ability does
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		if (phase == 1)
		{
			tooltip.text_special.text = "Deploy " + constructName + " to drain shields from all enemies." + "\n";
	
			// shock (only appears if points >= 2)
			if (PointsInvested() >= 2)
				tooltip.text_special.text = tooltip.text_special.text + "If a shield is drained, Shock the target. ";
	
			// describe explosion
			tooltip.text_special.text = tooltip.text_special.text + "Can be destroyed to deal damage based on how many shields it has. ";
	
			// describe duration
			tooltip.text_special.text = tooltip.text_special.text + constructName + " lasts " + _duration + " turns.";
			
			tooltip.ShowJunkCost(_junkCost);
		}
	
		if(phase == 2)
		{
			// generate strike damage description
			dmgMin = _casterWeapon.DamageMin;
			dmgMax = _casterWeapon.DamageMax;
			dmgMin = dmgMin * _dmgMod;
			dmgMax = dmgMax * _dmgMod;
			int shieldsLeft = 0;

			// With no live construct the stored shield count stays 0 and the tooltip shows no
			// damage.
			if(Sapper) 
				shieldsLeft = Sapper.GetComponent<Item_Shield>().GetCurrentCapacity ();

			if (shieldsLeft > 0)
			{
				// generate hit text
				hC = GetHitChance ();
				string s = GetHitString (hC);

				tooltip.text_hit.text = s;
				// Damage per target is the weapon range times _dmgMod times stored shields; 10-20
				// weapon damage, a 0.3 mod and 3 shields give 9 - 18.
				tooltip.text_damage.text = (Mathf.Round(dmgMin * shieldsLeft)).ToString() + " - " + (Mathf.Round(dmgMax * shieldsLeft)).ToString();
				tooltip.SetDamageHeader ("DAMAGE PER TARGET");
			} else
			{
				tooltip.text_damage.text = "0 Damage";
				tooltip.SetDamageHeader ("NO SHIELDS TO DETONATE");
			}

			tooltip.text_special.text = "Destroy " + constructName + " to restore shields to allies and damage all enemies.";

			if (PointsInvested()>=3)
				tooltip.text_special.text = tooltip.text_special.text + " Detonate heals all constructs for " + Mathf.Round (heal * 100) + "% health.";
		}

		tooltipCreated = tooltip;

		// If there's a reason this can't be cast, highlight in yellow which reason
		if(phase == 1 && junkCount < _junkCost)
			AbilityFail (_useReqMetText);

		return tuCost;
	}
	

	/// <summary>
	/// Returns a bool for whether the skill can be used at the present moment.
	/// The properties of the target (highlighted tile) are included in the function for this purpose.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{	
		// Refreshing here keeps the name, icon, crit flag and cooldown matched to the current
		// phase before the use check.
		RefreshDisplay ();

		// Only deploying costs scrap; detonation in phase 2 has no use requirement here.
		if (phase == 1){
			if(!junkScript)
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk ();

			if(junkCount < _junkCost)
				return false;
		}
		return true;
	}


	/// <summary>
	/// This is the function that runs when the skill is actually executed.
	/// The first use deploys the construct, the second use detonates it.
	/// </summary>		
	public override IEnumerator Execute ()
	{				
		// Execute can yield before the switch completes, so the phase is snapshotted here; the
		// case 1 branch itself moves phase to 2 and must not fall into detonation on the same
		// call.
		int stage = phase;
		switch( stage )
		{
			case 1:
				DoChromaEffect ();
				StartCoroutine (DeploySapper());
				EFFECT_Twofer twofer = _caster.gameObject.GetComponent<EFFECT_Twofer> ();
				if(twofer)
				{
					// The clone is deployed half a second after the first construct so
					// DeploySapper has already run its first frame and set Sapper, which the
					// clone's damage boost reads.
					yield return new WaitForSeconds (0.5f); // wait until first charger deploys
					twofer.ConstructCloned();
					StartCoroutine (DeploySapper_Clone(twofer));
					// Removing the Twofer effect after one clone keeps the next deploy from
					// cloning again.
					twofer.RemoveEffect();
				}

				// Phase flips to 2 only after both deploys are started, so the next use of this
				// ability detonates instead of deploying.
				phase = 2;
				Complete (0.4f);
				break;
			
			case 2:
				Trigger();
				break;
		}
	}

	public virtual void Drained(Character t)
	{
		if (PointsInvested()>=2)
			ApplyShock(t, _caster);
	}

	/// <summary>
	/// Places the cloned summon.
	/// </summary>
	public virtual IEnumerator DeploySapper_Clone (EFFECT_Twofer x)
	{		
		PlaySound ("event:/abilities/engineer/charger_deploy");

		#region set tu cost for summon
		int summonTu = 5;
		#endregion
		
		// Add character, and set name
		Character sapper_clone = CombatManagerScript.AddNpc(Resources.Load("Prefabs/Npcs/Combat/Engineer_Charger") as GameObject, summonTu, true);
		sapper_clone.DisplayName = sapper_clone.DisplayName + " Clone";
		sapper_clone.GetBattleIcon().SetName(sapper_clone.DisplayName, sapper_clone);
		this.SapperClone = sapper_clone;

		// Add various effects to the character
		if (x.speedBoost > 0)
		{
			EFFECT_ModTuCosts mTu = sapper_clone.gameObject.AddComponent<EFFECT_ModTuCosts> ();
			mTu.display_name = "Overdrive";
			mTu.isBuff = true;
			mTu.isPersistent = true;
			mTu.Init (sapper_clone, _caster, -GetTuModAmount(x.speedBoost), 5);
		}
		
		// The damage boost is built against Sapper, so it is skipped when no first construct is
		// present.
		if (x.booster > 0 && Sapper)
		{
			EFFECT_ModDamageCaused dmgBoost = sapper_clone.gameObject.AddComponent<EFFECT_ModDamageCaused> ();
			dmgBoost.display_name = "Power Up!";
			dmgBoost.display_description = "Boosting damage of " + Sapper.GetName() + "!";
			dmgBoost.isPersistent = true;
			dmgBoost.Init (Sapper, sapper_clone, x.booster, 2);
		}
		
		// Add the charger shield drain ability to the clone
		NPCA_Charger_ShieldCharge ability = sapper_clone.gameObject.GetComponent<NPCA_Charger_ShieldCharge>();
		if(!ability)
			ability = sapper_clone.gameObject.AddComponent<NPCA_Charger_ShieldCharge>();	
		ability.enabled = true;		
		// startCharge receives the maximum stored charge and drainMin the starting charge, so each
		// field name differs from the stat it carries.
		ability.startCharge = maxCharge;			// Maximum available shield to have
		ability.drainMin = _startCharge;			// Starting charge
		ability.shieldGain = _crankCharge;			// Ongoing charge drain
		ability._tuCost = GetSummonTuCost();
		ability._masterWeapon = _caster.Inventory.GetWeapon();
		ability._master = _caster; 
		ability.heal = heal;
		ability._dmgMod = _dmgMod;
		ability.level = PointsInvested ();
		
		// Tell the generic construct AI what duration it should be
		AI_Engineer_Construct AI = sapper_clone.gameObject.GetComponent<AI_Engineer_Construct> ();
		AI.Duration = x.duration;
		AI.master = _caster;

		// Twofer damage mod
		EFFECT_ModDamageCaused dmg = sapper_clone.gameObject.AddComponent<EFFECT_ModDamageCaused> ();
		dmg.isPersistent = true;
		dmg.display_name = "Twofer";
		dmg.Init (sapper_clone, sapper_clone, x.dmgMod, 10);

		// A fresh clone should carry no Twofer effect; any found is removed before a summon-mode
		// one is added.
		EFFECT_Twofer effect = sapper_clone.gameObject.GetComponent<EFFECT_Twofer> ();
		if (effect)
		{
			effect.RemoveEffect();
			Debug.Log ("You should never see this");
		}
		
		effect = sapper_clone.gameObject.AddComponent<EFFECT_Twofer>();
		effect.reference = x.reference;
		effect.summonMode = true;


		// After frame, set health to 20%
		yield return null;
		
		// Health is set a frame after spawning so these values are written after the new
		// character's own setup; 20% of a 47 max health truncates to 9.
		sapper_clone.hP_max = (int)(_caster.hP_max * 0.2f);
		sapper_clone.hP_current = sapper_clone.hP_max;
		sapper_clone.UpdateTab ();
	}

	public virtual IEnumerator DeploySapper () 
	{	
		// Scrap is spent as soon as deployment starts, before the construct exists; ConstructEnded
		// refunds the same amount through RegenJunk.
		junkScript.SM_LoseJunk (_junkCost);
		PlaySound ("event:/abilities/engineer/charger_deploy");
		SapperDeployed = true;
		
		#region set tu cost for summon
		int summonTu = 5;
		#endregion
		
		// remove last charger and add character, set name
		if (Sapper)
			GameObject.Destroy(Sapper.gameObject);
		Sapper = CombatManagerScript.AddNpc(Resources.Load("Prefabs/Npcs/Combat/Engineer_Charger") as GameObject, summonTu, true);
		

		// Add the charger shield drain ability to the charger
		SapperAbility = Sapper.gameObject.GetComponent<NPCA_Charger_ShieldCharge>();
		if(!SapperAbility)
			SapperAbility = Sapper.gameObject.AddComponent<NPCA_Charger_ShieldCharge>();	
		SapperAbility.enabled = true;
		// The back-reference lets the construct's ability report drained targets to Drained, which
		// applies Shock from rank 2 up.
		SapperAbility.reference = this;
		SapperAbility.drainMin = _startCharge;			// Starting charge
		SapperAbility.startCharge = maxCharge;			// Maximum available shield to have
		SapperAbility.shieldGain = _crankCharge;			// Ongoing charge drain
		SapperAbility._tuCost = GetSummonTuCost();
		SapperAbility._masterWeapon = _caster.Inventory.GetWeapon();
		SapperAbility._master = _caster; 
		SapperAbility.heal = heal;
		SapperAbility._dmgMod = _dmgMod;
		SapperAbility.level = PointsInvested ();
		
		SapperAi = Sapper.gameObject.GetComponent<AI_Engineer_Construct> ();
		SapperAi.Duration = _duration;
		SapperAi.master = _caster;
		SapperAi.sapperAbility_reference = this;


		// After frame, set health to 20%
		yield return null;
		
		// Set after a frame for the same reason as the clone: the spawned construct's max and
		// current health become 20% of the caster's max, truncated toward zero.
		Sapper.hP_max = (int)(_caster.hP_max * 0.2f);
		Sapper.hP_current = Sapper.hP_max;
		Sapper.UpdateTab ();
	}

	/// <summary>
	/// Each fight starts in deploy mode even if the last one ended with a construct still out.
	/// </summary>
	public override void SM_CombatStart()
	{
		phase = 1;
	}

	public override void CombatOver()
	{	
		base.CombatOver ();

		phase = 1;
		// Init reapplies leveled stats and the deploy name, and RefreshDisplay restores the
		// phase-1 icon and cooldown.
		Init ();
		RefreshDisplay ();
	}

	public virtual void Trigger()
	{			
		// The cooldown starts at detonation, using the phase-2 value set by RefreshDisplay.
		StartCooldown ();
		StartCoroutine (SapperAbility.Trigger ());
		// Returning to phase 1 makes the next use deploy a new construct.
		phase = 1;
		SapperDeployed = false;
	}

	public override void ConstructEnded()
	{
		// When a construct expires or is destroyed without detonation, the ability resets and the
		// scrap cost is regenerated.
		phase = 1;
		SapperDeployed = false;
		junkScript.RegenJunk (_junkCost);
	}
}
