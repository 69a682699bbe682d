using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Takedown : Ability
{
	//----------------------------------------------
	// ATTRIBUTES
	//----------------------------------------------
	
	//ability specific
	private NinjaFlurryController poseControl;
	private int strikeCount=1;
	private float setupBoost = 0.2f;
	private int cp;
	
	//setup stack count
	private int setup;
	
	public float uppercut_slowTime = 0.2f;
	public float uppercut_delay = 0.1f;
	public float uppercut_sustain = 0.5f;
	
	private float punchDelay = 0.2f;
	private float resistMod=0.05f;
	private int setupHits;
	
	private bool singleTarget;
	
	//fx
	public GameObject particleMale;
    public GameObject particleFemale;
    private bool slomoPunch;
    public float slomoPunchDelay = 1;
	
	//preexecute
	public float preExecuteDelay = 0.2f;
	
	// vulnerable bonus per combo point
	private float vulnerable = 0.04f;
	
	// lets the chroma loop stop when execution ends
	private bool isExecutingTakeDown = false;
	//----------------------------------------------
	// METHODS
	//----------------------------------------------
	
	public override void Init()
	{
		///////////////
		//info
		_name = "Takedown";
		_cooldown = 5;
		
		_tuMod = 1.5f;
		_dmgMod = 0.5f;//each punch
		_duration = 2;//duration of def debuff
		
		// get some data from above
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Point counts above 3 match no case and keep the current values.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		//scale ability up as it levels
		switch(points)
		{
		case 0:
		case 1:
			_tuMod = 1.5f;
			setupBoost = 0.3f;
			_duration = 2;//duration of def debuff
			resistMod = 0.03f;
		break;
		
		case 2:
			_tuMod = 1;
			setupBoost = 0.6f;
			_duration = 2;//duration of def debuff
			resistMod = 0.03f;
			break;
		
		case 3:
			_tuMod = 0.5f;
			setupBoost = 1.0f;
			_duration = 3;//duration of def debuff
			resistMod = 0.05f;
			break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string tempString = string.Empty; 
		
		tempString += "Consume all Combo Points on all targets to strike " + lC + "1" + lCe + " time for each point. ";
		
		//at 3 points, add strikes side effect
		if(PointsInvested() >= 3)
			tempString += "Each Combo Point makes a target " + vulnerableWord + ", boosting damage taken " + lC + Mathf.Round(vulnerable * 100) + "%" + lCe + " per point until the end of their turn.\n\n";
		
		tempString += "Each strike deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage";
		tempString += " boosted by " + lC + Mathf.Round(setupBoost * 100) + "%" + lCe + " for each stack of <color=#feaf35>Setup</color>";
			
		if(PointsInvested() >= 2)
			tempString += " and reduces elemental resistances " + lC + Mathf.Round(resistMod * 100) + "%" + lCe + " for " + lC + _duration + lCe + " turns.";
		else
			tempString += ".";
			
		tempString += "\n\nConsumes all stacks of <color=#feaf35>Setup</color> on the target.";
		
		//desc
		return tempString;
	}
	
	public override string GetMenuText()
	{
		string tempString = GetDescriptiveText(); 
		
		// Show passive previews
		if(PointsInvested() < 1)
			tempString += "\n" + _rankTwoTextPreview + lG + "Each strike from " + _name + " reduces elemental resistances " + Mathf.Round(resistMod * 100) + "% for " + _duration + " turns." + lCe;
			
		if(PointsInvested() < 2)
			tempString += "\n" + _rankThreeTextPreview + lG + "Each Combo Point on the target makes them Vulnerable, boosting damage taken " + Mathf.Round(vulnerable * 100) + "% per point until the end of their turn." + lCe;

	
		//desc
		return tempString;
	}
	
	public override string GetMenuText_NextLevel()
	{
		//init
		string nextLevelPreviewText = string.Empty;
		
		nextLevelPreviewText += "Each strike deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		nextLevelPreviewText += "boosted " + lC + Mathf.Round(setupBoost * 100) + "%" + lCe + " for each stack of <color=#feaf35>Setup</color>. ";
		
		if(PointsInvested() >= 2)
			nextLevelPreviewText += "Reduces elemental resistances " + lC + Mathf.Round(resistMod * 100) + "%" + lCe + " for " + lC + _duration + lCe + " turns.";
		
		// Show passive previews
		if(PointsInvested() == 1)
			nextLevelPreviewText += "\n" + _rankTwoText + lC + "Each strike from " + _name + " reduces the target's elemental resistances by " + Mathf.Round(resistMod * 100) + "% for " + _duration + " turns." + lCe;
			
		if(PointsInvested() == 2)
			nextLevelPreviewText += "\n" + _rankThreeText + lC + "Each Combo Point on the target makes them Vulnerable, boosting damage taken " + Mathf.Round(vulnerable * 100) + "% per point until the end of their turn." + lCe;

	
		//desc
		return nextLevelPreviewText;
	}
	
	public override int GetTuCost()
	{
		//if the weapon tu mod is lowered, our cost should be lowered, so round the cost for getTUMod to the nearest 5, then add tumod and tumodcaster
		int cost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
		
		//enforce a minimum of 5
		if(cost < 5) cost = 5;
		
		return cost;
	}
	
	private void SetValidTargets()
	{
		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
			
		if(CombatManagerScript)
		{
			//reset list of targets
			var targetArray = CombatManagerScript.GetMobArray();
			_targets = new List<Character>();
			
			//if a target has cp, add to the list of valid targets
			foreach(Character c in targetArray)
			{
				if(c)
				{
					// Only enemies holding this caster's combo points are targets; null entries
					// are skipped.
					if(GetComboPointsOnTarget(c, _caster) > 0)
						_targets.Add(c);
				}
			}
		}
	}
	
	//called on mouse hover (when the player sees the pop up)
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = GetTuCost();
		
		//dmg min and max based on weapon and ability
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		//apply ability modifier
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		
		//apply caster mods 
		dmgMin += (dmgMin * _casterDmgMod);
		dmgMax += (dmgMax * _casterDmgMod);
		
		//get the valid targets
		SetValidTargets();
		
		//check for setup on the target to see if we need to boost dmgMin and dmgMax
		var comp = _target.gameObject.GetComponent<EFFECT_Setup>();
		if(comp)
			setup = comp.GetStackCount();
		else
			setup = 0;
		
		//each stack of setup adds setupBoost to the damage
		if(setup > 0)
		{
			// The preview multiplies the Setup boost onto damage that already includes _dmgMod.
			// Example: 2 stacks at 0.3 raise the figure by 60%.
			dmgMin += (dmgMin * (setup * setupBoost));
			dmgMax += (dmgMax * (setup * setupBoost));
		}
		
		//init the hit chance
		hC = GetHitChance();
		
		//get the hit string
		string hitString = GetHitString(hC);
		
		//update the popup text
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hitString;
		
		///////////////////////////////////////////////////////
		
		
		cp = GetComboPointsOnTarget(_target, _caster);
		
		//desc
		tooltip.text_special.text = "Consume all Combo Points on all enemies. ";
		if (PointsInvested() >= 3)
			tooltip.text_special.text += "Each Combo Point makes the target Vulnerable.";
		
		if(cp > 0)
		{
			// The preview total covers every strike, one per combo point on this target.
			tooltip.text_damage.text = Mathf.Round(dmgMin * cp) + " - " + Mathf.Round(dmgMax * cp);
			tooltip.SetDamageHeader("DAMAGE TO THIS TARGET");
			
			// Show setup boost
			if(setup > 0)
			{
				if(setup == 1)
					tooltip.text_special.text += "\n" + setup + " stack of Setup boosts damage " + Mathf.Round(setup * setupBoost * 100) + "%";
				else
					tooltip.text_special.text += "\n" + setup + " stacks of Setup boosts damage " + Mathf.Round(setup * setupBoost * 100) + "%";
				
				// The resistance sentence is built in pieces: "and r" or "R" here, then "educes"
				// below. Change all three together.
				if(PointsInvested() >= 2)
					tooltip.text_special.text += " and r";
			}
			else
			{
				if(PointsInvested() >= 2)
					tooltip.text_special.text += "R";
			}
			
			if(PointsInvested() >= 2)
				tooltip.text_special.text += "educes elemental resistance.";
		}
		
		tooltipCreated = tooltip;
		
		//if no targets, fail notice
		if(_targets.Count==0)
			AbilityFail("Requires Combo Points on a target.");
		
		foreach(Character c in _targets)
		{
			if(c)
				CombatTargetingScript.CreateElipse(c, true);
		}

		return tuCost;
	}
	
	//can this ability trigger?
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		SetValidTargets();
		
		// Without combo points on any enemy, the ability cannot be used.
		if(_targets.Count == 0)
			return false;
		else
			return true;
	}
	
	private IEnumerator DoChromaEffectLoop()
	{
		// toggle chroma
		if(ChromaControl.Using())
		while(isExecutingTakeDown)
		{
			DoChromaEffect();
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	public override IEnumerator Execute()
	{
		//wait before execute
		yield return new WaitForSeconds(preExecuteDelay);
		
		//fx
		if(_targets.Count == 1)
			singleTarget = true;
		else
			singleTarget = false;
		
		// set chroma exe
		isExecutingTakeDown = true;
		// StartCoroutine runs Attack synchronously up to its first yield, so _completeDelay and
		// slomoPunch are already set from this target's combo points when the wait below reads
		// them.
		StartCoroutine(DoChromaEffectLoop());
		
		List<Character> validTargets = new List<Character>();
		
		//organize targets by cp, fewest first
		for(int i = 1; i < 6; i++)
		{
			foreach(Character c in _targets)
			{
				if(c && GetComboPointsOnTarget(c, _caster) == i)
					validTargets.Add(c);
			}
		}
		
		//complete delay
		_completeDelay = 0.2f;
		
		setupHits = 0;
		
		//strike all targets
		foreach(Character c in validTargets)
		{
			//fx
			if(c)
			{
				//reset slomo
				slomoPunch = false;
				
				//get cps
				cp = GetComboPointsOnTarget(c, _caster);
				
				//set new target as loop progresses
				_target = c;
				
				// COMBO POINT: Vulnerable
				if(PointsInvested() >= 3 && cp > 0) {
					// Combo points are read before Attack consumes them; cp keeps this count for
					// the vulnerable amount and for NerfResistances after the strikes. Example: 3
					// points give 0.04 * 3 = 0.12.
					ApplyVulnerable( _target, _caster, (vulnerable * cp));
				}
				//strike once per combo point
				StartCoroutine(Attack(cp));
				
				// Attack sets this to cp * punchDelay, so the loop waits for all strikes on this
				// target before moving on. Example: 4 points wait 0.8 seconds.
				yield return new WaitForSeconds(_completeDelay);
				
				// The target may have died from the strikes; Setup and resistances only change on
				// a living target.
				if(_target && _target.GetIsAlive()) {
					
					//remove setup
					var comp = _target.gameObject.GetComponent<EFFECT_Setup>();
					if(comp) comp.RemoveEffect();
					
					// COMBO POINT: resistances
					if(PointsInvested() >= 2) {
						NerfResistances( _target, cp);
					}
				}
				
				if(slomoPunch)
					yield return new WaitForSeconds(slomoPunchDelay);
			}
			
		}
		
		// describe the end of chroma exe
		isExecutingTakeDown = false;
		
		Complete(0.1f);

		
	}
	
	private void DoAttackParticle(bool isHit, bool isFinal)
	{
		//per strike
        GameObject NinjaPunch = null;
        // Any value other than "Male" uses the female particle.
        if (casterGender == "Male")
            NinjaPunch = Object.Instantiate(particleMale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
        else
            NinjaPunch = Object.Instantiate(particleFemale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);

        // The final strike shows a special pose and the uppercut sound in place of the hit or miss
        // sound.
        NinjaFlurryController flurry = NinjaPunch.GetComponent<NinjaFlurryController>();
        if (isFinal)
        {
            flurry.DoSpecialPose(0);
			PlaySound("event:/abilities/cyber_ninja/takedown_uppercut", _target);
        }
        else
            flurry.DoRandomPose();

        if(!isFinal)
			if (isHit)
				PlaySound("event:/abilities/cyber_ninja/takedown_hit", _target);
			else
				PlaySound("event:/abilities/cyber_ninja/takedown_miss", _target);
		
	}
	

	
	//strike the current target once per combo point
	private IEnumerator Attack(int strikeCounter)
	{
		//local refs
		bool isHit = true;
		float damage = 0;
		
		//strikecounter stays to fire fx
		int backupCounter = strikeCounter;
		
		//full combo gets a slow motion finish
		if(backupCounter >= 5)
			slomoPunch = true;
		
		//complete delay longer to accomodate strikes
		_completeDelay = 0.0f + (strikeCounter * punchDelay);
		
		_hitTarget=false;
		
		var comp = _target.gameObject.GetComponent<EFFECT_Setup>();
		if(comp)
			setup = comp.GetStackCount();
		else
			setup = 0;
		
		// Each pass strikes once and removes one combo point, so the loop runs exactly
		// strikeCounter times.
		while(strikeCounter > 0)
		{
			isHit = CombatManagerScript.HitCheck(_caster, _target, 0.0f);
			
			// Get the last, strong, strike in sync with a stun
			if (strikeCounter == 1 && backupCounter == 5) {
				
				isHit = true;
				
				// Every SetTimeScale here is paired with the ReleaseTimeScale after
				// uppercut_sustain below. Both sit under the same condition, so they must change
				// together.
				Game.SetTimeScale(uppercut_slowTime);
				
				DoAttackParticle(isHit, true);
				
				yield return new WaitForSeconds(uppercut_delay);
				
				
			} else {
				
				DoAttackParticle(isHit, false);
			
			}
			
			//attack after particles
			if(isHit)
			{
				//damage calcu
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				
				//calc
				damage = Random.Range(dmgMin, dmgMax);
				
				//modify for ability
				damage *= _dmgMod * (1 + (setup * setupBoost));
				
				
				//modify for caster boosts
				damage += (damage * _casterDmgMod);
				
				//minimum of 1
				if(damage < 1) damage = 1;
				
				//screenshake for final
				if (strikeCounter == 1 && backupCounter == 5)
					DoScreenShake(0.01f, 0.5f);
				else
					DoScreenShake(0.01f, 0.1f);
				
				InflictDamage(_target, _caster, damage, true, true, true);
				_hitTarget = true;
				setupHits++;
			}
			else
				DoAbility_Miss(_target, (int)damage);
			
			//slow time - last strike
			if (strikeCounter == 1 && backupCounter == 5)
			{
				yield return new WaitForSeconds(uppercut_sustain);
				Game.ReleaseTimeScale();
			}
			
			strikeCounter -=1;
			
			// Points are consumed as strikes land or miss, so a miss still uses up its point.
			ConsumeComboPoint(_target, _caster, 1);
			
			yield return new WaitForSeconds(punchDelay);
		}
		
		//if only one target and it was hit, apply shield dmg
		if(singleTarget && _hitTarget==true)
		{
			singleTarget = false;
			ApplyShieldDamage(_target);
		}
	}
	
	void NerfResistances(Character c, int count)
	{
		if(!c) return;
		if(!c.GetIsAlive()) return;
		if(count <= 0) return;
		
		// The rate is negative so the effect lowers resistances. Example: 0.05 with 3 points gives
		// -0.15 on every element.
		float rate = -(resistMod * count);
		
		//add res debuff
		var comp = c.gameObject.AddComponent<EFFECT_ModResistance>();
		comp.isDebuff = true;
		comp.Resist_Energy = rate;
		comp.Resist_Fire = rate;
		comp.Resist_Chemical = rate;
		comp.Resist_Nanite = rate;
		comp.Resist_Void = rate;
		comp.display_name = "Takendown";
		comp.internal_name = "NINJA_TAKEDOWN";
		
		//init
		comp.Init(c, _caster, rate, _duration);
	}
}
