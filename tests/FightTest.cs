// What the fight tests share: the way from a new game to a fight with a mob the level's own placer put in the lair room
// beside the start room, the wait for the party's turn, the default attack and shooting on until the fight ends.
using UnityEngine;
using Xunit;

public abstract class FightTest : GameTest
{
	public override void Dispose()
	{
		// A fight left unfinished keeps explore input locked in a static, which a new process would start without.
		PlayerControl.SetIsLocked(false);
		base.Dispose();
	}

	// From the spawn node, D takes the credit cache, D again the job's data, D on reaches the door of the lairs, which
	// lie in a row: as a lair's door opens, the mob the placer put in it wakes, spots the player and gives chase; D on
	// until the fight starts. Where the placer chose the far lair, the drone its spawner sets on the player as the door
	// opens may be first. Returns the mob whose fight it is.
	protected static Enemy_AI_Explore ToTheLair()
	{
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1"));
		Enemy_AI_Explore mob = Assert.Single(MobManager.GetInstance().GetMobList());
		Assert.False(mob.GetPrimed());
		Assert.StartsWith(PlacementContent.LairGroup, mob.GetMover().GetCurrentNode().GetRoom().PrefabGroupName);
		OnUntilAFight();
		Assert.True(mob.GetPrimed());
		return CombatManager.GetInstance().GetCallingMob();
	}

	// On the hardest difficulty, to the fight with the brute the placer put in a lair: a drone of the far lair's spawner met
	// first is shot down and its loot taken, and the player steps back and forth (A, D) until the brute is on it.
	protected static Enemy_AI_Explore ToTheBrute()
	{
		Enemy_AI_Explore mob = ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		if (combat.GetMobArray()[0].DisplayName != "Brute")
		{
			ShootUntilTheFightEnds(combat);
			TakeTheLoot();
			for (int i = 0; i < 16 && !combat.InCombat; i++) Assert.Equal("", Run(i % 2 == 0 ? "key A" : "key D", "wait 3"));
			mob = combat.GetCallingMob();
		}
		Assert.Equal("Brute", combat.GetMobArray()[0].DisplayName);
		return mob;
	}

	// New game (the difficulty slider at the given step), first job, mission, and on to the fight with the lair's mob (the
	// brute on the hardest).
	protected Enemy_AI_Explore StartFight(int difficulty = 1)
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Engineer OnPointerClick", "send difficultySlider set_value " + difficulty));
		CreateHero();
		StartFirstMission();
		NoProblems();
		Enemy_AI_Explore mob = difficulty == 3 ? ToTheBrute() : ToTheLair();
		Assert.True(CombatManager.GetInstance().InCombat);
		Assert.True(PlayerControl.IsLocked());
		NoProblems();
		return mob;
	}

	// From the hub: the first job, on to the fight with the lair's mob, until the party's turn; returns its fighter.
	protected static Character ToTheLairsFight()
	{
		StartFirstMission();
		ToTheLair();
		return WaitForPlayerTurn(CombatManager.GetInstance());
	}

	// D on, eight steps at most, until a fight starts.
	protected static void OnUntilAFight()
	{
		for (int i = 0; i < 8 && !CombatManager.GetInstance().InCombat; i++) Assert.Equal("", Run("key D", "wait 3"));
	}

	// After a won fight: its outro closed and the loot menu's items taken.
	protected static void TakeTheLoot()
	{
		Assert.Equal("", Run("wait 5", "send outroButton OnPointerClick", "wait 2", "send takeAllButton OnPointerClick", "wait 2"));
	}

	// Runs frames until the party's fighter has the turn and the targeting waits for the player's choice.
	protected static Character WaitForPlayerTurn(CombatManager combat)
	{
		for (int i = 0; i < 600; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting") return active;
			GameHost.Frames(1);
		}
		Assert.Fail("the party's fighter never got the turn");
		return null;
	}

	// A click on the mob opens the ability wheel; pointing at the slot's icon picks its ability, and the mouse release
	// uses it on the mob.
	protected static void Cast(Character mob, int slot)
	{
		Assert.Equal("", Run("send " + mob.name + " OnMouseDown", "point AbilityIcon" + slot, "key Mouse0", "frames 2"));
	}

	// The default attack: the wheel's slot 5 (Shoot, or Strike with a melee weapon).
	protected static void Shoot(Character mob)
	{
		Cast(mob, 5);
	}

	// Shoots the first mob on each of the fighter's turns until the fight is over; returns the last fighter to shoot.
	protected static Character ShootUntilTheFightEnds(CombatManager combat)
	{
		Character fighter = null;
		for (int i = 0; i < 9000 && combat.InCombat; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				fighter = active;
				Shoot(combat.GetMobArray()[0]);
			}
			GameHost.Frames(1);
		}
		return fighter;
	}
}
