// The Smuggler's own abilities in a fight: Coin Toss, learnt in the hub's abilities menu (the first tree's first ability)
// and slotted on the wheel, shoots the lair's mob for a credit and tosses the coin, whose landing decides the rest of the
// turn: heads a second hit, tails Bad Luck on the mob.
using UnityEngine;
using Xunit;

public class SmugglerTests : FightTest
{
	[Fact]
	public void TheCoinTossCostsACreditAndItsLandingEndsTheTurn()
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Smuggler OnPointerClick"));
		CreateHero();
		PlayerInfo info = Game.GetPlayerInfo();
		PlayerCharacter hero = info.Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Smuggler, hero.Class.InternalName);
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon0 OnPointerClick Left", "drag AbilityTree0/AbilityIcon0 AbilitySlot1"));
		Assert.IsType<Ability_CoinToss>(hero.Abilities.EquippedAbilities[1]);
		ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();
		int credits = info.Inventory.GetCredits();

		// Tossed from the wheel's second slot: a credit is spent, the coin flips and lands, and the turn ends with it.
		Cast(drone, 1);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.NotEmpty(Object.FindObjectsOfType<CoinTossController>());
		// The turn ends once it has landed (heads may finish the mob off, and the fight with it).
		for (int i = 0; i < 600 && combat.InCombat && combat.GetCombatTargeting().GetState() != "targeting"; i++) GameHost.Frames(1);
		Assert.True(!combat.InCombat || combat.GetCombatTargeting().GetState() == "targeting");
		Assert.Empty(Object.FindObjectsOfType<CoinTossController>());
		Assert.Equal(credits - 1, info.Inventory.GetCredits());
		bool tails = drone && System.Array.Exists(drone.GetComponents<Effect>(), e => e.internal_name == "SMUGGLER_BADLUCK");
		Assert.True(tails || !drone || drone.GetHealth() < health);
		NoProblems();
	}

	[Fact]
	public void BuddyShieldCutsAHitOnTheSmugglerAndSplitsTheRestWithTheBuddy()
	{
		// A Smuggler with a hired recruit learns Buddy Shield (the second tree's second ability) and, on its turn, hides
		// behind the recruit: a hit of 100 is cut by 10% and split, so the Smuggler takes 45.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Smuggler OnPointerClick"));
		CreateHero();
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send Menu_Recruit/recruitButton OnPointerClick",
			"send hubButton OnPointerClick", "send abilitiesButton OnPointerClick", "send AbilityTree1/AbilityIcon1 OnPointerClick Left"));
		CharacterClass smuggler = Game.GetPlayerInfo().Party.GetHero().Class;
		StartFirstMission();
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		Character hero = WaitForPlayerTurn(combat);
		for (int i = 0; i < 9 && ((PlayerCharacter)hero).Class != smuggler; i++)
		{
			Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			hero = WaitForPlayerTurn(combat);
		}
		Character drone = combat.GetMobArray()[0];
		Cast(drone, 0);
		Assert.Equal("", Run("wait 2"));
		Assert.NotNull(hero.GetComponent<EFFECT_BuddyShield>());
		float health = hero.GetHealth();
		hero.StartCoroutine(hero.TakeDamage(drone, 100, false, false, false, true, ElementType.Physical));
		Assert.Equal("", Run("frames 2"));
		Assert.Equal(health - 45, hero.GetHealth());
		NoProblems();
	}
}
