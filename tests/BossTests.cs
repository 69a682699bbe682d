// The first boss's fight, reached through the level's event: past the lairs' fights, the refuse heap's event in the far lair
// spawns the boss and starts its fight in its own room, where the pounds of its summon set the room's helpers off, no
// one flees, and the boss is beaten.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossTests : FightTest
{
	// The animator's trigger parameters as it holds them (the engine offers no read-out of a trigger).
	static bool TriggerSet(Animator animator, string trigger)
	{
		FieldInfo f = typeof(Animator).GetField("m_Triggers", BindingFlags.Instance | BindingFlags.NonPublic);
		var set = (HashSet<string>)f.GetValue(animator);
		return set != null && set.Contains(trigger);
	}

	[Fact]
	public void TheRefuseHeapsEventBringsTheBossWhoIsFoughtInItsRoomAndBeaten()
	{
		// New game, first job; D on through the lairs, each mob met there shot dead and its loot taken, to the far lair's
		// middle node; W onto the heap's node brings up its event.
		NewGameToMission();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1"));
		string screen = "";
		for (int i = 0; i < 20 && !screen.Contains(BossContent.EventText); i++)
		{
			if (combat.InCombat)
			{
				ShootUntilTheFightEnds(combat);
				TakeTheLoot();
			}
			else if (PlayerControl.GetCurrentNavNode().transform.position.x < 800f) Assert.Equal("", Run("key D", "wait 3"));
			else Assert.Equal("", Run("key W", "wait 3"));
			screen = Run("screen");
		}
		Assert.Contains(BossContent.EventText, screen);
		Assert.False(combat.InCombat);
		NoProblems();

		// Its option spawns the boss and starts the boss fight, staged in the boss's own room, the boss in its slot.
		Assert.Equal("", Run("send Choice1 OnPointerClick", "frames 2"));
		Assert.True(combat.InCombat);
		Assert.True(combat.isBossFight);
		for (int i = 0; i < 150 && combat.myBattleRoom == null; i++) GameHost.Frames(1);
		BattleRoomScript_Boss01 room = BattleRoomScript_Boss01.GetInstance();
		Assert.NotNull(room);
		Assert.Same(room, combat.myBattleRoom);
		GameHost.Frames(2);
		Character boss = null;
		foreach (CombatMobSlot slot in room.mobSlots)
			if (!slot.IsEmpty()) boss = slot.Occupant();
		Assert.NotNull(boss);
		Assert.Equal("TrashBoss", boss.DisplayName);
		Assert.Contains("event:/music/mus_battle_boss", Run("screen"));
		NoProblems();

		// The boss's first turn: it picks its summon, whose animation pounds the floor on the left: the engine sends the
		// animation event to the boss, whose anim controller hands it on; the particle controller sets off the room's
		// first helper, and only that one.
		MA_SummonHelpers summon = boss.GetComponent<MA_SummonHelpers>();
		for (int i = 0; i < 900 && !summon.IsActive; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting") Shoot(boss);
			else GameHost.Frames(1);
		}
		Assert.True(summon.IsActive);
		Assert.False(TriggerSet(room.helper1.myAnimator, "Spawn"));
		Assert.Equal("", Run("send " + boss.name + " MOBANIM_SM PoundLeft"));
		Assert.True(TriggerSet(room.helper1.myAnimator, "Spawn"));
		Assert.False(TriggerSet(room.helper2.myAnimator, "Spawn"));
		Assert.False(TriggerSet(room.helper3.myAnimator, "Spawn"));
		NoProblems();

		// No one flees a boss: the flee overlay offers no chance, and the confirm only spends the fighter's turn.
		Character fighter = WaitForPlayerTurn(combat);
		Assert.Equal("", Run("send " + boss.name + " OnMouseDown", "point optionsIcon", "key Mouse0", "frames 2",
			"send fleeButton OnPointerClick"));
		Assert.Equal("0%", combat.fleeChanceText.text);
		Assert.Equal("", Run("send confirmButton OnPointerClick", "frames 2"));
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("send closeButton OnPointerClick", "wait 3"));
		Assert.True(combat.InCombat);

		// The fighter shoots the boss down: the fight is won.
		ShootUntilTheFightEnds(combat);
		Assert.False(boss.GetIsAlive());
		Assert.True(fighter.GetIsAlive());
		Assert.Equal("", Run("wait 5"));
		Assert.Contains("xpGainedText: +", Run("screen"));
		NoProblems();
	}
}
