// A fight in the first mission: an encounter is placed next to the player and starts its fight; the combat manager stages it in
// the battle room, the turn order hands turns to the party's fighter and the mob, and the fight ends in a win or a flight.
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	public override void Dispose()
	{
		// A fight left unfinished keeps explore input locked in a static, which a new process would start without.
		PlayerControl.SetIsLocked(false);
		base.Dispose();
	}

	// New game, first job, mission; the encounter is placed on the node ahead of the player, as a spawner does, and
	// starts its fight, as an event's start-fight effect does.
	Enemy_AI_Explore StartFight()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		NavNode start = PlayerControl.GetCurrentNavNode();
		Assert.NotNull(start);
		NavNode ahead = Game.GetMap().FindNearestNodeTo(start.transform.position + new Vector3(0f, 0f, 100f));
		Assert.NotSame(start, ahead);
		Enemy_AI_Explore mob = CombatContent.Encounter.SpawnExploreAI(ahead);
		Assert.NotNull(mob);
		Assert.Equal("", Run("frames 2"));
		NoProblems();
		mob.StartFight();
		Assert.True(CombatManager.GetInstance().InCombat);
		Assert.True(PlayerControl.IsLocked());
		return mob;
	}

	// Runs frames until the party's fighter has the turn and the targeting waits for the player's choice.
	static Character WaitForPlayerTurn(CombatManager combat)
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

	// A click on the mob opens the ability wheel; pointing at the default attack (the wheel's slot 5: Shoot, with the
	// pistol) picks it, and the mouse release fires it.
	static void Shoot(Character mob)
	{
		Assert.Equal("", Run("send " + mob.name + " OnMouseDown", "send AbilityIcon5 ActiveAbility", "key Mouse0", "frames 2"));
	}

	[Fact]
	public void TheFighterShootsTheMobDeadAndThePartyExploresOn()
	{
		Enemy_AI_Explore mob = StartFight();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living()[0] as PlayerCharacter;
		int xpBefore = hero.GetCurrentXp();
		CombatManager combat = CombatManager.GetInstance();

		// Once the screen is black the fight is staged in the battle room, the mob in its slot.
		for (int i = 0; i < 150 && combat.myBattleRoom == null; i++) GameHost.Frames(1);
		BattleRoomScript room = combat.myBattleRoom;
		Assert.NotNull(room);
		Assert.Same(room, BattleRoomScript.GetInstance());
		Character drone = null;
		for (int i = 0; i < 2 && drone == null; i++)
		{
			GameHost.Frames(1);
			foreach (CombatMobSlot slot in room.mobSlots)
				if (!slot.IsEmpty()) drone = slot.Occupant();
		}
		Assert.NotNull(drone);
		Assert.Equal("Drone", drone.DisplayName);
		NoProblems();

		// The fight begins; the turn order (the lowest TU on the battle bar, after a roll for initiative) comes to the
		// party's fighter.
		Character fighter = WaitForPlayerTurn(combat);
		Assert.Equal(2, combat.combatants.Length);
		Assert.Contains(drone, combat.combatants);
		Assert.Contains(fighter, combat.combatants);
		Assert.Same(fighter.GetBattleIconScript(), combat.BI_GetLowestTu(null));
		float droneHealth = drone.GetHealth();

		// The shot hits: the mob is hurt and the fighter's turn is spent.
		Shoot(drone);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.True(drone.GetHealth() < droneHealth);
		NoProblems();

		// By the fighter's next turn the mob has had one (before the shot or after it, as initiative fell): its battle AI
		// picked its strike, which hit the fighter. The mob is still standing.
		Assert.Same(fighter, WaitForPlayerTurn(combat));
		Assert.True(fighter.GetHealth() < fighter.GetMaxHealth());
		Assert.True(drone.GetIsAlive());
		NoProblems();

		// The second shot kills the mob: the fight is won and the battle outro shows the fighter's XP.
		Shoot(drone);
		Assert.Equal("", Run("wait 5"));
		Assert.False(drone.GetIsAlive());
		Assert.False(combat.InCombat);
		Assert.Contains("xpGainedText: +", Run("screen"));
		NoProblems();

		// A click on the outro closes it and the party goes back to exploring: the explore mob is gone, input is free,
		// the fighter's wounds and XP stay with the party member.
		Assert.Equal("", Run("send BattleOutro clickUpdate", "wait 3"));
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.False(PlayerControl.IsLocked());
		Assert.False(combat.GetIsInCombat());
		Assert.True(mob == null);
		Assert.True(hero.GetHealth() < hero.GetMaxHealth());
		Assert.True(hero.GetCurrentXp() > xpBefore);
		NoProblems();
	}

	[Fact]
	public void TheFighterFleesAndTheMobStaysOnTheMap()
	{
		Enemy_AI_Explore mob = StartFight();
		CombatManager combat = CombatManager.GetInstance();
		WaitForPlayerTurn(combat);
		NoProblems();


		// A click on the mob opens the ability wheel; pointing at its options entry and releasing the mouse opens the
		// options menu, whose flee button shows the chance to get away (no boss, no mob that prevents it); the confirm
		// rolls it. A failed roll spends the turn, so the fighter tries again on its next one.
		Character drone = combat.GetMobArray()[0];
		for (int attempt = 0; attempt < 5 && combat.InCombat; attempt++)
		{
			WaitForPlayerTurn(combat);
			Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "send Main SetOptionsMode true", "key Mouse0", "frames 2"));
			Assert.True(combat.GetCombatTargeting().optionMenu.activeSelf);
			Assert.Equal("", Run("send Main DisplayFleeOverlay Flee"));
			Assert.True(combat.fleeConfirmOverlay.activeSelf);
			Assert.Matches("^[1-9][0-9]*%$", combat.fleeChanceText.text);
			Assert.Equal("", Run("send Main ConfirmFleeAttempt", "wait 5"));
			Assert.False(combat.fleeConfirmOverlay.activeSelf);
		}
		// The fight ended in a flight, not a win.
		Assert.False(combat.InCombat);
		Assert.True(drone.GetIsAlive());

		// The party is back to exploring; the fled mob stays on the map, stunned, with its next flee chance lowered.
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.False(PlayerControl.IsLocked());
		Assert.True(mob != null);
		Assert.Equal(-20, mob.fleeMod);
		NoProblems();
	}

	// New game, first job, mission; the encounter placed on a far node of the room and primed, as an event's spawner does.
	Enemy_AI_Explore PlaceEncounter(EncounterGroup encounter, Vector3 offset)
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		NavNode start = PlayerControl.GetCurrentNavNode();
		NavNode node = Game.GetMap().FindNearestNodeTo(start.transform.position + offset);
		Enemy_AI_Explore mob = encounter.SpawnExploreAI(node);
		mob.Prime();
		Assert.Equal("", Run("frames 2"));
		Assert.Equal(ENEMY_EXPLORE_AI_STATE.Scan, mob.aiState);
		Assert.DoesNotContain(PlayerControl.GetCurrentNavNode(), node.GetAdjacentNodes());
		Assert.False(CombatManager.GetInstance().InCombat);
		NoProblems();
		return mob;
	}

	[Fact]
	public void TheMobSpotsThePlayerStepsUpAndTheFightStarts()
	{
		// The mob waits two nodes off, diagonally ahead; the player steps forward.
		Enemy_AI_Explore mob = PlaceEncounter(CombatContent.Encounter, new Vector3(200f, 0f, 100f));
		Assert.Equal("", Run("key W", "wait 4"));

		// The step ended the player's turn: the mob saw the player within its sight radius and gave chase, one node
		// toward the player, which put it next to the player, and when the player's move ended the fight began.
		Assert.Equal(ENEMY_EXPLORE_AI_STATE.Pursuit, mob.aiState);
		Assert.Contains(PlayerControl.GetCurrentNavNode(), mob.GetMover().GetCurrentNode().GetAdjacentNodes());
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		Assert.Equal("combat", PlayerControl.GetInstance().GetGameState());
		WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		Assert.Equal("Drone", drone.DisplayName);
		NoProblems();
	}

	[Fact]
	public void TheBruteFellsTheOnlyFighterAndThePartyWipes()
	{
		// The brute waits diagonally ahead; the player steps up next to it and the fight starts.
		Enemy_AI_Explore mob = PlaceEncounter(CombatContent.BruteEncounter, new Vector3(100f, 0f, 100f));
		Assert.Equal("", Run("key W", "wait 4"));
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		Character fighter = null;
		// The fighter shoots on each of its turns; the brute outlasts the shots and its strikes fell the fighter.
		for (int i = 0; i < 6000 && combat.InCombat; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				fighter = active;
				Shoot(combat.GetMobArray()[0]);
			}
			GameHost.Frames(1);
		}
		Assert.NotNull(fighter);
		Assert.False(combat.InCombat);
		Assert.False(fighter.GetIsAlive());
		Assert.True(mob != null);

		// The fight was lost: the party wiped and the fail screen is up; its button takes the game back to the title.
		FailScreen fail = FailScreen.GetInstance();
		Assert.NotNull(fail);
		NoProblems();
		Assert.Equal("", Run("send " + fail.name + " ReturnToTitleScreen", "wait 5"));
		Assert.Equal(Scenes.Title, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(Game.GetMission() == null);
		NoProblems();
	}
}
