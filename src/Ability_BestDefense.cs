/*
 * Builds the Best Defense attack, which fires on every enemy in turn and splits the damage
 * multiplier evenly between them. Init and SetLeveledStats set the damage multiplier and threat
 * bonus by rank, and the text methods read those same fields. GetTooltip fills `_targets` from the
 * whole mob array to preview per-target damage. Execute then rebuilds `_targets` in a random sweep
 * direction, resolves a hit or miss on each living target with a temporary threat boost, and at
 * higher ranks taunts and weakens the targets it hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Ability_BestDefense : Ability
{
	/// <summary>
	/// Threat multiplier applied while each target is struck, set only by SetLeveledStats: 1, 1.5
	/// or 2 for ranks 0–1, 2 and 3.
	/// </summary>
	float _bonusThreat;
	/// <summary>
	/// Pause in seconds after each non-null target in Execute, so the hits play out one after
	/// another.
	/// </summary>
	float _bestDefenseDelay;
	/// <summary>
	/// Fraction of damage removed from rank-3 targets; it is passed negated, so 0.1 becomes a 10%
	/// cut.
	/// </summary>
	float dmgNerf;
	int dmgNerfDuration;
	public GameObject bulletsParticle;
	
	
	public Ability_BestDefense() 
	{
		_bestDefenseDelay = 0.05f;
		dmgNerf = 0.1f;
		dmgNerfDuration = 3;
	}
	
	/// <summary>
	/// The `_dmgMod` of 1 set here is replaced by SetLeveledStats for ranks 0–3; any other rank
	/// keeps it.
	/// </summary>
	public override void Init()
	{
		_name = "Best Defense";
		this._tuMod = 1f;
		this._dmgMod = 1f; 
		this._cooldown = 4;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share values; a rank outside 0–3 leaves both fields as they were.
		switch (points) 
		{
			case 0:
			case 1:
				this._dmgMod = 1.5f; 
				_bonusThreat = 1f;
				break;
			case 2:
				this._dmgMod = 1.75f;
				_bonusThreat = 1.5f;
				break;
			case 3:
				this._dmgMod = 2f; 
				_bonusThreat = 2f;
				break;
		}
	}
	
	
	public override string GetDescriptiveText()
	{
		string returnString = string.Empty;
		// Multipliers are shown as rounded percentages, so 1.75 becomes 175%.
		returnString += "Lay down a hail of fire with your Autogun for " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage, divided between all targets. ";
		returnString += "\n" + _name + " generates " + lC + "+" + Mathf.Round(_bonusThreat*100) + "%" + lCe + " bonus " + threatWord;

		if(PointsInvested() == 1 || PointsInvested() == 0)
			returnString += ".";
		
		if(PointsInvested() == 2)
			returnString += " and will " + tauntWord + " damaged targets for 1 turn. ";
		
		if(PointsInvested() >= 3)
			returnString += " and will " + tauntWord + " damaged targets for 1 turn and reduce the damage they deal " + lC + Mathf.Round(dmgNerf*100) + "%" + lCe + " for " + dmgNerfDuration + " turns.";
		
		return returnString;
	}
	
	public override string GetMenuText()
	{
		string returnString = GetDescriptiveText();
		if(PointsInvested() < 1)
			returnString += "\n"+_rankTwoTextPreview + lG + "Taunt damaged targets for 1 turn." +lCe;
		if(PointsInvested() < 2)
			returnString += "\n"+_rankThreeTextPreview + lG + "Reduce the damage targets deal " + Mathf.Round(dmgNerf*100) + "% for " + dmgNerfDuration + " turns." + lCe;
		return returnString;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string returnString = string.Empty;
		returnString += "Deals " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage ";
		returnString += "and " + lC + "+" + Mathf.Round(_bonusThreat*100) + "%" + lCe + " " + threatWord + ". ";
		
		if(PointsInvested() == 1)
			returnString += "\n" + _rankTwoText + lC + "Taunt damaged targets for 1 turn." + lCe;
		
		if(PointsInvested() == 2)
			returnString += "\n" + _rankThreeText + lC + "Reduce the damage targets deal " + Mathf.Round(dmgNerf*100) + "% for " + dmgNerfDuration + " turns." + lCe;
			
		return returnString;
	}

	public override int GetTuCost()
	{
		// Example: weapon TUCost 20, `_tuMod` 1 and caster modifier 0 give 20 / 5 = 4, times 5 =
		// 20 TU.
		var tu_cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * this._tuMod) * 5 + _casterTuMod);
		// Any result below 5, including a negative caster modifier, is raised to 5.
		if (tu_cost < 5) 
			tu_cost = 5;
		return tu_cost;
	}	
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tooltip_tu = -1;
		
		tooltip_tu = this.GetTuCost();
		// Fills `_targets` with every present mob so the per-target split below matches the
		// current field.
		this.CalculateTargets();
		// Example: multiplier 1.5 against three mobs gives 0.5 of weapon damage each.
		float divDamage = _dmgMod/_targets.Count;
		this.CalculateDamageRange(divDamage);
		hC = this.GetHitChance();
		string s1 = this.GetHitString(hC);
		tooltip.text_hit.text = s1;

		tooltip.text_TU.text = tooltip_tu.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		tooltip.text_special.text = "Fire on all enemies for bonus threat. Damage is divided between targets";
		if(PointsInvested() == 1)
			tooltip.text_special.text += ".";
		if(PointsInvested() == 2)
			tooltip.text_special.text += " and Taunts damaged targets.";
		
		if(PointsInvested() >= 3)
			tooltip.text_special.text += " and damaged targets are Taunted and deal less damage.";
		
		
		tooltipCreated = tooltip;
		return tooltip_tu;
	}
	
	public override bool RequirementsAreMet(Character caster, Character target) 
	{
		return true;
	}
	
	public override IEnumerator Execute()
	{
		_completeDelay = 0.1f;
		GameObject bullets = null;
		// Integer values 0 through 50 sweep left to right; 51 through 99 sweep right to left.
		if (Random.Range(0, 100) <= 50)
		{
			this.PlaySound("event:/abilities/soldier/best_defense", "side", 0);
			bullets = Object.Instantiate<GameObject>(this.bulletsParticle, new Vector3(0, 0, 1.8f), Quaternion.identity);
			this.MobsLeftToRight();
		}
		else
		{
			this.PlaySound("event:/abilities/soldier/best_defense", "side", 1);
			bullets = Object.Instantiate<GameObject>(this.bulletsParticle, new Vector3(0, 0, 1.8f), Quaternion.identity);
			// The right-to-left branch turns the bullet effect so it faces the other way.
			Quaternion rotation = bullets.transform.localRotation;
			rotation.y = 180;
			bullets.transform.localRotation = rotation;
			this.MobsRightToLeft();
		}
		bool taunted = false;
		// Walks the list built by the sweep method above, so targets are hit in slot order.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_targets);
		while (enumerator.MoveNext())
		{
			Character value = (Character)enumerator.Current;
			// Entries may have been destroyed since the list was built, so each is checked again.
			if (value)
			{
				_target = value;
				if (_target.GetIsAlive())
				{
					_completeDelay = 0;
					// The divisor is the number of targets in the list, dead ones included, so the
					// share does not grow as enemies fall.
					float divDamage = _dmgMod/_targets.Count;
					this.CalculateDamageRange(divDamage);
					// Threat is raised only around the hit check and damage, then reset to 0 right
					// after.
					_target.ThreatBoost(_bonusThreat);
					ignoreWeaponSound = true;
					_hitTarget = CombatManagerScript.HitCheck(_caster, _target, 0);
					if (_hitTarget)
					{
						float damage = (Random.Range(dmgMin, dmgMax));
						this.InflictDamage(_target, _caster, damage, true, true, true);
					}
					else
					{
						CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
					}
					_target.ThreatBoost(0);
					yield return new WaitForSeconds(_completeDelay + 0.1f);
					// The target may have died from this hit, and only survivors get the taunt and
					// debuff.
					if (_target && _target.GetIsAlive())
					{
						// `_hitTarget` holds the result for this target, so a miss never taunts.
						if (PointsInvested() >= 2 && _hitTarget)
						{
							taunted = true;
							this.ApplyTaunt(_target, _caster, 1);
							if (PointsInvested() >= 3)
							{
								// A new effect component is added on each rank-3 hit, giving the
								// target a negative damage modifier for `dmgNerfDuration` turns.
								var effect = _target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
								effect.display_name = "Good Offense";
								effect.Init(_target, _caster, -dmgNerf, dmgNerfDuration);
							}
						}
						_target.ThreatBoost(0);
					}
				}
				yield return new WaitForSeconds(_bestDefenseDelay);
			}
		}
		// The taunt sound plays once after the sweep if any target was taunted.
		if (taunted)
		{
			this.PlaySound("event:/abilities/soldier/as_one");
		}
		this.Complete(0.1f);
	}
	
	void MobsLeftToRight()
	{
		// Replaces any earlier target list; empty slots are skipped, giving the order 4, 2, 0, 1,
		// 3.
		this._targets = new List<Character>();
		if (CombatManagerScript.GetMobInSlot(4)) { this._targets.Add(CombatManagerScript.GetMobInSlot(4)); }
		if (CombatManagerScript.GetMobInSlot(2)) { this._targets.Add(CombatManagerScript.GetMobInSlot(2)); }
		if (CombatManagerScript.GetMobInSlot(0)) { this._targets.Add(CombatManagerScript.GetMobInSlot(0)); }
		if (CombatManagerScript.GetMobInSlot(1)) { this._targets.Add(CombatManagerScript.GetMobInSlot(1)); }
		if (CombatManagerScript.GetMobInSlot(3)) { this._targets.Add(CombatManagerScript.GetMobInSlot(3)); }
		this.DoChromaEffect(1);
	}
	
	void MobsRightToLeft()
	{
		// Same slots as the left-to-right sweep, visited in reverse: 3, 1, 0, 2, 4.
		this._targets = new List<Character>();
		if (CombatManagerScript.GetMobInSlot(3)) { this._targets.Add(CombatManagerScript.GetMobInSlot(3)); }
		if (CombatManagerScript.GetMobInSlot(1)) { this._targets.Add(CombatManagerScript.GetMobInSlot(1)); }
		if (CombatManagerScript.GetMobInSlot(0)) { this._targets.Add(CombatManagerScript.GetMobInSlot(0)); }
		if (CombatManagerScript.GetMobInSlot(2)) { this._targets.Add(CombatManagerScript.GetMobInSlot(2)); }
		if (CombatManagerScript.GetMobInSlot(4)) { this._targets.Add(CombatManagerScript.GetMobInSlot(4)); }
		this.DoChromaEffect(0);
	}
	
	// needed for accurate DPS calculation
	void CalculateTargets ()
	{
		this._targets = new List<Character>();
		// Clears the previous ellipses so only the current mobs are marked.
		CombatTargetingScript.ClearElipseArray();
		// find mob targets
		Character[] cArray = this.CombatManagerScript.GetMobArray();
		for (int i = 0; i < cArray.Length; i++)
		{
			Character mob = cArray[i];
			if (mob)
			{
				this._targets.Add(mob);
				CombatTargetingScript.CreateElipse(mob, false);
			}
		}
	}
}
