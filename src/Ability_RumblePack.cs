/*
 * Implements an Engineer ability that spends junk once to power up, then hits every enemy with
 * stacking damage and a stacking slow, while a malfunction chance climbs with each use.
 * CombatStart finds the Engineer and links the junk component to this ability. Execute pays the
 * junk cost only while locked and rolls for malfunction. A good roll damages and slows targets,
 * then grows every stack. A malfunction clears the stacks, dazes every combatant except the
 * caster, refunds the junk and starts a cooldown, and Unused also refunds and clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_RumblePack : Ability
{
	/// <summary>
	/// _junkCostBase is the value shown in the description; _junkCost is what is actually charged
	/// and refunded, and CombatStart copies the base into it.
	/// </summary>
	private int _junkCostBase = 2;
	private int _junkCost = 2;
	
	private int junkCount;
	
	private PASSIVE_EngineerJunk junkScript;
	private float dmgStack = 0f;
	private float dmgBoost;
	
	private int slowStack = 0;
	private int slowBase = 5;
	private int slowGrow = 10;
	
	/// <summary>
	/// malCurrent is the mission-wide base chance. MissionStart restores it, and at rank 3 each
	/// clean use lowers it. malStack is the per-chain growth that Reset clears.
	/// </summary>
	private int malfunction;
	private int malBase = 20;
	private int malCurrent;
	private int malReduction = 1;
	private int malStack = 0;
	private int malGrow = 10;

	private int malDazeMin = 1;
	private int malDazeMax = 25;

	private int stackCount = 0;

	private bool unlocked;
	
	private int malfunctionCool = 4;

	private GameObject rumbleParticle;

	private int hitNerf = 10;
	
	public Ability_RumblePack()
	{
		malCurrent = malBase;
	}
	
	/// <summary>
	/// If the pack was powered up, the junk cost is refunded before every stack and the unlocked
	/// flag are cleared.
	/// </summary>
	public override void Unused()
	{
		if (unlocked)
			junkScript.RegenJunk(_junkCost);
		
		Reset();
	}
	
	public override void Init()
	{
		_name = "Rumble Pak";
		
		_cooldown = 0;

		_tuMod = 1f;
		_dmgMod = 0.5f;
		
		_duration = 3;
		
		// SetLeveledStats overwrites the 0.5 set just above for 0 to 3 points, so the rank table
		// decides the starting damage.
		SetLeveledStats(PointsInvested());
		
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate ";
		
		rumbleParticle = (GameObject)Resources.Load ("Prefabs/EFX/Effects/Abilities/Engineer/RumblePack/Engineer_RumblePack_Attack");
	}
	
	public override void CombatStart()
	{
		bool t = true;
		Reset();
		
		_junkCost = _junkCostBase;
		
		if (PointsInvested() <= 0)
			return;
		
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		// The caster is the first living-or-dead Engineer in the player array. With no Engineer,
		// _caster stays null and junkScript is never linked.
		_caster = null;
		if (CombatManagerScript)
		{
			Character[] pTeam = CombatManagerScript.GetPlayerArray();
			
			foreach(Character c in pTeam)
			{
				if (c && (c as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Engineer)
				{
					_caster = c;
					break;
				}
			}
		}

		if (_caster && _caster.GetIsAlive() == t)
		{
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			// The back-reference lets the junk component reach this ability.
			junkScript.abil_rumble = this;
		}
	}
	
	public override void MissionStart()
	{
		malCurrent = malBase;
	}
	
	private void Reset()
	{
		unlocked = false;

		dmgStack = 0f;
		slowStack = 0;
		malStack = 0;
		
		stackCount = 0;
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share one tier. A value above 3 matches no branch and keeps whatever stats
		// were set before.
		if (points == 0 || points == 1)
		{
			_dmgMod = 0.3f;
			dmgBoost = 0.2f;
			slowGrow = 5;
		}
		else if (points == 2)
		{
			_dmgMod = 0.4f;
			dmgBoost = 0.3f;
			slowGrow = 10;
		}
		else if (points == 3)
		{
			_dmgMod = 0.5f;
			dmgBoost = 0.4f;
			slowGrow = 15;
		}
	}

	public override string GetDescriptiveText()
	{
		string r = string.Empty;

		r += "Use "+ _junkCostBase + " " + jigaWord + " to power up your " + _name + " and deal " +lC+ Mathf.Round(_dmgMod*100) + "%"+lCe+" weapon damage to all enemies ";
		r += "and "+ slowWord + " them by "+lC+ slowBase+lCe + " Time Units. ";

		if (PointsInvested() >= 2)
			r += "Targets are knocked Off-Balance, reducing hit chance "+lC+hitNerf+"%"+lCe+ " for 1 turn.";


		r += "\n\nEach use boosts damage by " +lC+ Mathf.Round(dmgBoost*100) + "%"+lCe+" weapon damage, ";
		r += slowWord + " by "+lC+slowGrow+lCe + " Time Units, and malfunction chance "+oC+""+malGrow+"%"+lCe + ". ";
		r += "If not used it powers downs and resets all effects.";

		r += "\n\n"+oC+"Malfunction chance : "+ malBase+"%"+lCe+ ".\n";
		r += "On malfunction, " + dazeWord + " all combatants for " + (malDazeMin*10) + " to " + (malDazeMax*10) + " Time Units and reset with a "+malfunctionCool+" turn cooldown. ";

		if (PointsInvested() >= 3)
			r += "Each use reduces base Malfunction chance "+lC+malReduction + "%"+lCe+" for the rest of the mission.";

		return r;
	}
	
	public override string GetMenuText()
	{
		string r = GetDescriptiveText();
		
		if (PointsInvested() < 1)
			r += "\n" + _rankTwoTextPreview + lG + "Targets are knocked Off-Balance, reducing hit chance " + hitNerf+ "% for 1 turn." + lCe;
		
		if (PointsInvested() < 2)
			r += "\n" + _rankThreeTextPreview + lG + "Each use reduces the base Malfunction chance " + malReduction + "% for the rest of the mission."+ lCe;
		
		
		return r;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string r = string.Empty;
		
		if (PlayerPrefs.GetInt("EXPANDED_ABILITY_TIPS") == 0)
			r += abilityPreviewToggleText;
		
		else
		{
			r += "Damage increases by " +lC+ Mathf.Round(dmgBoost*100) + "%"+lCe+" and ";
			r += "Slow increases by "+lC+slowGrow+lCe + " Time Units with each use.";
			
			if (PointsInvested() == 1)
				r += "\n" + _rankTwoText+lC+"Targets are knocked Off-Balance, reducing hit chance " + hitNerf+ "% for 1 turn." + lCe;
			
			if (PointsInvested() == 2)
				r += "\n" + _rankThreeText+lC+"Each use reduces the base Malfunction chance " + malReduction + "% for the rest of the mission."+ lCe;
		}
		
		return r;
	}
	
	public override int GetTuCost()
	{
		// The weapon cost is scaled and rounded to a multiple of five before the caster modifier
		// is added, then floored at 5. For example, a cost of 40 with mod 1 gives 8, then 40, plus
		// _casterTuMod.
		int cost =  (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		
		if (cost < 5) cost = 5;
		
		return cost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int api = GetTuCost();
		
		if (!junkScript)
			junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
		
		junkCount = junkScript.GetJunk();
		
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// The preview range is base damage times (_dmgMod + dmgStack), then raised by
		// _casterDmgMod. At rank 2 after two clean uses the multiplier is 0.4 + 0.6 = 1.0, so a
		// 10-20 weapon with a 0.1 caster mod shows 11 - 22.
		dmgMin *= _dmgMod + dmgStack;
		dmgMax *= _dmgMod + dmgStack;

		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
		
		tooltip.text_title.text = _name;
		tooltip.text_TU.text = api + " Time Units";
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.SetDamageHeader ("DAMAGE PER TARGET");
		
		if (!unlocked)
			tooltip.ShowJunkCost(_junkCost);
		
		tooltip.text_special.text += "Slow targets and boost damage, Slow and malfunction chance.\n";
		tooltip.text_special.text += oC+"Malfunction chance : "+ (malCurrent+malStack)+"%"+lCe+ ".\n";
		tooltip.text_special.text += oC+"Malfunction "+lCe+" : Daze all combatants and reset.";

		hC = GetHitChance ();
		
		string hs = GetHitString (hC);
		
		tooltip.text_hit.text = hs;
		
		tooltipCreated = tooltip;
		
		// Junk only blocks the first use of a chain. Once unlocked, the ability stays usable
		// without further cost.
		if (!unlocked && junkCount < _junkCost) 
		{
			_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate ";
			AbilityFail(_useReqMetText);
		}
		
		TargetAllMobs();
		
		return api;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		int r;
		
		// This mirrors the tooltip check. It reads the junk count only when the pack still needs
		// paying for.
		if (!unlocked)
		{
			if (!junkScript)
				junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			
			junkCount = junkScript.GetJunk();
			
			if (junkCount < _junkCost)
				r = 0;
			else
				r = 1;
		}
		else 
			r = 1;
		
		return (r != 0);
	}
	
	private void DoAttackParticle()
	{
		PlaySound ("event:/abilities/engineer/rumble_pak");
		Object.Instantiate (rumbleParticle, Vector3.zero, Quaternion.identity);
	}
	
	public override IEnumerator Execute()
	{
		bool t = true;
		DoChromaEffect();
		
		if (!unlocked)
		{
			junkScript.SM_LoseJunk(_junkCost);
			unlocked = true;
		}
		
		
		
		// Range with int arguments excludes the upper bound, so the roll is 0 to 100. With
		// malCurrent 20 and malStack 0, rolls 0 to 20 malfunction, and each clean use adds malGrow
		// 10 to that threshold.
		int roll = UnityEngine.Random.Range(0, 101);
		
		if (roll <= malCurrent + malStack)
		{
			// Stacks are cleared before the effects land, so the malfunction carries no built-up
			// damage or slow forward.
			Reset ();
			
			CreateMessage(_name + " malfunctions!", 1);
			PlaySound ("event:/abilities/engineer/bolty_malfunction");
			yield return new WaitForSeconds(1f);
			
			unlocked = false;
			
			// Allies are included here. Only the caster is excluded, and each target still gets
			// its own hit check inside ApplyDaze.
			Character[] all = CombatManagerScript.GetAllValidTargets();
			_targets = new List<Character>();
			
			foreach (Character c in all)
			{
				if (c && c != _caster)
					_targets.Add(c);
			}
			
			CreateMessage(_name + " is out of control!", 2);
			
			DoAttackParticle();
			DoScreenShake ( 0.05f, 1.5f);
			yield return new WaitForSeconds(0.5f);
			
			foreach (Character target in _targets)
			{
				if (target && target != _caster)
				{
					ApplyDaze(target);
					OffBalance(target);
				}
			}
			
			yield return new WaitForSeconds(1f);
			// The junk paid to power up is returned after a malfunction, the same as in Unused.
			junkScript.RegenJunk(_junkCost);
			
			SetCooldownRemaining (malfunctionCool);
		}
		
		else
		{
			// At rank 3 the mission-wide base chance drops by malReduction on every clean use,
			// clamped at zero.
			if (PointsInvested() >= 3)
			{
				malCurrent -= malReduction;
				
				if (malCurrent < 0) malCurrent = 0;
			}
			
			DoAttackParticle();
			DoScreenShake ( 0.03f, 1.5f);
			yield return new WaitForSeconds(0.5f);
			
			TargetAllMobs();
			
			foreach (Character target in _targets)
			{
				if (target)
				{
					_target = target;
					
					if (CombatManagerScript.HitCheck(_caster, _target) == t)
					{
						OffBalance(_target);

						// Rolls on the weapon's base range, then applies the multiplier and caster
						// modifier once, matching the range shown by GetTooltip.
						float damage = (UnityEngine.Random.Range (_casterWeapon.DamageMin, (float)_casterWeapon.DamageMax));

						// Same formula as the tooltip, so the rolled hit always falls inside the
						// range shown there.
						damage *= _dmgMod + dmgStack;
						damage += damage * _casterDmgMod;

						if (InflictDamage (_target, _caster, damage) == t)
							_caster.gameObject.SendMessage("SM_RiggerCrit", _caster , SendMessageOptions.DontRequireReceiver);

						ApplyEffect(_target);
					}

					else
						CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
				}
			}

			// Stacks grow only after all targets are processed. The first use therefore slows by
			// slowBase alone, and the second at rank 2 slows by 5 + 10 = 15.
			stackCount += 1;
			malStack += malGrow; 
			slowStack += slowGrow;
			dmgStack += dmgBoost;
		}
		
		// This is set on both the clean and the malfunction paths, so only the cooldown from a
		// malfunction holds the ability back.
		Override_IgnoreCooldown = true;

		Complete(0.1f);
	}

	private void OffBalance (Character t)
	{
		// Off-Balance is a rank 2 feature. It also skips missing or dead targets, which the
		// malfunction path can pass in.
		if (PointsInvested() < 2)
			return;
	
		if (!t) return;
		
		if (!t.GetIsAlive())
			return;

		if (PointsInvested() >= 2)
		{
			EFFECT_ModHitChance e = t.gameObject.AddComponent<EFFECT_ModHitChance>();

			e.internal_name = "OFFBALANCE";
			e.isDebuff = true;
			e.display_name = "Off-Balance";
			
			e.Init (t, _caster, -hitNerf, 1);
		}
	}
	
	public override void ApplyEffect (Character t)
	{
		// Earlier Rumble Pack slows are removed first, so the growing slow replaces the old one
		// rather than piling up as separate components.
		EFFECT_ModTuCosts[] oldEffect = t.gameObject.GetComponents<EFFECT_ModTuCosts>();
		
		foreach (EFFECT_ModTuCosts e in oldEffect)
		{
			if (e && e.internal_name == "ENGINEER_RUMBLEPACK")
				e.RemoveEffect();
		}
		
		EFFECT_ModTuCosts effCaster = t.gameObject.AddComponent<EFFECT_ModTuCosts>();
		
		effCaster.internal_name = "ENGINEER_RUMBLEPACK";

		effCaster.display_name = "Rumble Pack";

		if (stackCount > 0)
		{
			// This caps the stored stackCount itself at 10, not only the displayed suffix.
			if (stackCount > 10) stackCount = 10;
			effCaster.display_name += " " + TextFormatter.IntToNumeral(stackCount);
		}

		effCaster.Init (t, _caster, slowBase + slowStack, 1);
	}
	
	public virtual void ApplyDaze(Character t)
	{
		bool hit = true;
   
		if (CombatManagerScript.HitCheck(_caster, t) == hit)
		{
			// Range with int arguments excludes the upper bound, so malDazeMax + 1 makes 25
			// reachable. The push is 10 to 250 Time Units, matching the description text.
			TuPushFast(t, (UnityEngine.Random.Range(malDazeMin, (malDazeMax + 1)) * 10), true);
			t.DoFlinch();
		}
		
		else
			CombatManagerScript.CreatePopUpMessageFloating(t, "MISS");
	}
}
