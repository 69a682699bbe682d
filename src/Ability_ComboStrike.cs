/*
 * Runs a melee strike whose damage rises when the target already carries a combo point. Execute
 * shows the particle and rolls the hit through DoAttackParticle, then runs DoComboStrike, which
 * splits the damage over the weapon's shots. On a hit, DoComboStrike consumes one point and
 * attaches linked EFFECT_ComboStrike components to both target and caster. ComboOn is a separate
 * follow-up strike on a given character that adds combo points and deals _allyDmg-scaled damage.
 * CriticalComboOn waits on the shared isStriking flag so those follow-ups run one at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Script Description: Executes the Combo Strike Ability.
/// </summary>
///
[System.Serializable]
public class Ability_ComboStrike : Ability {
	/// <summary>
	/// Extra multiplier added to _dmgMod when the target has a combo point; it is set only in
	/// SetLeveledStats.
	/// </summary>
	private float _comboDmg;
	/// <summary>
	/// Weapon damage multiplier for ComboOn strikes.
	/// </summary>
	private float _allyDmg;
	/// <summary>
	/// Flipped after every strike; it is passed to the particle script and picks the sound's "side"
	/// value, 0 when true and 1 when false.
	/// </summary>
	public bool direc = true;
	public GameObject particleMale;
	public GameObject particleFemale;
	/// <summary>
	/// True while ComboOn is past its alive checks; it is cleared on its early exits and at its
	/// end, and CriticalComboOn polls it.
	/// </summary>
	private bool isStriking = false;

	public override void Init()
	{
		_name = "Combo Strike";
		_dmgMod = 1.0f; // damage multiplier
		_tuMod = 1.0f; // TU Multiplier
		_cooldown = 0; // ability cooldown
		_useReqMetText = "Requires Melee Weapon";
		_useCasterWeapon = true;

		// Overwrites the 1.0 _dmgMod set above for 0 to 3 points; other counts leave _dmgMod at
		// 1.0 and the two combo fields unchanged.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values. At rank 2, a strike on a target with a point deals 0.85 +
		// 0.40 = 125% weapon damage.
		switch (points)
		{
		case 0:
			_dmgMod = 0.7f;
			_comboDmg = 0.3f;
			_allyDmg = 0.20f;
			break;

		case 1:
			_dmgMod = 0.7f;
			_comboDmg = 0.3f;
			_allyDmg = 0.20f;
			break;

		case 2:
			_dmgMod = 0.85f;
			_comboDmg = 0.40f;
			_allyDmg = 0.25f;
			break;

		case 3:
			_dmgMod = 1.0f;
			_comboDmg = 0.50f;
			_allyDmg = 0.30f;
			break;
		}
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		// Multipliers are shown as rounded percentages, so 0.7 prints as "70%".
		text += "Strike for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage, consume 1 Combo Point to deal " + lC + Mathf.Round(_comboDmg * 100) + "%" + lCe + " weapon damage, ";
		text += "and apply Combo Strike until your next turn.";
		text += "\n\nIf an ally damages the Combo Strike target, add 1 - 2 Combo Points and you attack for " + lC + Mathf.Round(_allyDmg * 100) + "%" + lCe + " weapon damage. ";
		if(this.PointsInvested() >= 2)
			text += "If your ally crits, you attack an additional time. ";
		text += "Triggers once per ally.";
		text += "\n" + comboText;
		if(this.PointsInvested() >= 3)
			text += "\n" + setupText;
		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		// Appends greyed previews of the rank-two and rank-three bonuses that are not yet reached.
		if(this.PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "If your ally crits, you attack an additional time." + lCe;
		if(this.PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + setupTextPreview + lCe;

		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Strike for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and ";
		text += "deal " + lC + Mathf.Round(_comboDmg * 100) + "%" + lCe + " weapon damage if the target has a Combo Point.";
		text += "\nAttack for " + lC + Mathf.Round(_allyDmg * 100) + "%" + lCe + " weapon damage when the target is attacked by an ally.";
		// The texts for ranks two and three are added only when exactly one or two points are
		// invested.
		if(this.PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "If your ally critically hits, you attack an additional time." + lCe;
		if(this.PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + setupText + lCe;
		return text;
	}

	public override int GetTuCost()
	{
		// Rounds the weapon's TU cost to a multiple of 5 after scaling, then adds the caster's
		// modifier. Example: TUCost 22, _tuMod 1, modifier 0 gives Round(4.4) * 5 = 20.
		int cost = (int)((Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5) + _casterTuMod);
		if(cost < 5)
			cost = 5;
		return cost;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = 5;
		// Only one point is ever consumed, so any count above zero is capped to 1.
		int usedPoints = this.GetComboPointsOnTarget(_target, _caster);
		if(usedPoints > 0)
			usedPoints = 1;

		tuCost = GetTuCost();
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		// If we are not using any points, do default damage calculation
		if(usedPoints <= 0){
			dmgMin *= _dmgMod;
			dmgMax *= _dmgMod;
		} else {
			// Consuming a combo point adds bonus attack damage
			dmgMin *= (_dmgMod + _comboDmg);
			dmgMax *= (_dmgMod + _comboDmg);
		}

		// Do our casterDmgMod calculation, if we have any
		if(_casterDmgMod != 0){
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}

		hC = GetHitChance();
		string wepType = GetHitString(hC);
		tooltip.text_hit.text = wepType;
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		if(usedPoints > 0){
			tooltip.SetDamageHeader("DAMAGE " + ComboPointDamageText(usedPoints));
			tooltip.text_special.text = "Deals bonus damage and consumes 1 Combo Point.\nAdds 1 - 2 Combo Points when target is attacked by an ally.";
		} else {
			tooltip.text_special.text = "Adds 1 - 2 Combo Points when target is attacked by an ally.";
		}

		tooltipCreated = tooltip;

		// If we don't have a melee weapon equipped, use our "ability fail" function to set any necessary effects
		if(!_casterWeapon.isMelee)
			AbilityFail(_useReqMetText);

		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		if(!caster.Inventory.GetWeapon().isMelee)
			return false;
		return true;
	}

	// Instantiate the particle object
	public override void DoAttackParticle(bool direc)
	{
		GameObject particleEffect = null;
		if(casterGender == "Male")
			particleEffect = Instantiate(particleMale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		else
			particleEffect = Instantiate(particleFemale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		Ninja_ComboStrikeScript scriptC = particleEffect.GetComponent<Ninja_ComboStrikeScript>();
		// The hit roll is stored in _hitTarget, and DoComboStrike reads it later, so this must run
		// before DoComboStrike.
		_hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		int hitCheck = 0;
		if(_hitTarget) 
			hitCheck = 1;
		else 
			hitCheck = 0;
		
		if (direc)
			PlayPositionalFMODEvent ("event:/abilities/cyber_ninja/combo_strike", null, "side", 0, "hit", hitCheck);
		else
			PlayPositionalFMODEvent ("event:/abilities/cyber_ninja/combo_strike", null, "side", 1, "hit", hitCheck);

		scriptC.direc = direc;
		scriptC.go = true;
	}

	// Override the ability's Execute function
	public override IEnumerator Execute() {
		DoAttackParticle(direc);
		direc = !direc; // switch scrolling direction for next use
		
		yield return new WaitForSeconds (0.6f);
		
		// StartCoroutine runs DoComboStrike up to its first yield at once, so the shot time it
		// adds to _completeDelay is already in place for the wait below. Example: 3 shots at 0.2 s
		// give 0.1 + 0.6 = 0.7 s.
		_completeDelay = 0.1f;
		StartCoroutine(DoComboStrike());
		yield return new WaitForSeconds(_completeDelay);
		
		Complete(0.1f);



	}

	public virtual IEnumerator DoComboStrike() {
		float damage = 0;

		int counter = _caster.Inventory.GetWeapon().ShotCount;
		float shotTotal = counter;
		float shotTimer = _caster.Inventory.GetWeapon().ShotDelay;

		_completeDelay += shotTimer * shotTotal;

		_damageCaused = 0;

		int usedPoints = this.GetComboPointsOnTarget(_target, _caster);
		if(usedPoints > 0)
			usedPoints = 1;

		while(counter > 0){
			if (_hitTarget) {
				DoChromaEffect();
				DoScreenShake(0.01f, 0.5f);
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				
				// Do our damage modifier calculation
				if(usedPoints > 0)
					damage *= (_dmgMod + _comboDmg);
				else
					damage *= _dmgMod;
				
				
				// Do our casterDmgMod calculation, if we have any
				damage += damage * _casterDmgMod;
				// Total damage is spread evenly over the shots. A roll of 15 at 100% with 3 shots
				// lands 5 per shot.
				damage = Mathf.Round(damage / shotTotal);
				// The sum is taken before the minimum of 1 is applied, so a clamped shot adds 0
				// here.
				_damageCaused += damage;
				
				if(damage < 1)
					damage = 1;

				InflictDamage (_target, _caster, damage, true, true, true);

				// Did we hit?
				_hitTarget = true;
			} else {
				DoAbility_Miss(_target, (int)damage); // damage is just an int here, not a real # -- this is just for the FCT message
			}
			counter--;
			// do another attack if we can
			if(shotTimer > 0 && counter > 0)
				yield return new WaitForSeconds(shotTimer);
		}
		
		// The target's effect carries the crit flag from rank 2 and a gain of 2 points. The
		// caster's copy points back to it through link.
		if(_hitTarget == true) {
			if(usedPoints > 0)
				ConsumeComboPoint(_target, _caster, usedPoints);

			EFFECT_ComboStrike eff = _target.gameObject.AddComponent<EFFECT_ComboStrike>();
			eff.caster = _caster;
			eff.target = _target;
			if(this.PointsInvested() >= 2)
				eff.critical = true;
			eff.reference = this;
			eff.cpGain = 2;

			EFFECT_ComboStrike effCaster = _caster.gameObject.AddComponent<EFFECT_ComboStrike>();
			effCaster.caster = _caster;
			effCaster.target = _caster;
			effCaster.reference = this;
			effCaster.link = eff;
			ApplyShieldDamage (_target);
		}

		// The setup at rank 3 is applied whether or not the strike hit.
		if(this.PointsInvested() >= 3)
			this.NinjaSetup(_target);
	}

	public virtual IEnumerator CriticalComboOn(Character t){
		// Waits a frame at a time until any running ComboOn finishes, then strikes only if t is
		// still alive.
		while(isStriking)
			yield return null;

		if(t && t.GetIsAlive())
			StartCoroutine(ComboOn(t));

		yield break;
	}

	public virtual IEnumerator ComboOn(Character t){
		// This retargets the ability to t, so _target stays t for any later use.
		SetCasterAndTarget(_caster, t);

		if(!_caster)
			yield break;
		if(!_caster.GetIsAlive())
			yield break;
		if(!t)
			yield break;
		if(!t.GetIsAlive())
			yield break;

		isStriking = true;

		// This rolls the hit again and overwrites _hitTarget.
		DoComboAttackParticle();
		direc = !direc; // switch scrolling direction for next use
		
		yield return new WaitForSeconds (0.6f);
		// The target can die during the 0.6 s wait, so isStriking must be cleared on this exit, or
		// CriticalComboOn would wait forever.
		if(!_target){
			isStriking = false;
			yield break;
		} if(!_target.GetIsAlive()){
			isStriking = false;
			yield break;
		}

		// One point is certain. Random.Range(1, 101) yields 1–100, so the second point has a 50%
		// chance. Points are added even if the strike misses.
		AddComboPoint();
		if(Random.Range(1, 101) <= 50)
			AddComboPoint();

		// Unlike DoComboStrike, this damage is not split by shot count or clamped to a minimum of
		// 1.
		float damage = Random.Range (_casterWeapon.DamageMin, _casterWeapon.DamageMax);
		damage *= _allyDmg;
		damage += damage * _casterDmgMod;
		if(_hitTarget){
			_target.IgnoreAttackerNotify = true;
			InflictDamage(_target, _caster, damage, true, true, true);
		}
		if(this.PointsInvested() >= 3)
			this.NinjaSetup(_target);

		isStriking = false;
	}

	public virtual void DoComboAttackParticle()
	{
		// Gender comes from the caster cast to PlayerCharacter, not from casterGender as in
		// DoAttackParticle.
		string gender = (_caster as PlayerCharacter).Gender;
		GameObject particleEffect = null;
		if(gender == "Male")
			particleEffect = Instantiate(particleMale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		else
			particleEffect = Instantiate(particleFemale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		
		// Fetches the combat manager if it has not been set, since HitCheck below needs it.
		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();	

		if(particleEffect)
			CombatManagerScript.AddToBattleBox(particleEffect);

		Ninja_ComboStrikeScript scriptC = particleEffect.GetComponent<Ninja_ComboStrikeScript>();
		_hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		int hitCheck = 0;
		if(_hitTarget) 
			hitCheck = 1;
		else 
			hitCheck = 0;
		
		if (direc)
			PlayPositionalFMODEvent ("event:/abilities/cyber_ninja/combo_strike", null, "side", 0, "hit", hitCheck);
		else
			PlayPositionalFMODEvent ("event:/abilities/cyber_ninja/combo_strike", null, "side", 1, "hit", hitCheck);

		// The particle script may be absent, so it is set only when found.
		if(scriptC){
			scriptC.direc = direc;
			scriptC.go = true;
		}
	}
}
