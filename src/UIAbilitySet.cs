/*
 * Mirrors an AbilitySet onto fixed UI slots. Equipped abilities fill ActiveAbilities in order, and
 * ability trees fill Trees in order. SetAbilitySet stores the set and refreshes, and a null set
 * clears every slot.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class UIAbilitySet : MonoBehaviour
{
	public UIAbility[] ActiveAbilities;
	public UIAbilityTree[] Trees;

	private AbilitySet _abilitySet;


	public UIAbilitySet()
	{
	}
	
	public virtual void SetAbilitySet( AbilitySet abilitySet)
	{
		this._abilitySet = abilitySet;
		Refresh();
	}
	
	public virtual void Refresh()
	{
		if (_abilitySet != null)
		{
			// active abilities
			int i = 0;
			for (; i < ActiveAbilities.Length; i++)
			{
				// With 4 slots and 2 equipped abilities, slots 0–1 are filled and 2–3 cleared.
				// Equipped abilities beyond the slot count are not shown.
				if (i < _abilitySet.EquippedAbilities.Length)
					ActiveAbilities[i].SetAbility( _abilitySet.EquippedAbilities[i] );
				else
					ActiveAbilities[i].Clear();
			}
			
			// trees
			i = 0;
			for (; i < Trees.Length; i++ )
			{
				if (i < _abilitySet.AbilityTrees.Length)
					Trees[i].SetTree( _abilitySet.AbilityTrees[i] );
				else
					Trees[i].Clear();
			}
		}
		else Clear();
	}
	
	public virtual void Clear()
	{
		_abilitySet = null;
		// active abilities
		int i = 0;
		for (; i < ActiveAbilities.Length; i++)
		{
			ActiveAbilities[i].Clear();
		}
		
		// trees
		i = 0;
		for (; i < Trees.Length; i++ )
		{
			Trees[i].Clear();
		}
	}
}
