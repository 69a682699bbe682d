/*
 * Implements a stack-based ranged attack backed by a PASSIVE_HotStreak component on the owner,
 * which receives the crit threshold and ability level and tracks stacks. SetLeveledStats sets
 * damage, crit chance and crit damage for each rank. UpdatePassive then fetches or adds the
 * passive and pushes the rank into it. GetStacks copies the passive's stack count into the cached
 * stacks field that RequirementsAreMet, the tooltip and the icon read. Execute consumes one stack,
 * performs a weapon attack and, at rank 3, applies a burn after a critical hit.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Ability_HotStreak : Ability 
{
		PASSIVE_HotStreak _passiveEffect;
	
		/// <summary>
		/// Critical-hit count handed to the passive; the text describes every 3rd crit adding a
		/// stack.
		/// </summary>
		int crit = 3;
		float critDmgBoost = 0.5f;
	
		public override void Init()
		{
				_name = "Hot Streak"; 
				_useReqMetText = "Requires Ranged Weapon";
				_tuMod = 0.25f;
				_critDmgMod = 0;
				_useCasterWeapon = true;		
				SetLeveledStats(PointsInvested());
		}
		
		override public void SetLeveledStats(int points)
		{
				// Ranks 0 and 1 share values, and from rank 2 the crit damage bonus is
				// critDmgBoost; any other point count leaves the modifiers unchanged.
				switch (points)
				{
						case 0: 
								_dmgMod = 1.0f;
								_critChanceMod = 0.05f;
								_critDmgMod = 0;
						break;
						case 1:
								_dmgMod = 1.0f;
								_critChanceMod = 0.05f;
								_critDmgMod = 0;
						break;
						case 2:
								_dmgMod = 1.5f;
								_critChanceMod = 0.10f;
								_critDmgMod = critDmgBoost;
						break;	
						case 3:
								_dmgMod = 2.0f;
								_critChanceMod = 0.15f;
								_critDmgMod = critDmgBoost;
						break;
				}
				// Called on every level change so the passive carries the current rank.
				UpdatePassive();
		}
	
		override public void UpdatePassive()
		{
				// A missing owner is only logged; the assignments below then run only if the passive
				// was already fetched.
				if(!_owner) Debug.LogError("Owner is null!");
				else if(!_passiveEffect)
				{
						_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_HotStreak>();
						if(!_passiveEffect) _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_HotStreak>();
				}
				// Without a passive there is nothing to update.
				if(!_passiveEffect) return;
				_passiveEffect.abilityLevel = PointsInvested();
				_passiveEffect.crit = crit;
				_passiveEffect.reference = this;
		}
		
		public override string GetDescriptiveText()
		{
				string ret = string.Empty;
				ret += "Every 3rd critical hit adds a stack of " + _name + ".\n";
				// At rank 2, _dmgMod 1.5 is shown as 150%.
				ret += "Activate to consume 1 stack to attack with your weapon for " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage. ";
				ret += "\n\n" + _name + " has a bonus " + lC + "+" + Mathf.Round(_critChanceMod*100) + "%" + lCe + " critical hit chance.";
				if(PointsInvested() >= 2)
				{
						ret += "\nCritical hits from " + _name + " boost damage " + lC + Mathf.Round(critDmgBoost*100) + "%" + lCe;
						// Burn text is added only from rank 3; at rank 2 the sentence ends with a
						// period.
						if(PointsInvested() >= 3) ret += " and " + burnWord + " for " + lC + Mathf.Round(burnDmg*100) + "%" + lCe + " of damage over " + burnDmgDuration + " turns.";
						else ret += ".";
				}
				return ret; 	
		}
		
		public override string GetMenuText()
		{
				string ret = GetDescriptiveText();
				// A preview is added for each rank not yet reached: at 0 points both appear, at 1
				// point only the rank 3 one.
				if(PointsInvested() < 1) ret += "\n" + _rankTwoTextPreview + lG + "Critical damage from " + _name + " is boosted " + Mathf.Round(critDmgBoost*100) + "%." + lCe;
				if(PointsInvested() < 2) ret += "\n" + _rankThreeTextPreview + lG + "Critical hits Burn for " + Mathf.Round(burnDmg*100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
				return ret; 	
		}
		
		public override string GetMenuText_NextLevel()
		{
				string ret = string.Empty;
				ret += "Deal " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage ";
				ret += "with a " + lC + Mathf.Round(_critChanceMod*100) + "%" + lCe + " crit chance.";
				if(PointsInvested() == 1) ret += "\n" + _rankTwoText + lC + "Critical damage from " + _name + " is boosted " + Mathf.Round(critDmgBoost*100) + "%." + lCe;
				if(PointsInvested() == 2) ret += "\n" + _rankThreeText + lC + "Critical hits Burn for " + Mathf.Round(burnDmg*100) + "% of damage over " + burnDmgDuration + " turns." + lCe;
				
				return ret; 	
		}
		
		public override void AbilityIcon_Enable(AbilityIcon aI)
		{
				//enabling and disabling break particle effects set to loop on and off depending on the abilities stacks
				if(stacks > 0) aI.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/ArmCannon/ArmCannon_Icon_Particle"));		
		}
		
		public override int GetTuCost()
		{
				// With _tuMod 0.25, a 40 TU weapon gives 40/5*0.25 = 2, then 2*5 = 10 before the
				// caster modifier, with a floor of 5.
				int ret = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5) + _casterTuMod);
				if(ret < 5) ret = 5;		
				return ret;
		}
		
		int stacks;
		int GetStacks()
		{
				int ret = 0;
				if(_caster)
				{
						// Also caches the passive in the effect field, which Execute uses to
						// consume a stack.
						effect = _caster.gameObject.GetComponent<PASSIVE_HotStreak>();
						if(effect)
						{
								// When no caster or passive is found, the return is 0 but the
								// cached count keeps its previous value.
								stacks = effect.GetStacks();
								ret = stacks;
						}
				}
				return ret;
		}
	
		override public bool RequirementsAreMet(Character caster, Character target)
		{
				// The caster is stored first because GetStacks reads it.
				_caster = caster;
				GetStacks();
				// Needs at least one stack and a ranged weapon in the caster's inventory.
				return stacks > 0 && caster.Inventory.GetWeapon().isRanged;
		}
	
		PASSIVE_HotStreak effect;
		override public int GetTooltip(FloatingTooltipController tooltip)
		{
				int ret = GetTuCost();				
				GetStacks();
				// Fills dmgMin and dmgMax for the damage line below.
				CalculateDamageRange(_dmgMod);
				hC = GetHitChance();
				string hit = GetHitString(hC);
				tooltip.text_TU.text = ret + " Time Units";
				tooltip.text_title.text = _name;
				tooltip.text_damage.text = string.Empty;
				tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
				tooltip.text_hit.text = hit;
				string special = string.Empty;
				special += "Score critical hits to build stacks of " + _name + ".\n";
				special += (stacks) + " available. Each use consumes 1 stack.";
				tooltip.text_special.text = special;
				tooltipCreated = tooltip;
				// Both failure checks run after the texts are filled, so the tooltip still shows
				// its full details.
				if(stacks <= 0) AbilityFail("Requires 1 stack to activate - crit some fools!");
				if(!_casterWeapon.isRanged) AbilityFail(_useReqMetText);
				CombatTargetingScript.CreateElipse(_target, true);
				return ret;	
		}
	
		public override IEnumerator Execute()
		{
				// The passive loses a stack only if an earlier GetStacks found it; the local count
				// drops either way.
				if(effect) effect.StackConsumed();
				stacks--;
				PlaySound("event:/abilities/soldier/hot_streak");
				// Reset before the attack; the wait below uses whatever value the field holds
				// after it.
				_completeDelay = 0;
				DoWeaponAttack(_dmgMod, true);
				DoChromaEffect();
				if(PointsInvested() >= 3)
				{
						if(_critTarget)
						{
								// Burns each turn for the rounded crit damage share divided by the
								// duration, e.g. a 40 crit with burnDmg at 0.5 over 2 turns gives
								// 20/2 = 10 per turn.
								if(_dmgLastCrit > 0) ApplyBurn(_target, _caster, Mathf.Round(_dmgLastCrit * burnDmg)/burnDmgDuration, burnDmgDuration);
						}
				}
				yield return new WaitForSeconds(_completeDelay);
				Complete(0.1f);
		}
}
