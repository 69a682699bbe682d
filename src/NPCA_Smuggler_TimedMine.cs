/*
 * Mob detonation ability. SetAndGetTarget removes _caster from the living battle icons, sorts the
 * rest with BI_Sort and targets the first. Execute spawns the explosion at the target's hit point,
 * then either gibs the target outright or makes a hit check for damage. Both paths report the hit
 * to reference. Execute does all its work at once and returns an empty enumerator, so a caller
 * waiting on it sees no delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class NPCA_Smuggler_TimedMine : MobAbility_Combat
{
	public Character caster;
	public float damage;
	
	public Ability_TimedMine reference;
	
	public GameObject explosion;
	
	public int gibChance;
	
	public override void Start () { _abilityName = "Detonate"; }
	
	public virtual void PlayAttackSound (Character t) { PlaySound ("event:/abilities/smuggler/timed_trap_hop_xpl", t); }
	
	public virtual Character SetAndGetTarget ()
	{
		SM_Init ();
		
		List<BattleIcon> battleIconList = new List<BattleIcon> (CombatManagerScript.BI_GetBattleIcons_Living().Cast<BattleIcon>());
		for (int i = 0; i < battleIconList.Count; i++)
		{
			Character c = battleIconList[i].character;
			if (c == _caster)
			{
				battleIconList.RemoveAt (i);
				break;
			}
		}
		BattleIcon[] battleIcons = battleIconList.ToArray ();
		BattleIcon[] battleIconsSorted = CombatManagerScript.BI_Sort (battleIcons);
		
		_target = battleIconsSorted[0].character;
		
		return _target;
	}
	
	private bool GibCheck (Character target, int chance)
	{
		if (chance <= 0) return false;
		// Range(1, 101) gives 1 to 100, so a chance of 100 always passes the roll. Even then, the
		// target must be a living, non-boss mob with no Elite or Rare effect.
		int rand = UnityEngine.Random.Range (1, 101);
		if (rand <= chance)
		{
			if (!target) return false;
			if (!target.GetIsAlive()) return false;
			
			if (!target.GetIsMob()) return false;
			if (target.GetIsBoss()) return false;
			
			EFFECT_Elite elite = target.gameObject.GetComponent<EFFECT_Elite> ();
			if (elite) return false;
			EFFECT_Rare rare = target.gameObject.GetComponent<EFFECT_Rare> ();
			if (rare) return false;
			
			Debug.Log ("Deathblow on " + target.GetName() + "!!!");
			target.SetDamageSource ("Gibbed");
			target.lastAttacker = caster;
			target.DoDeath();
			
			// Uses this._target; from Execute this is the same character that was just gibbed.
			if (reference) reference.HitTarget (this._target);
			
			return true;
		}
		return false;
	}

	public override IEnumerator Execute()
	{
		// spawn explosion particle effect
		if (_target)
		{
			// Parented to the target so the explosion moves with it, then moved to the myHitFx
			// position.
			GameObject _aoeGO = Instantiate (explosion, new Vector3 (0,0,0), Quaternion.identity);
			_aoeGO.transform.parent = _target.transform;
			_aoeGO.transform.position = _target.myHitFx.transform.position;
			
			// insta gib if chance
			if (GibCheck (_target, gibChance)) return Enumerable.Empty<object>().GetEnumerator();
		
			// check damage
			if (CombatManagerScript.HitCheck (caster, _target) == true) // true is full hit on target, not half mitigation, false is miss
			{
				InflictDamage (_target, null, damage);
				if (reference) reference.HitTarget (_target); // ability reference delegate thing
			}
			else
				CombatManagerScript.CreatePopUpMessageFloating (_target, "MISS");
		}
		return Enumerable.Empty<object>().GetEnumerator();
	}
}
