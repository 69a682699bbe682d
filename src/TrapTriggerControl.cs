using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Owns the trap's triggers: spawns them once from child spawners, then forwards trip, reset and
/// disarm to them and saves or restores their state by name.
/// </summary>
[Serializable]
public class TrapTriggerControl : MonoBehaviour
{
	public bool isTripped;

	private bool missionAlerted;

	public bool isLive;

	public bool isDisarmed;

	public List<TrapTrigger> myTrapTriggers;

	public TrapControl myTrap;

	private TrapTriggerSpawner[] triggerSpawners;

	public bool isUsed;

	public virtual void LoadFrom(TrapTriggerControlData data)
	{
		// A restored object may skip SpawnTriggers, so the list is rebuilt from child triggers,
		// including inactive ones.
		if (myTrapTriggers == null)
		{
			myTrapTriggers = new List<TrapTrigger>();
			TrapTrigger[] componentsInChildren = GetComponentsInChildren<TrapTrigger>(true);
			int i = 0;
			int length = componentsInChildren.Length;
			while (i < length)
			{
				myTrapTriggers.Add(componentsInChildren[i]);
				i++;
			}
		}
		isDisarmed = data.isDisarmed;
		// A disarmed trap keeps no other saved state; every trigger is disarmed and isTripped
		// stays as it was.
		if (isDisarmed)
		{
			ShutDown();
			return;
		}
		isTripped = data.isTripped;
		List<TrapTrigger> list = new List<TrapTrigger>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			if ((bool)trapTrigger)
			{
				bool flag = false;
				IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(data.trapTriggerDatas);
				while (enumerator2.MoveNext())
				{
					object current2 = enumerator2.Current;
					if (!(current2 is TrapTriggerData))
					{
						current2 = RuntimeServices.Coerce(current2, typeof(TrapTriggerData));
					}
					TrapTriggerData trapTriggerData = (TrapTriggerData)current2;
					// Triggers are matched to saved data by GameObject name, so the "_ID_n" suffix
					// added in SpawnTriggers must be the same on load as when saved.
					if (trapTriggerData != null && trapTriggerData.trapTriggerTag == trapTrigger.gameObject.name)
					{
						flag = true;
						trapTrigger.LoadFrom(trapTriggerData);
						UnityRuntimeServices.Update(enumerator, trapTrigger);
						UnityRuntimeServices.Update(enumerator2, trapTriggerData);
						break;
					}
				}
				// A live trigger with no saved entry is collected and disarmed below instead of
				// being left armed.
				if (!flag)
				{
					list.Add(trapTrigger);
					UnityRuntimeServices.Update(enumerator, trapTrigger);
				}
			}
		}
		IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(list);
		while (enumerator3.MoveNext())
		{
			object current3 = enumerator3.Current;
			if (!(current3 is TrapTrigger))
			{
				current3 = RuntimeServices.Coerce(current3, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger2 = (TrapTrigger)current3;
			if ((bool)trapTrigger2)
			{
				trapTrigger2.SM_Disarmed();
				UnityRuntimeServices.Update(enumerator3, trapTrigger2);
			}
		}
	}

	/// <summary>
	/// Only disarmed and tripped flags plus each live trigger's own data are saved; isLive and
	/// isUsed are not.
	/// </summary>
	public virtual object Serialize()
	{
		TrapTriggerControlData trapTriggerControlData = new TrapTriggerControlData();
		trapTriggerControlData.isDisarmed = isDisarmed;
		trapTriggerControlData.isTripped = isTripped;
		trapTriggerControlData.trapTriggerDatas = new List<object>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			if ((bool)trapTrigger)
			{
				trapTriggerControlData.trapTriggerDatas.Add(trapTrigger.Serialize());
				UnityRuntimeServices.Update(enumerator, trapTrigger);
			}
		}
		return trapTriggerControlData;
	}

