/*
 * Bolty's Rocket Elbow is a two-phase ability: phase 1 spends junk to unlock it, and phase 2 fires
 * it without paying again. Execute runs Unlock_RocketElbow or MalfunctionCheck as coroutines, and
 * both lead to DoRocketElbow, which rolls the hit and then applies damage, stun and shock. A
 * malfunction sends the strike at a random mob, refunds the junk, drops back to phase 1 and sets
 * an 8-turn cooldown. Autoroboto skips all junk and Bolty checks and goes straight to the
 * malfunction roll.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_RocketElbow_Bolty : Ability {
	PASSIVE_SummonBolty boltyEffect;
	int _junkCost = 2; // cost to unlock
	public int junkCount;
	public PASSIVE_EngineerJunk junkScript;
	
	/// <summary>
	/// Stun length in Time Units, set per rank by SetLeveledStats.
	/// </summary>
	int _stunPenalty, _stunPenaltyBase;
	/// <summary>
	/// Percent chance compared against a 1..99 roll in MalfunctionCheck.
	/// </summary>
	int malfunction;
	int malfunctionCool = 8;
	int _cooldownBase = 5;
	
	string _useReqMetText_a = "Requires Bolty active";
	
	/// <summary>
	/// 1 means junk must be paid to unlock, 2 means it is unlocked. It is reset to 1 by
	/// CombatStart, BoltyDied and a malfunction.
	/// </summary>
	int phase = 1;
	public bool Autoroboto;
	public Character _master;
	public float minY = 0.3f;
	public GameObject p_rokkit;
	public GameObject p_impact;
	
	
	public override void SetAutoroboto (bool on) { Autoroboto = on; }
	public virtual int GetStunPenalty () { return _stunPenalty; }

	public override void Init () {
		_name = "Rocket Elbow";
		
		_cooldown = _cooldownBase;
		_dmgMod = 0.5f;
		_tuMod = 1.0f;
		// Runs after the _dmgMod default so the current rank's values overwrite it.
		SetLeveledStats(PointsInvested());
		
		_useReqMetText = "Costs " + _junkCost + " " + jigaWord + " to activate";
	}

	public override void RefreshDisplay () {
		if (phase == 1) { // unlock phase
			_name = "Activate: Rocket Elbow";
			_iconSprite = _defaultSprite;
			// Phase 1 restores the normal cooldown, undoing any malfunction cooldown.
			_cooldown = _cooldownBase;
		}
		if (phase == 2) { // active
			_name = "Rocket Elbow!";
			_icon = "Engineer_C2_alt";
			_iconSprite = _iconSpriteAlt;
		}
	}

	public override void SetLeveledStats (int points) {
		// Points 0 and 1 both give rank 1. Any other value leaves the previous stats in place.
		switch (points) {
		case 0: // rank 1
		case 1:
			_dmgMod = 0.5f;
			_stunPenalty = 100;
			malfunction = 20;
			break;	
		case 2: // rank 2
			_dmgMod = 0.65f;
			_stunPenalty = 125;
			malfunction = 15;
			break;
		case 3: // rank 3
			_dmgMod = 1.0f;
			_stunPenalty = 150;
			malfunction = 10;
			break;
		}
	}

	public override string GetDescriptiveText () { return GetMenuText(); }
	public override string GetMenuText () {
		string desc = string.Empty;
		
		desc += "Use " + _junkCost + " " + jigaWord + " to power Bolty's Rocket Elbow to ";
		desc += "deal " +lC+ Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage";
		if (PointsInvested() >= 2) desc += ", " +shockWord+",";
		desc += " and " +stunWord+" for " +lC+  _stunPenalty + lCe + " Time Units. ";
		if (PointsInvested() >= 3) desc += "If Rocket Elbow crits, the "+stunWord+" is doubled.";
		
		desc += "\n\n";
		desc += oC+"Malfunction chance : "+ malfunction + "%" + lCe + ".\n";
		desc += "On malfunction, strike a random enemy ";
		desc += "and reset with an " + malfunctionCool + " turn cooldown.";
		
		if (PointsInvested() < 1) desc += "\n" + _rankTwoTextPreview + lG + "Rocket Elbow Shocks the target, reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe; 
		if (PointsInvested() < 2) desc += "\n" +_rankThreeTextPreview + lG + "If Rocket Elbow crits, the Stun is doubled." + lCe;
		return desc;
	}
	public override string GetMenuText_NextLevel () {
		string desc = string.Empty;
		desc += "Deal " +lC+ Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage ";
		desc += "and Stun for " +lC+  _stunPenalty + lCe + " Time Units. ";
		desc += "Malfunction chance reduced to " +lC+  malfunction + "%" + lCe + ".";

		if (PointsInvested() == 1) desc += "\n" +_rankTwoText + lC + "Rocket Elbow Shocks the target, reducing Energy resistance " + Mathf.Round(shockAmount*100) + "% for " + shockDuration + " turns." + lCe; 
		if (PointsInvested() == 2) desc += "\n" +_rankThreeText + lC + "If Rocket Elbow crits, the Stun is doubled." + lCe;
		return desc;
	}
	
	// override ability times:
	public override int GetTuCost (float mod) {
		// Weapon TU is scaled in steps of 5 and then _casterTuMod is added. For example, TUCost
		// 20, mod 1.0 and modifier 0 give 20, while a modifier of -20 gives 0, which the floor
		// raises to 5.
		int TU = (int)(Mathf.Round(_casterWeapon.TUCost/5 * mod) * 5 + _casterTuMod);
		if (TU < 5) TU = 5;
		return TU;
	}


	public override void CombatStart () {
		phase = 1;
	}
	public override void CombatOver () {
		base.CombatOver();
		// Init and RefreshDisplay restore the name, icon, cooldown and rank stats after combat.
		Init();
		RefreshDisplay();
	}
	public override void BoltyDied () {
		// If Bolty dies after the unlock, the junk paid for it is returned, and the next use must
		// pay again.
		if (phase == 2 && !Autoroboto) junkScript.RegenJunk(_junkCost);
		phase = 1;
	}
	public override bool BoltyCheck () { return boltyEffect.BoltyCheck(); }
	
	
	public override int GetTooltip (FloatingTooltipController tooltip) {
		int TU = GetTuCost(_tuMod);
		// Each tooltip refresh resets the cooldown to its base value, overwriting a malfunction
		// cooldown.
		_cooldown = _cooldownBase;
		
		// get junks
		if (!Autoroboto) {
			// The junk and Bolty components are looked up lazily from the caster. Registering this
			// ability as boltyEffect.RE links the summon back to it.
			if (!junkScript) junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk();
			if (!boltyEffect) { boltyEffect = _caster.gameObject.GetComponent<PASSIVE_SummonBolty>(); boltyEffect.RE = this; }
		}
		
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitCh = GetHitString(hC);
		
		// assign to tooltip
		tooltip.text_TU.text = TU + " Time Units";
		tooltip.text_title.text = _name;
		tooltipCreated = tooltip;
		// Text is appended to text_special rather than assigned, so this builds on whatever the
		// tooltip already holds.
		tooltip.text_special.text += "Stun";
		if (PointsInvested() >=2)tooltip.text_special.text += " and Shock the target.\n";
		else tooltip.text_special.text += " the target.\n";


		if (phase == 1) tooltip.ShowJunkCost(_junkCost);

		tooltip.text_special.text += oC + "Malfunction chance : "+ malfunction + "%" + lCe + ".\n";
		tooltip.text_special.text += oC + "Malfunction " + lCe + " : Strike randomly and reset with an "+malfunctionCool+" turn cooldown.";
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitCh;
		
		if (!Autoroboto) {
			// These are the same two conditions RequirementsAreMet checks, shown here as failure
			// messages.
			if (phase == 1 && junkCount < _junkCost) AbilityFail (_useReqMetText); 
			if (!BoltyCheck()) AbilityFail (_useReqMetText_a);
		}
		
		CombatTargetingScript.CreateElipse(_target, true);
		return TU;
		
	}


	public override bool RequirementsAreMet (Character caster, Character target) {
		RefreshDisplay();
		if (!Autoroboto) {
			if (!boltyEffect) { boltyEffect = caster.gameObject.GetComponent<PASSIVE_SummonBolty>(); boltyEffect.RE = this; }
			if (!junkScript) junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
			junkCount = junkScript.GetJunk();
			// Junk is only needed in phase 1, because once unlocked the ability fires at no cost.
			if (phase == 1 && junkCount < _junkCost) return false;
			if (!BoltyCheck()) return false;
		}
		return true;
	}

	public override IEnumerator Execute () {
		// The attacker is always Bolty, not the engineer who chose the ability.
		_caster = EFFECT_Bolty.GetInstance().GetBolty();
		if (Autoroboto) StartCoroutine(MalfunctionCheck());  // straight up activate Rocket Elbow
		else {
			switch(phase) {
			case 1: 
				StartCoroutine(Unlock_RocketElbow());
				break;
			case 2:
				StartCoroutine(MalfunctionCheck());
				break;
			}
		}
		// The empty enumerator finishes at once, while the coroutines started above carry on by
		// themselves.
		return new object[0].GetEnumerator();
	}

	IEnumerator MalfunctionCheck () {
		// The integer Random.Range excludes 100, so rolls run 1..99. At rank 1 (malfunction 20),
		// rolls 1 through 20 trigger a malfunction.
		int roll = Random.Range (1,100);
		if (roll <= malfunction) {
			CreateMessage("Rocket Elbow has malfunctioned! ", 1);
			PlaySound("event:/abilities/engineer/bolty_malfunction");
			_target = CombatManagerScript.GetRandomMob();
			phase = 1;
			yield return new WaitForSeconds(1.0f);
			if (_target) CreateMessage(_name + " targets " + _target.GetName                () + "!", 2);
			yield return new WaitForSeconds (0.5f);
			// A refund plus the phase reset means the next use charges junk again.
			if (!Autoroboto) junkScript.RegenJunk(_junkCost);
			_cooldown = malfunctionCool;
			Use_RocketElbow();
		}
		else Use_RocketElbow();
	}

	public virtual IEnumerator Unlock_RocketElbow () {
		PlaySound("event:/abilities/engineer/bolty_rktelbow_unlock");
		// The phase is set before the junk is spent and before the wait, so a second Execute
		// during the delay would take the phase 2 path.
		phase = 2;
		if (!Autoroboto) junkScript.SM_LoseJunk(_junkCost);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(MalfunctionCheck());		
	}

	public virtual void Use_RocketElbow () {
		StartCoroutine(DoRocketElbow(_target));
	}
	
	public virtual IEnumerator DoRocketElbow(Character tar) {
		// The hit check and mob check are compared against this constant rather than tested
		// directly.
		const bool TRUE = true;
		_target = tar;
		PlaySound("event:/abilities/engineer/bolty_rktelbow_atk");
		DoAttackParticle();
		yield return new WaitForSeconds(0.6f);

		if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == TRUE) {
			PlaySound("event:/abilities/engineer/bolty_rktelbow_hit");
			if (_target.GetIsMob() == TRUE) {
				GameObject impact = Instantiate(p_impact, new Vector3(0,0,0), Quaternion.identity);
				impact.transform.parent = _target.transform;
				impact.transform.position = _target.myHitFx.transform.position; // make sure particle fx correct position
				// Shock only lands on mobs and needs at least 2 points invested.
				if (PointsInvested() >= 2) ApplyShock(_target, _caster);
			}
			
			CalculateDamageRange(_dmgMod);
			float damage = Random.Range(dmgMin, dmgMax);
			// InflictDamage's return value is the crit flag. At 3 or more points a crit doubles
			// the stun, for example 150 becomes 300 TU.
			bool isCrit = InflictDamage(_target, _caster, damage, true, true, true);
			if (isCrit) {
				if (PointsInvested() >= 3) ApplyEffect(_target, _stunPenalty*2);
				else ApplyEffect(_target, _stunPenalty);
			} else ApplyEffect(_target, _stunPenalty);
			
			ApplyShieldDamage(_target);
			// Damage is credited to Bolty's master rather than to _caster, which is Bolty.
			TrackDamageSpecial(EFFECT_Bolty.GetInstance().GetMaster(), damage, isCrit, _target);
			DoScreenShake(0.03f, 1.0f);
		}
		else CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
		
		// This is reached on both hit and miss.
		Complete(0.1f);
	}

	void DoAttackParticle () {
		if (!_target.GetIsMob()) return; // don't hit with particle if target aint mob
		
		GameObject particle = null;
		// The effect is placed at the target's head bone, or at its hit-fx point if it has no
		// head.
		GameObject tar = FindBoneByName(_target, "Head");
		if (tar) particle = Instantiate(p_rokkit, tar.transform.position + new Vector3(0,0,-0.1f), Quaternion.identity);
		else { // my target has no head, use hitfx
			tar = _target.myHitFx;
			particle = Instantiate(p_rokkit, _target.myHitFx.transform.position + new Vector3(0,0,-0.1f), Quaternion.identity);
		}
		
		Bolty_RocketElbow_Controller controller = particle.GetComponent<Bolty_RocketElbow_Controller>();
		// Rolls 1..49 of 99 pick the false direction with chroma effect 1, and the rest pick true
		// with effect 0.
		if(Random.Range(1,100) < 50) {
			controller.direc = false;
			DoChromaEffect(1);
		} else {
			controller.direc = true;
			DoChromaEffect(0);
		}

		// The bone's height is tested, but it is the particle that gets lifted to minY, keeping it
		// from spawning too low.
		if (tar.transform.position.y < minY) {
			particle.transform.position = new Vector3(particle.transform.position.x, minY, particle.transform.position.z);
		}
		controller.go = true; // begin motion
	}


	void ApplyEffect(Character target, int s) {
		// Each call adds a separate stun component, with s as the stun length in Time Units.
		EFFECT_Stun effect = target.gameObject.AddComponent<EFFECT_Stun>();
		effect.Init(target, _caster, s);
	}	
}
