/*
 * Configures a passive ability whose per-level numbers are pushed into a PASSIVE_ThisIsFine
 * component on the owner's GameObject. Init sets the name, the three-turn duration and the passive
 * flag, then calls SetLeveledStats, which picks values for the invested points and calls
 * UpdatePassive. UpdatePassive finds or adds the component and copies those values into it. The
 * text methods build tooltip strings from the same fields.
 */
using UnityEngine;

[System.Serializable]
public class Ability_ThisIsFine : Ability
{
	PASSIVE_ThisIsFine _passiveEffect;
	float critBoost;
	float critBoostMax;
	float fireResist;
	float dmgBoost;
	float heal;
	
	/// <summary>
	/// These defaults match the zero- and one-point row of SetLeveledStats; no level changes
	/// dmgBoost or heal, and UpdatePassive only turns them on or off by points.
	/// </summary>
	public Ability_ThisIsFine ()
	{
		critBoost = 0.01f;
		critBoostMax = 0.1f;
		fireResist = 0.1f;
		dmgBoost = 0.1f;
		heal = 0.05f;
	}
	
	public override void Init ()
	{
		_name = "This Is Fine";
		_duration = 3;
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Point counts outside 0 to 3 match no case, so the previous values stay in place while
		// UpdatePassive still runs.
		switch (points)
		{
		case 1:
		case 0:
			critBoost = 0.01f; 
			critBoostMax = 0.1f;
			fireResist = 0.1f;
			break;
		case 2:
			critBoost = 0.02f; 
			critBoostMax = 0.2f;
			fireResist = 0.2f;
			break;
		case 3:
			critBoost = 0.03f;
			critBoostMax = 0.3f;
			fireResist = 0.3f;
			break;
		}
		UpdatePassive();
	}
	
	public override void UpdatePassive()
	{
		if (_owner == null)
			Debug.LogError("Owner is null!");
		else
		{
			if (_passiveEffect == null)
			{
				// Reusing an existing component keeps one passive per GameObject; a new one is
				// added only when none is found, and the cached reference lets later calls skip
				// the lookup.
				_passiveEffect = _owner.gameObject.GetComponent <PASSIVE_ThisIsFine>();
				if (_passiveEffect == null)
					_passiveEffect = _owner.gameObject.AddComponent <PASSIVE_ThisIsFine>();
			}
		}
		
		// If _owner is null the error is logged but execution continues, so with no cached
		// component the assignments are skipped.
		if (_passiveEffect == null)
			return;
		_passiveEffect.critBoost = critBoost;
		_passiveEffect.critBoostMax = critBoostMax;
		_passiveEffect.fireResist = fireResist;
		// Rank two unlocks the damage boost and rank three the heal; lower ranks write zero, so a
		// reused component loses values set at a higher rank.
		if (PointsInvested() >= 2)
			_passiveEffect.dmgBoost = dmgBoost;
		else
			_passiveEffect.dmgBoost = 0;
		if (PointsInvested() >= 3)
			_passiveEffect.heal = heal;
		else
			_passiveEffect.heal = 0;
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.durationBase = _duration;
		_passiveEffect.reference = this;
	}
	
	public override string GetDescriptiveText ()
	{
		string s = string.Empty;
		
		// Percentages are rounded to whole numbers, so a critBoost of 0.02 shows as 2%.
		s += "Setting things on fire really improves your morale, boosting crit chance " + lC + Mathf.Round(critBoost * 100) + "%" + lCe + " for " + lC + _duration + lCe + " turns. ";
		s += "Stacks to " + lC + Mathf.Round(critBoostMax * 100) + "%" + lCe + ". When combat begins, you gain " + lC + Mathf.Round(fireResist * 100) + "%" + lCe + " Fire resistance.";
		if (PointsInvested() >= 2)
		{
			s += "\n\nWhen afflicted with " + burnWord + ", damage you deal is boosted " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe;
			if (PointsInvested() >= 3)
				s += " and you heal " + lC + Mathf.Round(heal * 100) + "%" + lCe + " health each turn";
			s += " while the effect lasts.";
		}
		
		return s;
	}
	
	public override string GetMenuText ()
	{
		string s = GetDescriptiveText();
		
		if (PointsInvested() < 1)
			s += "\n" + _rankTwoTextPreview + lG + "When afflicted with Burn, damage you deal is boosted " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
		if (PointsInvested() < 2)
			s += "\n" + _rankThreeTextPreview + lG + "Burn no longer damages you but instead heals " + Mathf.Round(heal * 100) + "% health each turn." + lCe;
		
		return s;
	}
	
	public override string GetMenuText_NextLevel ()
	{
		string s = string.Empty;
		
		s += "Boost crit chance " + lC + Mathf.Round(critBoost * 100) + "%" + lCe + " ";
		s += "to " + lC + Mathf.Round(critBoostMax * 100) + "%" + lCe + ". Gain " + lC + Mathf.Round(fireResist * 100) + "%" + lCe + " Fire resistance.";
		if (PointsInvested() == 1)
			s += "\n" + _rankTwoText + lC + "When afflicted with Burn, damage you deal is boosted " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
		if (PointsInvested() == 2)
			s += "\n" + _rankThreeText + lC + "Burn no longer damages you but instead heals " + Mathf.Round(heal * 100) + "% health each turn." + lCe;
		
		return s;
	}
}
