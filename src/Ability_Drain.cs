/*
 * Implements a beam attack that damages one target, or every mob while the caster carries
 * EFFECT_PowerOverwhelming, strips shields and grants void energy. Init sets the base stats, then
 * SetLeveledStats fills the damage multiplier and shield range from invested points, and the text
 * methods read those fields. GetTooltip previews damage and targeting. Execute gathers the targets
 * and starts one Drain coroutine per target. It then consumes the effect and calls Complete using
 * the largest void-energy delay the Drain calls stored in the shared delay field.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Drain : Ability
{
	/// <summary>
	/// Inclusive range of shields removed per hit; SetLeveledStats overwrites the constructor's 1 -
	/// 1.
	/// </summary>
	int shieldRemove_min;
	int shieldRemove_max;
	int voidGain = 5;
	float shieldConversion = .5f;
	/// <summary>
	/// Void energy granted from rank 2 when the target has no shields after the hit.
	/// </summary>
	int noShield = 15;
	public GameObject p_beam;
	/// <summary>
	/// Cached lookup, refreshed in GetTooltip and Execute; AbilityIcon_Enable uses whatever was
	/// cached last.
	/// </summary>
	EFFECT_PowerOverwhelming PO;
	/// <summary>
	/// Longest void-energy delay across this cast's Drain coroutines; reset to 0 at the start of
	/// Execute.
	/// </summary>
	float delay;
	float bonusDmg = .25f;
	
	public Ability_Drain() 
	{
		shieldRemove_min = 1;
		shieldRemove_max = 1;
	}
	
	override public void Init()
	{
		_name = "Drain";
		_tuMod = 1f;
		_cooldown = 2; 
		
		SetLeveledStats(PointsInvested());
	}
	
	override public void AbilityIcon_Enable(AbilityIcon aI)
	{
		if (PO) aI.SpawnParticle(PO.p_highlight);
	}
	
	override public void SetLeveledStats(int points)
	{
		// Points 0 and 1 share the same stats; any other value leaves the previous values
		// unchanged.
		switch (points)
		{
			case 0:
			case 1:
				_dmgMod = .5f; 
				shieldRemove_min = 2;
				shieldRemove_max = 3;
			break;
			
			case 2:
				_dmgMod = .75f; 
				shieldRemove_min = 3;
				shieldRemove_max = 4;
			break;
			
			case 3:
				_dmgMod = 1f; 
				shieldRemove_min = 3;
				shieldRemove_max = 5;
			break;
		}
	}
	
	override public string GetDescriptiveText(){
		string text = string.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod *100) + "%" + lCe + " weapon damage. ";
		text += "If the target has shields, drain " + lC + shieldRemove_min + " - " + shieldRemove_max + lCe + " and gain " + vC + voidGain + lCe + " " + voidWord + " for each shield drained.";
		
		if (PointsInvested() >= 2)
		{
			text += "\n\nIf the target has no shields, ";
			
			if (PointsInvested() >= 3)
				text += "deal " + lC + Mathf.Round(bonusDmg *100) + "%" + lCe + " bonus weapon damage and ";
			
			text += "gain " + vC + noShield + lCe + " " + voidWord + ".";
		}
		
		return text;
	}
	
	override public string GetMenuText(){
		string text = GetDescriptiveText();
		
		if (PointsInvested() < 1) 
			text += "\n" + _rankTwoTextPreview + lG + @"If the target has no shields, gain " + noShield + " Void Energy when " + _name + " deals damage." + lCe;
		
		if (PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "If the target has no shields, deal " + Mathf.Round(bonusDmg *100) + "% bonus weapon damage." + lCe;			

		text += "\n";
		text += voidEnergyDisclaimer;
		
		return text;
	}
	
	
	override public string GetMenuText_NextLevel(){
		string text = string.Empty;
		
		text += "Deal " + lC + Mathf.Round(_dmgMod *100) + "%" + lCe + " weapon damage ";
		text += "and drain " + lC + shieldRemove_min + lCe + " - " + lC + shieldRemove_max + lCe + " shields.";
	
		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + @"If the target has no shields, gain " + noShield + " Void Energy when " + _name + " deals damage." + lCe;
		
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "If the target has no shields, deal " + Mathf.Round(bonusDmg *100) + "% bonus weapon damage." + lCe;
		
		return text;
	}
	
	override public int GetTuCost(){
		// Scales the weapon cost and rounds it to a multiple of 5, e.g. TUCost 20 with _tuMod 1
		// gives 4 * 5 = 20 plus _casterTuMod, floored at 5 below.
		int newTU = (int)(Mathf.Round(_casterWeapon.TUCost / 5 *_tuMod) *5 + _casterTuMod);
		if (newTU < 5) newTU = 5;
	
		return newTU;
	}
	
	virtual public VPsyker_BeamScript DoAttackParticle(Character t)
	{
		GameObject pG = Instantiate(p_beam , new Vector3(0,0,0), Quaternion.identity);
		
		// randomize the zigzaggyness
		if (Random.Range(0, 100) < 50)
			pG.transform.position = new Vector3(.1f, 0, 0);
		else
			pG.transform.position = new Vector3(-.1f, 0, 0);		
		
		// attach it to our target
		VPsyker_BeamScript psS = pG.GetComponent<VPsyker_BeamScript>();
		// The end point is briefly parented to the target so it can be moved to the hit-effect
		// position, then reparented under the beam object.
		psS.myTarget.transform.parent = t.transform;
		psS.myTarget.transform.position = t.myHitFx.transform.position;
		psS.myTarget.transform.parent = pG.transform;
		
		return psS;
	}	
	
	override public int GetTooltip(FloatingTooltipController tooltip){
		bool isShielded = true;
		int tooltipTU = -1;
		
		tooltipTU = GetTuCost();
		
		// Looked up again so the preview reflects whether the effect is present now.
		PO = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();
		// At rank 3 an unshielded target raises the multiplier, e.g. 1 + .25 = 1.25.
		if (!_target.GetIsShielded() && PointsInvested() >= 3)
			CalculateDamageRange(_dmgMod + bonusDmg);
		else
			CalculateDamageRange(_dmgMod);
	
		if (PO)
		{
			// The effect adds flat amounts on top of the scaled range.
			dmgMin += PO.Calculate_DmgMin(_caster);
			dmgMax += PO.Calculate_DmgMax(_caster);
			tooltip.SetDamageHeader("DAMAGE PER TARGET");
		}
		
		hC = GetHitChance();
		string hitString = GetHitString(hC);	
			
		tooltip.text_TU.text = tooltipTU + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		
		// isShielded is always true, so this branch is taken when the target is shielded.
		if (_target.GetIsShielded() == isShielded)
			tooltip.text_special.text = "Drain " + shieldRemove_min + " to " + shieldRemove_max + " shields and gain Void Energy for each shield.";
		else if (PointsInvested() >= 2)
		{
			tooltip.text_special.text = "Gain Void Energy";
			
			if (PointsInvested() >= 3)
				tooltip.text_special.text += " and deal bonus damage.";
			else
				tooltip.text_special.text += ".";			
		}
			
		tooltipCreated = tooltip;

		// With the effect, every mob is highlighted; otherwise only the single target gets an
		// ellipse.
		if (PO)
			TargetAllMobs();
		else
			CombatTargetingScript.CreateElipse(_target, true);
		
		return tooltipTU;
	}
		
	override public IEnumerator Execute(){		
		PO = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();
		delay = 0;
	
		// gather our targets
		if (PO)
			TargetAllMobs(true);
		else
		{
			// A fresh list each cast, so no earlier targets carry over.
			_targets = new System.Collections.Generic.List<Character>();
			_targets.Add(_target);
		}
		foreach (Character t in _targets)
		{
			// Entries that are null or destroyed are skipped.
			if (t)
			{
				StartCoroutine(Drain(t));
			}
		}

		yield return new WaitForSeconds(.5f);		
		DoChromaEffect();
		
		// consume poweroverwhelming
		if (PO)
		{
			PO.Consumed();
			yield return new WaitForSeconds(1);
		}
		
		// Complete runs only when HeadExplodeCheck returns false, with .1 s added to the stored
		// delay.
		if (!HeadExplodeCheck (_caster))
			Complete(delay + .1f);
	}
	
	IEnumerator Drain(Character t){
		float damage = 0;		
		bool isShielded = true;
		PlaySound("event:/abilities/void_psyker/drain");
		
		VPsyker_BeamScript pS = DoAttackParticle(t);
		
		yield return new WaitForSeconds(.25f);
		
		// The weapon's raw range is loaded into the shared dmgMin/dmgMax fields before scaling.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		if(CombatManagerScript.HitCheck(_caster, t, _hitMod) == true)
		{
			if (!t.GetIsShielded() && PointsInvested() >= 3)
				CalculateDamageRange(_dmgMod + bonusDmg);
			else
				CalculateDamageRange(_dmgMod);
			
			// determine our damage and how many shields to remove
			damage = Random.Range(dmgMin, dmgMax);
			// The integer Random.Range excludes its upper bound, so the +1 makes it inclusive,
			// e.g. 3 - 5 yields 3, 4 or 5. The result is then capped at the shield's current
			// capacity.
			int shieldsToRemove = Random.Range(shieldRemove_min, shieldRemove_max + 1);
			
			// don't remove too many
			if (shieldsToRemove > t.Inventory.GetShield().CurrentCapacity)
				shieldsToRemove = t.Inventory.GetShield().CurrentCapacity;
			
			DoScreenShake(.03f, .5f);
			// Shield state is checked again after this damage, so the no-shield bonus depends on
			// the target's state after the hit.
			InflictDamage(t, _caster, damage, true, true, true);
			
			// void energy for no shield target
			if (PointsInvested() >= 2 && t.GetIsShielded() != isShielded)
			{
				float delay2 = AddVoidEnergy(noShield, t, false);
				
				if (delay2 > delay)
					delay = delay2;
			}
			
			yield return new WaitForSeconds(.1f);
			
			if (pS != null) pS.fail = true;
			ApplyShieldDamage(t, shieldsToRemove);
			
			// Zero shields drained gives 0 and skips the gain; three shields give 5 * 3 = 15.
			if (voidGain * shieldsToRemove > 0)
			{
				float delay2 = AddVoidEnergy(voidGain * shieldsToRemove, t, false);
				if (delay2 > delay) delay = delay2;
			}
			
		}
		else
		{
			// do miss sound
			DoAbility_Miss(t, (int) damage);
			// On a miss, damage is still 0 here.
			pS.fail = true;
		}
	}
}
