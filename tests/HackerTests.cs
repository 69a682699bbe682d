// The Hacker's own ability trees (viruses, intrusion, optimization) in the hub's abilities menu and in a fight: a point
// learns the Logic Bomb virus, which infects the lair's mob; a point in System Shock, the passive the Hacker's shots
// carry, shocks the mob the Hacker shoots.
using Xunit;

public class HackerTests : FightTest
{
	// A new game with a Hacker (the new-game screen's second class), in the hub with its abilities menu open; the
	// difficulty's second step keeps the lair's mob alive through a hit.
	static PlayerCharacter NewHacker()
	{
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Hacker OnPointerClick", "send difficultySlider set_value 2"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Hacker, hero.Class.InternalName);
		return hero;
	}

	[Fact]
	public void TheHackersTreesListItsAbilitiesAndItsLogicBombInfectsTheMob()
	{
		StartTitle();
		PlayerCharacter hero = NewHacker();
		// The menu lists the three trees by name with their abilities, from the first tier to the last.
		string menu = Run("send abilitiesButton OnPointerClick", "screen");
		foreach (string name in new[] { "Viruses", "Virus: Logic Bomb", "Black Ice", "Kill Switch", "Intrusion", "System Shock", "Snowcrash",
			"Optimization", "Overclock", "Ex Machina" })
			Assert.Contains("NameText: " + name + "\n", menu.Replace(" \n", "\n"));
		// A point in the first tree's Logic Bomb takes the wheel's first slot; it is dragged into the third.
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon0 OnPointerClick Left", "drag AbilityTree0/AbilityIcon0 AbilitySlot2"));
		Assert.IsType<Ability_LogicBomb>(hero.Abilities.EquippedAbilities[2]);
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// Cast from the third slot on the mob: the infection hurts it and the virus sits on it.
		Cast(drone, 2);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.True(drone.GetHealth() < health);
		Assert.NotNull(drone.GetComponent<EFFECT_HackerLogicBomb>());
		NoProblems();
	}

	[Fact]
	public void TheHackersSystemShockRidesOnItsShots()
	{
		StartTitle();
		PlayerCharacter hero = NewHacker();
		// A point in the second tree's System Shock: a passive, learnt but not slotted.
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree1/AbilityIcon0 OnPointerClick Left"));
		Assert.Equal(1, hero.Abilities.SpentPoints());
		Assert.DoesNotContain(hero.Abilities.EquippedAbilities, a => a is Ability_SystemShock);
		Character hacker = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal(1, hacker.GetComponent<PASSIVE_SystemShock>().abilityLevel);
		Character drone = combat.GetMobArray()[0];

		// The Hacker's shot lays a stack of System Shock on the mob and sharpens the Hacker's aim.
		Shoot(drone);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.NotNull(drone.GetComponent<EFFECT_SystemShock>());
		Assert.Contains(hacker.GetComponents<EFFECT_ModHitChance>(), e => e.internal_name == "Hackuracy");
		NoProblems();
	}
}
