/*
 * A combat ability that drains combo points from every mob, blinds each one, and gives the caster
 * a stacking effect that turns enemy misses into counter-strikes. RequirementsAreMet sets _caster
 * and CombatManagerScript, and Execute and Shadowfall rely on both afterwards. Shadowfall puts one
 * effect on the caster and a marker effect on each mob that held points, and all of them point
 * back to this ability. ShadowfallMiss handles each enemy miss, spends one stack from the shared
 * shadowCount, and calls ShadowfallEnded when the count reaches zero. ShadowfallEnded removes
 * every effect and refills the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ability_Shadowfall : Ability
{
	/// <summary>
	/// Scratch counter used three ways: points on the tooltip target, the capped total across all
	/// mobs, then the number consumed from one mob.
	/// </summary>
	private int cp;
	private int cpCost;
	/// <summary>
	/// The constructor value of 7 is replaced by SetLeveledStats when Init runs.
	/// </summary>
	private int shadowStacks;
	private bool stealthed;
	
	/// <summary>
	/// Stacks left on the active effect, lowered by one per counter-strike.
	/// </summary>
	private int shadowCount;
	private EFFECT_Shadowfall shadow;
	/// <summary>
	/// Marker effects on mobs; they are removed on a recast or when the effect ends.
	/// </summary>
	private List<EFFECT_Shadowfall> mobShadows;
	
	public GameObject shadowDo;
	private GameObject theShadowDo;
	public GameObject particleMale;
	public GameObject particleFemale;
	
	/// <summary>
	/// Flipped after each melee counter-strike so that successive particles and sounds alternate
	/// sides.
	/// </summary>
	private bool direc;
	
	public Ability_Shadowfall()
	{
		cpCost = 1;
		shadowStacks = 7;
		mobShadows = new List<EFFECT_Shadowfall>();
	}
	
	public override void Init()
	{
		_name = "Shadowfall";
		_tuMod = 2.0f;
		
		_cooldown = 10;
		
		_useReqMetText = "Requires Non-Heavy Weapon";
		_useCasterWeapon = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the first tier; any value above 3 leaves the fields unchanged.
		switch(points)
		{
			case 0:
			case 1:
				_dmgMod = 1.0f;
				cpCost = 1;
				shadowStacks = 4;
				break;
			case 2:
				_dmgMod = 1.25f;
				cpCost = 2;
				shadowStacks = 5;
				break;
			case 3:
				_dmgMod = 1.5f;
				cpCost = 3;
				shadowStacks = 7;
				break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string retVal = string.Empty;
		
		if(cpCost == 1)
			retVal += "Consume "+lC+cpCost+lCe+" Combo Point on all targets to "+blindWord+" them, reducing hit chance "+lC+blindAmount+"%"+lCe+" for "+blindDuration+" turns.";
		else
			retVal += "Consume up to "+lC+cpCost+lCe+" Combo Points on all targets to "+blindWord+" them once per point, reducing hit chance "+lC+blindAmount+"%"+lCe+" for "+blindDuration+" turns.";
		
		retVal += "\n\nYou gain the Shadowfall effect with stacks equal to the number of Combo Points consumed, up to "+lC+shadowStacks+lCe+". Each time an enemy misses while you are affected by ";
		retVal += "Shadowfall, "+lC+"1"+lCe+" stack is lost and you deal "+lC+Mathf.Round(_dmgMod * 100)+"%"+lCe+" weapon damage.";
		retVal += "\n\nWhen all stacks are lost, Shadowfall fades.";
		
		if(PointsInvested() >= 2)
		{
			retVal += "\n\nAttacks from Shadowfall cannot miss ";
			if(PointsInvested() >= 3)
				retVal += " and will "+blindWord+" the target.";
			else
				retVal += ".";
		}
		
		retVal += "\n"+inStealthText+"On use, add "+lC+"1"+lCe+" Combo Point to all foes.";
		
		return retVal;
	}
	
	public override string GetMenuText()
	{
		string retVal = GetDescriptiveText();
		
		if(PointsInvested() < 1)
			retVal += "\n"+_rankTwoTextPreview+lG+"Shadowfall attacks cannot miss or be dodged."+lCe;
		if(PointsInvested() < 2)
			retVal += "\n"+_rankThreeTextPreview+lG+"Attacks from Shadowfall will Blind the target."+lCe;
			
		return retVal;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string retVal = string.Empty;
		
		retVal += "Consume up to "+lC+cpCost+lCe+" Combo Points on all targets to "+blindWord+", ";
		retVal += "gain up to "+lC+shadowStacks+lCe+" Shadowfall stacks, and deal "+lC+Mathf.Round(_dmgMod * 100)+"%"+lCe+" weapon damage.";
		
		if(PointsInvested() == 1)
			retVal += "\n"+_rankTwoText+lC+"Shadowfall attacks cannot miss or be dodged."+lCe;
		if(PointsInvested() == 2)
			retVal += "\n"+_rankThreeText+lC+"Attacks from Shadowfall will Blind the target."+lCe;
			
		return retVal;
	}
	
	public override int GetTuCost()
	{
		// Example: TUCost 20 and _tuMod 2 give 20/5*2 = 8, times 5 = 40, plus _casterTuMod;
		// results below 5 are raised to 5.
		int retVal = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(retVal < 5)
			retVal = 5;
		
		return retVal;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		bool v = true;
		Ability_Shadowfall s = this;
		
		int retVal = 5;
		
		retVal = GetTuCost();
		// Counts only the targeted character, so the TU, hit and damage lines are filled only when
		// that target holds points.
		cp = GetComboPointsOnTarget(_target, _caster);
		
		tooltipCreated = tooltip;
		
		CalculateDamageRange(_dmgMod);
		if(_caster.GetIsVanish())
			tooltip.text_title.text = "Nightfall";
		else
			tooltip.text_title.text = _name;
		
		_abilityCanMiss = true;
		if(PointsInvested() >= 2)
			_abilityCanMiss = false;
			
		string hitString = GetHitString(hC);
		
		if(cp > 0)
		{
			tooltip.text_TU.text = retVal.ToString() + " Time Units";
				
			tooltip.text_title.text = _name;
			tooltip.text_hit.text = hitString;
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		}
		
		if(cpCost == 1)
			tooltip.text_special.text = "Consume 1 Combo Point on all targets to Blind them. ";
		else
			tooltip.text_special.text = "Consume up to " + cpCost + " Combo Points on all targets to Blind them once per point. ";
		
		if(_caster.GetIsVanish())
			tooltip.text_special.text += "Adds 1 Combo Point to all targets after Blind is applied. ";
		
		tooltip.text_special.text += "When an enemy misses, you strike from the shadows.";
		
		tooltip.text_TU.text = retVal.ToString() + " Time Units";
		
		// The fail checks run after the text is set, so the tooltip stays readable even when use
		// is blocked.
		if(shadow)
			AbilityFail("Shadowfall is already active");
		
		if(GetComboPointsOnTarget(_target, _caster) < 1)
			AbilityFail("Requires Combo Points on target");
	
		// A true result from HeavyWeaponCheck means the weapon is heavy, which blocks the ability.
		if(HeavyWeaponCheck(_casterWeapon) == v)
			AbilityFail(_useReqMetText);
		
		s.HighlightAllMobs();
		
		return retVal;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		_caster = caster;
		
		// Recasting is refused while the caster still has a live effect.
		if(shadow)
			return false;

		cp = 0;
		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		// Sums points across all mobs, so a single mob with one point is enough to allow use.
		Character[] allCombatants = CombatManagerScript.GetMobArray();
		
		foreach(Character ui in allCombatants)
			if(ui)
				cp += GetComboPointsOnTarget(ui, _caster);
		
		if(cp > 0)
			return true;
		else
			return false;
	}
	
	public override IEnumerator Execute()
	{
		// Read before the waits; Shadowfall later uses it to decide whether to add a point to
		// every foe.
		stealthed = _caster.GetIsVanish();
		
		Game.PlayBattleCamAnim("BattleCam_Ninja_Shadowfall");
		PlaySound("event:/abilities/cyber_ninja/shadowfall");
		// Created once and reused until ResetShadows destroys it.
		if(!theShadowDo)
			theShadowDo = Instantiate(shadowDo);
		
		yield return new WaitForSeconds(1);
		DoChromaEffect();
		Shadowfall();
		
		yield return new WaitForSeconds(1);
		Complete(0.1f);
	}
	
	public override void CombatStart()
	{
		Ability_Shadowfall a = this;
		a.ResetShadows();
	}
	
	private void ResetShadows()
	{
		shadowCount = shadowStacks;
		if(theShadowDo)
			Destroy(theShadowDo);
	}
	
	public virtual void ShadowfallEnded()
	{
		Ability_Shadowfall s = this;
		
		// Removes the caster effect, then each mob marker, then refills the count and destroys the
		// shadow object.
		if(shadow)
			shadow.RemoveEffect();
		if(mobShadows != null)
			foreach(EFFECT_Shadowfall ui in mobShadows)
				if(ui)
				{
					ui.RemoveEffect();
				}
		s.ResetShadows();
	}
	
	public virtual void ShadowfallMiss(Character t)
	{
		bool v = true;
		
		// With no caster effect left, any remaining state is cleaned up. Otherwise a strike needs
		// both the caster and the missing enemy alive.
		if(!shadow)
			ShadowfallEnded();
		else if(shadow.caster && t && shadow.caster.GetIsAlive() && t.GetIsAlive())
		{
			// Points the ability's caster and target at the enemy that missed, so the hit check,
			// damage and particles land on it.
			SetCasterAndTarget(shadow.caster, t);
			_hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
			
			// Rank 2 and above overrides the rolled result, so the strike always hits.
			if(PointsInvested() >= 2)
				_hitTarget = true;
			
			if(!_casterWeapon.isMelee)
				ParticleManagerScript.CreatePlayerWeaponParticle(_caster, _target);
			else
			{
				DoAttackParticle(direc);
				direc = !direc;
			}
			
			CalculateDamageRange(_dmgMod);
			// Damage is rolled before branching so that a miss can still show a number.
			float dmgCalc = Random.Range(dmgMin, dmgMax);
			if(_hitTarget == v)
			{
				DoScreenShake(0.005f, 0.1f);
				InflictDamage(_target, _caster, dmgCalc, true, true, true);
				
				if(PointsInvested() >= 3)
					ApplyBlind(_target, _caster);
			}
			else
				DoAbility_Miss(_target, (int)dmgCalc);
			
			shadowCount -= 1;
			Debug.Log("Shadow stacks left: "+shadowCount);
			// Example: with 3 stacks, the third counter-strike takes the count to 0 and ends the
			// effect.
			if(shadowCount <= 0)
				ShadowfallEnded();
			else
			{
				shadow.SetStackCount(shadowCount);
				shadow.display_name = "Shadowfall " + TextFormatter.IntToNumeral(shadowCount);
			}
		}
	}
	
	public override void DoAttackParticle(bool direc)
	{
		GameObject p = null;
		// Any gender value other than "Male" uses the female particle.
		if(casterGender == "Male")
			p = Instantiate(particleMale, _target.transform.position + new Vector3(0.0f,0.0f,-0.1f), Quaternion.identity);
		else
			p = Instantiate(particleFemale, _target.transform.position + new Vector3(0.0f,0.0f,-0.1f), Quaternion.identity);
		
		Ninja_ComboStrikeScript s = p.GetComponent<Ninja_ComboStrikeScript>();
		
		int hit = 0;
		if(_hitTarget == true)
			hit = 1;
		else
			hit = 0;
		
		// The FMOD "side" parameter is 0 when direc is true and 1 otherwise, and "hit" is 1 or 0.
		if(direc == true)
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 0, "hit", hit);
		else
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 1, "hit", hit);
		
		s.direc = direc;
		s.go = true;
	}
	
	private void Shadowfall()
	{
		cp = 0;
		Character[] allCombatants = CombatManagerScript.GetMobArray();
		
		foreach(Character ui in allCombatants)
			if(ui)
			{
				cp += GetComboPointsOnTarget(ui, _caster);
				// Example: shadowStacks 5 and mobs holding 2, 2 and 3 give totals of 2, 4 and 7;
				// the total is capped at 5 and the loop stops. Later mobs are still handled in the
				// second loop.
				if(cp >= shadowStacks)
					{
						cp = shadowStacks;
						break;
					}
			}

		// Any previous caster effect is removed before the new one replaces it.
		if(shadow)
			shadow.RemoveEffect();
		
		// The stack count comes from the total found in the first loop, not from the points
		// consumed later.
		shadowCount = cp;
		
		shadow = _caster.gameObject.AddComponent<EFFECT_Shadowfall>();
		shadow.caster = _caster;
		shadow.target = _caster;
		shadow.reference = this;
		shadow.SetStackCount(shadowCount);
		shadow.display_name = "Shadowfall " + TextFormatter.IntToNumeral(shadowCount);
		shadow.display_description = "Who knows what evil lurks in the hearts of men? You know!";
		shadow.showAsBuff = true;
		shadow.Init();
		foreach(EFFECT_Shadowfall ui in mobShadows)
			if(ui)
				{
					ui.RemoveEffect();
				}
		
		mobShadows = new List<EFFECT_Shadowfall>();
		foreach(Character u in allCombatants)
			if(u)
			{
				// Example: with cpCost 2, a mob holding 3 points loses 2 and is blinded twice, and
				// a mob holding 1 point loses 1 and is blinded once.
				cp = GetComboPointsOnTarget(u, _caster);
				if(cp > 0)
				{
					EFFECT_Shadowfall a = u.gameObject.AddComponent<EFFECT_Shadowfall>();
					a.display_name = "Shadowfall";
					a.display_description = "Missed attacks will draw the wrath of "+_caster.GetName()+"...";
					a.reference = this;
					a.target = u;
					a.caster = _caster;
					a.Init();
					mobShadows.Add(a);
					
					if(cp > cpCost)
						cp = cpCost;
					
					ConsumeComboPoint(u, _caster, cp);

					for(; cp > 0; cp -= 1)
						ApplyBlind(u, _caster);
				}
				
				// This runs for every non-null mob, including those that held no points, after
				// consumption and blinding.
				if(stealthed)
					AddComboPoint(u);
			}
	}
	
	private void HighlightAllMobs()
	{
		// Clears the old target ellipses and draws one on each mob that currently holds points.
		CombatTargetingScript.ClearElipseArray();
		UpdateMobSlots();
		Character[] allCombatants = null;
		
		allCombatants = CombatManagerScript.GetMobArray();
		
		foreach(Character ui in allCombatants)
			if(ui && GetComboPointsOnTarget(ui, _caster) > 0)
				CombatTargetingScript.CreateElipse(ui, false);
	}
}
