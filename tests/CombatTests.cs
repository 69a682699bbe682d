// A fight in the first mission: the mob the level placed in the lair spots the player and starts its fight; the combat manager stages it in
// the battle room, the turn order hands turns to the party's fighter and the mob, and the fight ends in a win or a flight;
// a failed flight spends the fighter's turn.
using UnityEngine;
using Xunit;

public class CombatTests : FightTest
{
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

		// The pointer on the mob lights its tile, and key 1 (the wheel's slot 5, Shoot) fires at the mob under it: the shot
		// hits, the mob is hurt and the fighter's turn is spent.
		Assert.Equal("", Run("point " + drone.name));
		Assert.True(drone.GetBattleIconScript().highlight.gameObject.activeSelf);
		Assert.Equal("", Run("key Alpha1", "frames 2"));
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.True(drone.GetHealth() < droneHealth);
		NoProblems();

		// By the fighter's next turn the mob has had one (before the shot or after it, as initiative fell): its battle AI
		// picked its strike, which hit the fighter. The mob is still standing.
		Assert.Same(fighter, WaitForPlayerTurn(combat));
		Assert.True(fighter.GetHealth() < fighter.GetMaxHealth());
		Assert.True(drone.GetIsAlive());
		NoProblems();

		// Mid-fight the battle outro's summary is not up: it can't be clicked through.
		Assert.Contains("error: no active object 'outroButton'", Run("send outroButton OnPointerClick"));
		Assert.True(combat.InCombat);

		// The second shot kills the mob: the fight is won and the battle outro shows the fighter's XP.
		Shoot(drone);
		Assert.Equal("", Run("wait 5"));
		Assert.False(drone.GetIsAlive());
		Assert.False(combat.InCombat);
		Assert.Contains("xpGainedText: +", Run("screen"));
		NoProblems();

