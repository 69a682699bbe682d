using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_PulseGrenade : Ability
{
	private Character target_center;
	private Character target_left;
	private Character target_right;	

	
	private float _dmgMod_base;				// The base weapon damage inflicted by this attack
	float _dmgMd_perPoint = 0.06f;			// The weapon damage bonus gained for each point upgrade
	
	int _shieldDamage;
	float _shieldDamage_base;
	float _shieldDamage_perPoint = 1;
	
	public override void Init()
	{   
		_name = "Pulse Grenade";		
		_icon = "Grenade_Icon";
		
		_tuMod = .5f;		// per weapon tooltip			
		
		_cooldown = 5;
		
		_dmgMod = 0;			

		SetLeveledStats(PointsInvested());
	}

	/// <summary>
	/// Points 0 and 1 give the same stats, since 0 is scaled as if one point were invested. Points
	/// above 5 only log an error and leave the previous values in place.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
			case 0: // DEFAULT STATS
				// With a zero base, point 0 gives 0.06, so the tooltip shows 6% weapon damage.
				_dmgMod = _dmgMod_base +_dmgMd_perPoint*(1); // start at 1 for the player to show invested point 0 min
				// Round before the int cast so float drift such as 2.9999 still gives 3 shields.
				_shieldDamage =  (int)Mathf.Round(_shieldDamage_base + _shieldDamage_perPoint*(1));
				break;
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				_dmgMod = _dmgMod_base +_dmgMd_perPoint*points;
				_shieldDamage =  (int)Mathf.Round(_shieldDamage_base + _shieldDamage_perPoint*points);				
			  break;
			default:
				Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
				break;
		}
	}
	
	
	public override string GetDescriptiveText()
	{
		string promptText = string.Empty;
		promptText += "Toss a "+_name+", damaging up to 3 targets for "+ _dmgMod*100 + "% weapon damage and removing " +_shieldDamage+" shields each. ";
		_descriptionLineCount = 3; // roughly how many lines the text will take (no better way to do this atm)
		return promptText;
	}
	
	
	// A text blurb for the player to read about this ability on the main menus
	public override string GetMenuText()
	{
		string promptText = string.Empty;		
		// update descriptive text (main menus)
		promptText += "Toss a "+_name+", damaging up to 3 targets for "+ _dmgMod*100 + "% weapon damage and removing " +_shieldDamage+" shields each. \n";	
		
		return promptText;
	}
	
	
   	// A text blurb for the player to read about this ability on the main menus
	public override string GetMenuText_NextLevel()
	{
		string promptText = string.Empty;		
		
		promptText += "Toss a "+_name+", damaging up to 3 targets for "+ lC + _dmgMod*100 + "%" + lCe + " weapon damage and removing " + lC +_shieldDamage + lCe + " shields each. ";
		
		return promptText;
	}	
	

	public override int GetTuCost(){
		// Cost is rounded to a multiple of 5 before the caster modifier is added. Example: weapon
		// 40 TU, mod 0.5 gives 40/5*0.5 = 4, times 5 = 20. If TUCost is an int, the division drops
		// remainders first.
		int tu_temp = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod )*5 +_casterTuMod);
		// Never below 5 TU, even when the caster modifier is negative.
		if(tu_temp<5) tu_temp = 5;
		return tu_temp;
	}


    public override int GetTooltip(FloatingTooltipController tooltip){

		Ability_PulseGrenade g =  this;  // Keep reference to this object so we can call this method from a coroutine.				

		int tu = -1;
		tu = GetTuCost();
		
		float dmgMin = _casterWeapon.DamageMin;
		float dmgMax = _casterWeapon.DamageMax;

			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;

		// The caster modifier is a fractional bonus. For example, 0.2 turns 10-20 into 12-24.
		if(_casterDmgMod != 0){
		dmgMin += dmgMin*_casterDmgMod;
		dmgMax += dmgMax*_casterDmgMod;
		}


		float hC = GetHitChance();

		string strHit = GetHitString(hC);

		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = strHit;
		tooltip.text_special.text = "Drain " + _shieldDamage +" shields each ";

		this.tooltipCreated = tooltip;

		// Tooltip display also picks the side targets that AoeAttack later hits, so the attack
		// uses whatever neighbours were set when the tooltip was last built.
		g.CalculateSecondaryTargets();

		return tu;
	}
	

	public override IEnumerator Execute(){
		
		DoAttackParticle();
		// Waits for the toss animation so damage lands when the grenade does.
		yield return new WaitForSeconds(2.7f);		
		
		AoeAttack(); // deal damage to the target of this ability

	}

	public override void DoAttackParticle(){
		GameObject p = (GameObject)MonoBehaviour.Instantiate (Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Grenade/Soldier_GrenadeToss"), _target.transform.position, Quaternion.identity);
				
		// Mirrors the effect when the target sprite is flipped on x, so it faces the same way.
		if(_target.transform.localScale.x < 0){		
			p.transform.localScale = new Vector3(-p.transform.localScale.x ,p.transform.localScale.y , p.transform.localScale.z);
		}		
	}









	private void CalculateSecondaryTargets()
	{
		// Old highlight ellipses are cleared first so neighbours from a previous target don't stay
		// marked.
		CombatTargetingScript.ClearElipseArray();		
		UpdateMobSlots();				
		
		// Slot layout is fixed: 0 neighbours 1 and 2, 1 neighbours 3 and 0, 2 neighbours 0 and 4,
		// and 3 and 4 are edge slots with one neighbour each. Other slot ids give no side targets.
		int target_slot = _target.GetSlotId();		
		target_center = _target;
		target_left = null;
		target_right = null;
		
		switch(target_slot)
			{
				case 0:
					
					CombatTargetingScript.CreateElipse(m1, false);
					target_right = m1;
					
					CombatTargetingScript.CreateElipse(m2, false);
					target_left = m2;
					
				break;
				
				case 1:
					CombatTargetingScript.CreateElipse(m3, false);
					target_right = m3;
					
					CombatTargetingScript.CreateElipse(m0, false);
					target_left = m0;					
				break;
				
				case 2:
				
					CombatTargetingScript.CreateElipse(m0, false);
					target_right = m0;					
					CombatTargetingScript.CreateElipse(m4, false);
					target_left = m4;
				break;
				
				case 3:
					CombatTargetingScript.CreateElipse(m1, false);
					target_left = m1;

				break;
				
				case 4:
					CombatTargetingScript.CreateElipse(m2, false);
					target_right = m2;

				break;
			}
		
		// The primary target's ellipse is drawn last and flagged true, unlike the side targets.
		CombatTargetingScript.CreateElipse(_target, true);
		}
		
			
	private void AoeAttack(){
		bool hit=true;		

		int sDamage = _shieldDamage;

		int target_slot = _target.GetSlotId();				
	
		// Get base damage range for your weapon
		float dmgMin = _casterWeapon.DamageMin;
		float dmgMax = _casterWeapon.DamageMax;
		

		// check at render if it needs to clear here (dead dummy or dead combatant)
		if(target_right !=null) if (!target_right.GetIsAlive()) target_right = null;	
		if(target_left !=null) if (!target_left.GetIsAlive()) target_left = null;

		float damageAmount=0;
		

		// Primary Target		
		if(CombatManagerScript.HitCheck(_caster, target_center, _hitMod)==hit){	

			damageAmount = Random.Range(dmgMin, dmgMax);
			damageAmount *= _dmgMod;
			// Same formula as the tooltip, so the rolled damage falls inside the shown range.
			damageAmount += damageAmount*this._casterDmgMod;

			InflictDamage(target_center, _caster, damageAmount, true , true, true); // apply damage to each hit


			sDamage = _shieldDamage;
			// Each ApplyShieldDamage call removes one shield. A zero or negative count skips it.
			while(sDamage>0){
				ApplyShieldDamage(target_center);
				sDamage--;
			}

		}
		else{
			CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
		}


		// Secondary Targets
		if(this.target_left !=null){
			if(CombatManagerScript.HitCheck(_caster, target_left, _hitMod)==hit){

			damageAmount = Random.Range(dmgMin, dmgMax);
			damageAmount *= _dmgMod;
			damageAmount += damageAmount*this._casterDmgMod;

			InflictDamage(target_left, _caster, damageAmount, true, true, true); // apply damage to each hit


			sDamage = _shieldDamage;
			while(sDamage>0){
				ApplyShieldDamage(target_left);
				sDamage--;
			}


			}
			else{
				CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
			}
		}
		if(this.target_right !=null){
			if(CombatManagerScript.HitCheck(_caster, target_right, _hitMod)==hit){

			damageAmount = Random.Range(dmgMin, dmgMax);
			damageAmount *= _dmgMod;
			damageAmount += damageAmount*this._casterDmgMod;

			InflictDamage(target_right, _caster, damageAmount, true, true, true); // apply damage to each hit


			sDamage = _shieldDamage;
			while(sDamage>0){
				ApplyShieldDamage(target_right);
				sDamage--;
			}

			}
			else{
				CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
			}
		}

		
		// Ends the ability after a 0.1 second delay once all three targets are resolved.
		Complete(.1f); // return to caller after this animation is complete
		
	}	
}
