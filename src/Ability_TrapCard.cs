/*
 * Passive that raises trap damage and, when triggered, fires the Smuggler's trap abilities in
 * turn. SetLeveledStats picks the damage share, the Volatile Trap hit bonus and the Holo Trap
 * duration for the invested points, then always calls UpdatePassive. UpdatePassive finds or adds a
 * PASSIVE_TrapCard on the owner and gives it the level and a reference back here. Trigger walks
 * the Smuggler's abilities and calls TriggerTrapCard on each unlocked trap type that p allows.
 * DeployTrap counts traps deployed per combat, CombatStart resets the count, and GetDmgBoost turns
 * that count into a bonus at three points.
 */
using UnityEngine;

[System.Serializable]
public class Ability_TrapCard : Ability
{
	private PASSIVE_TrapCard _passiveEffect;
	
	/// <summary>
	/// Bonus per deployed trap, used by GetDmgBoost.
	/// </summary>
	private float dmgBoost = 0.02f;
	
	private Ability_ExplosiveTrap ET;
	private Ability_HoloTrap HT;
	private Ability_KalmonriTrap DT;
	
	/// <summary>
	/// Rank values shown in the descriptive text; SetLeveledStats overwrites both.
	/// </summary>
	public int expTrap = 30;
	public int holoTrap = 2;
	private int trapCount;

	public virtual float GetDmgBoost()
	{
		if (PointsInvested() < 3)
		{
			return(0);
		}
		
		// Example: with 4 traps deployed, 0.02 * 4 gives 0.08. Below three points the result is 0
		// whatever the count.
		float dmg = dmgBoost * trapCount;
		
		return dmg;
	}
	
	public virtual void DeployTrap()
	{
		trapCount = trapCount + 1;
	}
	
	
	public override void CombatStart()
	{
		trapCount = 0;
	}
	
	public virtual float GetDmgMod()
	{
		// Refreshes stats from the current points first, which also reruns UpdatePassive, so the
		// value tracks points changed since Init.
		SetLeveledStats(PointsInvested());
		
		return _dmgMod;
	}
	
	public override void Init()
	{
		_name = "Trap Card";
		IsPassive = true;
		// Damage/stat modifications based on skill points invested
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// There is no default case: a count outside 0–3 keeps the previous values, but
		// UpdatePassive still runs.
		switch (points)
		{
			
		
		case (0):
			_dmgMod = 0.3f;
			expTrap = 30;
			holoTrap = 1;
			
			break;
		
		case (1):
			_dmgMod = 0.3f;
			expTrap = 30;
			holoTrap = 1;

			break;
		
		case (2):
			_dmgMod = 0.4f;
			expTrap = 50;
			holoTrap = 1;
			
			break;
	
		case (3):
			_dmgMod = 0.5f;
			expTrap = 50;
			holoTrap = 2;

			break;
				
		}
		
		UpdatePassive();
	}
	
	public virtual void Trigger(Character chara, int p)
	{
		// Get traps
		Character c = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(CharacterClass.ClassName.Smuggler);
		
		// With no Smuggler in the party, nothing is triggered.
		if (c)
		{
			
			// Passing true includes inactive children, so abilities on disabled objects are found
			// too.
			Ability[] abilities = c.gameObject.GetComponentsInChildren<Ability>(true);
			
			// Cleared on each call so a match from an earlier trigger is not reused.
			ET = null;
			HT = null;
			DT = null;
			
			// Each block takes the first ability of its type that has points invested, calls Init
			// and then TriggerTrapCard, and stops searching. A match with no points is dropped and
			// the search goes on.
			if (p >= 1) // Has Explosive Trap
			{
				foreach (Ability abil in abilities)
				{
					if (abil)
					{
						ET = abil as Ability_ExplosiveTrap;
						if (ET)
						{
							if (ET.PointsInvested() > 0)
							{							
								ET.Init();
								ET.TriggerTrapCard(chara);
								break;
							}
							else
							{
								ET = null;
							}
						}
					}
				}
			}
			
			if (p >= 2) // Has HoloTrap
			{
				foreach (Ability abil in abilities)
				{
					if (abil)
					{
						HT = abil as Ability_HoloTrap;
						if (HT)
						{
							if (abil.PointsInvested() > 0)
							{
								HT.Init();
								HT.TriggerTrapCard(chara);
								break;
							}
							else
							{
								HT = null;
							}
						}
					}
				}
			}
			
			if (p >= 3) // Kalmonri Trap
			{
				foreach (Ability abil in abilities)
				{
					if (abil)
					{
						DT = abil as Ability_KalmonriTrap;
						if (DT)
						{
							if (abil.PointsInvested() > 0)
							{							
								DT.Init();
								DT.TriggerTrapCard(chara);
								break;
							}
							else
							{
								DT = null;
							}
						}
					}
				}
			}
				
		}
		
	}
	
