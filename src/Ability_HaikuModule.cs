/*
 * Defines a team-support ability. On execute, it rolls once for a malfunction. It then runs a
 * coroutine that shows a haiku, applies one random timed effect to each character in the combat
 * manager's list, and, at higher ranks, heals and lowers the caster's error count. Init sets the
 * fixed properties, then SetLeveledStats overwrites duration and buff sizes from the invested
 * points, so the constructor values remain only for point counts outside 0 to 3. The menu,
 * next-level and tooltip texts read those same fields, so they show whatever the last
 * SetLeveledStats call chose. The isMalfunction field carries the roll from Execute into
 * DoHaikuModule.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

using UnityScript.Lang;

[System.Serializable]
public class Ability_HaikuModule : Ability {
	/// <summary>
	/// Set only in the constructor, so it stays 20 at every rank; at two or more points it is
	/// subtracted from the caster's error count.
	/// </summary>
	private int _errorReduction;
	private bool isMalfunction;  
	private int _speedBuff;
	private float _dmgBuff;
	private float _critBuff;
	private float _defBuff;
	/// <summary>
	/// A fraction of max health; Mathf.Round(heal * 100) turns 0.03 into 3 for the texts, and
	/// SetLeveledStats never changes it.
	/// </summary>
	private float heal;
	/// <summary>
	/// Starting values; Init replaces duration, speed, damage, crit and defence through
	/// SetLeveledStats, e.g. a speed of 50 becomes 10 at zero points.
	/// </summary>
	public Ability_HaikuModule () {
		_errorReduction = 20;
		this._speedBuff = 50;
		this._dmgBuff = 0.10f;
		this._critBuff = 0.10f;
		this._defBuff = 0.10f;
		this.heal = 0.03f;
	}
	public override void Init() {
		this._name = "Haiku.exe";
        this._cooldown = 5;
        this._tuMod = .25f;
        this._duration = 3;
        this._internalName = "PROTO_HAIKUMODULE";
        this._baseErrorChance = 5;
		this.TargetsOpponents = false;
		this.TargetsAllies = true;
		this.TargetsSelf = true;
		this._abilityCanCrit = false;
		// Runs after the fixed fields are set, so the leveled stats match the current points; a
		// point count outside 0 to 3 leaves the earlier values in place.
		this.SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points){
		// Points 0 and 1 share the same values; each later rank adds one turn, 10 speed and to
		// each percentage, e.g. two points give 4 turns, 20 speed and 0.08.
		switch(points){
				case 0:
					this._duration = 3;
					this._speedBuff = 10;
					this._dmgBuff = 0.05f;
					this._critBuff = 0.05f;
					this._defBuff = 0.05f;
					break;
				case 1:
					this._duration = 3;
					this._speedBuff = 10;
					this._dmgBuff = 0.05f;
					this._critBuff = 0.05f;
					this._defBuff = 0.05f;
					break;			
				case 2:
					this._duration = 4;
					this._speedBuff = 20;
					this._dmgBuff = 0.08f;
					this._critBuff = 0.08f;
					this._defBuff = 0.08f;
					break;
				case 3:
					this._duration = 5;
					this._speedBuff = 30;
					this._dmgBuff = 0.10f;
					this._critBuff = 0.10f;
					this._defBuff = 0.10f;
					break;
			}

	}

	/// <summary>
	/// Entering passes the base error chance to the meter; exiting calls UpdateMeter with no
	/// argument.
	/// </summary>
	public override void AbilityIcon_Exit(AbilityIcon aI) {
		Proto().UpdateMeter();
	}

	public override void AbilityIcon_Enter(AbilityIcon aI) {
		Proto().UpdateMeter( this._baseErrorChance );
	}

	public override string GetDescriptiveText(){
		return GetMenuText();
	}

	public override string GetMenuText(){
		string menuText = String.Empty;

		menuText += 
		"Activate to generate and recite a haiku composed from randomly accessed memories, probably inspiring the team for " 
			+ lC + this._duration + lCe +
		" turns.";

		// Rank text builds up: two points add the error reduction line, three points also add the
		// regeneration line, and otherwise the sentence ends with a period.
		if(PointsInvested() >= 2){
			menuText += "\n\n"+
			"Activating " 
				+ this._name + 
			" reduces your malfunction chance by " 
				+ lC + this._errorReduction + 
			"%" + lCe;

			if(PointsInvested() >= 3)
				menuText += 
					" and grants allies "
						+ regenWord + 
					", healing at the start of their turn for " 
						+ lC + Mathf.Round(heal * 100) + 
					"%" + lCe + " of their max health.";
			else
				menuText += ".";
		}

		menuText += "\n";
	
		menuText += errorDisclaimer + this._baseErrorChance + "%. ";
		// Previews for ranks not yet reached; at zero points both previews are appended, at one
		// point only the rank three preview.
		if(PointsInvested() < 1){
			menuText += "\n" + _rankTwoTextPreview + lG + "Activating " + this._name + " reduces your malfunction chance by " + this._errorReduction + "%. " + lCe;
		}
		if(PointsInvested() < 2){
			menuText += "\n" + _rankThreeTextPreview + lG + "Activating " + this._name + " grants allies Regeneration, healing at the start of their turn ";
			menuText += "for " + Mathf.Round(heal * 100) + "% of their max health." + lCe;
		}
		return menuText;
	}

		
	public override string GetMenuText_NextLevel(){
		string menuText = String.Empty;

		menuText += 
		"Your haiku inspires the team for " 
			+ lC + this._duration + lCe +
		" turns.";
		
		//level 2
		if(PointsInvested() == 1){
			// Only the rank directly above the current one is described: one point shows the rank
			// two bonus, two points the rank three bonus, and three points neither.
			menuText += 
			"\n" + this._rankTwoText + lC +
			"Activating " 
				+ this._name + 
			" reduces your malfunction chance by " 
				+ lC + this._errorReduction + 
			"%" + lCe + ". " + lCe;
		}

		//level 3
		if(PointsInvested() == 2){
			menuText += "\n"+ this._rankThreeText + lC +
					"Activating " 
						+ this._name + 
					" grants allies Regeneration, healing at the start of their turn ";
			menuText += "for " + Mathf.Round(heal * 100) + "% of their max health." + lCe;
		}

		return menuText;
	}

	/// <summary>
	/// Scales the weapon TU cost by _tuMod, rounds it to a multiple of five and adds the caster
	/// modifier; e.g. a TUCost of 40 gives 40/5*0.25 = 2, times 5 = 10, plus the modifier, and any
	/// result below 5 is raised to 5.
	/// </summary>
	public override int GetTuCost(){
		// Set TU Cost
		int cost = (int)(Mathf.Round(this._casterWeapon.TUCost / 5 * this._tuMod ) * 5 + _casterTuMod);
		if(cost < 5) cost = 5;
		return cost;
	}
	/// <summary>
	/// Fills the tooltip fields, keeps the tooltip in tooltipCreated and returns the same TU cost
	/// that it writes into text_TU.
	/// </summary>
	public override int GetTooltip( FloatingTooltipController tooltip ){
		int tutext = -1;
		tutext = GetTuCost();
		tooltip.text_TU.text = tutext + " Time Units";
		tooltip.text_title.text = this._name;
		tooltipCreated = tooltip;
		tooltip.text_special.text =  "Inspire the team for " + this._duration + " turns. ";
		if(PointsInvested() >= 2) {
			tooltip.text_special.text += "Reduces you malfunction chance by " + Mathf.Abs( this._errorReduction ) + "% immediately";
			if(PointsInvested() >= 3)
				tooltip.text_special.text += " and grants the team Regeneration.";
			else
				tooltip.text_special.text += ".";
			}
		return tutext;
	}

	public override IEnumerator Execute() {
		isMalfunction = false;
		// The malfunction roll happens once per cast and is stored before the coroutine starts,
		// because DoHaikuModule reads isMalfunction for every target.
		if(MalfunctionCheck(this._baseErrorChance)){
			isMalfunction = true;
		}
		StartCoroutine(DoHaikuModule());
		// Returns an empty enumerator at once, so the caller does not wait for the coroutine; the
		// end of the cast comes from Complete inside it.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	private IEnumerator DoHaikuModule(){
		DoChromaEffect();

		// On success a sound and an effect prefab at the origin go with a buff haiku; on a
		// malfunction only a debuff haiku is shown.
		if(!isMalfunction){
			PlaySound("event:/abilities/prototype/haiku");
			Instantiate( Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/HaikuModule/Prototype_HaikuModule_Attack"), Vector3.zero, Quaternion.identity);
			BuffHaiku();
		}else{
			DebuffHaiku();
		}
		// _targets is rebuilt on each cast from every character the combat manager call returns,
		// with no filtering in this method.
		_targets = new List<Character>();
		IEnumerable<Character> arr = CombatManagerScript.GetPlayerAndNpcArray();
		_targets.AddRange(arr);

		foreach(Character target in _targets){
			if(PointsInvested() >= 3){ //applies regen before debuffs as they may be interrupted
				ApplyRegen(target,_caster,heal);
			}
			if(isMalfunction){
				ApplyDebuff(target);
			}else{
				ApplyBuff(target);
			}
		}

		// The error reduction applies at two or more points whether or not the cast malfunctioned.
		if(PointsInvested() >= 2){
			Proto().AdjustErrors(-this._errorReduction);
		}
		// Complete is reached only after this wait, so the cast stays in progress for at least
		// _errorResolveTime seconds.
		yield return new WaitForSeconds(_errorResolveTime);
		Complete(0.1f);
	}
	private void ApplyBuff(Character target){
		// roll 1-4 for buff
		
		int roll = Random.Range(1,5);
		Effect effect = null;
		// Integer Random.Range excludes its upper bound, so the roll is 1 to 4, each equally
		// likely, and each case adds a new effect component lasting _duration turns. Speed and
		// defence pass negative amounts, lowering TU costs and damage taken, while damage and crit
		// pass positive ones.
		switch(roll){
			case 1:
				effect = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
				effect.display_name = "Haiku Celerity";
				effect.Init(target, _caster, -this._speedBuff, this._duration);
				break;
			case 2:
				effect = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effect.display_name = "Haiku Power";
				effect.Init(target, _caster, _dmgBuff, this._duration);
				break;
			case 3:
				effect = target.gameObject.AddComponent<EFFECT_ModCrit>();
				effect.display_name = "Haiku Precision";
				effect.Init(target, _caster, _critBuff, 0f, this._duration);
				break;
			case 4:
				effect = target.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				effect.display_name = "Haiku Courage";
				effect.Init(target, _caster, -_defBuff, this._duration);
				break;
			default:
				print("ERROR rolled outside of range");
				effect = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effect.display_name = "Haiku Power";
				effect.Init(target, _caster, _dmgBuff, this._duration);
				break;

		}
		// Flags the added effect as a buff; the check only skips when effect is null.
		if(effect) effect.isBuff = true;
	}

	private void ApplyDebuff(Character target){
		// roll 1-4 for debuff
		
		int roll = Random.Range(1,5);
		Effect effect = null;
		// Mirrors ApplyBuff with each amount's sign flipped and a fixed one-turn duration; e.g. at
		// three points the speed roll raises TU costs by 30 for 1 turn.
		switch(roll){
			case 1:
				effect = target.gameObject.AddComponent<EFFECT_ModTuCosts>();
				effect.display_name = "Haiku Lag";
				effect.Init(target, _caster, this._speedBuff, 1);
				break;
			case 2:
				effect = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effect.display_name = "Haiku Weakness";
				effect.Init(target, _caster, -_dmgBuff, 1);
				break;
			case 3:
				effect = target.gameObject.AddComponent<EFFECT_ModCrit>();
				effect.display_name = "Haiku Distraction";
				effect.Init(target, _caster, -_critBuff, 0f, 1);
				break;
			case 4:
				effect = target.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				effect.display_name = "Haiku Fraility";
				effect.Init(target, _caster, _defBuff, 1);
				break;
			default:
				print("ERROR rolled outside of range");
				effect = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				effect.display_name = "Haiku Weakness";
				effect.Init(target, _caster, -_dmgBuff, 1);
				break;

		}
		if(effect) effect.isDebuff = true;
	}

	private void BuffHaiku(){
		// Integer Random.Range(1,11) yields 1 to 10 and picks one of ten lines; success events
		// pass false as the first flag.
		int roll = Random.Range(1,11);
		
		switch(roll){
			case 1:
				CreateProtoErrorEvent("This weekend will end.\nWith new backers and comments\nThe campaign surges!",false,true);
				break;
			case 2:
				CreateProtoErrorEvent("My sensors detect\nThat our enemies approach\nPrepare for a fight",false,true);
				break;
			case 3:
				CreateProtoErrorEvent("Campaign funding met\nSo many stretch goals unlocked\nJuggernauts rejoice!",false,true);
				break;
			case 4:
				CreateProtoErrorEvent("Motion over there\nNurse Ratchet's blade clanks loudly\nTime for your checkup",false,true);
				break;
			case 5:
				CreateProtoErrorEvent("My foes stand crippled\nEquipment and salvage drop\nI secure the cache",false,true);
				break;
			case 6:
				CreateProtoErrorEvent("Accurate shooting,\nThe Enemy force is down,\nPromotion for me?",false,true);
				break;
			case 7:
				CreateProtoErrorEvent("Silence unbroken\nThis ship ran by a dead crew\nI found a wallet!",false,true);
				break;
			case 8:
				CreateProtoErrorEvent("The moment arrives\nYour guard wavers and I strike\nA critical hit",false,true);
				break;
			case 9:
				CreateProtoErrorEvent("Alien presence\nI am coded for killing\nExterminated",false,true);
				break;
			case 10:
				CreateProtoErrorEvent("I can't do that Dave\nBut let me sing you a song\nAs you suffocate",false,true);
				break;
			default:
				
				CreateProtoErrorEvent("Witty haikus are,\nthe bane of my existence.\nWill you make them stop?",false,true);
				break;

		} 

	}

	private void DebuffHaiku(){
		// The same 1 to 10 roll as BuffHaiku, but every event here passes true as the first flag.
		int roll = Random.Range(1,11);
		
		switch(roll){
			case 1:
				CreateProtoErrorEvent("A lonely dog barks,\n'Where are the other backers?'\nThe stars are silent.",true,true);
				break;
			case 2:
				CreateProtoErrorEvent("Code is poetry;\nThe inverse, inaccurate.\nHuman savages!",true,true);
				break;
			case 3:
				CreateProtoErrorEvent("Ctrl-Alt-Del\nLogging off current user\nDaisy, Daisy, give...",true,true);
				break;
			case 4:
				CreateProtoErrorEvent("Witty haikus are,\nthe bane of my existence.\nWill you make them stop?",true,true);
				break;
			case 5:
				CreateProtoErrorEvent("Haikus elude me\ntry as I may to recite\ntragedy ensues",true,true);
				break;
			case 6:
				CreateProtoErrorEvent("Engines burning out\nDrifting through the void we wait\nSensors show a ship",true,true);
				break;
			case 7:
				CreateProtoErrorEvent("Little Force Psyker\nYou tried so hard to fit in\nYou're the weakest link",true,true);
				break;
			case 8:
				CreateProtoErrorEvent("Attitude jets fail.\nDrifting, tumbling, powerless...\nEndless starry void.",true,true);
				break;
			case 9:
				CreateProtoErrorEvent("Runtime error four\nThis process will terminate\nMemory core dump",true,true);
				break;
			case 10:
				CreateProtoErrorEvent("Inventory full\nExcess loot and equipment\nCause stack overflow",true,true);
				break;
			default:
				
				CreateProtoErrorEvent("Witty haikus are,\nthe bane of my existence.\nWill you make them stop?",true,true);
				break;

		} 

	}
}
