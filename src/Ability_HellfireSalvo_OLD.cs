/*
 * Implements a rocket-salvo ability. SetLeveledStats turns invested points into strike counts and
 * damage multipliers, and the text and tooltip methods show those values. Execute gives every
 * enemy a random rocket quota, then fires the rockets one at a time at random enemies that still
 * have rockets left; each hit also rolls splash damage on the slot neighbours. _target is set by
 * Execute and then read by DoAttackParticle and CalculateSecondaryTargets, so those two must run
 * only after it has been assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_HellfireSalvo_OLD : Ability {

	/// <summary>
	/// Rockets still to fire, summed over all targets; the firing loop in Execute stops when this
	/// reaches zero.
	/// </summary>
	int strikeTotal;
	private int _strikeMin;
	private int _strikeMin_base;
	private int _strikeMin_perPoint;
	private int _strikeMax;
	private int _strikeMax_base;
	private int _strikeMax_perPoint;
	private float _dmgMod_base;
	private float _dmgMod_perPoint;
	private float _adjacentDamage;
	private float _adjacentDamage_base;
	private float _adjacentDamage_perPoint;

	private HellfireTarget[] TargeterArray;
	public Character[] mobs;
	private Character target_center;
	private Character target_left;
	private Character target_right;

	/// <summary>
	/// Fields that are not assigned here stay at 0. This includes the damage and splash base
	/// values, so those two scale only with points.
	/// </summary>
	public Ability_HellfireSalvo_OLD()
	{
		_strikeMin_base = 1;

		_strikeMin_perPoint = 1;

		_strikeMax_base = 1;

		_strikeMax_perPoint = 2;

		_dmgMod_perPoint = 0.16f;

		_adjacentDamage_perPoint = 0.04f;
	}
	public override void DoMinorShake() {
		DoScreenShake(0.02f,1);
	}
	//Subclcasses should override initialize
	public override void Init(){
		_name = "Hellfire Salvo";
		_icon = "ExplosiveAttacks";
		_tuMod = 3f;
		_dmgMod = 0;//no flat damage mod for this ability (it has leveled base stats instead)
		_cooldown = 0;//This ability has no cooldown
		SetLeveledStats(PointsInvested());//Set stats
	}

	/// <summary>
	/// Zero points is treated like one point. For example, 3 points gives 1+3=4 to 1+6=7 strikes,
	/// 0.48 damage and 0.12 splash. Values above 5, or negative ones, are logged and leave the
	/// previous stats unchanged.
	/// </summary>
	public override void SetLeveledStats(int points) {
		switch(points) {
			case 0:
				_strikeMin = _strikeMin_base + (_strikeMin_perPoint * 1);
				_strikeMax = _strikeMax_base + (_strikeMax_perPoint * 1);
				_dmgMod = _dmgMod_base + (_dmgMod_perPoint * 1);
				_adjacentDamage = _adjacentDamage_base + (_adjacentDamage_perPoint * 1);
				break;
			case 1: case 2: case 3: case 4: case 5:
				_strikeMin = _strikeMin_base + (_strikeMin_perPoint * points);
				_strikeMax = _strikeMax_base + (_strikeMax_perPoint * points);
				_dmgMod = _dmgMod_base + (_dmgMod_perPoint * points);
				_adjacentDamage = _adjacentDamage_base + (_adjacentDamage_perPoint * points);
				break;
			default:
				Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
				break;
		}
	}

	public override string GetDescriptiveText(){
		string str = string.Empty;
		
		str += "Fire a salvo of mini-rockets at all enemies, striking each " + _strikeMin + " to " + _strikeMax + " times ";
		str += "for " + Mathf.Round(_dmgMod * 100) + "% weapon damage. ";
		str += "When a rocket strikes an enemy, adjacent enemies are also damaged ";
		str += "for " + Mathf.Round(_adjacentDamage * 100) + "% weapon damage. ";
		str += "Damage caused by " + _name + " ignores Armor. ";

		_descriptionLineCount = 6;
		return str;
	}
	public override string GetMenuText(){
		string str = string.Empty;
		
		str += "Fire a salvo of mini-rockets at all enemies, striking each " + _strikeMin + " to " + _strikeMax + " times ";
		str += "for " + Mathf.Round(_dmgMod * 100) + "% weapon damage. ";
		str += "When a rocket strikes an enemy, adjacent enemies are also damaged ";
		str += "for " + Mathf.Round(_adjacentDamage * 100) + "% weapon damage. ";
		str += "Damage caused by " + _name + " ignores Armor. \n";

		return str;
	}
	public override string GetMenuText_NextLevel(){
		string str = string.Empty;
		// Wraps each level-dependent value between lC and lCe. The fixed wording is the same as
		// GetMenuText.
		str += "Fire a salvo of mini-rockets at all enemies, striking each " + lC + _strikeMin + lCe + " to " + lC + _strikeMax + lCe + " times ";
		str += "for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. ";
		str += "When a rocket strikes an enemy, adjacent enemies are also damaged ";
		str += "for " + lC + Mathf.Round(_adjacentDamage * 100) + "%" + lCe + " weapon damage. ";
		str += "Damage caused by " + _name + " ignores Armor. ";
		return str;
	}
	public override int GetTuCost(){
		// Divides the weapon cost by 5, scales it by _tuMod and rounds, then multiplies by 5 again
		// so the cost is a multiple of 5 before _casterTuMod is added. For example, TUCost 20 with
		// _tuMod 3 gives 4*3=12, then 60.
		var tuCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		return tuCost;
	}
	public override int GetTooltip(FloatingTooltipController tooltip) {
		var g = this;
		var tuCost = -1;

		tuCost = GetTuCost();
		//Apply weapon and damage stats
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		if (_casterDmgMod != 0){
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		hC = GetHitChance();
		var hitString = GetHitString(hC);
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax) + " per rocket";
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Fire " + _strikeMin + " to " + _strikeMax + " rockets at each target. Weak vs Shields. Damage ignores Armor.";
		

		tooltipCreated = tooltip;

		// Marks every mob as targeted, because the salvo hits all enemies rather than one chosen
		// target.
		g.CalculateTargets();

		return tuCost;
	}
	private void CalculateTargets(){
		CombatTargetingScript.ClearElipseArray();
		mobs = CombatManagerScript.GetMobArray();
		foreach(Character mob in mobs) CombatTargetingScript.CreateElipse(mob, false);
	}
	public override IEnumerator Execute() {
		mobs = CombatManagerScript.GetMobArray();
		// One entry per mob holds that mob's remaining rocket quota.
		TargeterArray = new HellfireTarget[mobs.Length];

		var i = 0;
		float dmg = 0;

		strikeTotal = 0;
		foreach (Character target in mobs){
			TargeterArray[i] = new HellfireTarget();
			TargeterArray[i].Target = target;
			// The integer Random.Range excludes its upper bound, so the +1 makes _strikeMax
			// reachable.
			TargeterArray[i].Rockets = Random.Range(_strikeMin, _strikeMax + 1);
			strikeTotal = strikeTotal + TargeterArray[i].Rockets;
			i++;
		}
		var randomInt = Random.Range(0, TargeterArray.Length);

		_target = TargeterArray[randomInt].Target;
		
		while (strikeTotal > 0){
			randomInt = Random.Range(0, TargeterArray.Length);
			_target = TargeterArray[randomInt].Target;
			//Skip this target if it has been hit this many times
			while (TargeterArray[randomInt].Rockets == 0) {
				randomInt = Random.Range(0, TargeterArray.Length);
				_target = TargeterArray[randomInt].Target;
			}
			// Both counters drop together, so strikeTotal always equals the sum of the remaining
			// quotas.
			TargeterArray[randomInt].Rockets = TargeterArray[randomInt].Rockets - 1;
			strikeTotal = strikeTotal - 1;

			// The rocket visual runs on its own coroutine. The short wait lets it start before the
			// hit is resolved.
			StartCoroutine(DoAttackParticle(new Vector3(0, 0.1f, 0)));

			yield return new WaitForSeconds(0.1f);
			//Calculate hit
			if (CombatManagerScript.HitCheck(_caster, _target, _hitMod) == true) {
				//Effects
				DoMinorShake();
				PlaySound("event:/abilities/soldier/hellfire_xpl");
				//Apply weapon and damage stats
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				// The damage roll uses the float Random.Range and ignores the target's armor. The
				// splash hits below reroll their own base damage and scale it by _adjacentDamage
				// instead of _dmgMod.
				dmg = Random.Range(dmgMin, dmgMax);
				dmg *= _dmgMod;
				dmg += dmg * _casterDmgMod;
				InflictDamage(_target, _caster, dmg, true, false, true);
				//For adjacent enemies take damage
				CalculateSecondaryTargets();
				if (target_left != null && CombatManagerScript.HitCheck(_caster, target_left, _hitMod) == true) {
					dmg = Random.Range(dmgMin, dmgMax);
					dmg *= _adjacentDamage;
					dmg += dmg * _casterDmgMod;
					InflictDamage(target_left, _caster, dmg, true, false, true);
				}
				if (target_right != null && CombatManagerScript.HitCheck(_caster, target_right, _hitMod) == true) {
					dmg = Random.Range(dmgMin, dmgMax);
					dmg *= _adjacentDamage;
					dmg += dmg * _casterDmgMod;
					InflictDamage(target_right, _caster, dmg, true, false, true);
				}
			}
			//Miss
			else {
				// dmg still holds the last hit's value, or 0 if nothing has hit yet.
				DoAbility_Miss(_target, (int)dmg);
			}
			yield return new WaitForSeconds(0.01f);
		}
		// Pauses before Complete so the last rockets and effects can finish.
		yield return new WaitForSeconds(1);
		
		//Wrap-up any last effects here
		Complete(0.1f);
	}
	public override IEnumerator DoAttackParticle(Vector3 startPos) {
		GameObject particle = (GameObject) Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/Hellfire/HellfireRocket"), new Vector3(0,0,0), Quaternion.identity);
		var particleScript = particle.GetComponent<BoltControl>();
		
			
		particleScript.startPos += new Vector3(0.1f, 0.1f, 0);
			
		var setting = 0;
		// With a 50% chance the start x is mirrored, and setting passes that side to the FMOD
		// event so the sound matches the launch side.
		if (Random.Range(0, 100) < 50){
			particleScript.startPos.x = -particleScript.startPos.x;
			setting = 1;
		}
		else setting = 0;
		
		PlayPositionalFMODEvent("event:/abilities/soldier/hellfire_atk", _target, "side", setting);

		particleScript.speedMod = 3;
		particleScript.Movement = BoltControl.MovementType.Linear;	
		particleScript.targetPos = _target.myHitFx.transform.position;
		// A small random offset around the target's hit point spreads out where the rockets land.
		particleScript.targetPos += new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f));
		particleScript.myTrail.startWidth = 0.1f;
		particleScript.myTrail.endWidth = 0;
		particleScript.explosionCount = 1;		
		
		// Waits one frame after configuring the rocket before setting go.
		yield return null;
		particleScript.go = true;
	}
	/// <summary>
	/// Looks up the neighbours of _target from the slots filled by UpdateMobSlots. Slots 3 and 4
	/// have only one neighbour, and any other slot id leaves both sides null. For example, a target
	/// in slot 1 gives m3 on the right and m0 on the left.
	/// </summary>
	void CalculateSecondaryTargets(){
		UpdateMobSlots();
		var currentSlotId = _target.GetSlotId();
		target_center = _target;
		target_left = null;
		target_right = null;
		switch(currentSlotId) {
			case 0:
				target_right = m1;
				target_left = m2;
				break;
			case 1:
				target_right = m3;
				target_left = m0;
				break;
			case 2:
				target_right = m0;
				target_left = m4;
				break;
			case 3:
				target_left = m1;
				break;
			case 4:
				target_right = m2;
				break;
		}
	}
}

/// <summary>
/// Per-target record pairing a character with the rockets still owed to it during one Execute.
/// </summary>
[System.Serializable]
public class HellfireTarget : MonoBehaviour {

	public Character Target;
	public int Rockets;	
}
