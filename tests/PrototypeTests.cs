// The Prototype's own abilities: its three trees listed in the hub's abilities menu; a point in its Arm Cannon, slotted,
// charged on one turn and fired at the lair's mob on the next, the malfunction meter the fight shows taken up by the
// Prototype's systems; Hunter Killer, its memory of enemies, marking a mob of a kind met in an earlier fight.
using UnityEngine;
using Xunit;

public class PrototypeTests : FightTest
{
	// The Prototype's place in the new-game screen's class list.
	const int PrototypeClass = 6;

	// A new Prototype, its abilities menu open in the hub; returns the screen.
	static string NewPrototype()
	{
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send Menu_NewGame setClass " + PrototypeClass));
		CreateHero();
		Assert.Equal(CharacterClass.ClassName.Prototype, Game.GetPlayerInfo().Party.GetHero().Class.InternalName);
		return Run("send abilitiesButton OnPointerClick", "screen");
	}

	[Fact]
	public void ThePrototypesTreesListItsAbilitiesAndItsArmCannonChargesThenFires()
	{
		StartTitle();
		string screen = NewPrototype();
		foreach (string text in new[] { "Weapon Systems", "Arm Cannon", "R.A.M", "Guardian", "Counterstrike", "Termination Mode", "Malfunctions", "Thrash", "H.A.M" })
			Assert.Contains("  NameText: " + text + "\n", screen);

		// A point in the Arm Cannon (the first tree's first icon) puts it in the wheel's first slot.
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.IsType<Ability_ArmCannon>(hero.Abilities.EquippedAbilities[0]);
		Character prototype = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// The Prototype's systems took up the fight's malfunction meter.
		PASSIVE_Prototype systems = prototype.GetComponent<PASSIVE_Prototype>();
		Assert.Same(GameObject.Find("Mal_Widget").GetComponent<MalfunctionMeterScript>(), systems.myMeterScript);
		Assert.Same(systems, systems.myMeterScript.myMal);

		// Its first use charges the cannon: no harm done yet.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.NotNull(prototype.GetComponent<EFFECT_ArmCannonCharging>());
		Assert.Equal(health, drone.GetHealth());

		// The next turn it fires (unless the game's own roll has it malfunction, which ends the turn with the shot still
		// charged): the mob is hurt, or downed, and the charge spent.
		for (int turn = 0; turn < 5 && combat.InCombat && drone.GetHealth() == health; turn++)
		{
			Cast(drone, 0);
			Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
			Assert.Equal("", Run("wait 3"));
			if (combat.InCombat) WaitForPlayerTurn(combat);
		}
		Assert.True(drone.GetHealth() < health);
		Assert.Null(prototype.GetComponent<EFFECT_ArmCannonCharging>());
		NoProblems();
	}

	[Fact]
	public void HunterKillerMarksAMobOfAKindMetInAnEarlierFight()
	{
		// A point in Hunter Killer, the first tree's passive.
		StartTitle();
		NewPrototype();
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon2 OnPointerClick Left"));
		Ability_HunterKiller hunter = Assert.IsType<Ability_HunterKiller>(Game.GetPlayerInfo().Party.GetHero().Abilities.AbilityTrees[0].GetAllAbilities()[2]);
		Assert.Equal(1, hunter.PointsInvested());
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();

		// The first fight's mob is new to the Prototype's memory: unmarked. It is shot down and its loot taken.
		Character first = combat.GetMobArray()[0];
		Assert.Null(first.GetComponent<EFFECT_Hunted>());
		ShootUntilTheFightEnds(combat);
		TakeTheLoot();

		// In the next fight the mob of the same kind is marked from the start: the Prototype hurts it more.
		OnUntilAFight();
		Assert.True(combat.InCombat);
		WaitForPlayerTurn(combat);
		Character second = combat.GetMobArray()[0];
		Assert.Equal(first.GetName(), second.GetName());
		EFFECT_Hunted hunted = second.GetComponent<EFFECT_Hunted>();
		Assert.NotNull(hunted);
		Assert.True(hunted.dmgMod > 0);
		NoProblems();
	}
}
