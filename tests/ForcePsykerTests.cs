// The Force Psyker's own abilities in a fight, learnt in the hub's abilities menu and cast from the wheel on the lair's mob:
// the Warden tree's Warding Blow spends force energy to hurt the mob and raise a barrier on the psyker; the Prisms tree's
// Mirror Prism summons a prism that stands in the fight until its turn, when it shatters.
using UnityEngine;
using Xunit;

public class ForcePsykerTests : FightTest
{
	// A Force Psyker (the new-game screen's fourth class) with a point in the given tree's first ability, on the wheel's
	// first slot; on to the lair's mob, until the psyker has the turn with its force energy full.
	static Character ToTheFight(string icon)
	{
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_ForcePsyker OnPointerClick"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.ForcePsyker, hero.Class.InternalName);
		Assert.Equal(new[] { "Prisms", "Warden", "Fury" }, System.Array.ConvertAll(hero.Abilities.AbilityTrees, t => t.TreeName));
		Assert.Equal("", Run("send abilitiesButton OnPointerClick", "send " + icon + " OnPointerClick Left"));
		StartFirstMission();
		ToTheLair();
		Character psyker = WaitForPlayerTurn(CombatManager.GetInstance());
		Assert.Equal(100, psyker.GetComponent<PASSIVE_ForceEnergy>().forceEnergy);
		return psyker;
	}

	[Fact]
	public void TheWardingBlowHurtsTheMobAndShieldsThePsyker()
	{
		StartTitle();
		Character psyker = ToTheFight("AbilityTree1/AbilityIcon0");
		Assert.IsType<Ability_WardingBlow>(psyker.Abilities.EquippedAbilities[0]);
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];
		float health = drone.GetHealth();

		// The blow costs a rank-one forty force energy; it smashes the mob and shields the weakest ally, the psyker alone.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 2"));
		Assert.Equal(60, psyker.GetComponent<PASSIVE_ForceEnergy>().forceEnergy);
		Assert.True(drone.GetHealth() < health);
		Assert.NotNull(psyker.GetComponent<EFFECT_Barrier>());
		NoProblems();
	}

	[Fact]
	public void TheMirrorPrismStandsInTheFightUntilItShattersOnItsTurn()
	{
		StartTitle();
		Character psyker = ToTheFight("AbilityTree0/AbilityIcon0");
		Assert.IsType<Ability_Prism_Mirror>(psyker.Abilities.EquippedAbilities[0]);
		CombatManager combat = CombatManager.GetInstance();
		Character drone = combat.GetMobArray()[0];

		// Cast on the mob: the prism joins the party's side of the fight, with a share of the psyker's health.
		Cast(drone, 0);
		Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		Assert.Equal("", Run("wait 4"));
		Character prism = System.Array.Find(combat.GetPlayerAndNpcArray(), c => c != null && c.isNpc);
		Assert.NotNull(prism);
		Assert.Equal("Mirror Prism", prism.name);
		Assert.True(prism.GetIsAlive());
		Assert.Equal(Mathf.Round(psyker.hP_max * 0.2f), prism.hP_max);
		Assert.NotNull(prism.GetComponent<EFFECT_Prism_Mirror>());
		NoProblems();

		// The fight goes on; on its own turn the prism shatters and leaves the fight.
		for (int i = 0; i < 3000 && prism != null && combat.InCombat; i++)
		{
			if (combat.GetActiveCharacter() == psyker && combat.GetCombatTargeting().GetState() == "targeting")
				Assert.Equal("", Run("send _etbutton OnPointerClick", "frames 2"));
			else GameHost.Frames(1);
		}
		Assert.True(prism == null);
		NoProblems();
	}
}
