/*
 * Implements the Barrage ability, which fires several delayed rocket strikes at one target. Init
 * fixes the base values, and SetLeveledStats then sets the strike range, damage and daze for the
 * invested level. The text and tooltip methods read those fields. Execute starts one DoAttack
 * coroutine per strike; each strike adds to the shared hits counter, which ApplyEffect then uses
 * to scale a weakness debuff from level 3. The shieldDamage flag is also shared across strikes, so
 * shield damage lands only once per cast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Barrage : Ability {
	/// <summary>
	/// Strike bounds are inclusive, because Execute adds one to the exclusive upper bound of
	/// Random.Range.
	/// </summary>
	int _minStrikes;
	int _maxStrikes;
	float _dazeMod;
	float _weaknessAmount;
	int _weaknessDuration;
	/// <summary>
	/// Counts successful strikes in the current cast; it is reset at the start of Execute and read
	/// by ApplyEffect.
	/// </summary>
	float hits;
	bool shieldDamage;

	public Ability_Barrage() {
		_dazeMod = 0.1f;
		_weaknessAmount = 0.05f;
		_weaknessDuration = 1;
	}

	//initialize the values of the ability
	public override void Init () {
		_name = "Barrage";
		_tuMod = 2;
		_cooldown = 0;
		_dmgMod = 0;

		// Must run after the base values above, since level 0 to 3 overwrite _dmgMod.
		SetLeveledStats(PointsInvested());
	}

	//set stats based on a passed value so we can refer to them without having already invested
	public override void SetLeveledStats(int points) {
		//set stats based on investment levels
		switch(points) {
			//level 0
			case 0:
			_dmgMod = 0.1f;
			_minStrikes = 1;
			_maxStrikes = 3;
			_dazeMod = 0.05f;
			break;
			//level 1
			case 1:
			_dmgMod = 0.1f;
			_minStrikes = 1;
			_maxStrikes = 3;
			_dazeMod = 0.05f;
			break;
			//level 2
			case 2:
			_dmgMod = 0.15f;
			_minStrikes = 2;
			_maxStrikes = 4;
			_dazeMod = 0.1f;
			break;
			//level 3
			case 3:
			_dmgMod = 0.20f;
			_minStrikes = 3;
			_maxStrikes = 5;
			_dazeMod = 0.15f;
			break;
		}
	}

	public override void DoHitShake() {
		DoScreenShake(0.02f, 1);
	}

	public override void DoMissShake() {
		DoScreenShake(0.01f, 0.5f);
	}

	public override string GetDescriptiveText() {
		string text = string.Empty;

		text += "Fire " + _minStrikes + " to " + _maxStrikes + " mini rockets at a target. ";
		text += "Each rocket inflicts " + Mathf.Round(_dmgMod * 100) + "% weapon damage and Dazes the target for " + Mathf.Round(_dazeMod * 100) + "% of your weapon TU cost. ";
		
		if (PointsInvested() >= 3) {
			text += "Each rocket strike increases damage taken by the target by " + (Mathf.Round(_weaknessAmount * 100)) + "% for " + _weaknessDuration + " turn. ";
		}
		return text;
	}

	public override string GetMenuText() {
		string text = string.Empty;
		
		text += "Fire " + _minStrikes + " to " + _maxStrikes + " mini rockets at a target. ";
		text += "Each rocket inflicts " + Mathf.Round(_dmgMod * 100) + "% weapon damage and Dazes the target for " + Mathf.Round(_dazeMod * 100) + "% of your weapon TU cost. ";
		if (PointsInvested() >= 3) {
			text += "Each rocket strike increases damage taken by the target by " + (Mathf.Round(_weaknessAmount * 100)) + "% for " + _weaknessDuration + " turn. ";
		}
		return text;
	}

	public override string GetMenuText_NextLevel() {
		string text = string.Empty;
		
		text += "Fire " + lC + _minStrikes + lCe + " to " + lC + _maxStrikes + lCe + " mini rockets at a target. ";
		text += "Each rocket inflicts " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and Dazes the target for " + lC + Mathf.Round(_dazeMod * 100) + "%" + lCe + " of your weapon TU cost. ";
		
		// The rank-three line appears only at exactly two points, when the next level is the one
		// that unlocks the weakness.
		if (PointsInvested() == 2) {
			text += _rankThreeText + lC + "Each rocket strike increases damage taken by the target by " + (Mathf.Round(_weaknessAmount * 100)) + "% for " + _weaknessDuration + " turn. " + lCe;
		}
		return text;
	}

	//determine and return the tu cost (plus modifier) of the ability
	public override int GetTuCost() {
		// Snaps the cost to a multiple of 5 before adding the caster modifier. For example, a
		// weapon cost of 20 with _tuMod 2 gives 20/5*2 = 8, times 5 = 40.
		int amount = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod)*5 + _casterTuMod);
		// The floor of 5 also covers caster modifiers that would push the cost to zero or below.
		if (amount < 5) {
			amount = 5;
		}
		return(amount);
	}

	//determine and return the daze count of the ability
	public override int GetDazeAmount() {
		// At level 2 with a weapon cost of 20: 4*0.1 = 0.4, which rounds to 0, so the floor below
		// raises the daze to 5.
		int amount = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _dazeMod)*5);
		if (amount < 5) {
			amount = 5;
		}
		return(amount);
	}

	//populate the tooltip with the ability properties and return the tu cost
	public override int GetTooltip(FloatingTooltipController tooltip) {
		int tuCost = -1;
		
		//get tu cost
		tuCost = GetTuCost();
		
		//determine damage
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		// Scales the weapon's damage range to per-rocket damage, then applies any caster bonus.
		// Each bound is clamped to at least 1 so the tooltip never shows zero.
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		
		if (_casterDmgMod != 0) {
			dmgMin += dmgMin*_casterDmgMod;
			dmgMax += dmgMax*_casterDmgMod;
		}
		
		if (dmgMin < 1) {dmgMin = 1;}
		if (dmgMax < 1) {dmgMax = 1;}
		
		//get hit and crit chances
		hC = GetHitChance();
		
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		
		//Damage
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		
		tooltip.text_hit.text = hitString;
		
		// The tooltip describes a single rocket, so the damage header states that the figures are
		// per rocket.
		tooltip.text_special.text = "Fire " + _minStrikes + " to " + _maxStrikes + " mini rockets to damage and Daze the target for " + GetDazeAmount() + " TU. ";
		tooltip.SetDamageHeader("DAMAGE PER ROCKET");
		
		//set tooltipcreated flag
		tooltipCreated = tooltip;
		
		//create highlight
		CombatTargetingScript.CreateElipse(_target, true);
		
		return(tuCost);
	}
	
	//execute the ability
	public override IEnumerator Execute() {
		//get the number of attacks
		int count = Random.Range(_minStrikes, _maxStrikes+1);
		shieldDamage = false;
		hits = 0;
		
		// Strikes are started without waiting for each other, spaced 0.15 s apart, so several
		// rockets are in flight at once.
		while(count > 0) {
			StartCoroutine(DoAttack());
			count--;
			yield return new WaitForSeconds(0.15f);	
		}
		
		// Each strike resolves 0.4 s after it starts, so this 0.5 s wait lets the last strike
		// update hits before the debuff check.
		yield return new WaitForSeconds(0.5f);
		
		//apply the effect
		if (hits > 0) {
			ApplyEffect(_target);
		}

		Complete(0.1f);
	}

	IEnumerator DoAttack() {
		float damage = 0.0f;
		bool hit = true;
		bool isHit = false;
		
		// The hit roll happens before the rocket flies, so the particle can show a hit or a miss
		// path.
		isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		
		if (isHit == hit) {
			DoAttackParticle(false);
		}
		else {
			DoAttackParticle(true);
		}
		
		PlayPositionalFMODEvent("event:/abilities/soldier/barrage_atk", _target);
		
		yield return new WaitForSeconds(0.4f);

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		PlayPositionalFMODEvent("event:/abilities/soldier/barrage_xpl", _target);
		
		if (isHit == hit) {
			DoHitShake();
			hits += 1;
			damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			// A _casterDmgMod of 0.2 turns 10 damage into 12.
			damage = damage + damage * _casterDmgMod;
			InflictDamage(_target, _caster, damage, true, true, true);
			
			TuPush(_target, GetDazeAmount());
			// Only the first landing rocket of a cast applies shield damage.
			if (shieldDamage == false) {
				//apply shield damage
				ApplyShieldDamage(_target);
				shieldDamage = true;
			}
		}
		else {
			DoMissShake();
			DoAbility_Miss(_target, (int)damage);
		}
	}

	public override void ApplyEffect(Character target) {
		//only applies if unlocked
		if (PointsInvested() < 3) {
			return;
		}

		EFFECT_ModDamageTaken weaknessEffect = target.gameObject.AddComponent<EFFECT_ModDamageTaken>();
		// Strength grows with the number of hits: 3 hits times 0.05 gives a 15% increase in damage
		// taken for one turn.
		weaknessEffect.Init(target, _caster, hits*_weaknessAmount, _weaknessDuration);
		weaknessEffect.display_name = "Barraged";
		weaknessEffect.display_description = "Damaged taken increased by " + Mathf.Round(hits*_weaknessAmount*100) + "% ";
		weaknessEffect.isDebuff = true;
	}

	public override void DoAttackParticle(bool isMiss) {
		//particle effect
		GameObject barrageEffect = (GameObject) Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Rocket/SoldierRocket_Barrage"), Vector3.zero, Quaternion.identity);
		SoldierRocketController barrageRocketController = barrageEffect.GetComponent<SoldierRocketController>();
		// Jitters the impact point by up to 0.1 units, and below the start offset by up to 0.3
		// horizontally, so simultaneous rockets don't overlap.
		barrageRocketController.Init(_target.myHitFx.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0f), isMiss);
		barrageRocketController.startLoc = new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-0.1f, 0.1f), 0f);
	}
}
