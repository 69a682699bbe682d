/*
 * Implements a two-use ranged shot: the first use marks one enemy and the caster, and a second use
 * on the marked enemy fires an armor-piercing attack with bonus hit and crit chance. GetTooltip
 * sets the phase by checking whether the current target carries an EFFECT_CrackShotTarget
 * component, and Execute then starts either the marking coroutine or the firing coroutine for that
 * phase. Marking first clears marks from every mob, so one mark is active at a time. Using another
 * ability removes the mark through SM_AbilityUse, and at ranks 2 and 3 a critical hit also dazes
 * and then stuns the target.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_CrackShot : Ability {

	private float _critBoost;
	/// <summary>
	/// 1 means the next use marks, 2 means it fires; reset by Init and after firing, and recomputed
	/// by each GetTooltip call.
	/// </summary>
	private int phase;
	private float _critStunAmount;
	private float dazeAmount;
	public EFFECT_CrackShotTarget effect;
	
	private float _chargeTuMod;
	private float _shootTuMod;
	
	public Ability_CrackShot()
	{
		phase = 1;
		_critStunAmount = 0.5f;
		
		// Overwritten with 0.3 by SetLeveledStats for every rank it handles.
		dazeAmount = 0.5f;
		
		// Separate weapon-speed fractions for the marking use and the firing use; both resulting
		// costs are shown by GetMenuTuText.
		_chargeTuMod = 0.5f;
		_shootTuMod = 0.5f;
	}
	
	
	public override void Init()
	{	
		_name = "Crack Shot";
		
		_tuMod = 0.5f;
		_cooldown = 0;
		_useReqMetText = "Requires Ranged Weapon";
		_useCasterWeapon = true;
		
		Pierce_Armor = true;
		
		phase = 1;
		
		SetLeveledStats(PointsInvested());
	}
	
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values; an unhandled count keeps earlier values, and the crit boost
		// is copied into _critChanceMod in every case.
		switch (points)
		{
			case 0:
			case 1:
				_dmgMod = 1.25f;
				_critBoost = 0.08f;
				_hitMod = 10;
				dazeAmount = 0.3f;
				break;
			case 2:
				_dmgMod = 1.5f;
				_critBoost = 0.13f;
				_hitMod = 20;
				dazeAmount = 0.3f;
				break;
			case 3:
				_dmgMod = 1.75f;
				_critBoost = 0.15f;
				_hitMod = 30;
				dazeAmount = 0.3f;
				break;
		}
		_critChanceMod = _critBoost;
	}
	
	public override string GetMenuTuText()
	{
		return "Aim : "+GetTuCost(_chargeTuMod)+" Time Units ("+(Mathf.Round(_chargeTuMod*100))+"% weapon speed)"+
		"\nExecute : "+GetTuCost(_shootTuMod)+" Time Units ("+(Mathf.Round(_shootTuMod*100))+"% weapon speed)";
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "<color=#feaf35>1st use : </color> Line up a "+_name+" on the target. \n";
		text += "<color=#feaf35>2nd use : </color> Execute a "+_name+" on the target. \n";
		text += "\nShoot for "+lC+(Mathf.Round(_dmgMod * 100))+"%"+lCe+" weapon damage. ";
		text += _name+" has "+lC+"+"+(Mathf.Round(_hitMod))+"%"+lCe+" bonus hit chance, ";
		text += lC + (Mathf.Round(_critBoost*100)) + "%" +lCe+" chance to critically hit, ";
		text += "and pierces any Armor on the target. ";
		
		// Daze text appears from rank 2 and stun text from rank 3, matching the rank checks in
		// CrackShot_Execute.
		if (PointsInvested() >= 2) 
		{
			text += "\n\nOn a critical hit, "+dazeWord+" the target for "+lC+(Mathf.Round(dazeAmount*100))+"%"+lCe;
			if (PointsInvested() >= 3) text += " and "+stunWord+" for "+lC+(Mathf.Round(_critStunAmount*100))+"%"+lCe;
			text += " of the Time Unit cost of your weapon.";
		}
		
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
	
		
		// With 0 points both previews are added; with 1 point only the stun preview remains.
		if (PointsInvested() < 1) text += "\n"+_rankTwoTextPreview+lG+"If "+_name+" scores a critical hit, Daze the target for "+(Mathf.Round(dazeAmount*100))+"% of the Time Unit cost of your weapon. "+lCe;
		if (PointsInvested() < 2) text += "\n"+_rankThreeTextPreview+lG+"If "+_name+" scores a critical hit, Stun the target for "+(Mathf.Round(_critStunAmount*100))+"% of the Time Unit cost of your weapon. "+lCe;
			
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Shoot for "+lC+(Mathf.Round(_dmgMod * 100))+"%"+lCe+" weapon damage.\n";
		
		text += "Hit chance boosted "+lC+"+"+(Mathf.Round(_hitMod))+"%"+lCe+" and crit chance "+lC+ (Mathf.Round(_critBoost*100)) + "%" +lCe+".";
		
		// Only the feature gained at the next rank is described: daze when going from 1 to 2
		// points, stun from 2 to 3.
		if (PointsInvested() == 1) text += "\n"+_rankTwoText+lC+"If "+_name+" scores a critical hit, Daze the target for "+(Mathf.Round(dazeAmount*100))+"% of the Time Unit cost of your weapon. "+lCe;
		if (PointsInvested() == 2) text += "\n"+_rankThreeText+lC+"If "+_name+" scores a critical hit, Stun the target for "+(Mathf.Round(_critStunAmount*100))+"% of the Time Unit cost of your weapon. "+lCe;
			
		return text;
	}
	
	public override int GetTuCost(float mod)
	{
		// Same step-of-5 formula as the single-cost version, with the mod passed in; e.g. weapon
		// cost 40 with 0.5 gives 4 steps = 20, plus _casterTuMod, never below 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 + _casterTuMod);
        if (cost < 5) cost = 5;
		return cost;
	}
	
	private int CalculateStunAmount(float mod)
	{
		// Unlike GetTuCost, this ignores _casterTuMod and reads the weapon from the caster's
		// inventory; e.g. weapon cost 40 with 0.3 gives 8 × 0.3 = 2.4, rounded to 2 steps = 10,
		// and 0.5 gives 20.
		int cost = (int)(Mathf.Round(_caster.Inventory.GetWeapon().TUCost / 5 * mod) * 5);
        if (cost < 5) cost = 5;
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
    {
    	// A mark on this target means the next use fires; otherwise it marks, so the phase and the
    	// cost shown follow the target currently being inspected.
    	EFFECT_CrackShotTarget effectCheck = _target.gameObject.GetComponent<EFFECT_CrackShotTarget>();
    	
    	int cost = -1;
    	if (effectCheck)
		{
			phase = 2;
			cost = GetTuCost(_shootTuMod);
		}
		else
		{
			phase = 1;
			cost = GetTuCost(_chargeTuMod);
		}

       	
       	dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;
        
        if (_casterDmgMod != 0)
        {
        	dmgMin += dmgMin * _casterDmgMod;
	        dmgMax += dmgMax * _casterDmgMod;
        }
        
     	hC = GetHitChance();
        string hitText = GetHitString(hC);  
        
        tooltip.text_TU.text = cost.ToString()+" Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = string.Empty;
        tooltip.text_damage.text = (Mathf.Round(dmgMin)).ToString()+" - "+(Mathf.Round(dmgMax)).ToString();
        tooltip.text_hit.text = hitText;
        
        string specialToWrite = string.Empty;
        if (phase == 1)
		{
			specialToWrite += "Line up a "+_name+" on the target.\n";
			specialToWrite += "Activate again on the same target to execute.";
		}
		if (phase == 2)
		{
			specialToWrite += "Execute a "+_name+" on the target.\n";
			if (PointsInvested() >= 2) 
			{
				specialToWrite += "On critical hit, Daze ";
				if (PointsInvested() >= 3) specialToWrite += "and Stun ";
				specialToWrite += "the target.";
			
			}
		}
		
        tooltip.text_special.text = specialToWrite;
        
        tooltipCreated = tooltip;
        
        // A non-ranged weapon fails the ability after the tooltip is filled, using the same weapon
        // check as RequirementsAreMet.
        if (_casterWeapon.isRanged == false) AbilityFail(_useReqMetText);
        
        CombatTargetingScript.CreateElipse(_target, true);
        
        return cost;
    }
    
    public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Only the caster's weapon is checked; the target argument is not used.
		if (caster.Inventory.GetWeapon().isRanged == false) return false;
		else return true;
	}
	
	public override IEnumerator Execute()
    {
		switch (phase)
		{
			case 1:
				StartCoroutine(CrackShot_Prep());
				// Phase moves to 2 as soon as the marking coroutine starts; the firing branch
				// leaves it alone and CrackShot_Execute resets it at its end.
				phase = 2;
				break;
			case 2:
				StartCoroutine(CrackShot_Execute());
				break;
		}
        
        yield break;
    }
    
    public override void SM_AbilityUse(Ability action)
	{
		// Any other ability used while a mark exists removes the mark, so using something else in
		// between cancels the lined-up shot.
		if (action != this)
		{
			if (effect) effect.RemoveEffect();
		}
	}
    
    private IEnumerator CrackShot_Prep()
	{
		PlaySound("event:/abilities/soldier/crackshot_1");
		
		//FIRST CLEAR OUT ANY CRACKSHOT TARGETS
		Character[] targets = CombatManagerScript.GetMobArray();
        EFFECT_CrackShotTarget effectCheck = null;
		for (int i = 0; i<targets.Length; i++)
		{
			effectCheck = targets[i].gameObject.GetComponent<EFFECT_CrackShotTarget>();
			if (effectCheck != null) effectCheck.RemoveEffect();
		}
		EFFECT_CrackShotCheck watcher = _caster.gameObject.GetComponent<EFFECT_CrackShotCheck>();
		if (watcher != null) watcher.RemoveEffect();
		
		
		effect = _target.gameObject.AddComponent<EFFECT_CrackShotTarget>();
		effect.caster = _caster;
		effect.SM_Init();
		
		watcher = _caster.gameObject.AddComponent<EFFECT_CrackShotCheck>();
		watcher.SM_Init();
		watcher.reference = this;	
		
		Override_IgnoreCooldown = true;
		yield return new WaitForSeconds(0.2f);
		
		DoChromaEffect(0);
		
		Complete(0.1f);
	}
	
	private IEnumerator CrackShot_Execute()
	{
		PlaySound("event:/abilities/soldier/crackshot_2");
		
		// The crit boost is applied again right before the attack so DoWeaponAttack rolls with it.
		_critChanceMod = _critBoost;
		EFFECT_CrackShotTarget effectCheck = _target.gameObject.GetComponent<EFFECT_CrackShotTarget>();
		
		if (effectCheck == null) Debug.Log("Player executed a crack shot on a target with no mark - figure out how they did this and fix it! ");
		else effectCheck.RemoveEffect();
		
		EFFECT_CrackShotCheck watcher = _caster.gameObject.GetComponent<EFFECT_CrackShotCheck>();
		if (watcher != null) watcher.RemoveEffect();
		
		// Reset to 0 before the attack; the coroutine then waits for whatever value _completeDelay
		// holds after DoWeaponAttack before checking for a critical.
		_completeDelay = 0;
		DoWeaponAttack(_dmgMod, true);
		DoChromaEffect(1);
		
		yield return new WaitForSeconds(_completeDelay); 
		// Daze and stun apply only if the target still exists, is alive and was critically hit;
		// daze uses TuPushFast with the daze amount, and rank 3 adds an EFFECT_Stun sized by the
		// stun amount.
		if (_target && _target.GetIsAlive() && _critTarget)
		{
			if (PointsInvested() >= 2)
			{
				TuPushFast(_target, CalculateStunAmount(dazeAmount));
				if (PointsInvested() >= 3) 
				{
					EFFECT_Stun stun = _target.gameObject.AddComponent<EFFECT_Stun>();
					stun.Init(_target, _caster, CalculateStunAmount(_critStunAmount));
				}
			}
		}
		
		// Back to marking for the next use, set only after the delay and any daze or stun.
		phase = 1;
		Complete(0.1f);
	}
}