	/// <summary>
	/// A control not yet made live by Reset hides itself as soon as it is enabled.
	/// </summary>
	public virtual void OnEnable()
	{
		if (!isLive)
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void CleanUp()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void SM_Disarmed()
	{
		// Unlike the other loops, this one has no null check, so a destroyed trigger in the list
		// will throw here.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			trapTrigger.SM_Disarmed();
			UnityRuntimeServices.Update(enumerator, trapTrigger);
		}
	}

	public virtual void Triggers_DoUpdate(bool flag)
	{
		// Triggers_DoUpdate needs myTrapTriggers to be set, either by SpawnTriggers or by
		// LoadFrom.
		if (myTrapTriggers.Count > 0)
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is TrapTrigger))
				{
					current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
				}
				TrapTrigger trapTrigger = (TrapTrigger)current;
				if ((bool)trapTrigger)
				{
					trapTrigger.SetDoUpdate(flag);
					UnityRuntimeServices.Update(enumerator, trapTrigger);
				}
			}
		}
	}

	/// <summary>
	/// Returns true only if at least one spawned trigger is active; that result is also stored in
	/// isUsed.
	/// </summary>
	public virtual bool SpawnTriggers(TrapControl trap)
	{
		bool flag = false;
		myTrap = trap;
		// The back link lets the trap reach this control.
		myTrap.myTrapTriggerControl = this;
		myTrapTriggers = new List<TrapTrigger>();
		triggerSpawners = GetComponentsInChildren<TrapTriggerSpawner>(true);
		TrapTriggerSpawner[] array = triggerSpawners;
		int i = 0;
		int length = array.Length;
		while (i < length)
		{
			myTrapTriggers.Add(array[i].SpawnTrigger());
			i++;
		}
		int num = 0;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			if ((bool)trapTrigger && trapTrigger.isActive)
			{
				// Numbering counts only active triggers, e.g. three spawns with the second
				// inactive give "_ID_0" and "_ID_1".
				trapTrigger.gameObject.name = RuntimeServices.op_Addition(trapTrigger.gameObject.name, RuntimeServices.op_Addition("_ID_", num));
				UnityRuntimeServices.Update(enumerator, trapTrigger);
				num++;
				trapTrigger.Init(this);
				UnityRuntimeServices.Update(enumerator, trapTrigger);
				flag = true;
			}
		}
		isUsed = flag;
		// Spawners are cleaned up only after every trigger has been created and initialised.
		TrapTriggerSpawner[] array2 = triggerSpawners;
		int j = 0;
		int length2 = array2.Length;
		while (j < length2)
		{
			array2[j].CleanUp();
			j++;
		}
		return flag;
	}

	public virtual void Reset()
	{
		isLive = true;
		isTripped = false;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			if ((bool)trapTrigger)
			{
				trapTrigger.SM_Reset();
				UnityRuntimeServices.Update(enumerator, trapTrigger);
			}
		}
	}

	public virtual void ShutDown()
	{
		isDisarmed = true;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(myTrapTriggers);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is TrapTrigger))
			{
				current = RuntimeServices.Coerce(current, typeof(TrapTrigger));
			}
			TrapTrigger trapTrigger = (TrapTrigger)current;
			if (trapTrigger != null)
			{
				trapTrigger.SM_Disarmed();
				UnityRuntimeServices.Update(enumerator, trapTrigger);
			}
		}
		// The trap itself is shut down only if it has already fired.
		if ((bool)myTrap && myTrap.isTripped)
		{
			myTrap.ShutDown();
		}
	}

	public virtual void Triggered()
	{
		// Triggers that fire after a disarm are ignored.
		if (!isDisarmed)
		{
			isTripped = true;
			TriggerTrap();
			if (!missionAlerted && (bool)Game.GetMission())
			{
				Game.GetMission().ALERT_TrapTripped(this);
			}
		}
	}

	public virtual void TriggerTrap()
	{
		myTrap.Triggered();
	}

	public virtual void Main()
	{
	}
}
