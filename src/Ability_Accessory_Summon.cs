/*
 * Puts an allied character onto the field once per mission or combat. Init names the ability after
 * the summon prefab and marks it as one that cannot miss, crit or deal damage. Execute adds the
 * NPC, links it to the caster through SetMaster, and sets its health. It then sets deployed, which
 * makes RequirementsAreMet refuse further casts until a mission or combat start clears it. A class
 * requirement, when set, blocks the cast and the tooltip shows the reason.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Accessory_Summon : Ability_Accessory
{
	public Character summon;
	/// <summary>
	/// Fraction of the caster's maximum HP given to the summon when setHealthTo is not positive.
	/// </summary>
	public float summonHpMax = 0.3f;
	public bool isValidTargetForMobs = true;

	protected bool deployed = false;
	protected Character summonedCharacter;
	protected AI_Engineer_Construct summonAi;

	public string summonMessage = string.Empty;
	public string summonFMODEvent = string.Empty;
	/// <summary>
	/// A value of 0 or less means no fixed health override.
	/// </summary>
	public int tuCost = -1;
	public float initialDmg;
	public float dotDmg;
	public int dotDuration = 3;
	public int setHealthTo = -1;
	public string customDescriptionText = string.Empty;
	public CharacterClass.ClassName ClassReq = CharacterClass.ClassName.Null;
	
	public override void Init()
	{
		_name = "Summon " + summon.GetName();
		_abilityCanMiss = false;
		_abilityCanCrit = false;
		DealsDamage = false;
	}

	public override string GetDescriptiveText()
	{
		string message = string.Empty;
		
		if(customDescriptionText != string.Empty)
		{ message = customDescriptionText; }
		else
		{
			message = "Summon a " + summon.GetName() + " to aid you in battle";
			if(_duration > 0) 
			{ message += " for " + _duration + " turns."; }
			else
			{ message += ".";}
		}
		
		return message;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}
	
	public override string GetMenuText_NextLevel()
	{
		return GetDescriptiveText();
	}

	public override int GetTuCost()
	{
		// The scaled cost is rounded to a multiple of five before _casterTuMod is added, and the
		// total is raised to 5 if it falls below that.
		int theTuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if(theTuCost < 5)
		{ theTuCost = 5;}
		return theTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int theTuCost = -1;
		
		theTuCost = GetTuCost();
		
		tooltip.text_TU.text = theTuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_special.text = GetDescriptiveText();
		tooltipCreated = tooltip;
		
		if(ClassReq != CharacterClass.ClassName.Null)
		{
			PlayerCharacter pc = _caster as PlayerCharacter;
			if(pc)
			{
				if(pc.Class)
				{
					// Only a caster that is a PlayerCharacter with a Class is checked here, and a
					// wrong class reports the failure on the tooltip.
					if(pc.Class.InternalName != ClassReq)
					{ AbilityFail("Requires " + ClassReq.ToString() + " to use"); }
				}
			}
		}
		
		return theTuCost;
	}

	public override IEnumerator Execute()
	{
		// The summon enters with the caster's TU plus 5.
		summonedCharacter = CombatManagerScript.AddNpc(summon.gameObject, _caster.GetTu() + 5, isValidTargetForMobs);
		
		if(summonedCharacter)
		{
			SetMaster();
			
			if(summonMessage != string.Empty)
			{ CombatManagerScript.CreateMessage(summonMessage, 2); }
			
			if(summonFMODEvent != string.Empty)
			{ PlaySound(summonFMODEvent); }
			
			if(setHealthTo > 0)
			{
				summonedCharacter.hP_max = setHealthTo;
				summonedCharacter.hP_current = setHealthTo;
			}
			else
			{
				summonedCharacter.SetMobLevel(_caster.GetLevel());
				// Health scales from the caster: a caster with 200 max HP and summonHpMax 0.3
				// gives a summon with 60 HP.
				summonedCharacter.hP_max = (int)Mathf.Round(_caster.hP_max * summonHpMax);
				summonedCharacter.hP_current = summonedCharacter.hP_max;
			}
			
			yield return null;
			
			// The same health setup is applied again one frame later, overwriting anything that
			// changed it during that frame.
			if(setHealthTo > 0)
			{
				summonedCharacter.hP_max = setHealthTo;
				summonedCharacter.hP_current = setHealthTo;
			}
			else
			{
				summonedCharacter.SetMobLevel(_caster.GetLevel());
				summonedCharacter.hP_max = (int)Mathf.Round(_caster.hP_max * summonHpMax);
				summonedCharacter.hP_current = summonedCharacter.hP_max;
			}
			
			summonedCharacter.UpdateTabImmediate();
			// deployed is set only when the NPC was added; if adding failed, the ability can be
			// used again.
			deployed = true;
		}
		
		yield return new WaitForSeconds(0.5f);
		Complete(0.1f);
	}
	
	private void SetMaster()
	{
		// Both components are optional. A JunkerFart component gets the damage, DoT and TU
		// settings along with the caster and weapon.
		NPCA_JunkerFart fart = summonedCharacter.gameObject.GetComponent<NPCA_JunkerFart>();
		if(fart)
		{
			fart._dmgMod = initialDmg;
			fart._duration = dotDuration;
			fart.reference = this;
			fart.corrosion = dotDmg;
			fart.enabled = true;

			fart._tuCost = GetTuCost();
			fart._master = _caster;
			fart._masterWeapon = _casterWeapon;
		}
		
		summonAi = summonedCharacter.gameObject.GetComponent<AI_Engineer_Construct>();
		if(summonAi)
		{ 
			summonAi.Duration = _duration;
			summonAi.master = _caster;
		}
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if(ClassReq != CharacterClass.ClassName.Null)
		{
			PlayerCharacter pc = caster as PlayerCharacter;
			// With a class requirement set, any caster that is not a player with that class is
			// refused.
			if(!pc)
			{ return false; }
			if(!pc.Class)
			{ return false; }
			if(pc.Class.InternalName != ClassReq)
			{ return false; }
		}
		
		if(deployed)
		{ return false; }
		else
		{ return true; }
	}

	public override void ItemEvent_OnMissionStart(Character t)
	{
		// Clearing the flag at both mission and combat start allows one summon per combat.
		deployed = false;
		
		base.ItemEvent_OnMissionStart (t);
	}
	
	public override void ItemEvent_OnCombatStart(Character t)
	{
		deployed = false;
		
		base.ItemEvent_OnCombatStart (t);
	}

}
