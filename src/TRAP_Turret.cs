/*
 * Turns a trap into a single forced fight against a turret encounter. TriggerTrap fires once, and
 * only when the player is in the trap's room. It raises the disarm event instead when one is set
 * and the player can fight. Otherwise StartTurretFight spawns the encounter, blocks fleeing,
 * starts the fight and then destroys the trap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]

public class TRAP_Turret : Trap
{
	public List<EncounterGroup> turrets;

	public EncounterGroup turretEncounter;

	private bool fired;

	private Room room;

	public TRAP_Turret()
	{
		this.turrets = new List<EncounterGroup>();
	}

	public override void LoadFrom(TrapData data)
	{
		base.LoadFrom(data);
		int trapState = data.trapState;
		if (trapState == 2)
		{
			this.SM_ShutDown();
		}
	}

	public virtual void SetEncounter(int i)
	{
		// Picks the encounter by index in turrets.
		this.turretEncounter = this.turrets[i];
	}

	public override void TriggerTrap()
	{
		TRAP_Turret tRAPTurret = this;
		if (!this.fired && this.isActive)
		{
			if (!this.PC)
			{
				this.PC = PlayerControl.GetInstance();
			}
			if (this.PC)
			{
				if (!this.room)
				{
					this.room = Game.GetMap().FindNearestRoomTo(base.transform.position);
				}
				if (this.room && this.PC.GetRoom() == this.room)
				{
					// fired is set before either branch, so the trap acts at most once.
					this.fired = true;
					if (this.disarm_eventTrigger && this.PC.CanFight())
					{
						this.disarm_eventTrigger.Trigger();
					}
					else
					{
						base.StartCoroutine(tRAPTurret.StartTurretFight());
					}
				}
			}
		}
	}

	private IEnumerator StartTurretFight()
	{
		if (this.turretEncounter && this.isActive)
		{
			yield return null;
			NavNode turretNode = Cartographer.FindNearestNodeTo(this.transform.position);
			Enemy_AI_Explore turretAI = MobPlacer.SpawnEncounter(this.turretEncounter, turretNode, "_TURRET_TRAP", this.turretEncounter.BattleroomOverride, this.turretEncounter.BattleMusicOverride);
			if (turretAI)
			{
				// This fight cannot be fled.
				turretAI.preventsFlee = true;
				turretAI.StartFight();
			}
			else
			{
				Debug.LogError(this.gameObject + " could not trigger the fight with the turret :O");
			}
		}
		else
		{
			Debug.LogError(this.gameObject + " did not have a turret encounter encounter assigned!");
		}
		// The trap is destroyed even when no fight could start.
		this.SM_ShutDown();
	}

	public override void SM_ShutDown()
	{
		this.isActive = false;
		Destroy(this.gameObject);
	}
}
