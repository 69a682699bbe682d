// The Cyberninja's own ability trees (combo, shadow, storm) in the hub's abilities menu and in a fight: a point learns
// Vanish, which hides the Cyberninja and lights a Combo Point over the lair's mob, and another the Nanite Toxin dart,
// which poisons the mob on each of its turns.
using Xunit;

public class CyberninjaTests : FightTest
{
	[Fact]
	public void TheCyberninjasTreesListItsAbilitiesItsVanishMarksTheMobAndItsToxinPoisonsIt()
	{
		// A Cyberninja (the new-game screen's sixth class).
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Cyberninja OnPointerClick", "send difficultySlider set_value 2"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Cyberninja, hero.Class.InternalName);
		// The menu lists the three trees by name with their abilities, from the first tier to the last.
		string menu = Run("send abilitiesButton OnPointerClick", "screen");
		foreach (string name in new[] { "Combo", "Kougeki", "Takedown", "Shadow", "Vanish", "Nanite Toxin", "Assassinate", "Storm", "Rising Wind",
			"Falling Rain" })
			Assert.Contains("NameText: " + name + "\n", menu);
		// A point in the second tree's Vanish takes the wheel's first slot, one in its Nanite Toxin the second.
		Assert.Equal("", Run("send AbilityTree1/AbilityIcon0 OnPointerClick Left", "send AbilityTree1/AbilityIcon1 OnPointerClick Left"));
		Assert.IsType<Ability_Vanish>(hero.Abilities.EquippedAbilities[0]);
		Assert.IsType<Ability_NaniteToxin>(hero.Abilities.EquippedAbilities[1]);
		Character ninja = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];

		// Vanish: the Cyberninja slips into stealth and the mob gets a Combo Point, the first orb over it lit.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 2"));
		Assert.NotNull(ninja.GetComponent<EFFECT_Stealth>());
		EFFECT_ComboPoint combo = drone.GetComponent<EFFECT_ComboPoint>();
		Assert.Equal(1, combo.GetComboPointsOnTarget(drone));
		Assert.True(combo.comboArray[0].comboOrb.activeSelf);
		Assert.False(combo.comboArray[1].comboOrb.activeSelf);
		WaitForPlayerTurn(combat);

		// The dart flung at the mob poisons it; the fighter waits its turns and the poison eats at the mob on the mob's turns.
		Cast(drone, 1);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		Assert.NotNull(drone.GetComponent<EFFECT_NaniteToxin>());
		float health = drone.GetHealth();
		for (int turn = 0; turn < 3 && drone.GetHealth() >= health; turn++)
		{
			Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			WaitForPlayerTurn(combat);
		}
		Assert.True(drone.GetHealth() < health);
		NoProblems();
	}
}
