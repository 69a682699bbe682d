/*
 * Spawns an enemy encounter near the trap when it is triggered, and it can fire up to triggerCount
 * times. Start picks a fixed encounter or clears it. TriggerTrap then spends a charge, raises the
 * room's threat and runs SpawnEncounter. When no fixed encounter is set, SpawnEncounter takes one
 * from the mob chart by threat. The trap destroys itself once the charges run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]

public class TRAP_SpawnMob : Trap
{
	public int modRoomThreat;

	public int triggerCount = -1;

	public int boostRoomThreatBy = 2;

	public List<EncounterGroup> encounters = new List<EncounterGroup>();

	public MapTheme overrideTheme;

	public float spawnDelay;

	public GameObject mesh;

	public GameObject particle;

	private Enemy_AI_Explore ai;

	private NavNode node;

	private Room room;

	private EncounterGroup encounter;

	public override void LoadFrom(TrapData data)
	{
		base.LoadFrom(data);
		int trapState = data.trapState;
		// Any saved state of 2 removes the trap on load.
		if (trapState == 2)
		{
			this.SM_ShutDown();
		}
	}

	public override void Start()
	{
		base.Start();
		// A negative count in the inspector means the default of 3 charges.
		if (this.triggerCount < 0)
		{
			this.triggerCount = 3;
		}
		this.node = Game.GetMap().FindNearestNodeTo(base.transform.position);
		if (this.node)
		{
			this.room = this.node.GetRoom();
		}
		if (this.mesh)
		{
			this.mesh.SetActive(true);
		}
		if (this.encounters.Count > 0)
		{
			this.encounter = this.encounters[Random.Range(0, this.encounters.Count)];
		}
		// In rooms whose theme has no security responders, the fixed encounter is dropped, so
		// spawns come from the mob chart.
		if (this.node && this.node.GetRoom() && this.node.GetRoom().Properties.RoomTheme && !this.node.GetRoom().Properties.RoomTheme.hasSecurityResponders)
		{
			this.encounter = null;
		}
	}

	public override void TriggerTrap()
	{
		// While the last spawned AI still exists, further triggers are ignored. Unity treats a
		// destroyed object as false, which re-opens the trap.
		if (this.isActive && this.gameObject.activeInHierarchy && !Game.GetMission().FLAG_IgnoreSummonTraps && !this.ai && this.triggerCount > 0)
		{
			this.triggerCount--;
			base.StartCoroutine(this.SpawnEncounter());
			if (this.boostRoomThreatBy > 0 && this.room)
			{
				this.room.AdjustThreatLevel(boostRoomThreatBy);
			}
		}
	}

	public virtual IEnumerator SpawnEncounter()
	{
		EncounterGroup fight = null;
		if (!this.encounter)
		{
			// Threat is the room's threat plus modRoomThreat, clamped to 1 to 10. For example, 9 +
			// 3 = 12 becomes 10.
			int threat = (int)(this.room.GetThreat() + this.modRoomThreat);
			threat = Mathf.Clamp(threat, 1, 10);
			if (this.overrideTheme)
			{
				fight = MobChartControl.GetInstance().GetMobFor(this.overrideTheme, threat);
			}
			else
			{
				fight = MobChartControl.GetInstance().GetMobFor(Game.GetMap().GetMapTheme(), threat);
			}
		}
		else
		{
			fight = this.encounter;
		}
		if (fight && this.isActive)
		{
			this.ai = MobPlacer.SpawnEncounter(fight, this.node, "_SpawnMob_Trap", fight.BattleroomOverride, fight.BattleMusicOverride);
			if (this.ai)
			{
				this.ai.DropsLoot = false;
				// The mob is spawned hidden, then shown after the effect and the optional
				// spawnDelay, and then primed and put into its "Alert" animation.
				this.ai.gameObject.SetActive(false);
				if (this.particle)
				{
					// The effect is a copy placed at the template particle's own position,
					// rotation and scale.
					GameObject spawnFx = Instantiate<GameObject>(this.particle);
					if (spawnFx)
					{
						spawnFx.transform.position = this.particle.transform.position;
						spawnFx.transform.rotation = this.particle.transform.rotation;
						spawnFx.transform.localScale = this.particle.transform.localScale;
						spawnFx.SetActive(true);
						if (!this.MP)
						{
							this.MP = MusicPlayer.GetInstance();
						}
						if (this.MP)
						{
							this.MP.PlaySound("event:/env/props/trap/teleport_in", spawnFx);
						}
					}
				}
				if (!(this.spawnDelay <= 0f))
				{
					yield return new WaitForSeconds(this.spawnDelay);
				}
				this.ai.gameObject.SetActive(true);
				this.ai.Prime();
				this.ai.GetAnimator().Play("Alert");
			}
		}
		// After the final charge the trap is destroyed, whether or not a mob was spawned.
		if (this.triggerCount == 0)
		{
			this.SM_ShutDown();
		}
	}

	public override void SM_ShutDown()
	{
		this.isActive = false;
		Destroy(this.gameObject);
	}
}
