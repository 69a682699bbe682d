/*
 * Implements an area attack that hits every enemy except the chosen primary target, moving Combo
 * Points from those enemies onto the primary target. CalculateTargets rebuilds the list of
 * secondary targets from the combat manager's mob array; GetTooltip, RequirementsAreMet and
 * Execute each call it first. Execute runs the optional rank-3 adjacent shock and then the
 * AoeAttack coroutine, which works through the list one target at a time. The caster's stealth
 * state is captured at tooltip and execute time, and a stealthed use ends by weakening the primary
 * target's dodge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_EyeOfTheStorm : Ability
{
		private string COLOR_HIGH = "<color=#76DC0F>";
		private string COLOR_END = "</color>";
		private string COLOR_GREEN = "<color=#76DC0F>";
		int dazeAmount = 50;
		float attackParticleDelay = 0.20f;
		/// <summary>
		/// Extra damage multiplier, added only when the struck enemy gave up a Combo Point.
		/// </summary>
		float _dmgBoost;
		/// <summary>
		/// Holds the enemy the player aimed at, because AoeAttack overwrites _target with each
		/// secondary enemy in turn.
		/// </summary>
		Character primaryTarget;
		List<Character> targets = new List<Character> ();
		int pointsMoved;
		bool stealthed;
		/// <summary>
		/// The default of 100 is replaced by SetLeveledStats during Init.
		/// </summary>
		int stealthAccuracy = 100;
		/// <summary>
		/// Damage and crit values for the rank-3 eye wall effect on enemies next to the primary
		/// target.
		/// </summary>
		float eyeWallDmg = .5f;
		float eyeWallCrit = .3f;
		public GameObject particleMale;
		public GameObject particleFemale;
		public GameObject attackFog;

		public override void Init ()
		{
				_name = "Eye of the Storm";
				_tuMod = 2f;
				_cooldown = 5;
				_useReqMetText = "Requires Non-Heavy Weapon";
				_useCasterWeapon = true;
				SetLeveledStats (PointsInvested ());
		}


		public override void SetLeveledStats (int points)
		{
				// Ranks 0 and 1 share values. Any points value above 3 matches no case and leaves
				// the previous stats in place.
				switch (points) {
				case 0:
						_dmgMod = 0.5f;
						_dmgBoost = .30f;
						stealthAccuracy = 20;
						break;
				case 1:
						_dmgMod = 0.5f;
						_dmgBoost = .30f;
						stealthAccuracy = 20;
						break;
				case 2:
						_dmgMod = 0.75f;
						_dmgBoost = .40f;
						stealthAccuracy = 35;
						break;
				case 3:
						_dmgMod = 1f;
						_dmgBoost = .50f;
						stealthAccuracy = 50;
						break;
				}
		}

		public override string GetDescriptiveText ()
		{
				string temp = string.Empty;

				temp += "Target an enemy and attack all other enemies for " + COLOR_HIGH + Mathf.Round (_dmgMod * 100) + "%" + COLOR_END + " weapon damage each. ";
				temp += "If a damaged enemy has a Combo Point, deal " + COLOR_HIGH + Mathf.Round (_dmgBoost * 100) + "%" + COLOR_END + " weapon damage and transfer 1 Combo Point to the primary target. ";
				// At rank 3 the daze sentence is part of the eye wall text, so the rank-2 check
				// below excludes rank 3 to avoid printing it twice.
				if (PointsInvested () >= 3) {
						temp += "\n\nEnemies adjacent to the primary target suffer " + COLOR_HIGH + Mathf.Round (eyeWallDmg * 100) + "%" + COLOR_END + " weapon damage ";
						temp += "with a bonus " + COLOR_HIGH + Mathf.Round (eyeWallCrit * 100) + "%" + COLOR_END + " crit chance ";
						temp += "and " + dazeWord + " damaged targets for " + COLOR_HIGH + dazeAmount + COLOR_END + " Time Units. ";
				}
				if (PointsInvested () >= 2 && PointsInvested () < 3)
						temp += "\n\n" + dazeWord + " damaged targets for " + COLOR_HIGH + dazeAmount + COLOR_END + " Time Units.";
				temp += ("\n" + inStealthText + "Reduce the dodge chance of the primary target " + COLOR_HIGH + stealthAccuracy + "%" + COLOR_END + " for 1 turn.");

				return temp;
		}


		public override string GetMenuText ()
		{
				string tempText = GetDescriptiveText ();

				// Appends preview text for rank effects, each under its own check on invested
				// points.
				if (PointsInvested () < 1)
						tempText += "\n" + _rankTwoTextPreview + COLOR_GREEN + "Daze damaged targets for " + dazeAmount + " Time Units." + COLOR_END;
				if (PointsInvested () < 2) {
						tempText += "\n" + _rankThreeTextPreview + COLOR_GREEN + "Enemies adjacent to the primary target suffer " + Mathf.Round (eyeWallDmg * 100) + "% weapon damage ";
						tempText += "with a bonus " + Mathf.Round (eyeWallCrit * 100) + "% crit chance." + COLOR_END;
				}
				
				return tempText;
		}

		public override string GetMenuText_NextLevel ()
		{
				string tempText = string.Empty;

				tempText += "Attack for " + COLOR_HIGH + Mathf.Round (_dmgMod * 100) + "%" + COLOR_END + " damage. ";
				tempText += "If a damaged enemy has a Combo Point, deal " + COLOR_HIGH + Mathf.Round (_dmgBoost * 100) + "%" + COLOR_END + " bonus damage. ";
				tempText += "\n" + inStealthText + "Reduce dodge chance " + COLOR_HIGH + stealthAccuracy + "%" + COLOR_END + ". ";
				if (PointsInvested () == 1)
						tempText += "\n" + _rankTwoText + COLOR_HIGH + "Daze damaged targets for " + dazeAmount + " Time Units." + COLOR_END;
				if (PointsInvested () == 2) {
						tempText += "\n" + _rankThreeText + COLOR_HIGH + "Enemies adjacent to the primary target suffer " + Mathf.Round (eyeWallDmg * 100) + "% weapon damage ";
						tempText += "with a bonus " + Mathf.Round (eyeWallCrit * 100) + "% crit chance." + COLOR_END;
				}
				return tempText;
		}

		public override int GetTuCost ()
		{
				// Divides the weapon TU cost by 5, scales it by _tuMod, rounds, and multiplies by
				// 5 again, then adds the caster modifier. Example: TUCost 20 gives 4 × 2 = 8, then
				// 40 with no caster modifier.
				int value = (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
				// Keeps the cost at a minimum of 5 even when the caster modifier is negative.
				if (value < 5)
						value = 5;
				return value;
		}



		public override void DoAttackParticle (bool direc)
		{
				GameObject particle = null;
				// Chooses the prefab from the caster's gender and spawns it 0.1 units nearer the
				// camera than the current _target.
				if (casterGender == "Male")
						particle = Instantiate (particleMale, _target.transform.position + new Vector3 (0, 0, -.1f), Quaternion.identity);
				else
						particle = Instantiate (particleFemale, _target.transform.position + new Vector3 (0, 0, -.1f), Quaternion.identity);

				Ninja_QuickStrikeScript temp = particle.GetComponent<Ninja_QuickStrikeScript> ();
				temp.direc = direc;
				// The spawned effect's direction is set before setting go, which starts it.
				temp.go = true;
		}


		public override int GetTooltip (FloatingTooltipController tooltip)
		{
				bool heavyWeaponCheck = true;
				
				// Refreshes stealth and the primary target so the preview matches the current
				// selection.
				stealthed = _caster.GetIsVanish ();
				primaryTarget = _target;
				CalculateTargets ();

				int tuCost = 5;
				tuCost = GetTuCost ();
				tooltipCreated = tooltip;
				if (targets.Count > 0) {
						CalculateDamageRange (_dmgMod);
						tooltip.text_damage.text = Mathf.Round (dmgMin) + " - " + Mathf.Round (dmgMax);
						tooltip.SetDamageHeader ("DAMAGE PER TARGET");

						if (targets.Count == 1)
								tooltip.text_special.text = "Strike the other target ";
						else if (targets.Count > 1)
								tooltip.text_special.text = "Strike all other targets ";
						tooltip.text_special.text += "and transfer Combo Points to this target. ";
						tooltip.text_special.text += "Deals bonus damage ";
						if (PointsInvested () >= 2)
								tooltip.text_special.text += "and Dazes ";
						tooltip.text_special.text += "if Combo Points are transferred. ";
						if (stealthed)
								tooltip.text_special.text += "Reduces dodge chance of the primary target. ";

				} else {
						// With no other enemies in the mob array there is nothing to strike.
						AbilityFail ("Requires 2+ targets to activate. ");
						
				}


				hC = GetHitChance ();
				string hitStringColor = GetHitString (hC);
				
				tooltip.text_TU.text = tuCost + " Time Units";
				tooltip.text_title.text = _name;
				tooltip.text_hit.text = hitStringColor;
				// Fails the ability when the weapon counts as heavy.
				if (HeavyWeaponCheck (_casterWeapon) == heavyWeaponCheck)
						AbilityFail (_useReqMetText);
				HighlightAllMobs ();

				return tuCost;
		}


		public override bool RequirementsAreMet (Character caster, Character target)
		{
				// The caster and target parameters are ignored. The check uses the stored _target
				// through CalculateTargets.
				CalculateTargets ();
		
				return ((targets.Count > 0) ? true : false);
		}


		public override IEnumerator Execute ()
		{
				DoChromaEffect ();
				stealthed = _caster.GetIsVanish ();
				CalculateTargets ();
		
				pointsMoved = 0;
				Object.Instantiate (attackFog);
				PlaySound ("event:/abilities/cyber_ninja/eye_of_the_storm");
				yield return new WaitForSeconds (1);
				_completeDelay = .10f;
				_critChanceMod = 0;
				// _critChanceMod is raised only for the adjacent shock and reset before the main
				// attack, so the bonus crit never applies to secondary targets.
				if (PointsInvested () >= 3) {
						_critChanceMod = eyeWallCrit;
						AdjacentShock (_target, eyeWallDmg);
						_critChanceMod = 0;
				}
				// Complete runs only after every secondary target has been processed.
				yield return StartCoroutine (AoeAttack ());
				Complete (0.1f);
		}

		void CalculateTargets ()
		{
				// A null _target leaves the previous primaryTarget in place.
				if (_target)
						primaryTarget = _target;
				
				if (!CombatManagerScript)
						CombatManagerScript = CombatManager.GetInstance ();
				// A fresh list is made on each call, so repeated calls never duplicate entries.
				targets = new List<Character> ();
				Character[] _mobArray = CombatManagerScript.GetMobArray ();
				foreach (Character mob in _mobArray) {
						if (mob != primaryTarget)
								targets.Add (mob);
				}
		}

		void HighlightAllMobs ()
		{
				CombatTargetingScript.ClearElipseArray ();
				UpdateMobSlots ();
				Character[] _mobArray = null;
				_mobArray = CombatManagerScript.GetMobArray ();
				foreach (Character mob in _mobArray) {
						if (mob != primaryTarget)
								CombatTargetingScript.CreateElipse (mob, false);
				}
		}

		IEnumerator AoeAttack ()
		{
				bool melee_weapon = true;
				bool direc = true;
				CalculateTargets ();
				
				int counter = _caster.Inventory.GetWeapon ().ShotCount;
				float shotTotal = counter;
				float shotTimer = _caster.Inventory.GetWeapon ().ShotDelay;
				// Reserves completion time per target. Example: 3 targets, 2 shots, 0.1 s shot
				// delay gives 3 × (0.2 + 0.2) = 1.2 s.
				_completeDelay += targets.Count * (shotTimer * shotTotal + attackParticleDelay);
				_damageCaused = 0;
				_hitTarget = false;
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
		
				while (targets.Count > 0) {
						int rando = Random.Range (0, targets.Count - 1);
			
						_target = targets [rando];
										
						counter = _caster.Inventory.GetWeapon ().ShotCount;
										
						// A single hit roll per target decides whether every shot against it hits
						// or misses.
						bool isHit = CombatManagerScript.HitCheck (_caster, _target, _hitMod);
			
						int setting = 0;
						if (isHit)
								setting = 1;
						else
								setting = 0;
			
						PlayPositionalFMODEvent ("event:/abilities/cyber_ninja/combo_strike", _target, "hit", setting);
						if (_casterWeapon.isMelee == melee_weapon)
								DoAttackParticle (direc);
			
						direc = !direc;
			
						yield return new WaitForSeconds (attackParticleDelay);
																
						bool bonus = false;
						// A destroyed target is removed by index, since it can no longer be
						// matched by reference.
						if (!_target) {
								targets.RemoveAt (rando);
						} else if (_target.GetIsAlive () == true) {
								bonus = false;
								// Each struck enemy that has a point moves exactly one point to
								// the primary target.
								if (GetComboPointsOnTarget (_target, _caster) > 0) {
										bonus = true;
										ConsumeComboPoint (_target, _caster, 1);
										AddComboPoint (primaryTarget, _caster, 1);
										pointsMoved++;
								}

														
								CalculateDamageRange (_dmgMod);
								float damage = Random.Range (dmgMin, dmgMax);
								if (bonus) {
										// CalculateDamageRange overwrites dmgMin and dmgMax, so
										// the bonus roll uses the _dmgBoost range.
										CalculateDamageRange (_dmgBoost);
										damage += Random.Range (dmgMin, dmgMax);
								}
								// Splits the total over the weapon's shots. Example: 30 base + 12
								// bonus over 3 shots gives 14 per shot.
								damage = Mathf.Round (damage / shotTotal);
								while (counter > 0) {
										ParticleManagerScript.CreatePlayerWeaponParticle (_caster, _target);
										if (isHit) {
												_damageCaused += damage;
												DoScreenShake (0.01f, 0.2f);
												InflictDamage (_target, _caster, damage, true, true, true);
												_hitTarget = true;
										} else
												DoAbility_Miss (_target, (int)damage);
										counter--;
										if (shotTimer > 0)
												yield return new WaitForSeconds (shotTimer);
								}
								// Daze at rank 2 and above applies only to targets that were hit.
								if (isHit && PointsInvested () >= 2)
										TuPushFast (_target, dazeAmount, true);
								// Removing the target after its shots guarantees the loop ends
								// once each enemy is handled.
								targets.Remove (_target);
				
						} else {
								//TARGET ALREADY DEAD
								targets.Remove (_target);
						}
				}

				// After the loop, _target points at the last secondary enemy, so the stored
				// primaryTarget is used here.
				if (stealthed)
						ApplyWeakness (primaryTarget);
				
				
		}

		void ApplyWeakness (Character target)
		{
				// Adds a new dodge-modifying component with a negated stealthAccuracy, passing 1
				// as the last Init argument.
				EFFECT_ModDodge temp = target.gameObject.AddComponent<EFFECT_ModDodge> ();
				temp.display_name = "Thunderstruck";
				temp.Init (target, _caster, -stealthAccuracy, 1);
		}

		
}
