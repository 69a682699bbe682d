using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// One hostile target and its accumulated threat weight.
/// </summary>
[Serializable]
public class Threat
{
	public Character Target;

	public int Weight;
}

/// <summary>
/// Chooses the enemy's target: a live taunt target wins, otherwise threat weights decide.
/// </summary>
public class EnemyThreatTracker : MonoBehaviour
{
	public Character Mob;
	public List<Threat> ThreatList;
	public Character TauntTarget;

	public EnemyThreatTracker()
	{
		ThreatList = new List<Threat>();
	}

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

	public virtual void TauntTargetEnded(Character target)
	{
		if (TauntTarget == target)
		{
			TauntTarget = null;
		}
	}

	/// <summary>
	/// Returns the first matching entry's weight, or 0 when the target is not tracked.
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

	/// <summary>
	/// Walks backwards so removing an entry does not skip the next one.
	/// </summary>
	private void ThreatCleanUp()
	{
		for (int num = ThreatList.Count - 1; num > -1; num += -1)
		{
			if (ThreatList[num].Target == null)
			{
				ThreatList.RemoveAt(num);
			}
		}
	}

	public virtual void SM_AddFreshTarget(Character target)
	{
		AddTarget(target, 1);
	}

	/// <summary>
	/// Always appends, so a caller that does not check first can create duplicate entries for one
	/// target. Mobs are never tracked.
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
			Threat threat2 = new Threat();
			threat2.Target = target;
			threat2.Weight = threat;
			ThreatList.Add(threat2);
		}
	}

	/// <summary>
	/// Existing weights are clamped to 0 or more; new entries start at 1 or more, so a new target
	/// always has a chance of being picked.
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
			Threat threat2 = (Threat)current;
			if ((bool)threat2.Target && threat2.Target == target)
			{
				threat2.Weight = threat;
				UnityRuntimeServices.Update(enumerator, threat2);
				if (threat2.Weight < 0)
				{
					threat2.Weight = 0;
					UnityRuntimeServices.Update(enumerator, threat2);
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
	/// Also lets each Effect on the target react to the added threat, after the weight is clamped.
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
			Threat threat2 = (Threat)current;
			if ((bool)threat2.Target && threat2.Target == target)
			{
				threat2.Weight = threat2.Weight + threat;
				UnityRuntimeServices.Update(enumerator, threat2);
				if (threat2.Weight < 0)
				{
					threat2.Weight = 0;
					UnityRuntimeServices.Update(enumerator, threat2);
				}
				Effect[] components = target.gameObject.GetComponents<Effect>();
				int i = 0;
				Effect[] array = components;
				for (int length = array.Length; i < length; i++)
				{
					if ((bool)array[i])
					{
						array[i].GenerateThreat(threat2.Target, threat, Mob);
						UnityRuntimeServices.Update(enumerator, threat2);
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
			Threat threat2 = (Threat)current;
			if (threat2.Target == target)
			{
				threat2.Weight = threat2.Weight + threat;
				UnityRuntimeServices.Update(enumerator, threat2);
				if (threat2.Weight < 0)
				{
					threat2.Weight = 0;
					UnityRuntimeServices.Update(enumerator, threat2);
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
	/// Zeroes the dead target's weight, then drops entries whose target no longer exists.
	/// </summary>
	public virtual void TargetDeath(Character target)
	{
		EnemyThreatTracker enemyThreatTracker = this;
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
		enemyThreatTracker.ThreatCleanUp();
	}

	/// <summary>
	/// Ties keep the earlier entry, as a weight must be strictly higher to win. Returns null when
	/// no living target has positive weight.
	/// </summary>
	public virtual Character GetHighestThreatTarget()
	{
		bool flag = true;
		Character result = null;
		Character result2;
		if ((bool)TauntTarget && TauntTarget.GetIsAlive() == flag)
		{
			result2 = TauntTarget;
		}
		else
		{
			int num = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Threat))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
				}
				Threat threat = (Threat)current;
				if (threat.Target.GetIsAlive() == flag && threat.Weight > 0 && threat.Weight > num)
				{
					result = threat.Target;
					UnityRuntimeServices.Update(enumerator, threat);
					num = threat.Weight;
					UnityRuntimeServices.Update(enumerator, threat);
				}
			}
			result2 = result;
		}
		return result2;
	}

	/// <summary>
	/// Weighted random pick: a target's chance grows with its weight.
	/// </summary>
	public virtual Character PickTarget()
	{
		bool flag = true;
		Character result;
		if (TauntTarget != null && TauntTarget.GetIsAlive() == flag)
		{
			result = TauntTarget;
		}
		else
		{
			int num = 0;
			List<Threat> list = new List<Threat>();
			Threat threat;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(ThreatList);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Threat))
				{
					current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Threat));
				}
				threat = (Threat)current;
				if ((threat != null && (bool)threat.Target) && threat.Weight > 0)
				{
					Threat threat2 = new Threat();
					threat2.Target = threat.Target;
					UnityRuntimeServices.Update(enumerator, threat);
					threat2.Weight = threat.Weight;
					UnityRuntimeServices.Update(enumerator, threat);
					list.Add(threat2);
					num += threat.Weight;
					UnityRuntimeServices.Update(enumerator, threat);
				}
			}
			if (list.Count <= 0)
			{
				Debug.Log("0 valid threat targets found!");
			}
			// The upper bound is exclusive, so the roll runs from 1 to total. With weights 3 and
			// 5 the total is 8, the roll is 1 to 8, and rolls 1 to 3 pick the first target.
			int num2 = UnityEngine.Random.Range(1, num + 1);
			int num3 = 0;
			Character result2 = null;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(list);
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				if (!(current2 is Threat))
				{
					current2 = Boo.Lang.Runtime.RuntimeServices.Coerce(current2, typeof(Threat));
				}
				threat = (Threat)current2;
				if (threat.Weight > 0)
				{
					// Both ends are inclusive, so a roll on a boundary goes to the earlier target.
					if (num2 >= num3 && num2 <= num3 + threat.Weight)
					{
						result2 = threat.Target;
						UnityRuntimeServices.Update(enumerator2, threat);
						break;
					}
					num3 += threat.Weight;
					UnityRuntimeServices.Update(enumerator2, threat);
				}
			}
			if (result2 == null)
			{
				Debug.Log(Mob);
				Debug.Log("ERROR! Mob went to select a target with (" + num2 + ") but found null!");
			}
			result = result2;
		}
		return result;
	}

	public virtual void Main()
	{
	}
}
