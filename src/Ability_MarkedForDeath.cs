/*
 * A melee ability that deals a share of the caster's weapon damage and, on a hit that leaves the
 * target alive, attaches a linked pair of EFFECT_MarkedForDeath components to caster and target.
 * Init sets base values, then SetLeveledStats overwrites them by points invested, and the text,
 * tooltip and Execute methods read those results. The hit roll happens inside DoAttackParticle, so
 * Execute must call it before branching on _hitTarget. Teleport lowers the caster's TU to just
 * under a target's and, at three points, replaces a damage buff.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_MarkedForDeath : Ability
{
	/// <summary>
	/// boost is the whole-number percent shown in text and passed to the target effect; critBoost
	/// is the matching fraction.
	/// </summary>
	int boost = 10;
	float critBoost = 0.1f;
	/// <summary>
	/// dmgBoost is the modifier for the Shinigami buff that Teleport adds.
	/// </summary>
	float dmgBoost = 0.2f;
	/// <summary>
	/// Flipped after every Execute, so the particle and the sound's "side" parameter alternate
	/// between casts.
	/// </summary>
	bool direc = false;
	/// <summary>
	/// Holds the last Shinigami buff so a repeat Teleport removes it before adding a new one.
	/// </summary>
	EFFECT_ModDamageCaused phaseHunter;
	public GameObject particleMale;
	public GameObject particleFemale;
	public GameObject battleIconParticle;
	
	public override void Init()
	{
		_name = "Marked for Death";
		
		_cooldown = 8;
		
		_dmgMod = 0.3f;
		_tuMod = 0.3f;
		
		_duration = 2;
		
		_useReqMetText = "Requires Melee Weapon";
		_useCasterWeapon = true;
		
		// Called last so the leveled values replace the base ones set above.
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values; any count outside 0–3 matches no case and keeps the current
		// values.
		switch(points)
		{
		case 0:
		case 1:
			_dmgMod = 0.3f;
			_duration = 2;
			boost = 10;
			critBoost = 0.1f;
			break;
		case 2:
			_dmgMod = 0.4f;
			_duration = 3;
			boost = 15;
			critBoost = 0.15f;
			break;
		case 3:
			_dmgMod = 0.5f;
			_duration = 4;
			boost = 20;
			critBoost = 0.2f;
			break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage and mark the target for death, ";
		if(PointsInvested() >= 3)
			text += "doubling their " + deathNoteWord + " stacks and ";
		text += "boosting crit and hit chance of your attacks against them " + lC + boost + "%" + lCe + " for " + lC + _duration + lCe + " turns. ";
		text += "\n\nIf the target takes an action that places them before you in the timeline, ";
		if(PointsInvested() >= 2)
			text += "add a " + deathNoteWord + " and ";
		text += "immediately move in front of them to act first.\n";
		if(PointsInvested() >= 3)
			text += "On use, double the <color=#red>Death Notes</color> on the target.";
		
		return text;
	}
	
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "If you move to the target, add a Death Note." + lCe;
		
		if(PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "On use, double any Death Notes on the target." + lCe;
		
		return text;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage and boost crit and hit chance " + lC + boost + "%" + lCe + " for " + lC + _duration + lCe + " turns.";
		if(PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "If you move to the target, add a Death Note." + lCe;
		
		if(PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "On use, double any Death Notes on the target." + lCe;
		
		return text;
	}
	
	public override int GetTuCost()
	{
		// With TUCost 50 and _tuMod 0.3: 50/5 = 10, times 0.3 = 3, rounded 3, times 5 = 15, plus
		// _casterTuMod; the result is then floored at 5.
		int tu = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5) + _casterTuMod;
		if (tu < 5)
		{
			tu = 5;
		}
		return tu;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tu = 5;
				
		tu = GetTuCost();
		
		// Fills dmgMin and dmgMax, which the damage line below reads.
		CalculateDamageRange(_dmgMod);
		
		hC = GetHitChance();
		
		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		if(PointsInvested() >= 3)
			tooltip.text_special.text = "Double the Death Notes and b";
		else
			tooltip.text_special.text = "B";
		
		tooltip.text_special.text += "oost hit and crit chance against this target. ";
		
		tooltip.text_hit.text = GetHitString(hC);
		
		tooltipCreated = tooltip;
		
		CombatTargetingScript.CreateElipse(_target, true);
		return tu;
	}
	public override void DoAttackParticle(bool direc)
	{
		GameObject aGO = null;
		if(casterGender == "Male")
			aGO = GameObject.Instantiate(particleMale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		else
			aGO = GameObject.Instantiate(particleFemale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		
		Ninja_ComboStrikeScript comboScript = aGO.GetComponent<Ninja_ComboStrikeScript>();
		
		// The roll is stored in _hitTarget, which Execute reads after its wait; the sound's "hit"
		// parameter mirrors it.
		_hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		int hit = 0;
		if(_hitTarget)
			hit = 1;
		else
			hit = 0;
		
		if(direc)
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/mark_for_death",_target,"side",0,"hit",hit);
		else	
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/mark_for_death",_target,"side",1,"hit",hit);
		
		comboScript.direc = direc;
		comboScript.go = true;
	}
	
	public override IEnumerator Execute()
	{
		bool alive = true;
		DoChromaEffect();
		
		CalculateDamageRange(_dmgMod);
		
		// Rolled before the hit check, so a miss still passes this value to DoAbility_Miss.
		float damage = Random.Range(dmgMin, dmgMax);

		DoAttackParticle(direc);
		direc = !direc;
		yield return new WaitForSeconds(.6f);
		
		//Check if the target was hit. 
		if(_hitTarget)
		{
			InflictDamage(_target, _caster, damage, true, true, true);
			
			ApplyShieldDamage(_target);
		
			// Effects are applied only if the target still exists and is alive after the damage.
			if(_target && _target.GetIsAlive() == alive)
			{
				if(PointsInvested() >= 3)
				{
					EFFECT_DeathNote dN = _target.gameObject.GetComponent<EFFECT_DeathNote>();
					if(dN)
					{
						// Doubling is capped at 10: 4 stacks become 8, 6 become 10.
						int stack = dN.GetStackCount()*2;
						if(stack > 10)
							stack = 10;
						
						dN.SetStackCount(stack);
						
						dN.display_name = "Death Note " + TextFormatter.IntToNumeral(stack);
					}
				}
				
				// The caster's copy targets the caster itself and records the victim; the target's
				// copy links back to it through casterBuff.
				EFFECT_MarkedForDeath cBuff = _caster.gameObject.AddComponent<EFFECT_MarkedForDeath>();
				cBuff.caster = _caster;
				cBuff.target = _caster;
				cBuff.victim = _target;
				cBuff.Init();
				
				EFFECT_MarkedForDeath targ = _target.gameObject.AddComponent<EFFECT_MarkedForDeath>();
				targ.caster = _caster;
				targ.target = _target;
				targ.boost = boost;
				targ.critBoost = critBoost;
				targ.duration = _duration;
				targ.casterBuff = cBuff;
				targ.Init();
			}
		}
		else
		{
			DoAbility_Miss(_target, (int)damage);
		}
		// Complete the ability.		
		Complete(0.1f);
	}
	
	public virtual void Teleport(Character t, EFFECT_MarkedForDeath e)
	{
		bool alive = true;
		if(_caster.GetIsAlive() == alive && t.GetIsAlive() == alive)
		{
			int targetTu = t.GetTu();
			int myTu = _caster.GetTu();
		
			// Acts only when the caster's TU is higher; with target 40 and caster 60, the caster
			// becomes 35, and a target at 3 gives -2, clamped to 0.
			if(myTu > targetTu)
			{
				myTu = targetTu - 5;
				if(myTu < 0)
					myTu = 0;
			
				_caster.GetBattleIcon().SetTu(myTu);
				_caster.GetBattleIcon().UpdateTuDisplay();
				StartCoroutine(CombatManagerScript.ShiftOver(false));
				StartCoroutine(CreateParticleOnBattleIcon(battleIconParticle, _caster));
				
				if(PointsInvested() >= 3)
				{
					if(phaseHunter)
						phaseHunter.RemoveEffect();
				
					phaseHunter = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
					phaseHunter.display_name = "Shinigami";
					phaseHunter.Init(_caster, _caster, dmgBoost, 1);
				}
			}
		}
	}
}