		// A click on the outro closes it and the loot menu shows what the drone dropped: a medkit, taken into the pack.
		Assert.Equal("", Run("send outroButton OnPointerClick", "wait 2"));
		Assert.Contains("ContainerName: Loot!\n  NameText: <color=#f1ffea>Medkit</color>", Run("screen").Replace("\r", ""));
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 2"));
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i is Item_Medkit && i.DisplayName == "Medkit");

		// The party goes back to exploring: the explore mob is gone, input is free, the fighter's wounds and XP stay
		// with the party member.
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.False(PlayerControl.IsLocked());
		Assert.False(combat.GetIsInCombat());
		Assert.True(mob == null);
		Assert.True(hero.GetHealth() < hero.GetMaxHealth());
		Assert.True(hero.GetCurrentXp() > xpBefore);
		// The fight's intro banner went at the end of its clip.
		Assert.DoesNotContain("ENGAGED", Run("screen"));
		// The explore HUD, shown again, has the party tab show the hero's health as the fight left it.
		Assert.Equal(Mathf.Floor(hero.GetHealth()).ToString(), PlayerMain.GetInstance().tabs[0].health_text.text);
		NoProblems();
	}

	[Fact]
	public void WithTheStickyWheelTheShotIsAClickOnItsIconAndItsCancelButtonPutsItAway()
	{
		// The options' controls turn the sticky ability wheel on; then a new game, on to the lair's fight.
		StartTitle();
		Assert.Equal("", Run("send optionsButton OnPointerClick", "send stickyAbilityWheel set_isOn true", "send optionsCloseButton OnPointerClick"));
		NewGameToHub();
		Character fighter = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		CombatTargeting targeting = combat.GetCombatTargeting();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// A click on the mob opens the wheel; the release over Shoot's icon leaves it open, and its cancel button puts it
		// away with no turn spent.
		Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "point AbilityIcon5", "key Mouse0", "frames 2"));
		Assert.Contains("text_title: Shoot", Run("screen"));
		Assert.Equal("", Run("send stickCancelButton OnPointerClick", "frames 2"));
		Assert.DoesNotContain("text_title: Shoot", Run("screen"));
		Assert.False(targeting.abilitySelect.activeSelf);
		Assert.Equal("targeting", targeting.GetState());
		Assert.Same(fighter, combat.GetActiveCharacter());
		Assert.Equal(health, drone.GetHealth());

		// Opened again, a click on Shoot's icon fires it at the mob: the mob is hurt and the fighter's turn is spent.
		Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "point AbilityIcon5", "send AbilityIcon5 OnPointerClick", "frames 2"));
		Assert.Equal("resolving", targeting.GetState());
		Assert.True(drone.GetHealth() < health);
		Assert.Contains("Drone</color>\n  health_text: " + Mathf.Floor(drone.GetHealth()), Run("wait 2", "screen").Replace("\r", ""));
		NoProblems();
	}

	[Fact]
	public void TheLootedMedkitHealsTheFighterInTheNextFight()
	{
		// The first fight won, the drone's medkit taken from the loot menu.
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		ShootUntilTheFightEnds(combat);
		TakeTheLoot();
		InventoryItem medkit = Game.GetPlayerInfo().Inventory.GetItems().Find(i => i is Item_Medkit);
		Assert.NotNull(medkit);

		// On into the far lair, whose spawner sets a drone on the player as the room is discovered.
		OnUntilAFight();
		Assert.True(combat.InCombat);
		Character fighter = WaitForPlayerTurn(combat);
		while (fighter.GetHealth() >= fighter.GetMaxHealth())
		{
			Assert.Equal("", Run("send BattleInventoryControl/_etbutton OnPointerClick", "frames 2"));
			WaitForPlayerTurn(combat);
		}
		float health = fighter.GetHealth();
		NoProblems();

		// The battle bar's inventory button opens the battle inventory on the pack's usable items; a right click on the
		// medkit shows the party as its targets, a right click on the fighter uses it: the turn is spent, the fighter
		// healed and the medkit used up.
		Assert.Equal("", Run("send BattleInventoryControl/_button_image OnPointerClick", "frames 2"));
		Assert.Contains("NameText: <color=#f1ffea>Medkit</color>", Run("screen"));
		Assert.Equal("", Run("send BattleInventoryControl/_item_panel/ItemGrid/LootIcon(Clone) OnPointerClick Right", "frames 2",
			"send BattleInventoryControl/TargetPanel/targetIconGrid/" + fighter.DisplayName + " OnPointerClick Right", "frames 2"));
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 3"));
		Assert.True(fighter.GetHealth() > health);
		Assert.DoesNotContain(Game.GetPlayerInfo().Inventory.GetItems(), i => i is Item_Medkit);
		NoProblems();
	}

	[Fact]
	public void AStimBoughtAtTheMedbayIsTakenInAFight()
	{
		// The medbay's stim bought in the hub; in the lair's fight the battle inventory lists it and the fighter takes
		// it (its use goes through the mission's syndrome service): the stim is used up, no longer listed.
		StartTitle();
		NewGameToHub();
		BuyStim();
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i is Item_ApplySyndrome);
		Character fighter = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("", Run("send BattleInventoryControl/_button_image OnPointerClick", "frames 2",
			"send BattleInventoryControl/_item_panel/ItemGrid/LootIcon(Clone) OnPointerClick Right", "frames 2",
			"send BattleInventoryControl/TargetPanel/targetIconGrid/" + fighter.DisplayName + " OnPointerClick Right", "wait 3"));
		Assert.DoesNotContain(Game.GetPlayerInfo().Inventory.GetItems(), i => i is Item_ApplySyndrome);
		Assert.DoesNotContain("Stim</color>", Run("screen"));
		NoProblems();
	}

	[Fact]
	public void TheFighterFleesTheMobStaysAndTheNextFightIsFoughtAsUsual()
	{
		// While exploring the battle canvas is hidden: its flee entry can't be reached.
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Assert.Contains("error: no active object 'fleeButton'", Run("send fleeButton OnPointerClick"));
		Enemy_AI_Explore mob = ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		WaitForPlayerTurn(combat);
		NoProblems();

		// A click on the mob opens the ability wheel; pointing at its options entry and releasing the mouse opens the
		// options menu, whose flee button shows the chance to get away (no boss, no mob that prevents it); the confirm
		// rolls it. A failed roll spends the turn; the menu's close button closes it, and the fighter tries again.
		Character drone = combat.GetMobArray()[0];
		for (int attempt = 0; attempt < 5 && combat.InCombat; attempt++)
		{
			WaitForPlayerTurn(combat);
			Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "point optionsIcon", "key Mouse0", "frames 2"));
			Assert.True(combat.GetCombatTargeting().optionMenu.activeSelf);
			Assert.True(combat.GetIsInspecting());
			Assert.Equal("", Run("send fleeButton OnPointerClick"));
			Assert.True(combat.fleeConfirmOverlay.activeSelf);
			Assert.Matches("^[1-9][0-9]*%$", combat.fleeChanceText.text);
			Assert.Equal("", Run("send confirmButton OnPointerClick", "wait 5"));
			Assert.False(combat.fleeConfirmOverlay.activeSelf);
			if (combat.InCombat) Assert.Equal("", Run("send closeButton OnPointerClick"));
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

		// The player steps back and forth until the mob, its stun worn off, is on it again: the next fight starts with
		// the options menu shut and the wheel answering, and the shot hits.
		for (int i = 0; i < 16 && !combat.InCombat; i++) Assert.Equal("", Run(i % 2 == 0 ? "key A" : "key D", "wait 3"));
		Assert.True(combat.InCombat);
		WaitForPlayerTurn(combat);
		Assert.False(combat.GetIsInspecting());
		Assert.False(combat.GetCombatTargeting().optionMenu.activeSelf);
		Character next = combat.GetMobArray()[0];
		float health = next.GetHealth();
		Shoot(next);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.True(next.GetHealth() < health);
		NoProblems();
	}

	[Fact]
	public void AFailedFleeCostsTheTurnAndTheFightGoesOn()
	{
		// The fighter flees the lair's mob each time it is on the player again. Pointing at the options menu's flee button
		// shows the flee's tooltip (the time units a try costs); its click the chance, which each flight from this mob
		// lowers by 20, down to 0: by the sixth try the game's own roll has failed.
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		Character fighter = null, drone = null;
		int first = 0;
		bool failed = false;
		for (int flight = 0; flight < 6 && !failed; flight++)
		{
			for (int i = 0; i < 16 && !combat.InCombat; i++) Assert.Equal("", Run(i % 2 == 0 ? "key A" : "key D", "wait 3"));
			Assert.True(combat.InCombat);
			fighter = WaitForPlayerTurn(combat);
			drone = combat.GetMobArray()[0];
			Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "point optionsIcon", "key Mouse0", "frames 2",
				"point Flee", "send fleeButton OnPointerClick"));
			int chance = int.Parse(combat.fleeChanceText.text.TrimEnd('%'));
			if (flight == 0) first = chance;
			Assert.Equal(System.Math.Max(first - 20 * flight, 0), chance);
			Assert.Equal("", Run("send confirmButton OnPointerClick", "frames 2"));
			failed = combat.InCombat;
			if (!failed) Assert.Equal("", Run("wait 5"));
		}
		Assert.True(failed);
		NoProblems();

		// The failed roll spent the fighter's turn: the mob acts next, and the fight goes on to the fighter's next turn.
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("send closeButton OnPointerClick"));
		bool mobsTurn = false;
		for (int i = 0; i < 600 && !mobsTurn; i++)
		{
			mobsTurn = combat.GetActiveCharacter() == drone;
			GameHost.Frames(1);
		}
		Assert.True(mobsTurn);
		Assert.Same(fighter, WaitForPlayerTurn(combat));
		Assert.True(combat.InCombat);
		Assert.True(drone.GetIsAlive());
		NoProblems();
	}

	[Fact]
	public void TheLevelsOwnMobSpotsThePlayerAndTheFightStarts()
	{
		// The level's placer put the drone (the mob chart's pick for the lair's threat) in the lair (in the far lair, its
		// spawner's drone may come first); the opened door woke it, it saw the player and gave chase, and the step that put
		// them side by side started the fight.
		Enemy_AI_Explore mob = StartFight();
		Assert.Equal(ENEMY_EXPLORE_AI_STATE.Pursuit, mob.aiState);
		Assert.Contains(PlayerControl.GetCurrentNavNode(), mob.GetMover().GetCurrentNode().GetAdjacentNodes());
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("combat", PlayerControl.GetInstance().GetGameState());
		WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		Assert.Equal("Drone", drone.DisplayName);
		NoProblems();
	}

	[Fact]
	public void TheBruteFellsTheOnlyFighterAndThePartyWipes()
	{
		// On the hardest difficulty the lair's threat is higher and the mob chart puts the brute there.
		Enemy_AI_Explore mob = StartFight(3);
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("Brute", combat.GetMobArray()[0].DisplayName);
		// The fighter shoots on each of its turns; the brute outlasts the shots and its strikes fell the fighter.
		Character fighter = ShootUntilTheFightEnds(combat);
		Assert.NotNull(fighter);
		Assert.False(combat.InCombat);
		Assert.False(fighter.GetIsAlive());
		Assert.True(mob != null);

		// The fight was lost: the party wiped and the fail screen is up; its button takes the game back to the title.
		FailScreen fail = FailScreen.GetInstance();
		Assert.NotNull(fail);
		NoProblems();
		Assert.Equal("", Run("send returnButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Title, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(Game.GetMission() == null);
		NoProblems();
	}
}
