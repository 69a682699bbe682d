// The Engineer's own abilities in a fight: Bolty, learnt in the hub's abilities menu (the third tree's first ability) and
// slotted on the wheel, is deployed on the lair's mob; he stands in the fight beside the party, punches the mob on his
// turns, and the same slot then heals him for junk.
using UnityEngine;
using Xunit;

public class EngineerTests : FightTest
{
	[Fact]
	public void BoltyIsDeployedPunchesTheMobAndIsHealedForJunk()
	{
		StartTitle();
		NewGameToHub();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree2/AbilityIcon0 OnPointerClick Left", "drag AbilityTree2/AbilityIcon0 AbilitySlot2"));
		Assert.IsType<Ability_Summon_Bolty>(hero.Abilities.EquippedAbilities[2]);
		Character engineer = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// Deployed from the wheel's third slot: Bolty joins the party's side of the fight, a target for the mob.
		Cast(drone, 2);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 1"));
		GameObject boltyObject = GameObject.Find("BB_Players/Bolty");
		Assert.NotNull(boltyObject);
		Character bolty = boltyObject.GetComponent<Character>();
		Assert.True(bolty.isNpc && bolty.NPC_isValidTarget && bolty.GetIsAlive());

		// He takes his turns, punching the mob; the Engineer waits his own out.
		bool punched = false;
		for (int i = 0; i < 3000 && !punched && combat.InCombat; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active == engineer && combat.GetCombatTargeting().GetState() == "targeting")
				Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			else GameHost.Frames(1);
			punched = combat.GetActiveCharacter() == bolty && drone.GetHealth() < health;
		}
		Assert.True(punched);
		NoProblems();

		// On the Engineer's next turn the slot heals Bolty instead: two junk spent, a heal on him for three turns.
		WaitForPlayerTurn(combat);
		PASSIVE_EngineerJunk junk = engineer.GetComponent<PASSIVE_EngineerJunk>();
		int before = junk.GetJunk();
		Assert.Equal("Heal Bolty", hero.Abilities.EquippedAbilities[2].GetName());
		Cast(drone, 2);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal(before - 2, junk.GetJunk());
		EFFECT_Heal heal = bolty.GetComponent<EFFECT_Heal>();
		Assert.NotNull(heal);
		Assert.Equal("Heal Bolty", heal.display_name);
		NoProblems();
	}
}
