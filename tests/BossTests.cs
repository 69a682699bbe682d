// The first boss's fight: the boss encounter stages its fight in its own room, and the pounds of its summon set the room's helpers off.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
	public override void Dispose()
	{
		// A fight left unfinished keeps explore input locked in a static, which a new process would start without.
		PlayerControl.SetIsLocked(false);
		base.Dispose();
	}

	// The animator's trigger parameters as it holds them (the engine offers no read-out of a trigger).
	static bool TriggerSet(Animator animator, string trigger)
	{
		FieldInfo f = typeof(Animator).GetField("m_Triggers", BindingFlags.Instance | BindingFlags.NonPublic);
		var set = (HashSet<string>)f.GetValue(animator);
		return set != null && set.Contains(trigger);
	}

	[Fact]
	public void TheBossFightIsInItsRoomAndItsPoundSetsAHelperOff()
	{
		// New game, first job, mission; the boss encounter is placed ahead of the player, as a boss event spawns it,
		// and starts its fight.
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		NavNode start = PlayerControl.GetCurrentNavNode();
		NavNode ahead = Game.GetMap().FindNearestNodeTo(start.transform.position + new Vector3(0f, 0f, 100f));
		Enemy_AI_Explore encounter = BossContent.Encounter.SpawnExploreAI(ahead);
		encounter.SetIsBoss();
		Assert.Equal("", Run("frames 2"));
		encounter.StartFight();
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		Assert.True(combat.isBossFight);

		// The fight is staged in the boss's own room (the encounter's battle room), the boss in its slot.
		for (int i = 0; i < 150 && combat.myBattleRoom == null; i++) GameHost.Frames(1);
		BattleRoomScript_Boss01 room = BattleRoomScript_Boss01.GetInstance();
		Assert.NotNull(room);
		Assert.Same(combat.myBattleRoom, BattleRoomScript.GetInstance());
		Assert.Same(room, combat.myBattleRoom);
		GameHost.Frames(2);
		Character boss = null;
		foreach (CombatMobSlot slot in room.mobSlots)
			if (!slot.IsEmpty()) boss = slot.Occupant();
		Assert.NotNull(boss);
		Assert.Equal("TrashBoss", boss.DisplayName);
		NoProblems();

		// The boss's first turn: it picks its summon. If the party's fighter has the turn first it shoots the boss.
		MA_SummonHelpers summon = boss.GetComponent<MA_SummonHelpers>();
		for (int i = 0; i < 900 && !summon.IsActive; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
				Assert.Equal("", Run("send " + boss.name + " OnMouseDown", "send AbilityIcon5 ActiveAbility", "key Mouse0", "frames 2"));
			else
				GameHost.Frames(1);
		}
		Assert.True(summon.IsActive);

		// Its animation pounds the floor on the left: the engine sends the animation event to the boss, whose anim
		// controller hands it on; the particle controller sets off the room's first helper, and only that one.
		Assert.False(TriggerSet(room.helper1.myAnimator, "Spawn"));
		Assert.Equal("", Run("send " + boss.name + " MOBANIM_SM PoundLeft"));
		Assert.True(TriggerSet(room.helper1.myAnimator, "Spawn"));
		Assert.False(TriggerSet(room.helper2.myAnimator, "Spawn"));
		Assert.False(TriggerSet(room.helper3.myAnimator, "Spawn"));
		NoProblems();
	}
}
