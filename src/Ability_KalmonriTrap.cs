/*
 * Deploys a decoy NPC into combat, links it to an EFFECT_SmugglerDecoy component, and reacts when
 * the decoy is struck, expires or is destroyed. Execute adds the decoy with a TU delay and sets
 * trapActive, which blocks a second deployment in RequirementsAreMet and GetTooltip, then sizes
 * the decoy's health from the caster's maximum HP. Rank values from SetLeveledStats feed the text
 * builders and CalculateDamageRangea. CalculateDamageRangea writes the shared dmgMin and dmgMax
 * fields, which DecoyAttacked and DecoyDestroyed read right after calling it. CombatStart and
 * DecoyExpired both clear trapActive, and DecoyExpired also starts the cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 
///  No Requirements
///  
/// Adds a decoy to combat
/// Decoy taunts all enemies
/// Decoy does damage to any character that strikes it
///     bonusDmg for confuse if rank 2/3
///     explode damage if rank3
/// Health changes based on rank
/// 
/// </summary>

[System.Serializable]
public class Ability_KalmonriTrap : Ability {


	/// <summary>
	/// Multiplier on the weapon's TU cost in GetTuDaze; 1.0 keeps the daze equal to the weapon cost
	/// snapped to a multiple of 5.
	/// </summary>
	float _dazeAmount;

	//Health is a percent of caster's total health
	float health;

	int confuse;

	/// <summary>
	/// Weapon damage fraction shown for the rank 3 explosion; 1.0 displays as 100% plus any trap
	/// card bonus.
	/// </summary>
	float explode;


	/// <summary>
	/// Effect on the deployed decoy. MobAdded forwards new mobs to it, and Execute destroys the
	/// previous one before replacing it.
	/// </summary>
	EFFECT_SmugglerDecoy dEffect;


	/// <summary>
	/// True from decoy creation until DecoyExpired or CombatStart. While it is set, the ability
	/// cannot be used again.
	/// </summary>
	bool trapActive;

	string _trapSetErrorText;



	/// <summary>
	/// Set by TriggerTrapCard for one Execute run, which then skips the shout and sets
	/// Override_IgnoreComplete; Execute resets it at the end.
	/// </summary>
	public bool TrapCard;

	/// <summary>
	/// Extra weapon damage fraction against Confused targets from rank 2 on; rank 3 raises it to
	/// 0.5.
	/// </summary>
	float bonusDmg;


	public GameObject d;
	public GameObject dp;
	public GameObject cona;


	/// <summary>
	/// These defaults are overwritten by SetLeveledStats, which Init calls.
	/// </summary>
	public Ability_KalmonriTrap () {
		_dazeAmount = 1.0f;

		confuse = 20;
		explode = 1.0f;

		_trapSetErrorText = "Maximum of 1 active " + _name;

		bonusDmg = 0.3f;
	}



	/// <summary>
	/// Runs the ability with no target, outside the normal use path.
	/// </summary>
	public override void TriggerTrapCard (Character c) {

		TrapCard = true;
		SetCasterAndTarget (c, null);
		StartCoroutine (Execute ());
	}

	/// <summary>
	/// Clears the one-decoy lock so every combat starts with the trap available.
	/// </summary>
	public override void CombatStart () {
		trapActive = false;
	}

	public override void Init () {
		_name = "Kalmonri Trap";
		_useReqMetText = "Maximum of 1 active " + _name;
		_trapSetErrorText = "Maximum of 1 active " + _name;


		_tuMod = 1.0f;
		_cooldown = 5;

		SetLeveledStats (PointsInvested ());
	}




	/// <summary>
	/// Ranks 0 and 1 share the same values. Any other point count only logs, and the previous
	/// values stay in place.
	/// </summary>
	public override void SetLeveledStats (int points) {

		switch (points) {

		case 0:
			_dmgMod = 0.4f;
			bonusDmg = 0.3f;
			health = 0.2f;

			confuse = 20;
			break;
		
		case 1:
			_dmgMod = 0.4f;
			bonusDmg = 0.3f;
			health = 0.2f;

			confuse = 20;
			break;

		case 2:
			_dmgMod = 0.45f;
			bonusDmg = 0.3f;
			health = 0.25f;

			confuse = 25;
			break;

		case 3:
			_dmgMod = 0.5f;
			bonusDmg = 0.5f;
			health = 0.3f;

			confuse = 30;
			break;

		default :
			Debug.Log ("ERROR: Could not find a case for PointsInvested() = " + points);
			break;
		}
	}



	public override string GetDescriptiveText () {
		string myText = string.Empty;

		myText += "Deploy a decoy to " + tauntWord + " all enemies for 1 turn or until destroyed. ";
		// Each percentage adds the trap card bonus to the base modifier; rank 0 without a bonus
		// shows 0.4 * 100 = 40%.
		myText += "Enemies that strike the decoy take " + lC + Mathf.Round ((_dmgMod + GetTrapCardDamage ()) * 100) + "%" + lCe + " weapon damage.";

		if (PointsInvested () >= 2)
			myText += "\n\nIf a " + confuseWord + " enemy strikes the decoy, they take a bonus " + lC + Mathf.Round ((bonusDmg + GetTrapCardDamage ()) * 100) + "%" + lCe + " weapon damage.";
				
		if (PointsInvested () >= 3)
			myText += "\n\nIf destroyed, the decoy deals " + lC + Mathf.Round ((explode + GetTrapCardDamage ()) * 100) + "%" + lCe + " weapon damage to all enemies.";

		return myText;
	}


	public override string GetMenuText () {
		string myText = GetDescriptiveText ();

		// At rank 0 both the rank two and rank three previews are shown; at rank 1 only the rank
		// three preview is shown.
		if (PointsInvested () < 1)
			myText += "\n" + _rankTwoTextPreview + lG + "If a Confused enemy strikes the decoy, they take a bonus " + Mathf.Round ((bonusDmg + GetTrapCardDamage ()) * 100) + "% weapon damage." + lCe;

		if (PointsInvested () < 2)
			myText += "\n" + _rankThreeTextPreview + lG + "If destroyed, the decoy deals " + Mathf.Round ((explode + GetTrapCardDamage ()) * 100) + "% weapon damage to all enemies." + lCe;




		myText += "\n";
		myText += tauntTextAlt;

		return myText;
	}

	public override string GetMenuText_NextLevel () {
		string myText = string.Empty;

		myText += "Deals " + lC + Mathf.Round ((_dmgMod + GetTrapCardDamage ()) * 100) + "%" + lCe + " weapon damage when struck";
		if (PointsInvested () >= 2)
			myText += " and " + confuseWord + " enemies suffer " + lC + Mathf.Round ((bonusDmg + GetTrapCardDamage ()) * 100) + "%" + lCe + " bonus damage.";
		else
			myText += ".";



		// Adds only the unlock for the next rank: the rank two text at 1 point and the rank three
		// text at 2 points.
		if (PointsInvested () == 1)
			myText += "\n" + _rankTwoText + lC + "If a Confused enemy strikes the decoy, they take a bonus " + Mathf.Round ((bonusDmg + GetTrapCardDamage ()) * 100) + "% weapon damage." + lCe;

		if (PointsInvested () == 2)
			myText += "\n" + _rankThreeText + lC + "If destroyed, the decoy deals " + Mathf.Round ((explode + GetTrapCardDamage ()) * 100) + "% weapon damage to all enemies." + lCe;

		return myText;
	}



	public override int GetTuCost () {
		// Snaps the weapon cost to a multiple of 5 before adding the caster's flat modifier; a
		// TUCost of 20 gives 4 * 5 = 20 plus _casterTuMod, with a floor of 5.
		int cost = (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

		if (cost < 5)
			cost = 5;

		return cost;
	}


	public override int GetTooltip (FloatingTooltipController tooltip) {
		bool hasTarget = true;

		int tuCost = GetTuCost ();

		CalculateDamageRangea (_target);

		hC = GetHitChance ();
		string hitC = GetHitString (hC);


		_critChanceMod = GetTrapCardCrit ();


		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round (dmgMin) + " - " + Mathf.Round (dmgMax);
		tooltip.SetDamageHeader ("DAMAGE WHEN ATTACKED");
		tooltip.text_hit.text = hitC;

		tooltip.text_special.text = "Deploy a decoy to Taunt all enemies, dealing damage when they strike it.\n";
		if (PointsInvested () >= 3)
			tooltip.text_special.text += "If destroyed, the decoy deals " + Mathf.Round (explode * 100) + "% weapon damage to all enemies.";

		tooltipCreated = tooltip;


		// Because hasTarget is fixed at true, this reports a failure whenever a decoy is already
		// active.
		if (trapActive == hasTarget)
			AbilityFail (_trapSetErrorText);



		// Targets every mob, since the decoy taunts all enemies.
		TargetAllMobs ();

		return tuCost;
	}

	public override int GetTuDaze () {
		// Uses the same rounding as GetTuCost but without the caster modifier, with a floor of 5.
		int daze = (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _dazeAmount) * 5);

		if (daze < 5)
			daze = 5;

		return daze;
	}


	/// <summary>
	/// From rank 2 on, a Confused target adds bonusDmg; at rank 3 without a trap card bonus that
	/// makes 0.5 + 0.5 = 1.0 times weapon damage.
	/// </summary>
	void CalculateDamageRangea (Character t) {

		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		if (PointsInvested () >= 2) {
			EFFECT_Confusion confusion = t.gameObject.GetComponent <EFFECT_Confusion> ();

			if (confusion) {
				dmgMin *= _dmgMod + GetTrapCardDamage () + (bonusDmg + GetTrapCardDamage ());
				dmgMax *= _dmgMod + GetTrapCardDamage () + (bonusDmg + GetTrapCardDamage ());
			} else {
				dmgMin *= _dmgMod + GetTrapCardDamage ();
				dmgMax *= _dmgMod + GetTrapCardDamage ();
			}
		} else {
			dmgMin *= _dmgMod + GetTrapCardDamage ();
			dmgMax *= _dmgMod + GetTrapCardDamage ();
		}

		// Scales both ends by the caster's damage modifier; 0.2 turns 10 into 12.
		dmgMin += dmgMin * _casterDmgMod;
		dmgMax += dmgMax * _casterDmgMod;
	}


	//Custom functions
	public virtual void DecoyAttacked (Character t) {
		bool isAlive = true;

		// Only a living mob attacker takes damage; null and non-mob attackers are ignored.
		if (t && t.GetIsMob () && t.GetIsAlive () == isAlive) {
			CalculateDamageRangea (t);

			float active_damage = Random.Range (dmgMin, dmgMax);
			// The range from CalculateDamageRangea already includes _dmgMod; at rank 0 a 10-20
			// weapon gives 4-8.
		
			if (active_damage < 1)
				active_damage = 1;

			Instantiate (dp, t.myHitFx.transform.position, Quaternion.identity);
			// There is no hit check here, unlike the explosion, so a strike on the decoy always
			// deals damage back.
			InflictDamage (t, _caster, active_damage, true, true, true);
			DoScreenShake (0.02f, 1);

			PlaySound ("event:/abilities/smuggler/kalmonri_dot");
		}
	}


	public virtual void DecoyExpired () {
		// The cooldown starts only when the decoy ends, because Execute sets
		// Override_IgnoreCooldown.
		SetCooldownRemaining (_cooldown);
		trapActive = false;
	}

	public virtual void DecoyDestroyed () {
		bool isAlive = true;

		if (PointsInvested () >= 3) {
			DoScreenShake (0.04f, 1);

			TargetAllMobs ();

			PlaySound ("event:/abilities/smuggler/kalmonri_xpl");

			// Each living mob gets its own roll, so Confused mobs take the bonus. _target is
			// overwritten on every pass.
			foreach (Character aoeMob in _targets) {
				if (aoeMob && aoeMob.GetIsMob ()) {
					_target = aoeMob;

					if (_target.GetIsAlive () == isAlive) {
						CalculateDamageRangea (aoeMob);

						float active_damage = Random.Range (dmgMin, dmgMax);

						Instantiate (dp, _target.myHitFx.transform.position, Quaternion.identity);
						_critChanceMod = GetTrapCardCrit ();

						//Hit Check
						if (CombatManagerScript.HitCheck (_caster, _target, _hitMod) == isAlive)
							InflictDamage (_target, _caster, active_damage, true, true, true);
						else
							DoAbility_Miss (_target, (int)active_damage);
					}
				}
			}
		}

		// Runs at every rank, so the lock and cooldown are released even when there is no
		// explosion.
		DecoyExpired ();
	}

	public override bool RequirementsAreMet (Character caster, Character target) {
		bool hasTarget = true;

		if (trapActive == hasTarget)
			return false;

		return true;
	}


	public override void MobAdded (Character m) {
		// Forwards mobs only while a decoy is live, so mobs added mid-combat are also handed to
		// the decoy effect.
		if (trapActive && dEffect) {
			dEffect.AddMob (m);
		}
	}




	//Execute:
	public override IEnumerator Execute () {
		// Registers the listener so that MobAdded receives mobs added after deployment.
		CombatManagerScript.AddMobAddListener (this);

		//Shout
		if (!TrapCard)
			DoShout ();

		PlaySound ("event:/abilities/smuggler/kalmonri_deploy");

		DoChromaEffect ();

		yield return new WaitForSeconds (1f);

		//Create decoy
		int targetTu = GetTuCost () + 5;

		if (targetTu < 5)
			targetTu = 5;

		// The decoy enters the turn order 5 TU later than the ability's own cost.
		Character decoy = CombatManagerScript.AddNpc (d, targetTu, true);
		decoy.gameObject.name = "Smuggler Decoy";

		// Waits a frame after spawning before reading the decoy's components.
		yield return null;


		trapActive = true;


		EFFECT_Summoned summoned = decoy.gameObject.GetComponent <EFFECT_Summoned> ();
		summoned.display_name = "Decoy";
		summoned.display_nameShort = summoned.display_name;
		summoned.display_description = "This decoy will expire at the start of its turn.";

		// Removes the earlier decoy effect so only one of them references this ability.
		if (dEffect)
			Destroy (dEffect);
		


		dEffect = decoy.gameObject.GetComponent <EFFECT_SmugglerDecoy> ();
		dEffect.caster = _caster;
		dEffect.target = decoy;
		dEffect.reference = this;
		dEffect.Init ();


		// Defers the cooldown to DecoyExpired; a trap card run also skips normal completion.
		Override_IgnoreCooldown = true;
		if (TrapCard)
			Override_IgnoreComplete = true;

		DeployedTrap ();

		yield return null;

		//Percent of original health
		decoy.hP_max = (int)(_caster.hP_max * health);
		decoy.hP_current = decoy.hP_max;
		decoy.UpdateTab ();

		Complete (0.5f);
		// Reset so the next normal use shouts again.
		TrapCard = false;
	}
}
