/*
 * Inner Turmoil is a passive ability. Its per-level damage, crit, heal and health-threshold values
 * are kept here, and UpdatePassive pushes them into a PASSIVE_InnerTurmoil component on the owner.
 * Init and SetLeveledStats both end in UpdatePassive, so _owner must be set first. Turmoil plays
 * the sound and spawns the effect prefab. The text methods describe the current or next level
 * using the colour tags.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class Ability_InnerTurmoil : Ability
{
	/// <summary>
	/// Found or added once on the owner by UpdatePassive, then reused.
	/// </summary>
	private PASSIVE_InnerTurmoil _passiveEffect;
	float crit = 0.25f;
	int regen = 5;
	float heal = 0.01f;

	public GameObject p_turmoil;

	/// <summary>
	/// Health fraction below which the description says the effect applies; 0.3 means 30%.
	/// </summary>
	float health = 0.3f;

	public override void Init ()
	{
		_name = "Inner Turmoil";
		IsPassive = true;
		
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats (int points)
	{
		switch(points)
		{
		case 0:
			// _dmgMod is the inherited field that UpdatePassive sends to the component as dmgMod.
			_dmgMod = 0.5f;
			crit = 0.10f;
			heal = 0.01f;
			health = 0.3f;
			break;
		case 1:
			_dmgMod = 0.5f;
			crit = 0.10f;
			heal = 0.01f;
			health = 0.3f;
			break;
		case 2:
			// Two points gives up to 75% extra damage, 15% crit bonus and a 40% health threshold.
			_dmgMod = 0.75f;
			crit = 0.15f;
			heal = 0.01f;
			health = 0.4f;
			break;
		case 3:
			_dmgMod = 1f;
			crit = 0.25f;
			heal = 0.02f;
			health = 0.5f;
			break;
		default:
			break;
		}
		
		UpdatePassive();
	}
	
	public override void UpdatePassive ()
	{
		// A null owner only logs; the assignments below still run on _passiveEffect if it was set
		// before.
		if(_owner == null)
			Debug.LogError("Owner is null!");
		else
		{
			if(_passiveEffect == null)
			{
				_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_InnerTurmoil>();
				if(_passiveEffect == null)
					_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_InnerTurmoil>();
			}
		}
		
		if(_passiveEffect == null)
			return;
		
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.dmgMod = _dmgMod;
		_passiveEffect.crit = crit;
		_passiveEffect.reference = this;
		_passiveEffect.health = health;

		// heal is pushed from two points and regen from three. regen is never changed by
		// SetLeveledStats and stays 5.
		if(PointsInvested() >= 2)
			_passiveEffect.heal = heal;
		if(PointsInvested() >= 3)
			_passiveEffect.regen = regen;

	}
	
	public virtual void Turmoil ()
	{
		PlaySound("event:/abilities/force_psyker/inner_turmoil");

		GameObject.Instantiate(p_turmoil, new Vector3(0, 0.5f, 2), Quaternion.identity);
	}

	public override string GetDescriptiveText ()
	{
		string text = string.Empty;
		
		// A health of 0.4 renders as 40%.
		text += "When your health is below " + lC + (Mathf.Round(health * 100)) + "%" + lCe + " you embrace your "+ _name +" to boost all damage you deal. ";
		text += "Damage increases as your health drops lower, up to " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " extra damage. ";
		
		text += "\n\nWhile " + _name + " is active ";
		if(PointsInvested() >= 2)
			text += "you heal for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of your max health each turn and ";
		
		text += "your critical hits deal " + lC + Mathf.Round(crit * 100) + "%" + lCe + " extra damage";
		
		if(PointsInvested() >= 3)
			text += " and generate " + oC + regen + lCe + " " + forceWord;
		
		text += ".";
		return text;
	}
	
	public override string GetMenuText ()
	{
		string text = GetDescriptiveText();
		
		// Upgrade previews are appended while the points are below the given values.
		if(PointsInvested() < 1)
			text += "\n" + _rankTwoTextPreview + lG + "While Inner Turmoil is active, heal for " + Mathf.Round(heal * 100) + "% of your max health each turn." + lCe;
		
		if(PointsInvested() < 2)
			text += "\n" + _rankThreeTextPreview + lG + "While Inner Turmoil is active, gain " + regen + " Force Energy when you critically hit." + lCe;

		return text;
	}

	public override string GetMenuText_NextLevel ()
	{
		string text = string.Empty;
		
		text += "Boost damage up to " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " and ";
		text += " crits deal " + lC + Mathf.Round(crit * 100) + "%" + lCe + " extra damage when health is below " + lC + Mathf.Round(health * 100) + "%" + lCe + ". ";
		text += "Heal for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " each turn.";
		
		// Rank text is added only on an exact point count.
		if(PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "While Inner Turmoil is active, heal for " + Mathf.Round(heal * 100) + "% of your max health each turn." + lCe;
		
		if(PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "While Inner Turmoil is active, gain " + regen + " Force Energy when you critically hit." + lCe;
		return text;
	}
}
