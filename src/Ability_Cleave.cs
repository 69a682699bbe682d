/*
 * Implements a three-target strike: the tooltip pass finds the primary target plus up to two
 * neighbours from its slot id, draws targeting ellipses and stores them in the target_ fields, and
 * Execute later strikes those stored characters. GetTooltip must run for the current target before
 * Execute, since AoeAttack reads target_center, target_left and target_right without recomputing
 * them. The primary target takes a weapon attack scaled by _dmgMod, while each neighbour gets its
 * own hit check and a raw weapon roll scaled by _secondaryDmgMod.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Cleave : Ability {

	private Character target_center;
	private Character target_left;
	private Character target_right;
	/// <summary>
	/// Damage multiplier for each adjacent target, set per rank alongside _dmgMod; 0.5 means half
	/// of a weapon roll.
	/// </summary>
	private float _secondaryDmgMod;

	public Ability_Cleave()
	{
	}
	
	public override void Init()
	{	
		_name = "Cleave";
		_tuMod = 0.75f;
		_cooldown = 2;

		// Ranks are applied here so the multipliers are set before any text or tooltip reads them.
		SetLeveledStats(PointsInvested());
	}
	
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the same values; any count outside 0–3 matches no case and leaves
		// the previous multipliers in place.
		switch (points)
		{
			case 0:
				_dmgMod = 1f;
				_secondaryDmgMod = 0.5f;
				break;
			case 1:
				_dmgMod = 1f;
				_secondaryDmgMod = 0.5f;
				break;
			case 2:
				_dmgMod = 1.25f;
				_secondaryDmgMod = 0.75f;
				break;
			case 3:
				_dmgMod = 1.5f;
				_secondaryDmgMod = 1f;
				break;
		}
	}
	
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "Deal " + lC + (Mathf.Round(_dmgMod * 100))+"%" + lCe + " weapon damage to the primary target and "+lC+(Mathf.Round(_secondaryDmgMod * 100))+"%" + lCe+" weapon damage to adjacent targets. ";
		return text;
	}
	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Toss a "+_name+" to damage the primary target for "+lC+(Mathf.Round(_dmgMod * 100))+"%" + lCe+" weapon damage and adjacent targets for "+lC+(Mathf.Round(_secondaryDmgMod * 100))+"%" + lCe+" weapon damage. ";
		return text;
	}
	
	public override int GetTuCost()
	{
		// Cost is the weapon TU cost in steps of 5, scaled by _tuMod and rounded to the nearest
		// step, then shifted by the caster's modifier; e.g. weapon cost 40 with mod 0.75 gives 8 ×
		// 0.75 = 6 steps = 30, plus _casterTuMod. The floor keeps the result at 5 or more.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (cost < 5) cost = 5;
		return cost;
	}
	

	public override int GetTooltip(FloatingTooltipController tooltip)
    {
    	int cost = -1;
        cost = GetTuCost();
       	
       	dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;
        
        // The caster modifier is a fraction added on top: 0.2 turns a scaled 10–20 range into
        // 12–24.
        if (_casterDmgMod != 0)
        {
        	dmgMin += dmgMin * _casterDmgMod;
	        dmgMax += dmgMax * _casterDmgMod;
        }

        
     	hC = GetHitChance();
        string hitText = GetHitString(hC);  
        
        tooltip.text_TU.text = cost.ToString()+" Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = (Mathf.Round(dmgMin)).ToString()+" - "+(Mathf.Round(dmgMax)).ToString();
        tooltip.SetDamageHeader("DAMAGE TO PRIMARY TARGET");
        tooltip.text_hit.text = hitText;
        tooltipCreated = tooltip;
        
        // Also stores the neighbour targets that AoeAttack will strike, so the tooltip pass
        // doubles as target selection.
        CalculateSecondaryTargets();
        
        return cost;
    }

	public override IEnumerator Execute()
    {
    	AoeAttack();
        
        Complete(0.1f);
        
        yield break;
    }

	
	/// <summary>
	/// Clears old ellipses, then picks neighbours from a fixed slot layout: slot 0 takes m1 as
	/// right and m2 as left, slots 3 and 4 get only one neighbour, and any other slot id gets none.
	/// The primary ellipse is drawn last with the flag set to true.
	/// </summary>
	private void CalculateSecondaryTargets()
    { 
       CombatTargetingScript.ClearElipseArray();
       UpdateMobSlots();
    
       int slot = _target.GetSlotId();
       
       target_center = _target;
       target_left = null;
       target_right = null;
       
       
       switch (slot)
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
       
       CombatTargetingScript.CreateElipse(_target, true);
          
    }
    
	private void AoeAttack()
    { 
    	bool hit = true;

       DoScreenShake(0.01f,1);
    
       int slot = _target.GetSlotId();
       
       // Raw weapon bounds without _dmgMod; the neighbour hits below scale them only by
       // _secondaryDmgMod, while the primary hit goes through DoWeaponAttack with _dmgMod.
       dmgMin = _casterWeapon.DamageMin;
       dmgMax = _casterWeapon.DamageMax;

       // Neighbours chosen at tooltip time may have died since, so dead ones are dropped and get
       // neither a hit check nor a MISS popup.
       if (target_right != null && target_right.GetIsAlive() == false) target_right = null;
       if (target_left != null && target_left.GetIsAlive() == false) target_left = null;
       	
       float dmg = 0;
       
       //hit the middle first so it takes hits off it first
       if (CombatManagerScript.HitCheck(_caster, target_center, 0) == hit)
       {
			// DoWeaponAttack works on _target, so it is set to the stored centre before the call.
			_target = target_center;
			DoWeaponAttack(_dmgMod, true);
       }
       else CombatManagerScript.CreatePopUpMessageFloating(target_center, "MISS");
       
       // The else binds to the inner if, so a MISS popup only appears for a neighbour that exists
       // and fails its hit check.
       if (target_left != null)
       if (CombatManagerScript.HitCheck(_caster, target_left, 0) == hit)
       {
			// Example: a roll of 14 with secondary multiplier 0.5 and caster modifier 0.2 gives 7,
			// then 8.4 damage.
			dmg = Random.Range(dmgMin, dmgMax);
			dmg *= _secondaryDmgMod;
			
			dmg += dmg * _casterDmgMod;
			
			InflictDamage(target_left, _caster, dmg, true, true, true);
       }
       else CombatManagerScript.CreatePopUpMessageFloating(target_left, "MISS");
       
       if (target_right != null)
       if (CombatManagerScript.HitCheck(_caster, target_right, 0) == hit)
       {
			dmg = Random.Range(dmgMin, dmgMax);
			dmg *= _secondaryDmgMod;
			
			dmg += dmg * _casterDmgMod;
			
			InflictDamage(target_right, _caster, dmg, true, true, true);
       }
       else CombatManagerScript.CreatePopUpMessageFloating(target_right, "MISS");
    }
}
