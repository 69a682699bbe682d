// The Void Psyker's own abilities in a fight: its first tree's Shadowbolt, learnt in the hub's abilities menu and cast from
// the wheel on the lair's mob, hurts it and gathers the psyker void energy, which its meter shows.
using UnityEngine;
using Xunit;

public class VoidPsykerTests : FightTest
{
	[Fact]
	public void TheShadowboltHurtsTheMobAndGathersVoidEnergy()
	{
		// A Void Psyker (the new-game screen's third class); its three trees list its own abilities, the first tree's
		// first (the Shadowbolt) gets a point and takes the wheel's first slot.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_VoidPsyker OnPointerClick"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.VoidPsyker, hero.Class.InternalName);
		Assert.Equal(new[] { "Void", "Madness", "Hunger" }, System.Array.ConvertAll(hero.Abilities.AbilityTrees, t => t.TreeName));
		Assert.Contains("NameText: Cthulic Invocation", Run("send abilitiesButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.IsType<Ability_VoidBolt>(hero.Abilities.EquippedAbilities[0]);
		Character psyker = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();
		PASSIVE_VoidEnergy energy = psyker.GetComponent<PASSIVE_VoidEnergy>();
		Assert.Equal(0, energy.GetVoidEnergy());

		// The bolt hits the mob and gathers a rank-one bolt's ten points of void energy, which the psyker's meter shows.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 3"));
		Assert.True(drone.GetHealth() < health);
		Assert.Equal(10, energy.GetVoidEnergy());
		Assert.Same(energy, combat.voidMeter.myVoidEnergy);
		NoProblems();
	}
}
