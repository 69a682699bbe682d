/*
 * Defines a passive ability whose per-rank numbers are copied onto a PASSIVE_VoidShell component
 * on the owner's GameObject, which is found or added on demand. Init sets the flags and calls
 * SetLeveledStats with the invested points, which fills the rank table and then pushes it through
 * UpdatePassive. The text methods read the same fields, so they show whichever rank was last
 * applied. ReflectDamage and CorruptTarget hold the on-absorb effects.
 */
using UnityEngine;

[System.Serializable]
public class Ability_VoidShell : Ability
{
	private PASSIVE_VoidShell _passiveEffect;
	
	private float _triggerChance;
	private float _shellAmount;
	private int _stackMax;
	private float _reflectMod = 0.05f;
	private int corruptChance = 30;

	public override void Init()
	{
		_name = "Void Shell";
		IsPassive = true;
		DealsDamage = false;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			// Points 0 and 1 share the rank-one values. A count above 3 matches no case, so the
			// fields keep their previous values before being pushed.
			case 0:
			case 1:
			{
				_triggerChance = 1f;
				_shellAmount = 0.03f;
				_stackMax = 3;
					DealsDamage = false;
				break;
			}

			case 2:
			{
				_triggerChance = 2f;
				_shellAmount = 0.04f;
				_stackMax = 6;
					DealsDamage = false;
				break;
			}

			case 3:
			{
				_triggerChance = 3f;
				_shellAmount = 0.05f;
				_stackMax = 10;
					DealsDamage = true;
				break;
			}
		}

		// Pushes the new numbers to the component on every level change.
		UpdatePassive();
	}

	public override void UpdatePassive()
	{
		if(_owner == null)
		{
			Debug.LogError("Owner is null!");
			return;
		}
		else if(_passiveEffect == null)
		{
			// An existing component is reused before one is added, so repeated calls don't attach
			// duplicates.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_VoidShell>();
			if(_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_VoidShell>();
		}
		
		// Passive Stuff
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect._triggerChance = _triggerChance;
		_passiveEffect._shellAmount = _shellAmount;
		_passiveEffect._stackMax = _stackMax;
		
		// Below rank 3 the component's own reflect value is left untouched.
		if(PointsInvested() >= 3)
			_passiveEffect._reflectMod = _reflectMod;


		_passiveEffect.reference = this;
	}

	
	public override string GetDescriptiveText()
	{
		string desc = string.Empty;
		desc += "When attacked, there is a " + lC + _triggerChance + "%" + lCe + " chance for each point of stored " + voidWord + " to gain " + _name + ", ";
		// _shellAmount is a fraction, so for example 0.04 * 100 rounds to "4%".
		desc += "reducing all damage taken " + lC + Mathf.Round(_shellAmount * 100) + "%" + lCe + " until your next turn.\n";
		desc += _name + " stacks up to " + lC + _stackMax + lCe + " times.";

		if(PointsInvested() >= 2)
		{
			desc += "\n\nOn absorbing damage, ";
			if(PointsInvested() >= 3)
				desc += "deal " + lC + Mathf.Round(_reflectMod*100) + "%" + lCe + " weapon damage to the attacker for each stack of " + _name + " and ";
			desc += lC + corruptChance + "%" + lCe + " chance to Corrupt the attacker, converting buffs into damaging debuffs.";
		}
		
		return desc;
	}


	
	public override string GetMenuText()
	{
		string desc = GetDescriptiveText ();
		
		// With 0 points both rank previews are appended. With 1 point only the rank-three preview
		// is appended.
		if(PointsInvested() < 1)
			desc += "\n" + _rankTwoTextPreview + lG + "On absorb, " + corruptChance + "% chance to Corrupt the attacker, converting buffs into damaging debuffs." + lCe;
		if(PointsInvested() < 2)
			desc += "\n" + _rankThreeTextPreview + lG + "On absorb, deal " + Mathf.Round(_reflectMod*100) + "% weapon damage to the attacker for each stack of " + _name + "." + lCe;
		
		return desc;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string desc = string.Empty;
		desc += lC + _triggerChance + "%" + lCe + " chance for each point of energy and ";
		desc += "reduce damage taken " + lC + Mathf.Round(_shellAmount * 100) + "%" + lCe + ". ";
		desc += "Stacks to " + lC + _stackMax + lCe + ".";

		if(PointsInvested() == 1)
			desc += "\n" + _rankTwoText + lC + "On absorb, " + corruptChance + "% chance to Corrupt the attacker, converting buffs into damaging debuffs." + lCe;
		if(PointsInvested() == 2)
			desc += "\n" + _rankThreeText + lC + "On absorb, deal " + Mathf.Round(_reflectMod*100) + "% weapon damage to the attacker for each stack of " + _name + "." + lCe;

		return desc;
	}


	//        ATTACKS
	public virtual void CorruptTarget(Character t, Character c)
	{
		// The integer Random.Range excludes its upper bound, so rolls run from 1 to 100. With
		// corruptChance 30, rolls 1–30 corrupt, which is a 30% chance.
		if (Random.Range(1,101) <= corruptChance)
			ApplyCorrupt(t, c);
	}

	public virtual void ReflectDamage(Character c, Character t, int stack)
	{
		// Both characters must be present and alive before any damage is rolled.
		if(!(c && t))
			return;
		if(!c.GetIsAlive() || !t.GetIsAlive())
			return;
		SetCasterAndTarget(c, t);
		// The damage multiplier grows with stacks: 3 stacks give 0.05 * 3 = 0.15 weapon damage.
		CalculateDamageRange(_reflectMod*stack);
		float _dmg = Random.Range(dmgMin, dmgMax);
		// A reflect that lands or misses always reports at least 1 damage.
		if (_dmg < 1)
			_dmg = 1;
		if (CombatManagerScript.HitCheck(_caster, t, _hitMod))
			InflictDamage(t, _caster, _dmg, true, true,true);	
		else
			DoAbility_Miss(t, (int)_dmg);
	}
}
