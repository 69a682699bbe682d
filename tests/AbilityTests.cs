// Abilities in a fight: a point spent in the hub's abilities menu equips the class's own ability on the wheel; used on
// the lair's mob it applies its effect, which ticks on the mob's turns and expires; the mob's battle AI weighs its
// strike against its poison sting.
using UnityEngine;
using Xunit;

public class AbilityTests : FightTest
{
	// Ends the fighter's turn with the battle inventory's end-turn button and runs until its next turn.
	static void EndTurn(CombatManager combat)
	{
		Assert.Equal("", Run("send BattleInventoryControl ET_EndTurn", "frames 2"));
		WaitForPlayerTurn(combat);
	}

	[Fact]
	public void TheSoldiersGrenadeBurnsTheMobUntilTheBurnExpires()
	{
		// A Soldier (the new-game screen's third class); in the hub its tree's ability gets a point and takes the
		// wheel's first slot.
		StartTitle();
		Assert.Equal("", Run("send MainScreen BTN_NewGame", "wait 5", "send Menu_NewGame setClass 2"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Soldier, hero.Class.InternalName);
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.IsType<Ability_IncendiaryGrenade>(hero.Abilities.EquippedAbilities[0]);
		StartFirstMission();
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// The wheel's first slot thrown at the mob: it is hurt and set burning.
		Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "send AbilityIcon0 ActiveAbility", "key Mouse0", "frames 2"));
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		WaitForPlayerTurn(combat);
		EFFECT_Burn burn = drone.GetComponent<EFFECT_Burn>();
		Assert.NotNull(burn);
		Assert.True(drone.GetHealth() < health);
		NoProblems();

		// On cooldown the grenade is refused: the turn is not spent.
		Assert.Equal("", Run("send " + drone.name + " OnMouseDown", "send AbilityIcon0 ActiveAbility", "key Mouse0", "frames 2"));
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
	public void TheEngineersOvershieldIsRefusedWithoutCharges()
	{
		// The default hero, an Engineer, learns the Overshield in the hub; in the fight it has junk but no charges built
		// from junk gathered with the ability learned, so the wheel's first slot is refused and the turn is not spent.
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.IsType<Ability_Overshield>(Game.GetPlayerInfo().Party.GetHero().Abilities.EquippedAbilities[0]);
		StartFirstMission();
		ToTheLair();
		CombatManager combat = CombatManager.GetInstance();
		Character fighter = WaitForPlayerTurn(combat);
		Assert.True(fighter.GetComponent<PASSIVE_EngineerJunk>().GetJunk() > 0);
		Assert.Equal("", Run("send " + combat.GetMobArray()[0].name + " OnMouseDown", "send AbilityIcon0 ActiveAbility", "key Mouse0", "frames 2"));
		Assert.Equal("targeting", combat.GetCombatTargeting().GetState());
		Assert.Null(fighter.GetComponent<EFFECT_EngineerOvershield>());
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
		Assert.Equal("", Run("send BattleInventoryControl ET_EndTurn", "frames 2"));
		for (int i = 0; i < 6000 && !(struck && stung && poisoned) && hero.GetIsAlive(); i++)
		{
			struck |= strike.IsActive;
			stung |= sting.IsActive;
			poisoned |= hero.GetComponent<MA_EFFECT_DoT>() != null;
			Character active = combat.GetActiveCharacter();
			if (active == hero && combat.GetCombatTargeting().GetState() == "targeting")
				Assert.Equal("", Run("send BattleInventoryControl ET_EndTurn", "frames 2"));
			else GameHost.Frames(1);
		}
		Assert.True(struck);
		Assert.True(stung);
		Assert.True(poisoned);
		NoProblems();
	}
}
