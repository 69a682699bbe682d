/*
 * Passive ability that forwards its rank-scaled values to a PASSIVE_ChaosModel component on its
 * owner and provides a discharge attack. SetLeveledStats picks the damage and stun modifiers, then
 * calls UpdatePassive. UpdatePassive finds or adds the component and copies those values into it,
 * together with a reference to this ability. ShutdownAttack is a separate public entry point that
 * rolls and applies shutdownDmg weapon damage against one target.
 */
using UnityEngine;

[System.Serializable]
public class Ability_ChaosModel : Ability
{
	private PASSIVE_ChaosModel _passiveEffect;
	
	/// <summary>
	/// Copied to the passive; the texts show it multiplied by five as Time Units.
	/// </summary>
	int stunMod = 50;
	/// <summary>
	/// Weapon damage multiplier for ShutdownAttack, shown in the texts as 300%.
	/// </summary>
	float shutdownDmg = 3.0f;

	public GameObject chaosParticle;
	
	//INIT
	
	public override void Init ()
	{
		_name 								= "Chaos Model";
		
		IsPassive 							= true;

		SetLeveledStats (PointsInvested ());
	}
	
	//POINTS
	
	public override void SetLeveledStats (int points)
	{
		// Ranks 0 and 1 share values; other counts keep the previous ones but still push them to
		// the passive below.
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod						= 0.02f;
			stunMod						= 10;
			break;
		
		case 2:
			_dmgMod						= 0.03f;
			stunMod						= 30;
			break;
			
		case 3:
			_dmgMod						= 0.04f;
			stunMod						= 50;
			break;
		}
		
		UpdatePassive ();
	}	
	
	//UPDATE
	
	public override void UpdatePassive ()
	{
		// With a null owner this only logs, and the assignments below then run against
		// _passiveEffect as it is, if it was already fetched.
		if (_owner == null)
		{
			Debug.LogError ("Owner is null!");
			if (_passiveEffect == null)
			{
				return;
			}
		}
		else if (_passiveEffect == null)
		{
			// Found or added once and then cached, so later updates reuse the same component.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_ChaosModel>();
			if (_passiveEffect == null)
			{
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_ChaosModel>();
			}
		}
		
		_passiveEffect.abilityLevel		= PointsInvested ();
		_passiveEffect._dmgMod			= _dmgMod;
		_passiveEffect.duration			= _duration;
		
		// This method only ever sets the flag to true.
		if (PointsInvested () >= 2)
		{
			_passiveEffect.randoClean 	= true;
		}
		
		_passiveEffect.shutdownDmg		= shutdownDmg;
		_passiveEffect.stunMod			= stunMod;

		_passiveEffect.reference		= this;
	}

	//TEXT
	
	public override string GetDescriptiveText()
	{
		string value = string.Empty;
		
		value += "Each malfunction boosts your damage ";
		value += lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + ".\n";
		
		value += "When you shutdown from malfunctions, the ";
		value += stunWord;
		value += " duration is reduced by ";
		value += lC + "5" + lCe;
		value += " to ";
		// stunMod 10 at ranks 0 and 1 shows 50 here, and rank 3 shows 250.
		value += lC + "" + (stunMod*5) + lCe;
		value += " Time Units";
		
		if (PointsInvested () >= 3)
		{
			value += " and you deal ";
			value += lC + Mathf.Round(shutdownDmg * 100) + "%" + lCe;
			value += " weapon damage to a random target.";
		}
		else
		{
			value += ". ";
		}
		
		if (PointsInvested () >= 2)
		{
			value += "\n\nIf afflicted with a debuff, you have a ";
			value += lC + "1 - 100% " + lCe;
			value += " chance to cleanse it each turn.";
		}
		
		return value;
	}
	
	public override string GetMenuText()
	{
		string value = GetDescriptiveText();
		
		// Each preview line appears only while its rank has not been reached.
		if (PointsInvested () < 1)
		{
			value += "\n" + _rankTwoTextPreview + lG + "If afflicted with a debuff, you have a 1 - 100% " +
				"chance to cleanse it each turn." + lCe;
		}
		
		if (PointsInvested () < 2)
		{
			value += "\n" + _rankThreeTextPreview + lG + "Deal " + Mathf.Round(shutdownDmg * 100)
				+ "% weapon damage to a random target when you shutdown." + lCe;
		}

		
		return value;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string value = string.Empty;
		
		value += "Each malfunction boosts your damage by ";
		value += lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + ".\n";
		
		value += "On shutdown, " + stunWord + " is reduced ";
		
		value += lC + "5" + lCe + " to " + lC + (stunMod *5) + lCe + " Time Units. ";

		if (PointsInvested () == 1)
		{
			value += "\n" + _rankTwoText + lC + "If afflicted with a debuff, you have a 1 - 100% " +
				"chance to cleanse it each turn." + lCe;
		}
		
		if (PointsInvested () == 2)
		{
			value += "\n" + _rankThreeText + lC + "Deal " + Mathf.Round(shutdownDmg * 100) +
				"% weapon damage to a random target when you shutdown." + lCe;
		}
		
		return value;
	}
	
	//EXECUTE
	
	public virtual void ShutdownAttack (Character t, Character c)
	{
		bool check = true;
		
		// Both characters must exist and be alive, otherwise nothing happens; t becomes the target
		// and c the caster.
		if (t && t.GetIsAlive () == check && c && c.GetIsAlive () == check)
		{
			PlaySound ("event:/abilities/prototype/malfunction_discharge");
			SetCasterAndTarget (c, t);
			
			// Damage is rolled once from the range built for shutdownDmg, and on a miss it is
			// truncated to int for the miss display.
			CalculateDamageRange (shutdownDmg);
			
			float dmg = Random.Range (dmgMin, dmgMax);
			
			DoScreenShake (0.02f, 1);
			
			Instantiate (chaosParticle, _target.myHitFx.transform.position, Quaternion.identity);
			
			// The hit is resolved with this ability's _hitMod.
			if (CombatManagerScript.HitCheck (_caster, _target, _hitMod) == check)
			{
				InflictDamage (_target, _caster, dmg, true, true, true);
			}
			else
			{
				DoAbility_Miss (_target, (int)dmg);
			}
		}
	}
}