	public override void UpdatePassive()
	{
		// Make sure we have an owner
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		// Check we have the passiveEffect
		else if (_passiveEffect == null)
		{
			// Reuses an existing component on the owner so repeated calls do not stack copies; one
			// is added only when none exists.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_TrapCard>();
			if (_passiveEffect == null)
			{
				// Add
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_TrapCard>();		
			}
			
			
		}
		
		if (_passiveEffect == null)
		{
			return;
		}
		
		_passiveEffect.level = PointsInvested();
		_passiveEffect.reference = this;
		_passiveEffect.caster = _owner;
	}
	
	public override string GetDescriptiveText()
	{	
		string descriptiveText = string.Empty;
		
		descriptiveText += "The damage of all traps is boosted " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + ".";
		descriptiveText += "\n";
		descriptiveText += "On your first turn in combat, you automatically deploy traps if you have unlocked the ability.";
		descriptiveText += "\n\n";		
		
		if (PointsInvested() >= 1)
		{
			descriptiveText += "Deploy Volatile Trap with " + lC + "+" + expTrap + "%" + lCe + " hit chance.";
			descriptiveText += "\n\n";
		}
		else
		{
			descriptiveText += lG + "Rank 1 : Deploy Volatile Trap with +" + expTrap + "% hit chance." + "\n\n" + lCe;
		}
		
		if (PointsInvested() >= 2)
		{
			descriptiveText += "Deploy Holo Trap and boost the duration of its " + confuseWord + " effect by " + lC + holoTrap + lCe + " ";
			// Picks singular or plural wording; only at three points is holoTrap 2.
			if (holoTrap == 1)
			{
				descriptiveText += "turn.\n\n";
			}
			else
			{
				descriptiveText += "turns.\n\n";
			}
		}
		else
		{
			descriptiveText += lG + "Rank 2 : Deploy Holo Trap and boost the duration of its Confuse effect by " + holoTrap + " ";
			if (holoTrap == 1)
			{
				descriptiveText += "turn." + "\n\n" + lCe;
			}
			else
			{
				descriptiveText += "turns." + "\n\n" + lCe;
			}
		}
		
		if (PointsInvested() >= 3)
		{
			descriptiveText += "Deploy Kalmonri Trap. Each trap deployed ";
			descriptiveText += "boosts trap crit chance " + lC + Mathf.Round(dmgBoost*100) + "%" + lCe + " for the rest of battle.";
		}
		else
		{
			descriptiveText += lG + "Rank 3 : Deploy Kalmonri Trap. Each trap deployed ";
			descriptiveText += "boosts trap crit chance " + Mathf.Round(dmgBoost*100) + "% for the rest of battle." + lCe;
		}
		
		return descriptiveText;
	}
	
	
	public override string GetMenuText()
	{	
		return GetDescriptiveText();
	}
	
	
	public override string GetMenuText_NextLevel()
	{
		string nextLevelText = string.Empty;
		 
		// Only ranks 1 and 2 have a next-level line; any other count returns an empty string.
		if (PointsInvested() == 1)
		{
			nextLevelText += _rankTwoText + lC + "Deploy Holo Trap and boost the duration of its Confusion effect by " +
				holoTrap + " turn."+ lCe;
		}
		if (PointsInvested() == 2)
		{
			nextLevelText += _rankThreeText + lC + "Deploy Kalmonri Trap and each time you deploy a trap, ";
			nextLevelText += "the crit chance of all traps increases " + Mathf.Round(dmgBoost*100) + "% for the rest of battle." + lCe;
		}
		
		return nextLevelText;
	}
	
	
}
