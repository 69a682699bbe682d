/*
 * Runs a passive melee counter-attack: Init names the ability, then SetLeveledStats picks per-rank
 * values and pushes them to a PASSIVE_Ambush component on the owner, created on first use. When
 * Retaliate runs, DoAttackParticle must run before the damage step, because it makes the hit roll
 * that sets _hitTarget, spawns the gendered particle and plays the sound. Retaliate then waits,
 * checks the target again, scales weapon damage and, from rank 2, takes Time Units from the
 * caster. The text methods build the tooltip and menu strings from the same fields.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Ambush : Ability
{
	private PASSIVE_Ambush _passiveEffect;

	//logic
	private int triggerCount = 1;
	private int _bonusChance = 50;
	private float _bonusDmg = 0.25f;
	private float critBoost = 0.05f;
	/// <summary>
	/// Flipped on every Retaliate, so strikes alternate sides in both the sound's "side" parameter
	/// and the particle direction.
	/// </summary>
	public bool direc = true;

	public GameObject particleMale;
	public GameObject particleFemale;
	private int ambushTu = 10;

	public override void Init()
	{
		_name = "Ambush";
		IsPassive = true;

		_useCasterWeapon = true;
		_useReqMetText = "Requires Melee Weapon";

		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points) //use this to upgrade the ability, called from itemdata on ascend
	{		
		// Ranks 0 and 1 share values. Rank 3, for example, gives 5 triggers per turn, 30% weapon
		// damage, a 15% crit boost and a 15 TU cost.
		if(points == 0 || points == 1)
		{
			triggerCount = 3;
			_bonusDmg = 0.2f;	
			ambushTu = 10;
			critBoost = 0.05f;
		}
		else if(points == 2)
		{
			triggerCount = 4;
			_bonusDmg = 0.25f;
			ambushTu = 10;
			critBoost = 0.1f;
		}
		else if(points == 3)
		{
			triggerCount = 5;
			_bonusDmg = 0.3f;
			ambushTu = 15;
			critBoost = 0.15f;
		}
		
		// Runs after the values change so the passive component's triggerCount matches the new
		// rank.
		UpdatePassive();
	}

	public override void UpdatePassive()
	{
		// With a null owner this only logs; an effect cached earlier would still be updated below.
		if(_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if(_passiveEffect == null)
		{
			// Reuses an existing component before adding one, so repeated calls leave a single
			// PASSIVE_Ambush on the owner.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Ambush>();
			if(_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Ambush>();
		}
		
		if(_passiveEffect == null)
			return;
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.reference = this;
		
		_passiveEffect.triggerCount = triggerCount;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;

		// Fractions become whole percents, e.g. 0.2 becomes 20%; lC and lCe wrap the highlighted
		// value.
		text += "When an ally dodges, deal " + lC + Mathf.Round(_bonusDmg * 100) + "%" + lCe +" weapon damage ";
		text += "and add 1 Combo Point to the attacker. If the target is " + blindWordAlt + " the crit chance is boosted "+ lC + (Mathf.Round(critBoost * 100)) + "%" + lCe +".\n";
		
		if(PointsInvested() >= 2)
			text += "\nWhen triggered, reduce your Time Units by " + lC + ambushTu + lCe +".";

		text += "\n" + _name + " can trigger " + lC + triggerCount + lCe + " times per turn.";

		if(PointsInvested() >= 3)
			text += "\n\n" + setupText;

		return text;
	}

	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "When triggered, reduce your Time Units by " + ambushTu + "." + lCe;
		
		if(PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + setupTextPreview + lCe;
		
		return text;
	}

	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		
		text += "Deals " + lC + Mathf.Round(_bonusDmg * 100) + "%" + lCe +" weapon damage and "
			+ lC + (Mathf.Round(critBoost * 100)) + "%" + lCe + " if the target is "+ blindWordAlt + ". ";
		text += "Can trigger " + lC + triggerCount + lCe + " times per turn. ";

		if(PointsInvested() >= 2)
			text += "When triggered, reduce your Time Units by " + lC + ambushTu + lCe + ".";
		
		// Exactly one rank below the next unlock, the text shows what that next rank adds.
		if(PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "When triggered, reduce your Time Units by " + ambushTu + "." + lCe;
		
		if(PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + setupText + lCe;

		return text;
	}

	public virtual IEnumerator Retaliate(Character caster, Character target)
	{
		if(!caster)
			yield break;
		if(!caster.GetIsAlive())
			yield break;

		SetCasterAndTarget(caster, target);

		//particle call fmod event
		DoAttackParticle();

		// Toggled after DoAttackParticle, so the next strike plays from the opposite side.
		direc = !direc;

		//wait until effect..
		yield return new WaitForSeconds(0.6f);

		// The target can die or be removed during the 0.6 s wait.
		if(!_target)
			yield break;
		if(!_target.GetIsAlive())
			yield break;

		// Reset on each strike so an earlier blinded target's boost does not carry over.
		_critChanceMod = 0;
		if(HasBlind(_target))
			_critChanceMod = critBoost;
	
		//damage
		float damage = UnityEngine.Random.Range(_casterWeapon.DamageMin, _casterWeapon.DamageMax);
		// Example: a roll of 16 times 0.2 gives 3.2, and a _casterDmgMod of 0.5 raises it to 4.8.
		damage *= _bonusDmg;
		damage += damage * _casterDmgMod;

		// _hitTarget was set by the hit check in DoAttackParticle before the wait.
		if(_hitTarget)
		{
			DoChromaEffect();
			_target.IgnoreAttackerNotify = true;
			InflictDamage(_target, _caster, damage, true, true, true);
		}

		if(PointsInvested() >= 2 && _caster != null && _caster.GetIsAlive())
		{
			//truncate tu
			int tuAfter = _caster.GetTu();
			tuAfter -= ambushTu;
			// The value is floored at 5, e.g. 12 TU minus 10 would be 2 but becomes 5.
			if(tuAfter < 5)
				tuAfter = 5;

			_caster.SetTu(tuAfter);
		}
	}

	public override void DoAttackParticle()
	{
		//get the gender (male / female particle emitter?
		string gender = (_caster as PlayerCharacter).Gender;

		GameObject spawn = null;
		if(gender == "Male")
			spawn = Instantiate(particleMale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		else
			spawn = Instantiate(particleFemale, _target.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);

		if(!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();
		
		if(spawn)
			CombatManagerScript.AddToBattleBox(spawn);
		
		Ninja_ComboStrikeScript particle = spawn.GetComponent<Ninja_ComboStrikeScript>();

		// The hit is rolled here so the sound's "hit" parameter matches the outcome Retaliate
		// later applies.
		_hitTarget = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		int hitBool = 0;
		if(_hitTarget)
			hitBool = 1;
		else
			hitBool = 0;

		if(direc)
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 0, "hit", hitBool); //left to right
		else
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/combo_strike", null, "side", 1, "hit", hitBool); //right to left

		// The particle starts only once it knows which way to sweep.
		if(particle)
		{
			particle.direc = direc;
			particle.go = true;
		}
	}


}
