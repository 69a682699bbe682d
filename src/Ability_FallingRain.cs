/*
 * This is a combo-point finisher. It finds every mob that holds the caster's combo points and
 * strikes each one once per point for a share of weapon damage, with a bonus if the caster is
 * vanished. Init and SetLeveledStats set the per-rank values that the text, tooltip and attack
 * code all read. GetTooltip and Execute both rebuild the target list first. Execute spawns the
 * fog, waits, starts AoeAttack, waits for the delay that AoeAttack extends, plays the outro and
 * schedules cleanup. From rank 2, targets that are hit are Soaked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Ability_FallingRain : Ability
{	
	//Non-Inspector Properties (But Important!)
	private float attackParticleDelay = 0.2f;
	
	//Internal Variables
	private int cp;
	private float _weakenAmount = 0.05f;
	
	/// <summary>
	/// Animator of the fog spawned by the last Execute; the next Execute destroys it so only one
	/// fog exists at a time.
	/// </summary>
	private Animator rainParticle;
	
	/// <summary>
	/// A mob appears once for each combo point it carries, so repeated entries are expected.
	/// </summary>
	private List<Character> targets = new List<Character>();
	
	private bool stealthed;
	/// <summary>
	/// Added to _dmgMod while vanished; at rank 3 this gives 0.3 + 0.5 = 0.8, or 80% weapon damage
	/// per attack.
	/// </summary>
	private float stealthMod = 0.5f;
	
	// Staff Settable Variables
	public GameObject rain;
	public GameObject fog;
	
	private float soakDmg = 0.3f;
	private int soakDaze = 25;


	
	//Set the ability's name and cooldown in the constructor
	//Don't initialise any other variables here
	public override void Init()
	{
		_name = "Falling Rain";
		_tuMod = 2f;
		_cooldown = 0; 
		_useReqMetText = "Requires Non-Heavy Weapon";
		_useCasterWeapon = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the rank-one values; any value above 3 leaves the fields as they
		// were.
		switch(points){
			case 0:	
			case 1:	
				_dmgMod = 0.2f;
				stealthMod = 0.3f;
				soakDmg = 0.3f;
				break;
			case 2:	
				_dmgMod = 0.25f;
				stealthMod = 0.4f;
				soakDmg = 0.3f;
				break;
			case 3:	
				_dmgMod = 0.3f;
				stealthMod = 0.5f;
				soakDmg = 0.5f;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string s = string.Empty;
		
		s += "Consume all Combo Points on all targets to attack once per point for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage."; 
		
		if(PointsInvested() >= 2)
		{
			s += "\n\n" + "Damaged targets are " + "<color=#72caee>Soaked</color>, causing them to suffer " + lC + Mathf.Round(soakDmg * 100) + "%" + lCe + " weapon damage ";
			
			if(PointsInvested() >= 3)
				s += "and be " + dazeWordAlt + " for " + lC + soakDaze + lCe + " Time Units ";
			
			s += "if hit with a " + shockWord + " effect.";
		}
	
		s += "\n" + inStealthText + "Boost damage of " + _name + " " + lC + Mathf.Round(stealthMod * 100) + "%" + lCe + ".";
				
		return s;
	}
	
	public override string GetMenuText()
	{
		string s = GetDescriptiveText();
		
		// At 0 points both rank previews are appended; at 1 point only the rank-three preview is.
		if(PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "Damaged targets are Soaked, suffering " + Mathf.Round(soakDmg * 100) + "% weapon damage if Shocked." + lCe; 
		if(PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Soaked targets that are Shocked are also Dazed for " + soakDaze + " Time Units." + lCe; 
		
		return s;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;
		
		s += "Each attack deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. "; 
		s += "\n" + inStealthText + "Boost damage of " + _name + " " + lC + Mathf.Round(stealthMod * 100) + "%" + lCe + ".";
		// The unlock line is shown only when it is the very next rank, at exactly one or exactly
		// two points.
		if(PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "Damaged targets are Soaked, suffering " + Mathf.Round(soakDmg * 100) + "% weapon damage if Shocked." + lCe; 
		if(PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Soaked targets that are Shocked are also Dazed for " + soakDaze + " Time Units." + lCe; 
				
		return s;
	}
	

	
	public override int GetTuCost()
	{
		// The weapon cost is divided by 5, scaled by _tuMod, rounded and multiplied back by 5,
		// then the caster modifier is added; a cost of 20 gives 20/5*2 = 8, then 40.
		int tu = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);
		
		if(tu < 5)
			tu = 5;

		return tu;
	}
		
	public override void DoAttackParticle(bool direc)
	{
		GameObject go = null;
	
		// The rain is placed just above and in front of the current target's hit-effect point.
		go = GameObject.Instantiate(rain, _target.myHitFx.transform.position + new Vector3(0f, 0.1f, -0.1f), Quaternion.identity);
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool HEAVY = true;
		
		this.CalculateTargets();
		
		int tu = 5;
		tu = GetTuCost();
		
		// This counts only the points on the hovered target; it scales the shown damage, unlike
		// RequirementsAreMet, which sums over all mobs.
		cp = GetComboPointsOnTarget(_target, _caster);
		
		tooltipCreated = tooltip;	
		
		if(_caster.GetIsVanish())
		{
			tooltip.text_title.text = "Cloudburst";
			this.CalculateDamageRange(_dmgMod + stealthMod);
		}
		else
		{
			this.CalculateDamageRange(_dmgMod);
			tooltip.text_title.text = _name;
		}
		
		if(cp > 0)
		{
			// Shown damage is the per-attack range times the points on this target, e.g. 10-15
			// with 3 points shows 30 - 45.
			tooltip.text_damage.text = Mathf.Round(dmgMin * cp).ToString()
				+ " - " + Mathf.Round(dmgMax * cp).ToString();
			tooltip.SetDamageHeader("DAMAGE TO THIS TARGET");
		}

		tooltip.text_special.text = "\nAttack all targets once for each Combo Point. ";
		
		if(PointsInvested() >= 2)
		{
			tooltip.text_special.text += "Targets are Soaked and suffer bonus damage ";
			
			if(PointsInvested() >= 3)
				tooltip.text_special.text += "and Daze ";
	
			tooltip.text_special.text += "if Shocked.";
		}
		
		
		hC = GetHitChance();
		string hitResult = GetHitString(hC);
		
		tooltip.text_TU.text = tu.ToString() + " Time Units";
		tooltip.text_hit.text = hitResult;
		
		// The failure reasons are set after the tooltip is filled, so the player still sees the
		// numbers.
		if(GetComboPointsOnTarget(_target, _caster) < 1)
			AbilityFail("Requires Combo Points on target. ");
		if(HeavyWeaponCheck(_casterWeapon) == HEAVY)
			AbilityFail(_useReqMetText);
		
		this.HighlightAllMobs();

		return tu;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		
		cp = 0;
		
		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();

		// Null or destroyed entries are skipped; the ability is usable if any mob holds a point,
		// even when it is not the chosen target.
		Character[] charArray = CombatManagerScript.GetMobArray();
		
		foreach(Character c in charArray)
		{
			if(c)
				cp += GetComboPointsOnTarget(c, _caster);
		}

		return (cp > 0);
	}
	
	public override IEnumerator Execute()
	{	
		// Stealth is read once here, so the bonus holds for every strike even if vanish ends
		// during the attack.
		stealthed = _caster.GetIsVanish();
	
		//Artifacts - no stacks
		if(rainParticle)
			GameObject.Destroy(rainParticle.gameObject);
		
		this.CalculateTargets();
		
		GameObject attackFog = GameObject.Instantiate(fog);
		
		PlaySound("event:/abilities/cyber_ninja/falling_rain");
		
		yield return new WaitForSeconds(1.0f);
		
		rainParticle = attackFog.GetComponent<Animator>();
		
		_completeDelay = 0.1f;
		// Unity runs AoeAttack up to its first yield inside StartCoroutine, so _completeDelay
		// already includes the full attack time when the next wait reads it.
		StartCoroutine(AoeAttack());
		yield return new WaitForSeconds(_completeDelay);
		
		if(rainParticle)
			rainParticle.Play("FallingRain_Outro");
		
		// The fog is left up four more seconds so the outro can finish before it is destroyed.
		StartCoroutine(RainClean());
		
		Complete(0.1f);
	}
	
	IEnumerator RainClean()
	{
		if(rainParticle)
		{
			yield return new WaitForSeconds(4.0f);
			GameObject.Destroy(rainParticle.gameObject);
		}
	}
	
	void CalculateTargets()
	{
		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		// A fresh list is built each time, so entries from an earlier call never carry over.
		targets = new List<Character>();
	
		Character[] charArray = CombatManagerScript.GetMobArray();
		
		int i;
		foreach(Character c in charArray)
		{
			if(c)
			{
				i = GetComboPointsOnTarget(c, _caster);	
				
				// A mob with 3 points is added three times.
				while(i > 0)
				{
					targets.Add(c);
					i--;
				}
			}
		}
	}
	
	//Completes another check with the highlight index to ascertain which targets belong to this attack
	void HighlightAllMobs()
	{	
		// Old ellipses are cleared first, so only mobs that currently hold points stay
		// highlighted.
		CombatTargetingScript.ClearElipseArray();
		this.UpdateMobSlots();
		
		Character[] charArray = null;
		
		charArray = CombatManagerScript.GetMobArray();
		
		foreach(Character m in charArray)
		{
			if(m)
			{
				if(GetComboPointsOnTarget(m, _caster) > 0)
					CombatTargetingScript.CreateElipse(m, false);
			}
		}
	}
	

	
	IEnumerator AoeAttack()
	{
		float damage = 0;
		bool ISMELEE = true;
		bool direc = true;
		
		CalculateTargets();
		
		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;
		
		// For example, 3 entries with ShotCount 2 and ShotDelay 0.1 add 3 * (0.2 + 0.2) = 1.2
		// seconds.
		_completeDelay += targets.Count * ((shotTimer * shotTotal) + attackParticleDelay);
		_damageCaused = 0;

		_hitTarget = false;
	
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		int hitCount = 0;
		
		while(targets.Count > 0)
		{			
			int rando = UnityEngine.Random.Range(0, targets.Count - 1);
			_target = targets[rando];
			
			counter = _caster.Inventory.GetWeapon().ShotCount;
			
			// One hit roll per pick decides every shot of that pick.
			bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
			
			bool isCrit = false;
			
			int setting = 0;
			
			if(isHit)
				setting = 1;
			else
				setting = 0;
			
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", _target, "hit", setting);
			
			direc = !direc;
		
			yield return new WaitForSeconds(attackParticleDelay);
			
			// Only living targets are struck; a dead pick still loses its point and leaves the
			// list below.
			if(_target.GetIsAlive() == ISMELEE)
			{
				isCrit = false;
				
				while(counter > 0)
				{
					DoChromaEffect(UnityEngine.Random.Range(0, 12));
				
					// Reset on each shot, so after the loop it is 1 exactly when this pick hit.
					hitCount = 0;
					
					if(!_casterWeapon.isMelee)
						ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
					else
						DoAttackParticle(direc);
						
					if(isHit)
					{
						hitCount++;
					
						if(stealthed)
							this.CalculateDamageRange(_dmgMod + stealthMod);
						else
							this.CalculateDamageRange(_dmgMod);
						damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						
						// The rolled damage is split across the weapon's shots, e.g. 30 over 2
						// shots gives 15 each; the total is recorded before the minimum of 1 is
						// applied.
						damage = Mathf.Round(damage / shotTotal);
						
						_damageCaused += damage;
						
						if(damage < 1)
							damage = 1;
						
						//Do Camera Shake
						DoScreenShake(0.005f, 0.1f);
						isCrit = InflictDamage(_target, _caster, damage, true, true, true);
						_hitTarget = true;
					}	
					//This ability missed, show indicator and do nothing else
					else
					{
						DoAbility_Miss(_target, (int)damage);
					}
					counter--;
					
					if(shotTimer > 0)
						yield return new WaitForSeconds(shotTimer);
				}
				
				// Soak is applied from rank 2 here, as the description text promises.
				if(PointsInvested() >= 2 && hitCount > 0)
				{
					// Existing soak values are only raised, never lowered, so the strongest soak
					// on a target is kept.
					EFFECT_Soaked soek = ApplySoaked(_target, _caster);
					if(soek)
					{
						this.CalculateDamageRange(soakDmg);
						
						float soaker = UnityEngine.Random.Range(dmgMin, dmgMax);
		
						if(soaker > soek.soakDmg)
							soek.soakDmg = soaker;
						if(PointsInvested() >= 3 && soakDaze > soek.soakDaze)
							soek.soakDaze = soakDaze;
						
						soek.reference = this;
					}
				}
			}
			
			// A point is consumed and one entry removed after every pick, whether it hit, missed
			// or found the target dead, so the loop ends once each entry is used.
			ConsumeComboPoint(_target, _caster, 5);
			
			targets.Remove(_target);
		}
	}
}
