// Abilities in a fight: a point spent in the hub's abilities menu equips the class's own ability on the wheel; used on
// the lair's mob it applies its effect, which ticks on the mob's turns and expires (the Soldier's burn, the Hacker's
// virus); the Engineer's junk, spent and regained, charges its Overshield; the mob's battle AI weighs its strike against
// its poison sting.
using UnityEngine;
using Xunit;

public class AbilityTests : FightTest
{
	// Ends the fighter's turn with the battle inventory's end-turn button and runs until its next turn.
	static void EndTurn(CombatManager combat)
	{
		Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
		WaitForPlayerTurn(combat);
	}

	[Fact]
	public void TheSoldiersGrenadeBurnsTheMobUntilTheBurnExpires()
	{
		// A Soldier (the new-game screen's first class); in the hub its tree's ability gets a point and takes the
		// wheel's first slot.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Soldier OnPointerClick"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Soldier, hero.Class.InternalName);
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.IsType<Ability_IncendiaryGrenade>(hero.Abilities.EquippedAbilities[0]);
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// The wheel's first slot thrown at the mob: it is hurt and set burning.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		EFFECT_Burn burn = drone.GetComponent<EFFECT_Burn>();
		Assert.NotNull(burn);
		Assert.True(drone.GetHealth() < health);
		NoProblems();

		// On cooldown the grenade is refused: the turn is not spent.
		Cast(drone, 0);
		Assert.Equal("targeting", combat.GetCombatTargeting().GetState());

		// The fighter waits its turns out: the burn hurts the mob on each of its turns, then runs out.
		for (int turn = 0; turn < 5 && burn != null; turn++)
		{
			health = drone.GetHealth();
			EndTurn(combat);
			if (burn != null) Assert.True(drone.GetHealth() < health);
		}
		Assert.True(burn == null);
		Assert.Null(drone.GetComponent<EFFECT_Burn>());
		Assert.True(drone.GetIsAlive());
		NoProblems();
	}

	[Fact]
	public void TheHackersMindmeltInfectsTheMobUntilTheVirusRunsOut()
	{
		// A Hacker (the new-game screen's second class); in the hub its tree's Mindmelt virus gets a point, takes the
		// wheel's first slot and is dragged from the tree into its fourth.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Hacker OnPointerClick", "send difficultySlider set_value 2"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Hacker, hero.Class.InternalName);
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon1 OnPointerClick Left"));
		Assert.IsType<Ability_Mindmelt>(hero.Abilities.EquippedAbilities[0]);
		Assert.Equal("", Run("drag AbilityTree0/AbilityIcon1 AbilitySlot3"));
		Assert.IsType<Ability_Mindmelt>(hero.Abilities.EquippedAbilities[3]);
		Assert.False(hero.Abilities.EquippedAbilities[0] is Ability_Mindmelt);
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// Cast from the wheel's fourth slot on the mob: the infection hurts it, the virus sits on it and its battle icon shows a debuff.
		Cast(drone, 3);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		EFFECT_Mindmelt virus = drone.GetComponent<EFFECT_Mindmelt>();
		Assert.NotNull(virus);
		Assert.True(drone.GetHealth() < health);
		Assert.True(drone.GetBattleIconScript().debuffIcon.activeSelf);
		// Pointed at, the mob's tile lists its effects, the virus among them; pointed away from, no longer.
		Assert.Contains("  shortName: Virus: Mindmelt\n", Run("point BI_" + drone.DisplayName, "screen"));
		Assert.DoesNotContain("shortName", Run("point off", "screen"));
		NoProblems();

		// The fighter waits its turns out: each of the mob's turns the virus hurts it and counts down, then it runs out
		// and the debuff goes from the icon; the mob lives on.
		for (int turn = 0; turn < 8 && virus != null; turn++)
		{
			health = drone.GetHealth();
			int duration = virus.duration;
			EndTurn(combat);
			if (virus == null || virus.duration < duration) Assert.True(drone.GetHealth() < health);
		}
		Assert.True(virus == null);
		Assert.True(drone.GetIsAlive());
		Assert.False(drone.GetBattleIconScript().debuffIcon.activeSelf);
		NoProblems();
	}

