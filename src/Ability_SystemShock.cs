/*
 * Implements a passive ability that, when System Shock triggers, deals weapon-scaled damage to a
 * target and pushes its Time Units, and builds the ability's text. UpdatePassive copies the rank
 * settings from SetLeveledStats onto a PASSIVE_SystemShock component on the owner, which is found
 * or added once and then cached. SystemShockOn is the entry point that receives that passive: it
 * reloads the rank from the component, reinitialises, and runs Execute against the target. Execute
 * is not an iterator, so its work happens immediately when called, and it returns an empty
 * enumerator.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_SystemShock : Ability
{
	private PASSIVE_SystemShock _passiveEffect;
	private int _dazeMod;
	private int _stackMax = 10;
	private int _stunAmount = 50;
	private int hackuracy = 1;
	private int hackuracyDuration = 2;
	
	public GameObject shockImpactPrefab;
	
	public override void Init()
	{
		_name = "System Shock ";
		_dmgMod = 0;
		IsPassive = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Higher ranks need fewer stacks and hit harder: points 0 and 1 use 20 stacks, 50 daze and
	/// 100% damage, while three points use 10 stacks, 100 daze, 150% damage and 3% Hackuracy for 5
	/// turns. Every path ends in UpdatePassive, so the component receives the new values.
	/// </summary>
	public override void SetLeveledStats (int points)
	{
		switch (points)
		{
			case 0 :
				_dazeMod = 50;
				_dmgMod = 1.0f;
			
				_stackMax = 20;
			
				hackuracy = 1;
				hackuracyDuration = 2;
				break;
			
			case 1 :
				_dazeMod = 50;
				_dmgMod = 1.0f;
			
				_stackMax = 20;
			
				hackuracy = 1;
				hackuracyDuration = 2;
				break;
			
			case 2 :
				_dazeMod = 75;
				_dmgMod = 1.25f;
			
				_stackMax = 15;
			
				hackuracy = 2;
				hackuracyDuration = 3;
				break;
			
			case 3 :
				_dazeMod = 100;
				_dmgMod = 1.5f;
			
				_stackMax = 10;
			
				hackuracy = 3;
				hackuracyDuration = 5;
				break;
		}
		
		UpdatePassive();
	}
	
	public override void UpdatePassive()
	{
		// When _owner is null, only the error is logged. The assignments below still run on
		// _passiveEffect when one is already cached.
		if (_owner == null) Debug.LogError("Owner is null!");
		
		else if (_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_SystemShock>();
			if (_passiveEffect == null) _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_SystemShock>();
		}
		
		// This return is reached with no component when the owner was null and nothing had been
		// cached before.
		if (_passiveEffect == null) return;
		
		// The level stored here is what SystemShockOn later reads back through
		// passive.abilityLevel.
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.reference = this;
		_passiveEffect.stackMax = _stackMax;

		_passiveEffect.hackuracy = hackuracy;
		_passiveEffect.duration = hackuracyDuration;
	}
	
	public override string GetDescriptiveText()
	{
		string newDescriptiveText = string.Empty;
		
		newDescriptiveText += "Damage by Strike or Shoot applies System Shock.\n";
		newDescriptiveText += "When System Shock reaches " + lC + Mathf.Round(_stackMax) + lCe + " stacks it will deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		newDescriptiveText += "and " + dazeWord + " for " + lC + _dazeMod + lCe + " Time Units";
		
		if (PointsInvested() >= 2) newDescriptiveText += " and " + shockWord + ", reducing Energy resistance " + lC + Mathf.Round(shockAmount * 100) + "%" + lCe + " for " + shockDuration + " turns. "; 
		else newDescriptiveText += ". ";
		
		if (PointsInvested() >= 3 ) newDescriptiveText += "Critical hits add two stacks. ";
		
		newDescriptiveText += "\n\n<color=#feaf35>Hackuracy</color> : Gain " + lC + hackuracy + "%" + lCe + " hit chance for each attack made by Strike or Shoot. " + lC + hackuracyDuration + lCe + " turn duration.";
		
		return newDescriptiveText;
	}

	public override string GetMenuText()
	{
		string info = GetDescriptiveText();
		
		info += "\n";
		
		info += dazeText;
		
		if (PointsInvested() < 1 ) info += "\n" + _rankTwoTextPreview + lG + "At " + Mathf.Round(_stackMax) + " stacks, " +
		"Shock the target, reducing Energy resistance " + Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns. " + lCe;
		if (PointsInvested() < 2 ) info += "\n" + _rankThreeTextPreview + lG + "Critical hits add two stacks." + lCe;

		return info;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string info = string.Empty;
		
		info += "At " + lC + Mathf.Round(_stackMax) + lCe + " stacks deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
		info += "and " + dazeWord + " for " + lC + _dazeMod + lCe + " Time Units. ";
		
		info += "\n\n<color=#feaf35>Hackuracy</color> : Gain " + lC + hackuracy + "%" + lCe + " hit chance for " + lC + hackuracyDuration + lCe + " turns.";
		
		if (PointsInvested() == 1 ) info += "\n" + _rankTwoText + lC + "Shock the target, reducing Energy resistance " + Mathf.Round(shockAmount * 100) + "% for " + shockDuration + " turns. " + lCe;
		if (PointsInvested() == 2 ) info += "\n" + _rankThreeText + lC + "Critical hits add two stacks. " + lCe;
		
		return info;
	}
	
	public virtual void SystemShockOn( Character target , Character caster , PASSIVE_SystemShock passive )
	{
		if( target == null ) return;
		if( caster == null ) return;
		if( !target.GetIsAlive()) return;
		if( !caster.GetIsAlive()) return;
		
		// The rank comes from the passive, and Init re-runs SetLeveledStats, so damage and daze
		// match that rank before Execute runs.
		SetPointsInvested( passive.abilityLevel );
		Init();
		Execute(caster, target);
	}
	
	public override int GetDazeAmount()
	{
		// Uses the same rounding scheme as a TU cost: a weapon TUCost of 40 with _dazeMod 50 gives
		// 8 * 50 = 400, times 5 = 2000, and the result is at least 5. Execute pushes by _dazeMod
		// directly rather than through this method.
		int thisDazeAmount = (int)( Mathf.Round( _casterWeapon.TUCost / 5 * _dazeMod)* 5 );
		if ( thisDazeAmount < 5 ) thisDazeAmount = 5;
		
		return thisDazeAmount;
	}
	
	public override IEnumerator Execute()
	{
		if( _target != null )
		{
			// A dead target gets no damage, sound or effect.
			if ( !_target.GetIsAlive() ) return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
			
				dmgMin = _casterWeapon.DamageMin;
				dmgMax = _casterWeapon.DamageMax;
				dmgMin *= _dmgMod;
				dmgMax *= _dmgMod;
				
				// Example: a 10 to 20 weapon at _dmgMod 1.25 gives 12.5 to 25, and a caster
				// modifier of 0.2 raises that to 15 to 30.
				if (_casterDmgMod != 0 ) 
				{
					dmgMin += (dmgMin * _casterDmgMod);
					dmgMax += (dmgMax * _casterDmgMod);
				}
			
			PlaySound("event:/abilities/hacker/system_shock", _target);
			
			float damage = Random.Range( dmgMin, dmgMax);
			
			GameObject thisShockImpact = Instantiate(shockImpactPrefab, _target.myHitFx.transform.position, Quaternion.identity);
			
			// The target's Time Units are pushed before the damage lands, and the
			// Energy-resistance shock is added only from two invested points.
			TuPush( _target , _dazeMod );
			InflictDamage(_target, _caster , damage, true, true, true);
			if( PointsInvested() >= 2) ApplyShock( _target , _caster );
		}
		
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Forwards to the three-argument overload, with this ability's caster as the source.
	/// </summary>
	public override void ApplyStun( Character target , int amount)
	{
			ApplyStun( target , _caster , amount);
	}
}
