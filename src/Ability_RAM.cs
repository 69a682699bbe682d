/*
 * Turns the caster's malfunctions into a Berserk effect on the caster, and builds the texts and
 * tooltips that describe it. SetLeveledStats sets the rank flags and damage modifier, and Execute
 * copies them into a fresh EFFECT_ProtoBerserk component that holds a reference back to this
 * ability. Execute also caches the owner's equipped Arm Cannon and Thunderclap, so RAMEnded can
 * notify them when Berserk ends. The ability can be used only while at least one malfunction
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class Ability_RAM : Ability
{
	float dmgBoost;
	bool arm;
	bool thunder;
	bool malProof;

	EFFECT_ProtoBerserk berserk;
	Ability_ArmCannon armCannon;
	Ability_Thunderclap thunderclap;

	public Ability_RAM ()
	{
		dmgBoost = 0.02f;
	}

	public override void Init()
	{
		_name = "R.A.M";
		_useReqMetText = "Requires 1 malfunction to activate ";
		
		_cooldown = 10;
		_dmgMod = 0.30f;

		_tuMod = 0.25f;
		_duration = 0;
		
		_abilityCanCrit = false;

		// The rank values set here replace the 0.30 damage modifier assigned above, so rank alone
		// decides _dmgMod.
		SetLeveledStats (PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Points 0 and 1 both count as the first rank. Any other value leaves the flags and
		// modifier as they were.
		switch (points) {
		case 0:
		case 1:
			arm = true;
			thunder = false;
			malProof = false;
			_dmgMod = 0.20f;
			break;
		case 2:
			arm = true;
			thunder = true;
			malProof = false;
			_dmgMod = 0.30f;
			break;
		case 3:
			arm = true;
			thunder = true;
			malProof = true;
			_dmgMod = 0.50f;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;

		text = "Activate Random Access Memory." + "\n";
		text += "Clear all malfunctions and tap your memory core to go " + berserkWord + " for " + lC + "1" + lCe + " turn for each malfunction. ";
		text += "\n\nWhile " + berserkWord + " : ";
		text += "\n- All damage you deal is boosted " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe  + ". ";
		text += "\n" + "- Arm Cannon charges instantly. ";

		if(PointsInvested() >= 2)
			text += "\n" + "- Thunderclap charges instantly. ";

		if(PointsInvested() >= 3)
			text += "\n" + "- Malfunction and debuff immunity.";

		// These preview lines show upcoming rank features in a separate colour, for ranks not yet
		// reached.
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "Thunderclap charges instantly." + lCe;
		
		if(PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "You cannot malfunction and are immune to debuffs while Berserk is active." + lCe;

		return text;
	}

	public override string GetMenuText()
	{
		return GetDescriptiveText();
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;

		text +=  "Damage is boosted " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe  + ".";
		// Only ranks 1 and 2 have a next-rank line, so rank 3 shows just the damage line.
		if(PointsInvested() == 1)	
			text += "\n" + "" + _rankTwoText + lC + "Thunderclap charges instantly." + lCe;
		else if(PointsInvested() == 2)	
			text += "\n" + "" + _rankThreeText + lC + "You cannot malfunction and are immune to debuffs while Berserk is active." + lCe;

		return text;
	}

	public override int GetTuCost()
	{
		// Rounds the scaled weapon cost to a multiple of 5 before adding the caster modifier. For
		// example, a TUCost of 60 with _tuMod 0.25 gives 60 / 5 * 0.25 = 3, and 3 * 5 = 15, plus
		// _casterTuMod.
		int tuCost = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

		// Whatever the modifiers, the cost never drops below 5.
		if (tuCost < 5) {
			tuCost = 5;
		}

		return tuCost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int totalTu = 5;
		totalTu = GetTuCost();
		tooltip.text_TU.text = totalTu + " Time Units";
		tooltip.text_title.text = _name;

		int mals = MalfunctionCount();	
		// The Berserk duration header is set only at rank 3 with at least one malfunction.
		if (mals > 0 && PointsInvested() >= 3) {
			if (mals == 1)
			{
				tooltip.text_damage.text = "<color=#feaf35>GO " + ZERKER + "</color>" ;
				tooltip.SetDamageHeader("FOR 1 TURN ( 1 MALFUNCTION )");
			}
			else
			{
				tooltip.text_damage.text = "<color=#feaf35>GO " + berserkWord + "</color>" ;
				tooltip.SetDamageHeader("FOR " + mals + " TURNS ( " + mals + " MALFUNCTIONS )");
			}
		}
		
		tooltipCreated = tooltip;

		// With no malfunctions the tooltip shows the failure text instead of the effect
		// description.
		if (mals > 0) {
			tooltip.text_special.text = "Clear all malfunctions and go Berserk to boost damage.";

			if(PointsInvested() >= 3)
				tooltip.text_special.text += "You are immune to malfunction and debuffs while Berserking. ";
		}
		else {
			//Ability Failing Text
			AbilityFail(_useReqMetText);
		}

		return totalTu;
	}

	//Returns true if the caster has at least one malfunction
	public override bool RequirementsAreMet(Character caster,Character target)
	{
		// Hack for passing against targets
		if(!_caster)
			_caster = caster;

		int malCount = MalfunctionCount();	
		return (malCount < 1) ? false : true;
	}

	bool isChromaing = false;
	/// <summary>
	/// Calls DoChromaEffect every 0.03 seconds until Execute clears isChromaing just before
	/// completing.
	/// </summary>
	IEnumerator ChromaLoop()
	{
		while(isChromaing)
		{
			DoChromaEffect();
			yield return new WaitForSeconds(0.03f);
		}
	}

	public override IEnumerator Execute ()
	{
		//Shit very hacky
		if(!armCannon)
		foreach(Ability ability in _owner.Abilities.EquippedAbilities)
		{
			if(ability)
			{
				// The `as` cast gives null for other ability types, so the loop stops at the first
				// Arm Cannon. The cached field skips this search on later casts.
				armCannon = ability as Ability_ArmCannon;
				if(armCannon)
					break;
			}
		}

		//Shit very hacky
		if(!thunderclap)
		foreach(Ability ability in _owner.Abilities.EquippedAbilities)
		{
			if(ability)
			{
				thunderclap = ability as Ability_Thunderclap;
				if(thunderclap)
					break;
			}
		}

		Game.PlayBattleCamAnim("BattleCam_Prototype_Mutexe");
		PlaySound("event:/abilities/prototype/ram_on");

		isChromaing = true;
		StartCoroutine(ChromaLoop());

		RAMHaiku();

		// Waits half of _errorResolveTime before applying the effect.
		yield return new WaitForSeconds(_errorResolveTime * 0.5f);

		// Apply Berserk
		int mals = MalfunctionCount();
		// Malfunctions are counted after the wait, and with none no Berserk is created.
		if (mals > 0)
		{
			// Remove an existing Berserk
			EFFECT_ProtoBerserk berserk = _caster.gameObject.GetComponent<EFFECT_ProtoBerserk>();
			if(berserk)
				berserk.RemoveEffect();

			// Create Berserk
			berserk = _caster.gameObject.AddComponent<EFFECT_ProtoBerserk> ();
			berserk.caster = _caster;
			berserk.target = _caster;
			// For example, two malfunctions give a duration of 3.
			berserk.duration = mals + 1;
			berserk.arm = arm;
			berserk.thunder = thunder;
			berserk.malProof = malProof;
			berserk._dmgMod = _dmgMod;
			berserk.reference = this;
			berserk.level = PointsInvested();
			berserk.Init ();
			// Clean Mals :D
			Proto().CleanseMalfunctions();
		}

		if(PointsInvested() >= 3)
		{	// Cleans all debuffs on Q
			// At rank 3, debuffs are cleansed even when no Berserk was applied.
			foreach(Effect value in _caster.GetDebuffs())
			{
				if(value)
				{
					value.Cleanse();
				}
			}
		}

		// Stop Q and complete ability
		isChromaing = false;
		Complete (0.5f);
	}

	// Called from RAM Berserk Effect when it expires
	public virtual void RAMEnded()
	{
		// Turn off Protoshield
		Proto().TriggerProtoShutdown();

		// Tell other abilities that RAM wore off
		if(armCannon)
			armCannon.BerserkEnded();
		// Each cached ability is notified only if Execute found it among the equipped abilities.
		if(thunderclap)
			thunderclap.BerserkEnded();
	}

	void RAMHaiku()
	{
		// The integer Random.Range excludes its maximum, so this picks 1, 2 or 3.
		int rand = Random.Range (1, 4);
			
		switch(rand)
		{
		case 1:
			CreateProtoErrorEvent("Tap memory core.\nI see twisted metal hulks...\nThis enrages me.", false, true);
			break;
		case 2:
			CreateProtoErrorEvent("Tap memory core.\nI smell burning metal friends...\nThat is really vile.", false, true);
			break;
		case 3:
			CreateProtoErrorEvent("Tap memory core.\nI remember citadel.\nI will slaughter all!", false, true);
			break;
		default:
			CreateProtoErrorEvent("Termination Mode.\nYou have really pissed me off...\nI pity the fool!", false, true);
			break;
		}
	}
}