	// Runs the fight until the Engineer has the turn, the other fighter waiting its turns out.
	static Character EngineersTurn(CombatManager combat)
	{
		Character active = WaitForPlayerTurn(combat);
		for (int i = 0; i < 10 && active.GetComponent<PASSIVE_EngineerJunk>() == null; i++)
		{
			Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			active = WaitForPlayerTurn(combat);
		}
		Assert.NotNull(active.GetComponent<PASSIVE_EngineerJunk>());
		return active;
	}

	[Fact]
	public void TheEngineersFistChargesTheOvershieldWhichShieldsTheAllyUntilItsNextTurn()
	{
		// The default hero, an Engineer, hires a recruit at the medbay and learns its tree's Overshield and Pneumato Fist
		// in the hub (its second tree's first tier): the wheel's first and second slots.
		StartTitle();
		NewGameToHub();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send Menu_Recruit/recruitButton OnPointerClick",
			"send hubButton OnPointerClick"));
		Assert.Equal(2, Game.GetPlayerInfo().Party.SelectedCharacters.Count);
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree1/AbilityIcon0 OnPointerClick Left", "send AbilityTree1/AbilityIcon1 OnPointerClick Left"));
		Assert.IsType<Ability_Overshield>(hero.Abilities.EquippedAbilities[0]);
		Assert.IsType<Ability_PneumatoFist>(hero.Abilities.EquippedAbilities[1]);
		StartFirstMission();
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		Character engineer = EngineersTurn(combat);
		Character ally = System.Array.Find(combat.GetPlayerArray(), c => c != null && c != engineer);
		Character drone = combat.GetMobArray()[0];
		PASSIVE_EngineerJunk junk = engineer.GetComponent<PASSIVE_EngineerJunk>();
		Assert.Equal(5, junk.GetJunk());

		// The fight begins with junk but no charges: the Overshield is refused and the turn is not spent.
		Cast(drone, 0);
		Assert.Equal("targeting", combat.GetCombatTargeting().GetState());
		Assert.Null(engineer.GetComponent<EFFECT_EngineerOvershield>());

		// The fist powers up on two junk and strikes the mob; the next turn waited leaves it unused, so the junk passive
		// regenerates the junk, one a turn, and each junk regained charges the Overshield.
		Cast(drone, 1);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal(3, junk.GetJunk());
		EngineersTurn(combat);
		EndTurn(combat);
		EngineersTurn(combat);
		Assert.True(junk.GetJunk() > 3);
		NoProblems();

		// Now the Overshield is cast: three junk spent, the shield on the Engineer and, from its charges, a resistance to
		// every element on the ally.
		int before = junk.GetJunk();
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal(before - 3, junk.GetJunk());
		Assert.Equal("", Run("wait 1"));
		EFFECT_EngineerOvershield shield = engineer.GetComponent<EFFECT_EngineerOvershield>();
		Assert.NotNull(shield);
		Assert.True(shield.resist > 0);
		EFFECT_ModResistance cover = ally.GetComponent<EFFECT_ModResistance>();
		Assert.NotNull(cover);
		Assert.Equal("Engineer Overshield", cover.display_name);
		Assert.Equal(shield.resist, cover.Resist_Fire);
		NoProblems();

		// It holds until the Engineer's next turn, when it ends, takes the ally's resistance with it and leaves the
		// Engineer its fury: more damage for a turn.
		EngineersTurn(combat);
		Assert.True(shield == null);
		Assert.True(cover == null);
		EFFECT_ModDamageCaused fury = engineer.GetComponent<EFFECT_ModDamageCaused>();
		Assert.NotNull(fury);
		Assert.Equal("Overshield Fury", fury.display_name);
		NoProblems();
	}

	[Fact]
	public void AMalfunctioningFistStunsTheMobAndTheFightGoesOnToItsEnd()
	{
		// The default hero, an Engineer, puts its three points in the Pneumato Fist: at rank 3 a malfunction (the game's
		// own roll, 11 in 101 a use) stuns a random enemy. The fist strikes the lair's drone, then (its loot taken) the far
		// lair's, on each of the Engineer's turns; a game whose fights end with no malfunction is followed by a new one.
		CombatManager combat = null;
		Character engineer = null, drone = null;
		EFFECT_Stun stun = null;
		for (int game = 0; game < 30 && stun == null; game++)
		{
			StartTitle();
			NewGameToHub();
			Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree1/AbilityIcon1 OnPointerClick Left",
				"send AbilityTree1/AbilityIcon1 OnPointerClick Left", "send AbilityTree1/AbilityIcon1 OnPointerClick Left"));
			StartFirstMission();
			ToTheLair();
			combat = CombatManager.GetInstance();
			for (int fight = 0; fight < 2 && stun == null; fight++)
			{
				if (fight == 1)
				{
					TakeTheLoot();
					OnUntilAFight();
				}
				drone = combat.GetMobArray()[0];
				for (int i = 0; i < 9000 && combat.InCombat && stun == null; i++)
				{
					Character active = combat.GetActiveCharacter();
					if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
					{
						engineer = active;
						Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "point AbilityIcon0", "key Mouse0"));
					}
					GameHost.Frames(1);
					if (drone != null) stun = drone.GetComponent<EFFECT_Stun>();
				}
			}
		}
		Assert.NotNull(stun);
		Assert.Same(engineer, stun.caster);

		// The fist's turn ends and the fight goes on: the fist cools down, so the Engineer shoots the drone dead.
		Assert.Same(engineer, ShootUntilTheFightEnds(combat));
		Assert.False(combat.InCombat);
		Assert.True(drone == null || !drone.GetIsAlive());
		NoProblems();
	}

	[Fact]
	public void TheMobUsesBothItsStrikeAndItsPoisonSting()
	{
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		Character hero = WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		MA_Melee_Generic strike = drone.GetComponent<MA_Melee_Generic>();
		MA_Apply_DoT sting = drone.GetComponent<MA_Apply_DoT>();
		bool struck = false, stung = false, poisoned = false;
		// The fighter waits; the mob's AI picks by weight among what is off cooldown, the sting leaving its poison.
		Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
		for (int i = 0; i < 6000 && !(struck && stung && poisoned) && hero.GetIsAlive(); i++)
		{
			struck |= strike.IsActive;
			stung |= sting.IsActive;
			poisoned |= hero.GetComponent<MA_EFFECT_DoT>() != null;
			Character active = combat.GetActiveCharacter();
			if (active == hero && combat.GetCombatTargeting().GetState() == "targeting")
				Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			else GameHost.Frames(1);
		}
		Assert.True(struck);
		Assert.True(stung);
		Assert.True(poisoned);
		NoProblems();
	}

	[Fact]
	public void AStunRaisedOnAStunnedMobEndsWhole()
	{
		// The lair's drone is stunned for 50, a larger stun of 100 lands on it (the first is raised to it), and a boost
		// (as Cheap Shot's) adds 50 more; the fighter waits until the stun ends, and the drone is stunned no more.
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		Character hero = WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		drone.gameObject.AddComponent<EFFECT_Stun>().Init(drone, hero, 50);
		drone.gameObject.AddComponent<EFFECT_Stun>().Init(drone, hero, 100);
		EFFECT_Stun stun = drone.GetComponent<EFFECT_Stun>();
		stun.IncreaseStun(50);
		for (int turn = 0; turn < 5 && stun != null; turn++) EndTurn(combat);
		Assert.True(stun == null);
		Assert.False(drone.GetIsStunned());
		NoProblems();
	}

	[Fact]
	public void AStunTheMobResistedLeavesTheNextStunWhole()
	{
		// The lair's drone, immune to stuns for now, resists one; once its immunity is gone the next stun lands, and the
		// drone's battle AI, which skips its turns while stunned, counts it.
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		Character hero = WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		EFFECT_StunResistPerm immunity = drone.gameObject.AddComponent<EFFECT_StunResistPerm>();
		immunity.resist = 100;
		EFFECT_Stun resisted = drone.gameObject.AddComponent<EFFECT_Stun>();
		resisted.Init(drone, hero, 50);
		Assert.True(resisted.wasResisted);
		Assert.Equal("", Run("frames 1"));
		immunity.resist = 0;
		drone.gameObject.AddComponent<EFFECT_Stun>().Init(drone, hero, 50);
		Assert.True(drone.GetComponent<Enemy_AI_Battle>().isStunned);
		NoProblems();
	}
}
