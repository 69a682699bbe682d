/*
 * Manages the trigger objects of one trap. SpawnTriggers creates triggers from child spawners,
 * numbers their names and links this control and its TrapControl to each other. Triggered forwards
 * a trip to the trap and the current mission. Serialize and LoadFrom save and restore the disarmed
 * and tripped flags and per-trigger data matched by object name. ShutDown, Reset and SM_Disarmed
 * pass state changes on to each trigger.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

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
		// When no list exists yet, it is built from child TrapTrigger components, inactive ones
		// included.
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
		// A disarmed save skips all per-trigger data: ShutDown disarms every trigger and also
		// shuts down the trap if it has been tripped.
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
				bool found = false;
				IEnumerator dataEnumerator = UnityRuntimeServices.GetEnumerator(data.trapTriggerDatas);
				while (dataEnumerator.MoveNext())
				{
					object currentData = dataEnumerator.Current;
					if (!(currentData is TrapTriggerData))
					{
						currentData = RuntimeServices.Coerce(currentData, typeof(TrapTriggerData));
					}
					TrapTriggerData trapTriggerData = (TrapTriggerData)currentData;
					// Saved entries are matched by object name, using the "_ID_" names from
					// SpawnTriggers, and the first match is loaded; with triggers Plate_ID_0 and
					// Plate_ID_1 and data saved only for Plate_ID_0, Plate_ID_1 goes to the
					// unsaved list.
					if (trapTriggerData != null && trapTriggerData.trapTriggerTag == trapTrigger.gameObject.name)
					{
						found = true;
						trapTrigger.LoadFrom(trapTriggerData);
						UnityRuntimeServices.Update(enumerator, trapTrigger);
						UnityRuntimeServices.Update(dataEnumerator, trapTriggerData);
						break;
					}
				}
				if (!found)
				{
					list.Add(trapTrigger);
					UnityRuntimeServices.Update(enumerator, trapTrigger);
				}
			}
		}
		// Triggers with no saved entry are disarmed once matching has finished.
		IEnumerator unsavedEnumerator = UnityRuntimeServices.GetEnumerator(list);
		while (unsavedEnumerator.MoveNext())
		{
			object currentUnsaved = unsavedEnumerator.Current;
			if (!(currentUnsaved is TrapTrigger))
			{
				currentUnsaved = RuntimeServices.Coerce(currentUnsaved, typeof(TrapTrigger));
			}
			TrapTrigger unsavedTrigger = (TrapTrigger)currentUnsaved;
			if ((bool)unsavedTrigger)
			{
				unsavedTrigger.SM_Disarmed();
				UnityRuntimeServices.Update(unsavedEnumerator, unsavedTrigger);
			}
		}
	}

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
				// Each trigger adds its own serialized data; null or destroyed entries are
				// skipped.
				trapTriggerControlData.trapTriggerDatas.Add(trapTrigger.Serialize());
				UnityRuntimeServices.Update(enumerator, trapTrigger);
			}
		}
		return trapTriggerControlData;
	}

	public virtual void OnEnable()
	{
		// Keeps a control that is not live inactive whenever something enables it.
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
		// Disarms each trigger without setting isDisarmed; ShutDown also records that flag and
		// stops a tripped trap.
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

	public virtual void Triggers_DoUpdate(bool shouldUpdate)
	{
		// Expects myTrapTriggers to have been built by SpawnTriggers or LoadFrom; every non-null
		// trigger gets the same flag.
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
					trapTrigger.SetDoUpdate(shouldUpdate);
					UnityRuntimeServices.Update(enumerator, trapTrigger);
				}
			}
		}
	}

	public virtual bool SpawnTriggers(TrapControl trap)
	{
		bool anyActive = false;
		myTrap = trap;
		// TriggerTrap and ShutDown rely on the myTrap link set here.
		myTrap.myTrapTriggerControl = this;
		myTrapTriggers = new List<TrapTrigger>();
		triggerSpawners = GetComponentsInChildren<TrapTriggerSpawner>(true);
		int i = 0;
		int length = triggerSpawners.Length;
		while (i < length)
		{
			// Each spawner's result is listed as returned; only the active ones are numbered and
			// initialised below.
			myTrapTriggers.Add(triggerSpawners[i].SpawnTrigger());
			i++;
		}
		int id = 0;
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
				// The id counts only active triggers: three triggers named Plate that are active,
				// inactive and active become Plate_ID_0, Plate and Plate_ID_1. LoadFrom matches
				// saved trapTriggerTag values against these names.
				trapTrigger.gameObject.name = RuntimeServices.op_Addition(trapTrigger.gameObject.name, RuntimeServices.op_Addition("_ID_", id));
				UnityRuntimeServices.Update(enumerator, trapTrigger);
				id++;
				trapTrigger.Init(this);
				UnityRuntimeServices.Update(enumerator, trapTrigger);
				anyActive = true;
			}
		}
		isUsed = anyActive;
		int j = 0;
		int count = triggerSpawners.Length;
		while (j < count)
		{
			// Spawners are cleaned up only after their triggers have been created and numbered.
			triggerSpawners[j].CleanUp();
			j++;
		}
		return anyActive;
	}

	public virtual void Reset()
	{
		// Re-arms the control and resets each trigger, but leaves isDisarmed unchanged.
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
		// The trap is shut down only if it has already been tripped.
		if ((bool)myTrap && myTrap.isTripped)
		{
			myTrap.ShutDown();
		}
	}

	public virtual void Triggered()
	{
		// Trips on a disarmed control are ignored; otherwise the tripped flag is set before the
		// trap fires, and the mission is alerted when one exists.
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
		// Requires myTrap, which SpawnTriggers sets.
		myTrap.Triggered();
	}

	public virtual void Main()
	{
	}
}
