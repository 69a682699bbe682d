// The Soldier's own abilities: its three trees listed in the hub's abilities menu; a point in its frag grenade, slotted
// and thrown at the lair's mob; This Is Fine, its fire passive, resisting fire from the fight's start and boosting crits
// while the incendiary grenade's burn ticks on the mob.
using UnityEngine;
using Xunit;

public class SoldierTests : FightTest
{
	// A new Soldier (the new-game screen's first class), its abilities menu open in the hub; returns the screen.
	static string NewSoldier()
	{
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Soldier OnPointerClick"));
		CreateHero();
		Assert.Equal(CharacterClass.ClassName.Soldier, Game.GetPlayerInfo().Party.GetHero().Class.InternalName);
		return Run("send abilitiesButton OnPointerClick", "screen");
	}

	[Fact]
	public void TheSoldiersTreesListItsAbilitiesAndItsFragGrenadeBlastsTheMob()
	{
		StartTitle();
		string screen = NewSoldier();
		foreach (string text in new[] { "Demolitions", "Frag Grenade", "Hellfire Salvo", "Marksman", "Crack Shot", "The Specialist", "Vanguard", "Taunt", "As One!" })
			Assert.Contains("  NameText: " + text + "\n", screen);

		// A point in the frag grenade (the first tree's second icon) puts it in the wheel's first slot.
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon1 OnPointerClick Left"));
		Assert.IsType<Ability_Grenade>(hero.Abilities.EquippedAbilities[0]);
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// Thrown at the mob, it hurts it; on cooldown it is refused and the turn is not spent.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.True(drone.GetHealth() < health);
		Cast(drone, 0);
		Assert.Equal("targeting", combat.GetCombatTargeting().GetState());
		NoProblems();
	}

	[Fact]
	public void ThisIsFineResistsFireAndTheBurnTheSoldierInflictsBoostsItsCrits()
	{
		// Points in the incendiary grenade and in This Is Fine, the first tree's passive.
		StartTitle();
		NewSoldier();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon0 OnPointerClick Left", "send AbilityTree0/AbilityIcon2 OnPointerClick Left"));
		Assert.IsType<Ability_ThisIsFine>(hero.Abilities.AbilityTrees[0].GetAllAbilities()[2]);
		Assert.Equal(1, hero.Abilities.AbilityTrees[0].GetAllAbilities()[2].PointsInvested());
		Character soldier = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];

		// From the fight's start the Soldier resists fire.
		PASSIVE_ThisIsFine fine = soldier.GetComponent<PASSIVE_ThisIsFine>();
		Assert.Equal(1, fine.abilityLevel);
		Assert.Equal(fine.fireResist, soldier.GetResistance(ElementType.Fire), 3);

		// The grenade sets the mob burning; the burn's tick on the mob's turn raises the Soldier's crit chance.
		float crit = soldier.GetCritChance();
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.NotNull(drone.GetComponent<EFFECT_Burn>());
		Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
		WaitForPlayerTurn(combat);
		Assert.Equal(crit + fine.critBoost, soldier.GetCritChance(), 3);
		NoProblems();
	}
}
