/*
 * Implements the Flipkick attack, whose rank comes from the points invested in it. Init sets base
 * values and calls SetLeveledStats, which fills damage, boost and combo figures for that rank. The
 * three text builders turn those figures into menu text. GetTooltip finds who acts next after the
 * caster and records whether that is an ally (isFlipkicking) in shared fields, along with
 * nextCharacter. Execute later reads both fields, so a tooltip pass must precede each attack.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Ability_Flipkick : Ability
{


	/// <summary>
	/// Fraction of extra damage when the next actor is an ally; SetLeveledStats sets it to 0.2, 0.3
	/// or 0.5.
	/// </summary>
	private float _dmgBoost;
	
    private float _comboGain;
	
    private float _comboDmg;
	
    /// <summary>
    /// Flipped after every Execute and handed to the particle controller, so successive kicks
    /// alternate direction.
    /// </summary>
    private bool direc;
	
    /// <summary>
    /// Written by GetTooltip and read by Execute to decide whether the ally damage boost applies.
    /// </summary>
    private bool isFlipkicking;
	
    private Character nextCharacter;
	
    public GameObject particleMale;

    public GameObject particleFemale;
	
    public GameObject particleImpact;
	
    private float daze;
	
    /// <summary>
    /// Copied back into _cooldown by Init and at the start of every GetTooltip, because the enemy
    /// case can zero it.
    /// </summary>
    private int cooldownBase;
	public Ability_Flipkick()
	{
		_comboGain = 1;
		_comboDmg = 0.15f;
		direc = true;
		daze = 0.3f;
		cooldownBase = 4;
	}

    public override void Init()
	{
		_name = "Flipkick";
		_cooldown = cooldownBase;
		_dmgMod = 1f;
		_tuMod = 2f;
		SetLeveledStats(PointsInvested());
	}
	
	/// <summary>
	/// Ranks 0 and 1 share values; a points value outside 0 to 3 matches no case and leaves the
	/// previous figures in place.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
		case 0:
			_dmgMod = 1f;
			_dmgBoost = 0.2f;
			_comboGain = 1;
			break;
		case 1:
			_dmgMod = 1f;
			_dmgBoost = 0.2f;
			_comboGain = 1;
			break;
		case 2:
			_dmgMod = 1.25f;
			_dmgBoost = 0.3f;
			_comboGain = 2;
			break;
		case 3:
			_dmgMod = 1.5f;
			_dmgBoost = 0.5f;
			_comboGain = 3;
			break;
		}
	}

    public override string GetDescriptiveText()
	{
		string text = string.Empty;
		
		text = text + "Kick for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage, ";

    if (_comboGain == 1)
        text = text + "add 1 Combo Point to the target, ";
    else
        text = text + "add 1 to " + lC + _comboGain + lCe + " Combo Points to the target, ";
		
        text = text + "and backflip away. \n\n";
		
        text = text + "If the next character to act is an ally, flip over them in the timeline, reduce the cost of " + _name + " to " + lC + "5" + lCe + " Time Units, ";
		
        text = text + "and boost damage dealt by " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ".";
		
        if (PointsInvested() >= 2)
			text = text + "\n\nIf the next character to act is an enemy, " + dazeWord + " for " + lC + Mathf.Round(daze * 100) + "%" + lCe + " of the Time Unit value of your weapon and " + _name + " has no cooldown.";
				
        if (PointsInvested() >= 3)
			text = text + "\n\n" + setupText;
		
        return text;
		
	}

    public override string GetMenuText()
	{
		string text = GetDescriptiveText();

        // Appends greyed previews of locked ranks: below 1 point the enemy daze rank, below 2
        // points the setup rank.
        if (PointsInvested() < 1)
			text = text + "\n" + _rankTwoTextPreview + lG + "If the next character to act is an enemy, Daze them for " + Mathf.Round(daze * 100) + "% of the Time Unit value of your weapon and " + _name + " has no cooldown." + lCe;

        if (PointsInvested() < 2)
			text = text + "\n" + _rankThreeTextPreview + lG + setupTextPreview + lCe;
		
		
		return text;
	}

    public override string GetMenuText_NextLevel()
	{
        string text = string.Empty;
		
		text = text + "Kick for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and ";

        if (_comboGain == 1)
            text = text + "add 1 Combo Point to the target. ";
        else
            text = text + "add 1 to " + lC + _comboGain + lCe + " Combo Points to the target. ";
		
        text = text + "\n\nIf the next character to act is an ally, ";
		
        text = text + "boost damage by " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ". ";
		
        if (PointsInvested() == 1)
			text = text + "\n" + _rankTwoText + lC + "If the next character to act is an enemy, Daze them for " + Mathf.Round(daze * 100) + "% of the Time Unit value of your weapon and " + _name + " has no cooldown." + lCe;
				
        if (PointsInvested() == 2)
			text = text + "\n" + _rankThreeText + lC + setupText + lCe;
		
        return text;
		
	}

    public override int GetTuCost(float mod)
	{
		// Rounds the weapon cost to whole steps of 5 before adding the caster modifier, e.g.
		// TUCost 30 with mod 2 gives 6*2=12, times 5 = 60; with mod 0.3 (daze) 1.8 rounds to 2,
		// giving 10.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 + _casterTuMod);
		
		// Floor of 5 keeps any cost or daze at least one step.
		if (tuCost < 5)
			tuCost = 5;
		
		return tuCost;
	}

    public override int GetTooltip(FloatingTooltipController tooltip)
	{
		_cooldown = cooldownBase;
		
		int tuCost = 5;
		
		isFlipkicking = false;
		
		nextCharacter = null;
		
		// Copies the living battle icons and removes only the first icon belonging to the caster.
		// Sorting the rest puts the next actor at index 0, which needs at least one other living
		// character.
		UnityScript.Lang.Array icons = new UnityScript.Lang.Array((System.Collections.IEnumerable)CombatManagerScript.BI_GetBattleIcons_Living());
		
		int i = 0;
		
		while (i < icons.length)
		{
			Character character = (icons[i] as BattleIcon).character;
			
			if (character == _caster)
			{
				icons.RemoveAt(i);
				break;
			}
			i++;
		}
		BattleIcon[] battleIcons = icons.ToBuiltin(typeof(BattleIcon)) as BattleIcon[];
		
		BattleIcon[] sortedIcons = CombatManagerScript.BI_Sort(battleIcons);
		
		nextCharacter = sortedIcons[0].character;
		
		// For an ally the shown and returned cost is that ally's current tu value, placing the
		// caster just past them.
		if (!nextCharacter.isMob)
		{
			tuCost = nextCharacter.tu;
			
			isFlipkicking = true;
		}
		else
		{
			// Against an enemy the shown cost falls back to the normal weapon cost at double rate,
			// and at rank 2 or above the cooldown is cleared.
			if (PointsInvested() >= 2)
				_cooldown = 0;
			
			tuCost = GetTuCost(_tuMod);
		}
		
		// Tooltip range is weapon range times _dmgMod, then times 1+_dmgBoost for an ally, then
		// times 1+_casterDmgMod. Example: 10-20 at rank 3 gives 15-30, then 22.5-45.
		dmgMin = _casterWeapon.DamageMin;
		
		dmgMax = _casterWeapon.DamageMax;
		
		dmgMin *= _dmgMod;
		
		dmgMax *= _dmgMod;
		
		if (isFlipkicking)
		{
			dmgMin += dmgMin * _dmgBoost;
			
			dmgMax += dmgMax * _dmgBoost;
		}
		if (_casterDmgMod != 0)
		{
			dmgMin += dmgMin * _casterDmgMod;
			
			dmgMax += dmgMax * _casterDmgMod;
		}
		
		hC = GetHitChance();
		
		string hitString = GetHitString(hC);
		
		tooltip.text_TU.text = tuCost + " Time Units";
		
		tooltip.text_title.text = _name;
		
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		
		tooltip.text_hit.text = hitString;
		
		if (isFlipkicking)
		{
			if (_comboGain == 1)
				tooltip.text_special.text = "The target gains 1 Combo Point, ";
			else
				tooltip.text_special.text = "The target gains 1 to " + _comboGain + " Combo Points, ";
			
			tooltip.text_special.text = tooltip.text_special.text + "takes bonus damage, ";
			
			tooltip.text_special.text = tooltip.text_special.text + "and you act sooner. ";
		}
		else
		{
			if (_comboGain == 1)
				tooltip.text_special.text = "The target gains 1 Combo Point";
			else
				tooltip.text_special.text = "The target gains 1 to " + _comboGain + " Combo Points";
			
			if (PointsInvested() >= 2)
				tooltip.text_special.text = tooltip.text_special.text + " Daze for " + GetTuCost(daze) + " Time Units " + _name + " has no cooldown";
			
			tooltip.text_special.text = tooltip.text_special.text + ".";
		}
		
		tooltipCreated = tooltip;
		
		CombatTargetingScript.CreateElipse(_target, true);
		
		return tuCost;
	}

    public override void DoAttackParticle(bool direc)
	{
		GameObject gameObject = null;
		
		// Any gender value other than "Male" uses the female prefab; the offset of -0.1 on z
		// places the effect in front of the target's hit point.
		if (casterGender == "Male")
			gameObject = GameObject.Instantiate(particleMale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		else
			gameObject = GameObject.Instantiate(particleFemale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
		
		FlipkickController component = gameObject.GetComponent<FlipkickController>();
		
		component.direc = direc;
		
		component.go = true;
	}

    public override System.Collections.IEnumerator Execute()
	{
		PlaySound("event:/abilities/cyber_ninja/flipkick");
		
		DoAttackParticle(direc);
		
		direc = !direc;
		
		// Damage and daze wait one second after the effect starts.
		yield return new WaitForSeconds(1f);
		
		// Execute rerolls from the bare weapon range and applies _dmgMod after the roll, not the
		// tooltip's figures.
		dmgMin = _casterWeapon.DamageMin;
		
		dmgMax = _casterWeapon.DamageMax;
		
		// The (bool) cast is Unity's destroyed-object check on the nextCharacter stored by
		// GetTooltip; the daze is pushed onto that enemy and clears the cooldown.
		if (PointsInvested() >= 2 && (bool)nextCharacter && nextCharacter.GetIsMob())
		{
			TuPushFast(nextCharacter, GetTuCost(daze), true);
			
			_cooldown = 0;
		}
		
		if (CombatManagerScript.HitCheck(_caster, _target, 0f) == true)
		{
			DoChromaEffect();
			
			DoScreenShake(0.02f, 0.5f);
			
			GameObject impact = GameObject.Instantiate(particleImpact, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
			
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			
			damage *= _dmgMod;
			
			if (_comboGain == 1)
				AddComboPoint(_target, _caster, 1);
			else
				AddComboPoint(_target, _caster, (int)UnityEngine.Random.Range(1, _comboGain + 1));
			
			if (isFlipkicking == true)
			{
				// The boost is truncated before adding, e.g. 15.7 damage with boost 0.5 gives 7.85
				// → 7, total 22.7.
				int bonusDamage = (int)(damage * _dmgBoost);
				
				damage += bonusDamage;
			}
			// The caster modifier compounds on the boosted value rather than on base damage.
			damage += damage * _casterDmgMod;
			
			InflictDamage(_target, _caster, damage, true, true, true);
			
			ApplyShieldDamage(_target);
		}
		else
			DoAbility_Miss(_target, 0);
		
		// Rank 3 runs setup on the target whether the kick hit or missed.
		if (PointsInvested() >= 3)
			NinjaSetup(_target);
		
		Complete(0.1f);
	}
}
