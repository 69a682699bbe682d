/*
 * Defines the Mut.exe ability, which needs at least one active malfunction on the caster. It
 * clears all current malfunctions and rolls the same number of new ones. Before clearing, it
 * copies the favourable parts of the old malfunctions into an EFFECT_Mutexe component that lasts a
 * random number of turns. The points invested set that turn range and unlock haste at two points
 * and healing at three. The description, menu and tooltip text are built from the same fields that
 * Execute uses. Execute runs a chroma coroutine that stops once the isChromaing flag is cleared at
 * the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class Ability_Mutexe : Ability {

	int clearMin;
	int clearMax;
	EFFECT_Mutexe mutexe;
	float heal;
	float tuBoost;
	/// <summary>
	/// Controls ChromaLoop: it is set at the start of Execute and cleared at the end, which stops
	/// the loop on its next check.
	/// </summary>
	bool isChromaing;

	/// <summary>
	/// The constructor's values hold only until Init calls SetLeveledStats, which overwrites
	/// clearMin and clearMax.
	/// </summary>
	public Ability_Mutexe() {
		clearMin = 1;
		clearMax = 3;
		heal = 0.03f;
		tuBoost = 0.1f;
	}
	
	public override void Init() {
		_name = "Mut.exe";
		_cooldown = 8;
		_tuMod = 0.5f;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points) {
		// Sets the persistence range in turns: 1–2 for zero or one point, 1–3 for two points, 1–5
		// for three. Any other count logs an error and keeps the previous values.
		switch(points) {
		case 0:
			clearMin = 1;
			clearMax = 2;
			break;
		case 1:
			clearMin = 1;
			clearMax = 2;
			break;
		case 2:
			//Don't modify defaults
			clearMin = 1;
			clearMax = 3;
			break;
		case 3:
			clearMin = 1;
			clearMax = 5;
			break;
		default:
			Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
	}
	
	public override string GetDescriptiveText() {
		string txt = string.Empty;
		txt = "Activate " + _name + " to ";
		txt += "clear all malfunctions and replace them with new ones. ";
		// With clearMax above 1 the text shows the range, for example "1 - 3"; otherwise it shows
		// a fixed single turn.
		if(clearMax > 1) txt += "Positive effects from cleared malfunctions persist for " + lC + clearMin + " - " + clearMax + lCe + " turns. ";
		else txt += "Positive effects from cleared malfunctions persist for " + lC + "1" + lCe + " turn. ";

		if(PointsInvested() >= 2) {
			txt += "\n\nEach cleared malfunction ";
			if(PointsInvested() >= 3) txt += "heals " + lC + Mathf.Round(heal*100) + "%" + lCe + " of health and ";
			txt += "grants " + hasteWord + ", reducing the cost of your next action by " + lC + Mathf.Round(tuBoost*100) + "%" + lCe + " of the Time Unit value of your weapon.";
		}
		// Players below a tier see a grey preview of the perks they do not have yet.
		if(PointsInvested() < 1) txt += "\n" + _rankTwoTextPreview + lG + "Each cleared malfunction grants Haste, reducing the cost of your next action by " + Mathf.Round(tuBoost*100) + "%" + " of the Time Unit value of your weapon." + lCe;
		if(PointsInvested() < 2) txt += "\n" + _rankThreeTextPreview + lG + "Each cleared malfunction heals " + Mathf.Round(heal*100) + "% of health." + lCe;
		
		return txt;
	}
	
	public override string GetMenuText() {
		return GetDescriptiveText();
	}
	
	public override string GetMenuText_NextLevel() {
		string txt = string.Empty;
		txt += "The positive effects persist for " + lC + clearMin + " - " + clearMax + lCe + " turns.";
		// The next-level text shows only the perk that the next point unlocks: haste when at one
		// point, healing when at two.
		if(PointsInvested() == 1) txt += "\n" + _rankTwoText + lC + "Each cleared malfunction grants Haste, reducing the cost of your next action by " + Mathf.Round(tuBoost*100) + "%" + " of the Time Unit value of your weapon." + lCe;
		if(PointsInvested() == 2) txt += "\n" + _rankThreeText + lC + "Each cleared malfunction heals " + Mathf.Round(heal*100) + "% of health." + lCe;
		
		return txt;
	}

	public override int GetTuCost() {
		// Rounds the weapon cost to a multiple of 5 after scaling it. For example, a TUCost of 40
		// gives 40/5 = 8, times 0.5 = 4, times 5 = 20, plus the caster modifier. The result is
		// clamped to at least 5.
		int cost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod)*5 + _casterTuMod);
		if(cost<5) cost = 5;
		return cost;
	}
  
  public override int GetTooltip(FloatingTooltipController tooltip) {
    int cost = 5;
    cost = GetTuCost();
    tooltip.text_TU.text = cost + " Time Units";
    tooltip.text_title.text = _name;
    
    int malCount = MalfunctionCount();
    if(malCount > 0) {
  	  EFFECT_Malfunction malCheck = _caster.gameObject.GetComponent<EFFECT_Malfunction>();
  	  if(PointsInvested() >= 3) {
    	  int maxHealth = (int)_caster.GetMaxHealth();
    	  // The heal scales with the number of malfunctions. For example, 2 malfunctions × 0.03 ×
    	  // 100 max health gives 6.
    	  int healAmt = (int)Mathf.Round(malCount*heal*maxHealth);
    	  tooltip.text_damage.text = "<color=#feaf35>HEAL " + healAmt +" DAMAGE</color>";
    	  if(malCount == 1) tooltip.SetDamageHeader("( 1 MALFUNCTION )");
    	  else tooltip.SetDamageHeader("( " + malCount + " MALFUNCTIONS )");
      }
    }
    tooltipCreated = tooltip;

    if(malCount > 0) {
  	  if(PointsInvested() >= 3) tooltip.text_special.text = "Heal, gain Haste, and clear all malfunctions, replacing them with new ones. ";
  	  else if(PointsInvested() >= 2) tooltip.text_special.text = "Gain Haste and clear all malfunctions, replacing them with new ones. ";
  	  else tooltip.text_special.text = "Clear all malfunctions and replace them with new ones. ";
  	  tooltip.text_special.text += "Positive malfunction effects persist for " + clearMin + " to " + clearMax + " turns. ";
    }
  	else AbilityFail("Requires malfunctions to activate. ");
    return cost;
  }

	public override bool RequirementsAreMet(Character caster, Character target) {
		if(!_caster) _caster = caster;
		
		int malCount;
		malCount = MalfunctionCount();
		// The ability is only usable while at least one malfunction is active.
		if(malCount < 1) return false;
		return true;
	}
	
	IEnumerator ChromaLoop() {
		while(isChromaing) {
			DoChromaEffect();
			yield return new WaitForSeconds(0.03f);
		}
	}

	public override IEnumerator Execute() {
		isChromaing = true;
		StartCoroutine(ChromaLoop());
		
		Game.PlayBattleCamAnim("BattleCam_Prototype_Mutexe");
		PlaySound("event:/abilities/prototype/mut_exe");
		
		MutationHaiku();
		
		// The malfunctions are counted only after this wait, so the count reflects the state at
		// that moment.
		yield return new WaitForSeconds(_errorResolveTime * 0.5f);	//Wait for half the error resolve time (for code to finish scrolling)
		
		int mals = MalfunctionCount();
		if(mals > 0) {
			if(PointsInvested() >= 2) //Grant Haste
				ApplyHaste(_caster, _caster, -(GetTuModAmount(tuBoost)*mals), 2);	//Reduce cost of next skill
			if(PointsInvested() >= 3) {	//heal
				int maxHealth = (int)_caster.GetMaxHealth();
				int healAmount = 0;
				healAmount = (int)Mathf.Round(mals * (maxHealth*heal));
				AddGenericThreat(_caster, healAmount);
				_caster.RestoreHealth(healAmount, _name);
			}

      EFFECT_Malfunction malCheck = _caster.gameObject.GetComponent<EFFECT_Malfunction>();
      EFFECT_Mutexe mutexe = _caster.gameObject.AddComponent<EFFECT_Mutexe>();
      mutexe.caster = _caster;
      mutexe.target = _caster;
      // The integer Random.Range excludes its upper bound, so the +1 makes clearMax reachable. For
      // example, 1 and 3 give 1, 2 or 3 turns.
      mutexe.duration = UnityEngine.Random.Range(clearMin, clearMax+1);    //Positive effects persist for (clearMin - clearMax) turns
      // Only the favourable direction of each modifier is copied: more damage, accuracy, crit or
      // dodge, and less damage taken or time cost. These values are read before
      // CleanseMalfunctions runs.
      if(malCheck.mal_dmgMod > 0)            mutexe.Malfunction_ModDamage(malCheck.mal_dmgMod);
      if(malCheck.mal_dmgTakenMod < 0)       mutexe.Malfunction_ModDamageTaken(malCheck.mal_dmgTakenMod);
      if(malCheck.mal_accMod > 0)            mutexe.Malfunction_ModAccuracy(malCheck.mal_accMod);
      if(malCheck.mal_tuMod < 0)             mutexe.Malfunction_ModTuCost(malCheck.mal_tuMod);
      if(malCheck.mal_critMod > 0)           mutexe.Malfunction_ModCrit(malCheck.mal_critMod);
      if(malCheck.mal_dodgeMod > 0)          mutexe.Malfunction_ModDodge(malCheck.mal_dodgeMod);
      if(malCheck.mal_RandomStealth)         mutexe.Malfunction_Set_Flag("RandomStealth", true);
      if(malCheck.mal_CannibalizeCode)       mutexe.Malfunction_Set_Flag("CannibalizeCode", true);
      mutexe.Init();
			Proto().CleanseMalfunctions();
			// Adds back as many new random malfunctions as were cleared, one every 0.1 seconds.
			while(mals > 0) {	//Replace malfunctions
				mals--;
				Proto().AddRandomMalfunction();
				yield return new WaitForSeconds(0.1f);
			}
		}

		isChromaing = false;
		Complete(0.1f);
	}
	
	void MutationHaiku() {
		// The integer Random.Range(1,2) returns 1, so the first case is the one chosen.
		int rand = UnityEngine.Random.Range(1,2);
		switch(rand) {
		case 1:
			CreateProtoErrorEvent("Run program Mut.exe.\nThere is no way this ends well.\nEmbrace the chaos!", false, true);
			break;
		default:
			CreateProtoErrorEvent("Run program Mut.exe.\nThere is no way this ends well.\nEmbrace the chaos!", false, true);
			break;
		}		
	}
}
