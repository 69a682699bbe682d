/*
 * Holds one tier's abilities and forwards initialization, ownership and point queries to each of
 * them, skipping empty slots.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AbilityTreeTier
{
	public List<Ability> Abilities;

	public AbilityTreeTier()
	{
		Abilities = new List<Ability>();
	}

	virtual public void Init(AbilityTree tree)
	{
		foreach (Ability ability in Abilities)
		{
			// Unity's implicit bool on the ability is false for null and for destroyed objects, so
			// such slots are skipped here and in the loops below.
			if (ability)
			{
				ability.Init();
				ability.SetTree(tree);
			}
		}
	}

	virtual public void SetOwner(Character character)
	{
		foreach (Ability ability in Abilities)
		{
			if (ability)
				ability.SetOwner(character);
		}
	}

	virtual public int PointsInvested()
	{
		int returnAmount = 0;
		
		foreach (Ability ability in Abilities)
		{
			if (ability)
				returnAmount += ability.PointsInvested();
		}		
		
		return returnAmount;
	}
	
	/// <summary>
	/// Capacity counts only filled slots, each worth Ability.MAX_POINTS whatever has been invested.
	/// </summary>
	virtual public int MaxPoints()
	{
		int returnAmount = 0;
		
		foreach (Ability ability in Abilities)
		{
			if (ability)
				returnAmount += Ability.MAX_POINTS;
		}
		
		return returnAmount;
	}
	
	virtual public bool Contains(Ability targetAbility)
	{
		bool returnIfTrue = false;
		
		foreach (Ability ability in Abilities)
		{
			if (ability && ability == targetAbility)
			{
				returnIfTrue = true;
				break;
			}
		}
		
		return returnIfTrue;
	}

	virtual public Ability AbilityAtIndex(int abilityIndex)
	{
		if (abilityIndex >= 0 && abilityIndex < Abilities.Count) 
		{
			return Abilities[abilityIndex];
		}
		else 
		{
			return null;
		}	
	}
	
	/// <summary>
	/// The index counts empty slots too, matching AbilityAtIndex; it is -1 when the ability is
	/// absent.
	/// </summary>
	virtual public int IndexOf(Ability ability)
	{
		return Abilities.IndexOf(ability);
	}

	/// <summary>
	/// Repeats the slot index once per invested point; AbilityTree pairs each entry with the tier
	/// index.
	/// </summary>
	virtual public List<int> GetPointAssignments()
	{		
		List<int> points = new List<int>();
		
		for (int i = 0; i < Abilities.Count; i++)
		{
			if (Abilities[i] != null)
			{
				for (int j = 0; j < Abilities[i].PointsInvested(); j++) 
				{
					points.Add(i);
				}
			}
		}
		
		return points;
	}
}
