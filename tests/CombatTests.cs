// A fight in the first mission: an encounter is placed next to the player and starts its fight; the combat manager stages it in the battle room and sets up the fighters.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CombatTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> problems = new List<string>();

	public void Dispose()
	{
		// The fight locks explore input in a static, which a new process would start without; later tests start unlocked.
		PlayerControl.SetIsLocked(false);
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		return output.ToString();
	}

	[Fact]
	public void AnEncounterNextToThePlayerStartsAFight()
	{
		GameHost.Start(data);
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) problems.Add(message + "\n" + stack);
		});
		Assert.Equal("", Run("wait 6", "send MainScreen BTN_NewGame", "wait 5",
			"send Menu_NewGame BTN_CreateCharacter",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_A", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_B", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_C", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_Proceed", "wait 1",
			"send Menu_MissionSelect Init", "send UI_JobListing(Clone) OnClick", "send Menu_MissionSelect AcceptSelectedMission",
			"send uiParty StartMission", "wait 10"));
		NavNode start = PlayerControl.GetCurrentNavNode();
		Assert.NotNull(start);

		// The encounter is placed on the node ahead of the player, as a spawner does.
		NavNode ahead = Game.GetMap().FindNearestNodeTo(start.transform.position + new Vector3(0f, 0f, 100f));
		Assert.NotSame(start, ahead);
		Enemy_AI_Explore mob = CombatContent.Encounter.SpawnExploreAI(ahead);
		Assert.NotNull(mob);
		Assert.Equal("", Run("frames 2"));
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));

		// The mob starts its fight, as an event's start-fight effect does.
		mob.StartFight();
		Assert.True(CombatManager.GetInstance().InCombat);
		// Once the screen is black the combat manager stages the fight in the battle room.
		CombatManager combat = CombatManager.GetInstance();
		for (int i = 0; i < 150 && combat.myBattleRoom == null; i++) GameHost.Frames(1);
		BattleRoomScript room = combat.myBattleRoom;
		Assert.NotNull(room);
		Assert.Equal("Battleroom", room.name);
		Assert.Same(room, BattleRoomScript.GetInstance());
		Assert.Equal(5, room.mobSlots.Length);
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));

		// The mobs go into the room's slots.
		Character placed = null;
		for (int i = 0; i < 2 && placed == null; i++)
		{
			GameHost.Frames(1);
			foreach (CombatMobSlot slot in room.mobSlots)
				if (!slot.IsEmpty()) placed = slot.Occupant();
		}
		Assert.NotNull(placed);
		Assert.Equal("Drone", placed.DisplayName);
		Assert.True(placed.isMob);
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));

		// The screen fades back in and the fight begins: the mob and the party's fighter are the combatants, each with its battle icon.
		GameHost.Frames(120);
		Assert.True(combat.InCombat);
		Assert.Equal(2, combat.combatants.Length);
		Assert.Contains(placed, combat.combatants);
		foreach (Character c in combat.combatants)
		{
			Assert.NotNull(c.GetBattleIcon());
			Assert.Equal("BI_" + c.DisplayName, c.GetBattleIcon().name);
		}
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));
	}
}
