/*
 * Keeps a character's ability trees, the abilities equipped in a fixed number of slots and a pool
 * of unspent points clamped to the range 0 to _maxAp. Points are invested through the trees, so
 * spent totals, point assignments and index lookups are all gathered by asking each tree and
 * prefixing its tree index. Serialize turns this state into an AbilitySetData of index vectors,
 * and Deserialize replays those indices onto a set built by NewFor. Empty or passive slots are
 * filled with one shared Ability_Null component by Init, which Deserialize calls last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Saved form: each index vector is (tree, tier, ability), and a null entry in
/// EquippedAbilityIndices marks a slot with no tree ability.
/// </summary>
[Serializable]
class AbilitySetData
{
    public int UnspentPoints;
    public List<S_Vector3> AssignedAbilityPointIndices;
    public S_Vector3[] EquippedAbilityIndices;
}

[Serializable]
public class AbilitySet : MonoBehaviour
{
	public AbilityTree[] AbilityTrees = new AbilityTree[3];
	/// <summary>
	/// Sized from the static slot count when the component is created.
	/// </summary>
	public Ability[] EquippedAbilities = new Ability[NUMBER_OF_EQUIPPED_SLOTS];
	public int _unspentPoints;
	/// <summary>
	/// Upper bound for both point setters; Deserialize replaces it with Game.GetMaxAP() before
	/// clamping the loaded value.
	/// </summary>
	private int _maxAp = 63;
	private Character _owner;

	[NonSerialized]
	public static int NUMBER_OF_EQUIPPED_SLOTS = 6;

	/// <summary>
	/// Each Vector4 is read as x = tier, y = ability, z = points, w = tree; non-passive abilities
	/// take slots 0, 1, 2 in list order, and passive ones get points but no slot.
	/// </summary>
	public virtual void SetDemoAssignments (List<Vector4> assignments)
	{
		var slot = 0;
		foreach (var assignment in assignments)
		{
			var points = (int)assignment.z;
			var ability = AbilityTrees[(int)assignment.w].Tiers[(int)assignment.x].Abilities[(int)assignment.y];
			ability.SetPointsInvested(points);
			if (!ability.IsPassive)
			{
				EquipAbility(slot, ability);
				slot++;
			}
		}
	}

	public virtual int GetMaxAp ()
	{
		return _maxAp;
	}

	public virtual void SetOwner (Character character)
	{
		_owner = character;
		foreach (var tree in AbilityTrees)
		{
			if (tree != null) tree.SetOwner(character);
		}
	}

	/// <summary>
	/// Slots are fixed before trees are initialized: a null or passive slot becomes the null
	/// placeholder, and only abilities not found in any tree are initialized here.
	/// </summary>
	public virtual void Init ()
	{
		for (var slot = 0; slot < EquippedAbilities.Length; slot++)
		{
			if (EquippedAbilities[slot] == null) SetNull(slot);
			if (EquippedAbilities[slot] && EquippedAbilities[slot].IsPassive) SetNull(slot);
			if (!Contains(EquippedAbilities[slot])) EquippedAbilities[slot].Init();
		}
		foreach (var tree in AbilityTrees)
		{
			if (tree != null) tree.Init();
		}
	}

	public virtual void SetNull (int equipSlot)
	{
		// The placeholder is one component on this GameObject, so every empty slot refers to the
		// same instance.
		Ability nullAbility = GetComponent<Ability_Null>();
		if (nullAbility == null) nullAbility = gameObject.AddComponent<Ability_Null>();
		nullAbility.Init();
		EquippedAbilities[equipSlot] = nullAbility;
	}

	public virtual int SpentPoints ()
	{
		var spent = 0;
		foreach (var tree in AbilityTrees)
		{
			if (tree) spent += tree.PointsInvested();
		}
		// A negative sum is logged and reported as zero.
		if (spent < 0)
		{
			Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SpentPoints was less than 0! [", spent), "]  Something is horribly wrong!"));
			spent = 0;
		}
		return spent;
	}

	public virtual int UnspentPoints ()
	{
		return _unspentPoints;
	}

	public virtual int TotalPoints ()
	{
		return SpentPoints() + UnspentPoints();
	}

	public virtual void SetUnspentPoints (int adjustment)
	{
		_unspentPoints = adjustment;
		// With _maxAp 63, passing 70 stores 63 and passing -5 stores 0.
		_unspentPoints = Mathf.Clamp(_unspentPoints, 0, _maxAp);
	}

	public virtual void AdjustUnspentPoints (int adjustment)
	{
		_unspentPoints += adjustment;
		_unspentPoints = Mathf.Clamp(_unspentPoints, 0, _maxAp);
	}

	/// <summary>
	/// Tree entries come back as (tier, ability); for tree 1, an entry (2, 0) becomes (1, 2, 0).
	/// </summary>
	public virtual List<Vector3> GetPointAssignments ()
	{
		var assignments = new List<Vector3>();
		for (var treeIndex = 0; treeIndex < AbilityTrees.Length; treeIndex++)
		{
			if (AbilityTrees[treeIndex])
			{
				var treeAssignments = AbilityTrees[treeIndex].GetPointAssignments();
				for (var n = 0; n < treeAssignments.Count; n++)
					assignments.Add(new Vector3(treeIndex, treeAssignments[n].x, treeAssignments[n].y));
			}
		}
		return assignments;
	}

	public virtual bool IsPrerequisite (Ability ability)
	{
		var result = false;
		foreach (var tree in AbilityTrees)
		{
			// The loop does not stop at a match, so the answer comes from the last tree containing
			// the ability, or false if none does.
			if (tree != null && tree.Contains(ability)) result = tree.IsPrerequisite(ability);
		}
		return result;
	}

	public virtual void EquipAbility (int slot, Ability ability)
	{
		UnequipAbility(slot);
		EquippedAbilities[slot] = ability;
	}

	public virtual void UnequipAbility (int slot)
	{
		EquippedAbilities[slot] = null;
	}

	public virtual bool IsEquipped (Ability ability)
	{
		foreach (var equipped in EquippedAbilities)
		{
			if (equipped == ability) return true;
		}
		return false;
	}

	public virtual void ResetCooldowns ()
	{
		foreach (var equipped in EquippedAbilities)
		{
			if (equipped != null) equipped.SetCooldownRemaining(0);
		}
	}

	public virtual bool HasCooldowns ()
	{
		foreach (var equipped in EquippedAbilities)
		{
			if (equipped != null && equipped.CooldownRemaining() > 0) return true;
		}
		return false;
	}

	/// <summary>
	/// Only abilities already on cooldown are shifted: a remaining 2 with i = 1 becomes 3, a
	/// negative i shortens it, and ready abilities stay at 0.
	/// </summary>
	public virtual void DisruptCooldowns (int i)
	{
		foreach (var equipped in EquippedAbilities)
		{
			if (equipped != null && equipped.CooldownRemaining() > 0)
				equipped.SetCooldownRemaining(equipped.CooldownRemaining() + i);
		}
	}

	public virtual bool Contains (Ability ability)
	{
		if (ability != null)
		{
			foreach (var tree in AbilityTrees)
			{
				if (tree != null && tree.Contains(ability)) return true;
			}
		}
		return false;
	}

	public virtual Ability AbilityAtIndex (Vector3 index)
	{
		return AbilityAtIndex((int)index.x, (int)index.y, (int)index.z);
	}

	public virtual Ability AbilityAtIndex (int treeIndex, int tierIndex, int abilityIndex)
	{
		Ability ability = null;
		// Only the tree index is range-checked here; tier and ability indices are left to the
		// tree.
		if (treeIndex >= 0 && treeIndex < AbilityTrees.Length)
			ability = AbilityTrees[treeIndex].AbilityAtIndex(tierIndex, abilityIndex);
		return ability;
	}

	public virtual Vector3 IndexOf (Ability ability)
	{
		// Stays (-1, -1, -1) when no tree holds the ability; the first matching tree wins.
		var index = new Vector3(-1, -1, -1);
		for (var treeIndex = 0; treeIndex < AbilityTrees.Length; treeIndex++)
		{
			if (AbilityTrees[treeIndex] && AbilityTrees[treeIndex].Contains(ability))
			{
				var treeIndexOf = AbilityTrees[treeIndex].IndexOf(ability);
				index = new Vector3(treeIndex, treeIndexOf.x, treeIndexOf.y);
				break;
			}
		}
		return index;
	}

	public object Serialize ()
	{
		var _this = this;
		var ret = new AbilitySetData();
		// Clamped again so a value set directly on the public field is saved within range.
		_unspentPoints = Mathf.Clamp(_unspentPoints, 0, _maxAp);
		ret.UnspentPoints = _unspentPoints;
		var assignments = GetPointAssignments();
		ret.AssignedAbilityPointIndices = new List<S_Vector3>();
		Vector3 i;
		var enumerator = UnityRuntimeServices.GetEnumerator(assignments);
		while (enumerator.MoveNext())
		{
			i = ((Vector3)(enumerator.Current));
			ret.AssignedAbilityPointIndices.Add(new S_Vector3(i));
			UnityRuntimeServices.Update(enumerator, i);
		}

		ret.EquippedAbilityIndices = new S_Vector3[_this.EquippedAbilities.Length];
		for (var slot = 0; slot < _this.EquippedAbilities.Length; slot++)
		{
		    // Placeholder or other non-tree abilities are saved as null, which Deserialize turns
		    // back into the placeholder through SetNull.
		    if (_this.Contains(_this.EquippedAbilities[slot]))
		    {
		        Vector3 index = _this.IndexOf(_this.EquippedAbilities[slot]);

		        ret.EquippedAbilityIndices[slot] = new S_Vector3(index);
		    }
		    else
		    {
		        ret.EquippedAbilityIndices[slot] = null;
            }
		}

		return ret;
	}

	public void Deserialize ( object dataObject )
	{
		var _this = this;
		var data = dataObject as AbilitySetData;
		_maxAp = Game.GetMaxAP();
		_unspentPoints = data.UnspentPoints;
		_unspentPoints = Mathf.Clamp(_unspentPoints, 0, _maxAp);
		S_Vector3 i;
		var enumerator = UnityRuntimeServices.GetEnumerator(data.AssignedAbilityPointIndices);
		// Each saved entry adds a single point, so an ability holding three points needs three
		// matching entries; indices that resolve to no ability are skipped.
		while (enumerator.MoveNext())
		{
			i = ((S_Vector3)(enumerator.Current));
			if (_this.AbilityAtIndex(i.ToVector3()))
			{
				_this.AbilityAtIndex(i.ToVector3()).AddPoint(false);
				UnityRuntimeServices.Update(enumerator, i);
			}
		}

		// The slot array takes the saved length rather than NUMBER_OF_EQUIPPED_SLOTS.
		_this.EquippedAbilities = new Ability[data.EquippedAbilityIndices.Length];
		for (var slot = 0; slot < data.EquippedAbilityIndices.Length; slot++)
		{
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(data.EquippedAbilityIndices[slot], null))
			{
				_this.EquippedAbilities[slot] = _this.AbilityAtIndex(data.EquippedAbilityIndices[slot].ToVector3());
			}
			else
			_this.SetNull(slot);
		}
		
		// Runs after slots are filled, so a saved index that now names a passive ability or
		// nothing is replaced with the placeholder.
		_this.Init();
	}

	/// <summary>
	/// Returns null for a missing or merc character; otherwise a fresh set from NewFor is loaded
	/// with the data.
	/// </summary>
	public static AbilitySet LoadFrom ( object dataObject, PlayerCharacter playerCharacter )
	{
		AbilitySet retobj;
		if (!playerCharacter)
			retobj = null;
		else if (playerCharacter.isMerc)
			retobj = null;
		else {
			var set = NewFor(playerCharacter);
			set.Deserialize(dataObject);
			retobj = set;
		}
		
		return retobj;
	}   //LoadFrom

	/// <summary>
	/// Creates an "Abilities" GameObject, clones each non-null tree prefab of the character's class
	/// under it at the same index, then passes the owner down to the trees.
	/// </summary>
	public static AbilitySet NewFor ( PlayerCharacter playerCharacter )
	{
		var go = new GameObject("Abilities");
		var component = go.AddComponent<AbilitySet>();
		var type = playerCharacter.Class; 
		component.AbilityTrees = new AbilityTree[type.AbilityTreePrefabs.Length];
		for (var index = 0; index < type.AbilityTreePrefabs.Length; index++)
		{
			if (type.AbilityTreePrefabs[index])
			{
				AbilityTree tree = GameObject.Instantiate<AbilityTree>(type.AbilityTreePrefabs[index]);
				tree.gameObject.transform.parent = go.transform;
				component.AbilityTrees[index] = tree;
			}
		}

		component.SetOwner(playerCharacter);
		return component;
	}
}
