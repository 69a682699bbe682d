/*
 * Models one ability tree as a Unity component holding an array of tiers, each tier a list of
 * abilities. Most methods fan out over the tiers and combine what each AbilityTreeTier reports.
 * Init and SetOwner pass the tree and the owning character down to every ability, and the point
 * queries sum or locate abilities tier by tier. Positions are given as a Vector2 of (tier index,
 * slot index within the tier). Every element of Tiers must be set before any of these loops runs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AbilityTree : MonoBehaviour
{
	public enum TreeName_Label
	{
		NONE,
		SOLDIER_A,
		SOLDIER_B,
		SOLDIER_C,
		//	Hacker
		HACKER_A,
		HACKER_B,
		HACKER_C,
		//	Cyberninja
		CYBERNINJA_A,
		CYBERNINJA_B,
		CYBERNINJA_C,
		//	Void Psyker
		VOIDPSYKER_A,
		VOIDPSYKER_B,
		VOIDPSYKER_C,
		//	Smuggler
		SMUGGLER_A,
		SMUGGLER_B,
		SMUGGLER_C,
		//	Force Psyker 
		FORCEPSYKER_A,
		FORCEPSYKER_B,
		FORCEPSYKER_C,
		//	Prototype
		PROTOTYPE_A,
		PROTOTYPE_B,
		PROTOTYPE_C,
		//	Engineer
		ENGINEER_A,
		ENGINEER_B,
		ENGINEER_C
	};

	public string TreeName;
	public string TreeDescription;
	public TreeName_Label TreeName_Internal;
	public AbilityTreeTier[] Tiers;

	private Character _owner;

	public AbilityTree()
	{
		TreeName = "ABILITY_TREE_NAME";
		TreeDescription = "* NYI *";
		// The array starts with five null entries, which must be filled before any method below
		// iterates them.
		Tiers = new AbilityTreeTier[5];
	}

    public virtual void Init()
	{
		foreach (AbilityTreeTier tier in Tiers)
		{
			tier.Init(this);
		}
	}

	public virtual void SetOwner(Character character)
	{
		_owner = character;

		foreach (AbilityTreeTier tier in Tiers)
		{
			tier.SetOwner(character);
		}
	}

	public virtual int PointsInvested()
	{
		int returnAmount = 0;
		foreach(AbilityTreeTier tier in Tiers)
		{
			returnAmount += tier.PointsInvested();
		}
		return returnAmount;
	}
	
	public virtual int MaxPoints()
	{
		int returnAmount = 0;
		foreach(AbilityTreeTier tier in Tiers)
		{
			returnAmount += tier.MaxPoints();
		}
		return returnAmount;
	}
	
	/// <summary>
	/// Adds a full Ability.MAX_POINTS for every tier before the ability's tier, so an ability in
	/// tier index 2 needs 2 * MAX_POINTS. An ability outside the tree only logs a message and
	/// yields 0.
	/// </summary>
	public virtual int PointsRequiredFor(Ability ability)
	{
		int returnAmount = 0;
		
		if (!Contains(ability)) 
		{
			Debug.Log("Trying to get the points required for an ability [" + ability + "] that isn't part of the tree [" + this + "].");
		}
		else 
		{
			for (int i = 0; i < Tiers.Length; i++) 
			{
				if (Tiers[i].Contains(ability)) 
				{
					break ;
				}
				else 
				{
					returnAmount += Ability.MAX_POINTS;
				}
			}
		}
		
		return returnAmount;
	}

	public virtual bool IsPrerequisite(Ability ability)
	{
		// * retrieve location of skill:
		// * check if any lower tiers have points invested (or if it's the lowest tier)
		
		bool returnIfTrue = false;

		if (Contains(ability)) {
			Vector2 location = IndexOf(ability);
			//	Unless we're talking about the bottom tier...
			if (location.x < Tiers.Length - 1) {
				//	Check for points in each tier between this and the end.
				//	Go from the bottom up.
				for (int i = (int)(Tiers.Length - 1 - location.x) ; i > 0 ; --i) {
					if (Tiers[(int)(location.x + i)].PointsInvested() > 0) {
						return true;
					}
				}
			}
		}
		return returnIfTrue;
	}

	public virtual bool Contains(Ability ability)
	{
		bool returnIfTrue = false;
		
		foreach (AbilityTreeTier tier in Tiers)
		{
			if (tier.Contains(ability)) 
			{
				returnIfTrue = true;
				break;
			}
		}
		
		return returnIfTrue;
	}

	public virtual Ability AbilityAtIndex(int tierIndex, int abilityIndex)
	{
		if (tierIndex >= 0 && tierIndex < Tiers.Length) 
		{
			return Tiers[tierIndex].AbilityAtIndex(abilityIndex);
		}
		else 
		{
			return null;
		}
	}

	/// <summary>
	/// Returns (-1, -1) when no tier holds the ability; otherwise the first matching tier wins.
	/// </summary>
	public virtual Vector2 IndexOf(Ability ability)
	{
		Vector2 returnIndex = new Vector2(-1, -1);
		
		for (int i = 0; i < Tiers.Length; i++) 
		{
			if (Tiers[i].Contains(ability)) 
			{
				returnIndex.x = i;
				returnIndex.y = Tiers[i].IndexOf(ability);
				break;
			}
		}
		
		return returnIndex;
	}

	/// <summary>
	/// Produces one entry per invested point: an ability in slot 2 of tier 1 with 3 points adds (1,
	/// 2) three times.
	/// </summary>
	public virtual List<Vector2> GetPointAssignments()
	{
		List<Vector2> points = new List<Vector2>();
		
		for(int i = 0; i < Tiers.Length; i++) 
		{
			List<int> tierPoints = Tiers[i].GetPointAssignments();
			for (int j = 0; j < tierPoints.Count; j++) 
			{
				points.Add(new Vector2(i, tierPoints[j]));
			}
		}
		
		return points;
	}
	
	public virtual List<Ability> GetAllAbilities()
	{
		List<Ability> returnList = new List<Ability>();

		for (int i = 0 ; i < Tiers.Length ; i++)
		{
			foreach(Ability ability in Tiers[i].Abilities)
			{
				if (ability != null)
				{
					returnList.Add(ability);
				}
			}
		}
		return returnList;
	}
	
}
