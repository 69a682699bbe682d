/*
 * Chooses which non-mob character a mob targets, using a list of weighted threat entries plus an
 * optional taunt target. Weights are fed through AddTarget, SetThreatFor, AdjustThreat and
 * RedirectThreat, and TargetDeath zeroes and prunes entries. A living taunt target overrides both
 * selectors. Otherwise GetHighestThreatTarget returns the heaviest living entry, and PickTarget
 * rolls a random target weighted by threat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// One record pairing a character with its accumulated threat weight.
/// </summary>
[Serializable]
public class Threat
{
	public Character Target;

	public int Weight;
}

public class EnemyThreatTracker : MonoBehaviour
{
	public Character Mob;
	/// <summary>
	/// The constructor creates this list. Entries are appended in order, and lookups stop at the
	/// first match for a target.
	/// </summary>
	public List<Threat> ThreatList;
	public Character TauntTarget;

	public EnemyThreatTracker()
	{
		ThreatList = new List<Threat>();
	}

	/// <summary>
	/// A taunt target that is set but no longer alive is cleared before being returned.
	/// </summary>
	public virtual Character GetTauntTarget()
	{
		if ((bool)TauntTarget && !TauntTarget.GetIsAlive())
		{
			SetTauntTarget(null);
		}
		return TauntTarget;
	}

	public virtual void SetTauntTarget(Character target)
	{
		TauntTarget = target;
	}

	/// <summary>
	/// The taunt is only cleared if it is still the given character, so an ending taunt does not
	/// cancel a newer one.
	/// </summary>
	public virtual void TauntTargetEnded(Character target)
	{
		if (TauntTarget == target)
		{
			TauntTarget = null;
		}
	}

	/// <summary>
	/// Returns the weight of the first entry for the target, or 0 when there is none.
	/// </summary>
	public virtual int GetThreatForTarget(Character target)
	{
		int result = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Threat))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
			}
			Threat threat = (Threat)current;
			if (threat.Target == target)
			{
				result = threat.Weight;
				UnityRuntimeServices.Update(enumerator, threat);
				return result;
			}
		}
		return result;
	}

	private void ThreatCleanUp()
	{
		// Walks backwards so RemoveAt does not shift entries not yet visited. Unity's == null also
		// matches destroyed characters.
		for (int i = ThreatList.Count - 1; i > -1; i += -1)
		{
			if (ThreatList[i].Target == null)
			{
				ThreatList.RemoveAt(i);
			}
		}
	}

	public virtual void SM_AddFreshTarget(Character target)
	{
		AddTarget(target, 1);
	}

	/// <summary>
	/// Ignores null, destroyed and mob targets, and always appends without checking for an existing
	/// entry. Mob is filled from this object's Character on first use.
	/// </summary>
	public virtual void AddTarget(Character target, int threat = 1)
	{
		if (!target)
		{
			return;
		}
		if (target.GetIsMob())
		{
			return;
		}
		if (!Mob)
		{
			Mob = gameObject.GetComponent<Character>();
		}
		if (ThreatList == null)
		{
			ThreatList = new List<Threat>(0);
			ThreatList.Add(new Threat());
			ThreatList[0].Target = target;
			ThreatList[0].Weight = threat;
		}
		else
		{
			Threat newThreat = new Threat();
			newThreat.Target = target;
			newThreat.Weight = threat;
			ThreatList.Add(newThreat);
		}
	}

	/// <summary>
	/// Dead targets and mobs are ignored. With an existing entry the weight is replaced and floored
	/// at 0, so -5 becomes 0. With no entry, one is added with a weight of at least 1, so -5
	/// becomes 1.
	/// </summary>
	public virtual void SetThreatFor(Character target, int threat)
	{
		if (!target)
		{
			return;
		}
		if (!target.GetIsAlive())
		{
			return;
		}
		if (target.GetIsMob())
		{
			return;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Threat))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
			}
			Threat entry = (Threat)current;
			if ((bool)entry.Target && entry.Target == target)
			{
				entry.Weight = threat;
				UnityRuntimeServices.Update(enumerator, entry);
				if (entry.Weight < 0)
				{
					entry.Weight = 0;
					UnityRuntimeServices.Update(enumerator, entry);
				}
				return;
			}
		}
		if (threat < 1)
		{
			threat = 1;
		}
		AddTarget(target, threat);
	}

	/// <summary>
	/// Adds the delta to the existing weight, floored at 0, then passes the raw delta to every
	/// Effect on the target through GenerateThreat. A target without an entry gets a new one with
	/// the delta, or 1 if the delta is below 1, and no Effect is called.
	/// </summary>
	public virtual void AdjustThreat(Character target, int threat)
	{
		if (target.GetIsMob())
		{
			return;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Threat))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
			}
			Threat entry = (Threat)current;
			if ((bool)entry.Target && entry.Target == target)
			{
				entry.Weight = entry.Weight + threat;
				UnityRuntimeServices.Update(enumerator, entry);
				if (entry.Weight < 0)
				{
					entry.Weight = 0;
					UnityRuntimeServices.Update(enumerator, entry);
				}
				Effect[] components = target.gameObject.GetComponents<Effect>();
				int i = 0;
				for (int length = components.Length; i < length; i++)
				{
					if ((bool)components[i])
					{
						components[i].GenerateThreat(entry.Target, threat, Mob);
						UnityRuntimeServices.Update(enumerator, entry);
					}
				}
				return;
			}
		}
		if (threat < 1)
		{
			threat = 1;
		}
		AddTarget(target, threat);
	}

	/// <summary>
	/// Changes the weight the same way as AdjustThreat, but does not notify the target's effects.
	/// </summary>
	public virtual void RedirectThreat(Character target, int threat)
	{
		if (target.GetIsMob())
		{
			return;
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Threat))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
			}
			Threat entry = (Threat)current;
			if (entry.Target == target)
			{
				entry.Weight = entry.Weight + threat;
				UnityRuntimeServices.Update(enumerator, entry);
				if (entry.Weight < 0)
				{
					entry.Weight = 0;
					UnityRuntimeServices.Update(enumerator, entry);
				}
				return;
			}
		}
		if (threat < 1)
		{
			threat = 1;
		}
		AddTarget(target, threat);
	}

	public virtual void DEBUG_PrintThreats()
	{
	}

	/// <summary>
	/// Zeroes every matching entry, then prunes entries whose target is null or destroyed. A
	/// character that is dead but not destroyed keeps its zero-weight entry.
	/// </summary>
	public virtual void TargetDeath(Character target)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Threat))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
			}
			Threat threat = (Threat)current;
			if (threat.Target == target)
			{
				threat.Weight = 0;
				UnityRuntimeServices.Update(enumerator, threat);
			}
		}
		ThreatCleanUp();
	}

	/// <summary>
	/// The strict &gt; test keeps the earliest entry on ties. Only positive weights count, so the
	/// result is null when no living target has any threat.
	/// </summary>
	public virtual Character GetHighestThreatTarget()
	{
		Character topTarget = null;
		Character result;
		if ((bool)TauntTarget && TauntTarget.GetIsAlive())
		{
			result = TauntTarget;
		}
		else
		{
			int topWeight = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Threat))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
				}
				Threat threat = (Threat)current;
				if (threat.Target.GetIsAlive() && threat.Weight > 0 && threat.Weight > topWeight)
				{
					topTarget = threat.Target;
					UnityRuntimeServices.Update(enumerator, threat);
					topWeight = threat.Weight;
					UnityRuntimeServices.Update(enumerator, threat);
				}
			}
			result = topTarget;
		}
		return result;
	}

	public virtual Character PickTarget()
	{
		Character result;
		if (TauntTarget != null && TauntTarget.GetIsAlive())
		{
			result = TauntTarget;
		}
		else
		{
			int totalWeight = 0;
			List<Threat> list = new List<Threat>();
			Threat threat;
			IEnumerator threatEnumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
			while (threatEnumerator.MoveNext())
			{
				object currentThreat = threatEnumerator.Current;
				if (!(currentThreat is Threat))
				{
					currentThreat = Boo.Lang.Runtime.RuntimeServices.Coerce(currentThreat, typeof(Threat));
				}
				threat = (Threat)currentThreat;
				// Entries with a target that is not destroyed and a positive weight are copied,
				// and their weights are summed into totalWeight for the roll.
				if ((threat != null && (bool)threat.Target) && threat.Weight > 0)
				{
					Threat copy = new Threat();
					copy.Target = threat.Target;
					UnityRuntimeServices.Update(threatEnumerator, threat);
					copy.Weight = threat.Weight;
					UnityRuntimeServices.Update(threatEnumerator, threat);
					list.Add(copy);
					totalWeight += threat.Weight;
					UnityRuntimeServices.Update(threatEnumerator, threat);
				}
			}
			// With no valid entries, the loop below finds nothing and null is returned after the
			// error log.
			if (list.Count <= 0)
			{
				Debug.Log("0 valid threat targets found!");
			}
			// The upper bound is exclusive, so the roll runs from 1 to total. With weights 3 and
			// 5 the total is 8, the roll is 1 to 8, and rolls 1 to 3 pick the first target.
			int roll = UnityEngine.Random.Range(1, totalWeight + 1);
			int weightBefore = 0;
			Character picked = null;
			IEnumerator listEnumerator = UnityRuntimeServices.GetEnumerator(list);
			while (listEnumerator.MoveNext())
			{
				object currentCopy = listEnumerator.Current;
				if (!(currentCopy is Threat))
				{
					currentCopy = Boo.Lang.Runtime.RuntimeServices.Coerce(currentCopy, typeof(Threat));
				}
				threat = (Threat)currentCopy;
				if (threat.Weight > 0)
				{
					// weightBefore starts at 0 and the roll at 1, so the first target covers 1 up
					// to its weight. A roll equal to weightBefore was already taken by the
					// previous target, so each later target effectively covers the next block of
					// its own weight.
					if (roll >= weightBefore && roll <= weightBefore + threat.Weight)
					{
						picked = threat.Target;
						UnityRuntimeServices.Update(listEnumerator, threat);
						break;
					}
					weightBefore += threat.Weight;
					UnityRuntimeServices.Update(listEnumerator, threat);
				}
			}
			if (picked == null)
			{
				Debug.Log(Mob);
				Debug.Log("ERROR! Mob went to select a target with (" + roll + ") but found null!");
			}
			result = picked;
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
