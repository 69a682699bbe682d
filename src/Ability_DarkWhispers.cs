/*
 * Implements a void-energy ability that deals weapon damage and curses each target with madness,
 * storing rank-dependent stats that the text, tooltip and execution code all read.
 * RequirementsAreMet and GetTooltip cache the caster's EFFECT_PowerOverwhelming component in PO;
 * when it is present, Execute hits every mob instead of the single target and then consumes it.
 * Targets already carrying EFFECT_Madness are rejected below rank 3 and take bonus damage at rank
 * 3. MadnessOn rolls one of charm, confuse, damage or stun on a target, and charm and confuse use
 * a chance that shrinks with each charm the target has received.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Ability_DarkWhispers : Ability
{
	
	/// <summary>
	/// Subtracted from charm and confuse chance once per charm the target has already received.
	/// </summary>
	private int _charmResist = 30;
	/// <summary>
	/// Copied into the _break field of each charm effect this ability creates.
	/// </summary>
	private int _charmBreak = 10;
	private int ve;

	public GameObject p_attack;
	public GameObject p_whispers;
	public GameObject p_whispersAttack;
	
	private EFFECT_PowerOverwhelming PO;
	private float madnessDoT = 0.5f;
	private float immuneDmg = 1.25f;

	/// <summary>
	/// Keeps DoChromaLoop running; Execute sets it before starting the loop and clears it just
	/// before Complete.
	/// </summary>
	private bool executingWhispers = false;
	public float chromaLoopDelay = 0.1f;

	/// <summary>
	/// When above zero, MadnessOn uses this value in place of its random roll; values outside 1 to
	/// 4 match no case, so nothing happens.
	/// </summary>
	public int DEBUG_Always;

	public override void Init()
	{
		_name = "Whispers";
		_tuMod = 1.0f;
		_dmgMod = 0;
		_cooldown = 5;
		_duration = 1;
		voidCost = 30;
		// Runs after the defaults above, so ranks 0 to 3 overwrite _duration, _dmgMod and
		// voidCost; other point counts match no case and keep these defaults.
		SetLeveledStats(base.PointsInvested());
		_useReqMetText = "Requires " + voidCost + " Void Energy";
	}

	/// <summary>
	/// Highlights the icon only when PO was cached by an earlier tooltip or requirements check.
	/// </summary>
	public override void AbilityIcon_Enable(AbilityIcon aI)
	{if(PO){aI.SpawnParticle(PO.p_highlight);}}

	public override void SetLeveledStats(int points)
	{
		switch(points)
		{
		  // Ranks 0 and 1 share stats; only these ranks leave _abilityCanMiss true, which lines up
		  // with Execute making a hit check only below 2 points.
		  case 0:
		  case 1:	
			_duration = 2;
			_dmgMod = 0.4f;
			madnessDoT = 0.4f;
			_abilityCanMiss = true;
			voidCost = 40;
			break;
		  case 2:
			_duration = 3;
			_dmgMod = 0.45f;
			madnessDoT = 0.45f;
			_abilityCanMiss = false;
			voidCost = 35;
			break;
		  case 3:
			_duration = 3;
			_dmgMod = 0.5f;
			madnessDoT = 0.5f;
			_abilityCanMiss = false;
			voidCost = 30;
			break;
		}
	}
	
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// The damage percent is _dmgMod scaled to whole numbers, so 0.45 displays as "45%".
		text += "Consume " + vC + VoidCost() + lCe + " " + voidWord + " to deal " + lC + Mathf.Round((_dmgMod*100)) +  "%" + lCe + " weapon damage and ";
		text += "curse a foe with madness for " + lC;
		if(_duration == 1){text += _duration + lCe + " turn. ";} else {
			text += _duration + lCe + " turns. ";}
		text += "Each turn, randomly " + charmWord + ", " + confuseWordAlt + ", " + stunWord + " or deal " + lC + Mathf.Round((madnessDoT*100)) +  "%" + lCe + " weapon damage.";
		text += "\n\nVictims are immune to madness after it ends.";
		if(base.PointsInvested() >= 2)
		{
			text += "\n\n" + _name + " cannot miss or be dodged";
			if(base.PointsInvested() >= 3)
			{
				text += " and if the target is immune to madness, deals " + lC + Mathf.Round((immuneDmg*100)) +  "%" + lCe + " weapon damage";
			}
			text += ".";
		}
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Previews are keyed on current points, so a rank-1 ability still shows the rank-3 preview
		// but no longer the rank-2 one.
		if(base.PointsInvested() < 1){text += "\n" + _rankTwoTextPreview + lG + _name + " cannot miss or be dodged." + lCe;}
		if(base.PointsInvested() < 2){text += "\n" + _rankThreeTextPreview + lG + "If target is immune, deal " 
			+ Mathf.Round((immuneDmg*100)) + "% weapon damage." + lCe;}
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Use " + lC + VoidCost() + lCe + " energy. Lasts up to " + lC + Mathf.Round(_duration) + lCe + Turns(_duration) + ". ";
		// Shows only the single next unlock, using exact point counts rather than thresholds.
		if(base.PointsInvested() == 1){text += "\n" + _rankTwoText + lC + _name + " cannot miss or be dodged." + lCe;}
		if(base.PointsInvested() == 2){text += "\n" + _rankThreeText + lC + "If target is immune, deal " + Mathf.Round((immuneDmg*100)) + "% weapon damage." + lCe;}
		return text;
	}
	
	public override int GetTuCost()
	{
		// Rounds the weapon cost to a multiple of 5 scaled by _tuMod and then adds the caster
		// modifier. With TUCost 40, _tuMod 1 and no modifier: 40/5 = 8, round 8, times 5 = 40.
		// Results under 5 are raised to 5.
		int cost = (int)((Mathf.Round(((_casterWeapon.TUCost/5)*_tuMod))*5) + _casterTuMod);
		if(cost < 5){cost = 5;}
		return cost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int cost = -1;
		cost = GetTuCost();
		// Refreshes the cached PO so the damage range, header and targeting below match what
		// Execute would do.
		PO = _caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();
		EFFECT_Madness madness = null;
		if(_target){madness = _target.gameObject.GetComponent<EFFECT_Madness>();}
		tooltip.text_TU.text = cost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		// Damage text is filled only when the caster can pay; the failure message is raised after
		// the text is set.
		ve = GetVoidEnergy(_caster).GetVoidEnergy();

		if(ve >= VoidCost())
		{	
			CalculateDamageRange(_dmgMod);
			if(PO)
			{
				// PO adds its own bonus to both ends of the range after the base range is
				// computed.
				dmgMin += PO.Calculate_DmgMin(_caster);
				dmgMax += PO.Calculate_DmgMax(_caster);
			}
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
			tooltip.text_special.text = "Randomly Charm, Confuse, Stun or deal damage each turn.";
			if(_target && madness && base.PointsInvested() >= 3)
			{
				// At rank 3 an already-mad target takes the bonus multiplier in place of the base,
				// matching what Execute deals.
				CalculateDamageRange(immuneDmg);
				if(PO)
				{
					dmgMin += PO.Calculate_DmgMin(_caster);
					dmgMax += PO.Calculate_DmgMax(_caster);
				}
				tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
				tooltip.text_special.text = string.Empty;
			}
			if(PO){tooltip.SetDamageHeader("DAMAGE PER TARGET");}
		}

		tooltipCreated = tooltip;
		tooltip.ShowVoidCost(VoidCost());
		if(ve < VoidCost()){AbilityFail(_useReqMetText);}
		// Mirrors RequirementsAreMet: below rank 3 a target already under madness cannot be
		// chosen.
		if(_target && madness && base.PointsInvested() < 3){AbilityFail("Target cannot be infected with madness again");}
		if(PO){TargetAllMobs();} else {CombatTargetingScript.CreateElipse(_target, true);}
		return cost;
	}

	/// <summary>
	/// Pulses the chroma effect every chromaLoopDelay seconds for as long as Execute runs; if
	/// chroma is not in use the coroutine ends at once.
	/// </summary>
	private IEnumerator DoChromaLoop()
	{
		if(ChromaControl.Using())
		{
			while(executingWhispers)
			{
				DoChromaEffect();
				yield return new WaitForSeconds(chromaLoopDelay);
			}
		}
	}

	public override IEnumerator Execute()
	{
		executingWhispers = true;
		StartCoroutine(DoChromaLoop());
		// With PO every mob is a target; otherwise the list is rebuilt holding only the chosen
		// target.
		if(PO){TargetAllMobs(true);} else {
			_targets = new List<Character>();
		    _targets.Add(_target);
		}

		float damage = 0;
		PlaySound("event:/abilities/void_psyker/whispers");

		foreach(var t in _targets)
		{
			var _t = t;
			if(_t)
			{
				_target = _t;
				// From rank 2 the hit check is skipped entirely, so the ability cannot miss.
				if(base.PointsInvested() < 2 && (!CombatManagerScript.HitCheck(_caster, _target, _hitMod)))
				{
					CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
				} else {
					
					// Looked up before any damage, so the branch taken below depends on whether
					// madness was present at the start of this target's turn.
					EFFECT_Madness madness = _target.gameObject.GetComponent<EFFECT_Madness>();
				    if(!madness)
				    {
				    	// If not infected with madness, deal base damage
						CalculateDamageRange(_dmgMod);
						damage = Random.Range(dmgMin, dmgMax);
						// Base damage applies only to targets without madness; a target that
						// already has it goes to the immune branch instead.
						InflictDamage(_target, _caster, damage, true, true, true);
				    }
					
					// The base hit may have destroyed or killed the target, in which case no
					// madness is applied.
					if(!_target){continue;}
					if(_target.GetIsAlive() == false){continue;}
					
					if(madness){
						// If infected with madness, base damage is resisted automatically
						CombatManagerScript.CreatePopUpMessageFloating(_target, "IMMUNE");
						ShowCombatLog(_target, "is immune to Madness!");
						CreateParticle(false, _target);
						// If not affected by base damage, deal Bonus damage instead
						if(base.PointsInvested() >= 3)
						{
							CalculateDamageRange(immuneDmg);
							damage = Random.Range(dmgMin, dmgMax);
							InflictDamage(_target, _caster, damage, true, true, true);
						}
					} else {
						CreateParticle(true, _target);
						DoScreenShake (0.03f, 0.5f);
						madness = _target.gameObject.AddComponent<EFFECT_Madness>();
						// Passes this ability so the madness effect can call back into MadnessOn
						// and its per-turn outcomes.
						madness.Init(_target, _caster, this, _duration);
					}
				}
			}
		}
		// Void energy is paid once after all targets are handled, however many were hit.
		GetVoidEnergy(_caster).SM_LoseVoidEnergy(VoidCost());
		yield return new WaitForSeconds(0.9f);
		if(PO)
		{
			PO.Consumed();
			// Extra wait after PO is consumed before the chroma loop stops and the ability
			// completes.
			yield return new WaitForSeconds(1);
		}
		executingWhispers = false;
		Complete(0.1f);
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Caches caster and PO for later use by the tooltip and Execute.
		_caster = caster;
		PO = caster.gameObject.GetComponent<EFFECT_PowerOverwhelming>();

		ve = GetVoidEnergy (caster).GetVoidEnergy ();

		if(ve < VoidCost()){return false;}
		// A missing target passes; only an existing madness below rank 3 blocks the cast.
		if(target){
			EFFECT_Madness madness = target.gameObject.GetComponent<EFFECT_Madness>();
			if(madness && base.PointsInvested() < 3)
			{
				return false;
			}
		}
		return true;
	}

	public virtual void CreateParticle(bool isHit, Character t)
	{
		// Spawns at the hit-effect point, then moves onto a child named "Head" if one exists,
		// nudged 0.1 along negative z.
		GameObject particle = Instantiate( p_attack, t.myHitFx.transform.position, Quaternion.identity);
		var childObjects = new Component[]{};
		childObjects = t.gameObject.GetComponentsInChildren(typeof(Transform));
		
		foreach(Transform child in childObjects)
		{
		    if(child.name == "Head")
		    {
		        GameObject head = child.gameObject;
		        particle.transform.position = head.transform.position + new Vector3(0,0,-0.1f);
		        break;
		    }
		}
	}

	public virtual void MadnessOn(Character t)
	{
		if(t)
		{
			// Integer Random.Range excludes the upper bound, so this rolls 1 to 4, each outcome
			// with equal odds.
			int result = Random.Range(1,5);
			if(DEBUG_Always > 0)
			{
				result = DEBUG_Always;
				Debug.Log ("DEBUG_Always set to: " + DEBUG_Always, gameObject);
			}
			switch (result) {
	        	case 1:
	        	    // Charm and confuse run as coroutines because they wait before applying their
	        	    // effect.
	        	    StartCoroutine(Apply_Charm(t));
	        	    break;
				case 2:
				    StartCoroutine(Apply_Confuse(t));
				    break;
				case 3:
				    Apply_Damage(t);
				    break;
				case 4:
					Apply_Stun(t);
					break;
			}
		}
	}

	private void Apply_Damage(Character t)
	{
		if(_caster)
		{
			CalculateDamageRange(madnessDoT);
			float madnessDamage = Random.Range(dmgMin, dmgMax);
			Debug.Log ("Madness DoT deals " + madnessDamage + " to " + t);
			// Uses the madness damage modifier rather than _dmgMod.
			InflictDamage(t, _caster, madnessDamage, false, false, true);
		}

	}

	private void Apply_Stun(Character t)
	{
		ApplyStun(t, _caster, 100);
	}

	private IEnumerator Apply_Charm(Character t)
	{
		bool isSuccess = false;
		// Rolls 1 to 100; the charm lands when the roll is at or below the chance, so a chance of
		// 100 always succeeds.
		var roll = Random.Range(1,101);
		var success = SuccessChance(t);
		if(success > 0)
		{
			if(roll <= success){isSuccess = true;}
			PlaySound("event:/abilities/void_psyker/whispers");
			GameObject myParticle = Instantiate( p_whispersAttack, t.myHitFx.transform.position, Quaternion.identity);
			if(!isSuccess){
				CombatManagerScript.CreatePopUpMessageFloating(t, "RESIST");
				ShowCombatLog(t, "resisted Charm!");
			}
			if(isSuccess == true)
			{
				yield return new WaitForSeconds(0.9f);
				// Only the successful branch waits, which lets the whisper particle play before
				// the charm is applied.
				StartCoroutine(ApplyCharmEffect(t));
			}
		} else 
		{
			CombatManagerScript.CreatePopUpMessageFloating(t, "IMMUNE");
			ShowCombatLog(t, "is immune to Charm!");
		}
	}

	public override IEnumerator ApplyCharmEffect(Character t)
	{
		// Raises the charm count first, so each charm lowers later charm and confuse chances by
		// 30.
		t.ModCharmCount(1);
		EFFECT_Confusion effect = t.gameObject.AddComponent<EFFECT_Confusion>();
		effect._break = _charmBreak;
		effect.display_name = "Mad Love";
		effect.SpawnParticle(p_whispers);
		effect.Init(t, _caster, 1, true);
		yield return new WaitForSeconds(0.1f);
		if(t.SpeechBubble){t.SpeechBubble.ShowIcon("Heart", 1);}
	}

	private IEnumerator Apply_Confuse(Character t)
	{
		bool isSuccess = false;
		var roll = Random.Range(1,101);
		var success = SuccessChance(t);
		if(success > 0)
		{
			if(roll <= success){isSuccess = true;}
			PlaySound("event:/abilities/void_psyker/whispers");
			Instantiate( p_whispersAttack, t.myHitFx.transform.position, Quaternion.identity);
			if(!isSuccess){
				CombatManagerScript.CreatePopUpMessageFloating(t, "RESIST");
				ShowCombatLog(t, "resisted Confusion!");
			}
			if(isSuccess == true)
			{
				// Unlike charm, confusion does not raise the charm count or set _break.
				yield return new WaitForSeconds(0.9f);
				EFFECT_Confusion effect = t.gameObject.AddComponent<EFFECT_Confusion>();
				effect.display_name = "Madness?!";
				effect.SpawnParticle(p_whispers);
				effect.Init(t, _caster, 1, true);
			}
		} else
		{
			CombatManagerScript.CreatePopUpMessageFloating(t, "IMMUNE");
			ShowCombatLog(t, "is immune to Confusion!");
		}
	}

	private int SuccessChance(Character t)
	{
		// Starts at 100, subtracts elite and rare modifiers and 30 per prior charm, and never
		// drops below 0. Example: an elite with modifier 20 and two prior charms gives 100 - 20 -
		// 60 = 20.
		int charmChance = 100;
		EFFECT_Elite elite = t.gameObject.GetComponent<EFFECT_Elite>();
		if(elite){charmChance -= elite._charmMod;}
		EFFECT_Rare rare = t.gameObject.GetComponent<EFFECT_Rare>();
		if(rare){charmChance -= rare._charmMod;}
		charmChance -= (t.GetCharmCount()*_charmResist);
		// A chance of 0 makes the callers report the target as immune instead of rolling.
		if(charmChance<0){charmChance=0;}
		return charmChance;
	}
}
