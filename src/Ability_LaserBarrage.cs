/*
 * Two-step ability that charges on first use and fires on the next. Phase 1 is charging and phase
 * 2 is firing; RefreshDisplay switches the name, icon and TU multiplier between them. Execute
 * starts the coroutine for the current phase. Using any other ability while charged resets to
 * phase 1. Firing makes each hit roll up front, then launches a projectile per laser. Damage and
 * the rank-three debuff are applied only when SM_SlerpControlComplete receives a projectile tagged
 * "LASERBARRAGE".
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


[System.Serializable]
public class Ability_LaserBarrage : Ability
{

	/// <summary>
	/// TU multipliers for the charge and fire phases, copied into _tuMod by RefreshDisplay and
	/// shown by GetMenuTuText.
	/// </summary>
	float _chargeTuMod = 1.0f;
	float _shootTuMod = 1.0f;
	
	int lazers = 15;
	int strike;
	
	public GameObject lazerParticle;
	public GameObject impactParticle;
	
	/// <summary>
	/// Fraction subtracted from the target's Energy resistance per striking laser at rank three,
	/// shown as 3%.
	/// </summary>
	float energyDmgBoost = 0.03f;
	
	/// <summary>
	/// 1 means the next use charges; 2 means the next use fires.
	/// </summary>
	int phase = 1;
	
	public GameObject chargeIcon;
	
	float impactRange = 0.1f;
	
	EFFECT_ArmCannonCharging charger;
	
	/// <summary>
	/// Accuracy percent added to _hitMod after each hit, so later lasers in one barrage get more
	/// accurate.
	/// </summary>
	public int hitboost = 2;

	/// <summary>
	/// Seconds between the barrage sound and the first laser.
	/// </summary>
	public float launchDelay = 3.5f;
	
	public override void Init()
	{
		_name = "Laser Barrage";
		_tuMod = 2; 
		_cooldown = 8; 
		_dmgMod = 0;
		
		_duration = 3;
		
		SetLeveledStats(PointsInvested());
	
	}
	
	public override void AbilityIcon_Enable(AbilityIcon aI)
	{
		
		if(phase == 2)
			aI.SpawnParticle(chargeIcon);
		
	}
	
	public override void SetLeveledStats(int points)
	{
	// Ranks 0 and 1 are identical; any value outside 0–3 matches no case and keeps the current
	// values.
	switch(points)
		{
		case 0:
			_dmgMod = 0.30f;
			lazers = 10;
			break;
		case 1:
			_dmgMod = 0.30f;
			lazers = 10;
			break;
		case 2:
			_dmgMod = 0.35f;
			lazers = 15;
			break;
		case 3:
			_dmgMod = 0.40f;
			lazers = 20;
			break;
		}
	}
	
	
	
	public override void RefreshDisplay()
	{
		
		// An enhanced arm forces the fire phase, whatever the charge state.
		if(IsArmEnhanced())
			phase = 2;
		
		if(phase == 1)
		{
		_name = "Charge Laser Barrage";
		_iconSprite = _defaultSprite;
		
		_tuMod = _chargeTuMod;
		}
		
		if(phase == 2)
		{
		_name = "Fire Laser Barrage";
		_iconSprite = _iconSpriteAlt;		
		
		_tuMod = _shootTuMod;
		}
		
	}
	
	public override string GetDescriptiveText()
	{
		return GetMenuText();
	}
	
	public override string GetMenuText()
	{
		string txt = string.Empty;
		
		txt+= "<color=#72caee>1st use:</color> Charge Laser Barrage." + "\nIf Laser Barrage is not used next turn, it will reset. \n\n";
		
		txt+="<color=#72caee>2nd use:</color> Fire " + lC + lazers + lCe + " lasers that deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage each to random targets.";
		 if(PointsInvested() >= 3)
			txt += "\n\nEvery laser that strikes boosts the accuracy of the next laser " + lC + hitboost + "%" + lCe + " and reduces Energy resistance of the target " + lC + Mathf.Round(energyDmgBoost*100) + "%" + lCe + " for " + _duration + " turns.";
		else
			txt += "\n\nEvery laser that strikes boosts the accuracy of the next laser " + lC + hitboost + "%" + lCe + ".";
		// Below two points a greyed preview of the rank-three debuff is appended.
		if(PointsInvested() < 2)
			txt += "\n" + _rankThreeTextPreview + lG + "Every laser that strikes an enemy reduces their Energy resistance " + Mathf.Round(energyDmgBoost*100) + "% for " + _duration + " turns." + lCe;
		
		return txt;
	}
	
	public override string GetMenuText_NextLevel()
	{
	
		string txt = string.Empty;
		
		txt+="Fire " + lC + lazers + lCe + " lasers that deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage each.";
		if(PointsInvested() == 2)
			txt += "\n" + _rankThreeText + lC + "Every laser that strikes an enemy reduces their Energy resistance " + Mathf.Round(energyDmgBoost*100) + "% for " + _duration + " turns." + lCe;

		return txt;
	}
	
	public override string GetMenuTuText ()
	{

		return "Charge : " + GetTuCost(_chargeTuMod) + " Time Units (" + Mathf.Round(_chargeTuMod * 100.0f) + "% weapon speed)" + "\nAttack : " + GetTuCost(_shootTuMod) + " Time Units (" + Mathf.Round(_shootTuMod * 100.0f) + "% weapon speed)";
	}
	
	public override int GetTuCost(float mod)
	{
		
		// Example: TUCost 40 and mod 1.5 give 40/5*1.5 = 12, then 12*5 = 60 plus _casterTuMod, so
		// costs stay multiples of 5 before the caster modifier.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost/5 * mod) * 5.0f + _casterTuMod);

		// Costs never drop below 5 TU.
		if(tu < 5) tu = 5;

		return tu; 
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		
		dmgMin = _casterWeapon.DamageMin; dmgMax = _casterWeapon.DamageMax;

		// Same scaling as one laser in Fire_Lasers: weapon range times _dmgMod, then raised by
		// _casterDmgMod.
		dmgMin *= _dmgMod; dmgMax *= _dmgMod;
		
		dmgMin += dmgMin*_casterDmgMod; 
		dmgMax += dmgMax*_casterDmgMod;
		
		hC = GetHitChance ();
		string hitText = GetHitString(hC);
		
	
		tooltip.text_TU.text = tuCost + " Time Units"; 
		
	
		tooltip.text_title.text = _name; 
		
		// The upper bound assumes every laser strikes at maximum damage. Example: weapon 10–20,
		// _dmgMod 0.35, _casterDmgMod 0.2 shows 4 – 126 with 15 lasers.
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax * lazers);
		
		
		tooltip.text_hit.text = hitText;
		
		
		
		tooltipCreated = tooltip;
		
		
		if(phase == 1)
			tooltip.text_special.text = "Charge your Laser Barrage.";
		
		if(phase == 2)
			tooltip.text_special.text = "Fire you Laser Barrage.\nCharge is lost if not fired this turn.";
			
		
		//GATHER UP LIST OF ALL DUE TARGETS NEARBY
		
		_targets = new List<Character>();
		
		// Every non-null mob becomes a target and gets a targeting ellipse, since lasers pick
		// targets randomly.
		Character[] targetsNearby = CombatManagerScript.GetMobArray();
		
		foreach(Character ui in targetsNearby)
			if(ui)
			{
			_targets.Add(ui);

			CombatTargetingScript.CreateElipse(ui, false);

			}
		
		return tuCost;
	}
	
	public override IEnumerator Execute()
	{
		// The phase coroutine runs independently and calls Complete itself. The returned
		// enumerator is empty, so Execute finishes at once.
		var ph = phase; if(ph == 1)
		{
		StartCoroutine( Charge_Lasers () );
		}
		else if(ph == 2)
		{
		StartCoroutine( Fire_Lasers () );

		}
	
		return new ArrayList().GetEnumerator();
		
	}
	
	public override void SM_AbilityUse(Ability ability)
	{
		
		// Only a different ability cancels a pending charge, dropping back to phase 1 and removing
		// the charging effect.
		if (ability != this)
		{
		if(phase == 2)
		{
		print("laser barrage not used - it fizzles...");
		phase = 1;
		
		if(charger)
			charger.RemoveEffect();
		
		}
		}
		
	}
	
	
	public IEnumerator Charge_Lasers()
	{

		// Phase flips before the wait, so the next Execute fires.
		phase = 2;
		
		CreateMessage(_caster.GetName() + " is charging Laser Barrage... ", 1);
		
		
		// Any earlier charging effect is removed before a new one is attached, keeping one on the
		// caster.
		if(charger)
			charger.RemoveEffect();
			
		
		charger = _caster.gameObject.AddComponent<EFFECT_ArmCannonCharging>();
		charger.altReference = this;

		PlaySound("event:/enemies/other/riggo/ab_barrage_charge");

		yield return new WaitForSeconds(0.8f);

		// The flag is set before Complete so that call sees it for the charge step.
		Override_IgnoreCooldown = true;
		Complete(0.1f);
	}
	
	
	public IEnumerator Fire_Lasers()
	{

		// Accuracy bonus from hits restarts at zero for each barrage.
		_hitMod = 0;	//reset accuracy modifier

		phase = 1;
		
		if(charger)
			charger.RemoveEffect();
			

		strike = 0;
		int launched = 0;
		

		//localize lazers in case they level up right afterwards
		

		//Prepopulate hit targets
		_completeDelay = 0;
		List<Character> laserList = new List<Character>();


		// Targets are drawn with replacement, so one mob can receive several lasers.
		int total = lazers;

		var targetsNearby = CombatManagerScript.GetMobArray();
		while (total > 0)
		{
			laserList.Add(  targetsNearby[ Random.Range	(0, targetsNearby.Length) ]  );
			total--;
		}


		//Swap positons in the list around to prevent all shots from firing in one direction first
		for(int i = 0; i < laserList.Count; i++)
		{
		 	// Each slot swaps with a random slot, mixing the order in which targets are shot.
		 	int rand = Random.Range(0, laserList.Count);
		 	Character temp = laserList[rand];
		 	laserList[rand] = laserList[i];
		 	laserList[i] = temp;
		}

		
		//get range of weapons
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		PlaySound("event:/enemies/other/riggo/ab_barrage");

		yield return new WaitForSeconds(launchDelay);

		foreach(Character value in laserList)
		{
		if(value)
		{	
			// Damage is rolled per laser within the weapon range and scaled like the tooltip.
			float damage = Random.Range(dmgMin, dmgMax);
			
			//Adjust for weapon
			damage *= _dmgMod;
			//Adjust for unit stat booms
			damage += damage*_casterDmgMod;

			//Do a HitCheck to determine if a 1 shot will strike. Done at this point so that manual shot aiming doesn't occur for this ability
			bool isHit = CombatManagerScript.HitCheck(_caster, value, _hitMod);

			// With hitboost 2 and 15 lasers all striking, the last laser gets +28.
			if(isHit)
			{
				_hitMod += hitboost;
				Debug.Log ("hit increases accuracy " + _hitMod + " %");
			}
			
			// Hit or miss is fixed before launch; the projectile only carries the result to
			// SM_SlerpControlComplete.
			ShootLaserAt(value, isHit, damage);
			
			launched++;

			Debug.Log("Shooting laser at " + value.GetName() + " "  + launched + " of " + lazers);

		// 0.05 s between shots staggers the projectiles.
		yield return new WaitForSeconds(0.05f);
		}
		}
		
		Complete(0.1f);
		yield break;
	}

	
	
	private void ShootLaserAt(Character tar, bool isHit, float dmg)
	{
		GameObject newLaser = GameObject.Instantiate(lazerParticle, new Vector3(-1, -0.1f, -0.1f), Quaternion.identity);
		
		SlerpControl slerp = newLaser.GetComponent<SlerpControl>();
		
		// The start point is nudged, then mirrored on x half the time so lasers come from either
		// side.
		slerp.startLoc += new Vector3(0.1f, 0.1f, 0);
		
		int xFactor = 0;
		if(Random.Range(0, 100) < 50)
			{slerp.startLoc.x = -slerp.startLoc.x; xFactor = 1;}
		else
			xFactor = 0;
		
		slerp.dmg = dmg;
		
		slerp.targetLoc = tar.myHitFx.transform.position;
		// Impact point is jittered by up to ±impactRange on x and y.
		slerp.targetLoc.x += Random.Range(-impactRange, impactRange);
		slerp.targetLoc.y += Random.Range(-impactRange, impactRange);

		// A miss doubles the target coordinates, sending the projectile to a point off the target.
		if(!isHit)
		{
			slerp.targetLoc.x = slerp.targetLoc.x * 2;
			slerp.targetLoc.y = slerp.targetLoc.y * 2;
		}
		
		slerp.targetCharacter = tar;
		
		
		slerp.isHit = isHit;
		
		// Listener and tag route the completion callback back to SM_SlerpControlComplete on this
		// object.
		slerp.Listener = this.gameObject;
		slerp.tagPhrase = "LASERBARRAGE";
		
		slerp.gameObject.transform.parent = CombatManagerScript.BattleBox.transform;
		
		slerp.SetBounce();
		
	}
	
	
	public override void SM_SlerpControlComplete(SlerpControl s)
	{
		
		if(!s)
			return;
		// Other projectiles reporting to this object are ignored.
		if(s.tagPhrase != "LASERBARRAGE")		//if this isn't an arc projectile from this ability
			return;
		if(!s.targetCharacter)
			return;
		
		
		if(!s.isHit)
		{
			//NOT HIT
			DoAbility_Miss(s.targetCharacter, (int)s.dmg);
		}
		else
		{
			
			//DIRECT HIT
			
			if(impactParticle)
				GameObject.Instantiate(impactParticle, s.targetCharacter.myHitFx.transform.position, Quaternion.identity);
				
			
			//For Rank Three - Apply Debuff!

			if(PointsInvested() >= 3)
			{
			
				//RANK THREE ON HIT EFFECT

				EFFECT_ModResistance[] effs = s.targetCharacter.gameObject.GetComponents<EFFECT_ModResistance>();

				// Existing rank-three debuffs are folded into one. Example: one existing at -0.03
				// gives -0.06, and that effect is replaced with a fresh one.
				float resistance = -energyDmgBoost;

				foreach(EFFECT_ModResistance ee in effs)
					if(ee)
						if(ee.internal_name == "LASERBARRAGE_III")
					{
						resistance = resistance + ee.Resist_Energy;
						ee.RemoveEffect();

					}
				
				//Once they've been removed (stacking using resistance), apply new debuff
				EFFECT_ModResistance newE = s.targetCharacter.gameObject.AddComponent<EFFECT_ModResistance>();
				newE.internal_name = "LASERBARRAGE_III";
                newE.display_name = "Energy Weakness";
				
				newE.isDebuff = true;
				
				newE.Resist_Energy = resistance;
				
				// The replacement restarts the duration, so each strike refreshes the full
				// _duration turns.
				newE.Init(s.targetCharacter, _caster, 0, _duration);

			}

			InflictDamage(s.targetCharacter, _caster, s.dmg, true, true, true);
			
			DoScreenShake(0.03f, 1);
		}
		
		
		// The projectile object is destroyed after a hit or miss.
		if(s)
			Destroy(s.gameObject);
		
	}
	
	
	
}
