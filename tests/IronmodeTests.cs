// Ironmode: a new game with the ironmode toggle on keeps its one save in SaveGame/Ironmode.sc, and under its permadeath a hero
// felled in a lost fight is gone for good.
using System.IO;
using UnityEngine;
using Xunit;

public class IronmodeTests : FightTest
{
	[Fact]
	public void AHeroFelledUnderPermadeathIsGoneForGood()
	{
		// New game with the ironmode toggle on: ironmode and permadeath set, the new game saved to Ironmode.sc only.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Engineer OnPointerClick", "send difficultySlider set_value 3", "send ironmodeToggle set_isOn true"));
		CreateHero();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.True(info.Settings.Ironmode);
		Assert.True(info.Settings.Permadeath);
		PlayerCharacter hero = info.Party.GetHero();
		string saves = Path.Combine(data, "SaveGame");
		Assert.True(File.Exists(Path.Combine(saves, "Ironmode.sc")), "the new game is saved to Ironmode.sc");
		Assert.False(File.Exists(Path.Combine(saves, "Autosave.sc")), "no autosave in ironmode");
		NoProblems();

		// First mission, on the hardest difficulty: the brute the level placed in the lair is met and the fight starts.
		StartFirstMission();
		ToTheBrute();
		CombatManager combat = CombatManager.GetInstance();
		Assert.True(combat.InCombat);
		Assert.Equal("Brute", combat.GetMobArray()[0].DisplayName);

		// The fighter shoots on each of its turns; the brute's strikes fell it and the fight is lost.
		Character fighter = ShootUntilTheFightEnds(combat);
		Assert.NotNull(fighter);
		Assert.False(combat.InCombat);
		Assert.False(fighter.GetIsAlive());

		// PlayerDeath made the death permanent for the party member the fighter stood for: its class is recorded as
		// permadead and the party no longer has it. With no hero left the ironman game is over: its save is deleted.
		string fallen = hero.Class.InternalName.ToString();
		Assert.True(info.PermadeathCheck(fallen));
		Assert.DoesNotContain(hero, info.Party.AllCharacters);
		Assert.Null(info.Party.GetPartyMember_ByClass(hero.Class.InternalName));
		Assert.Null(info.Party.GetHero());
		Assert.False(File.Exists(Path.Combine(saves, "Ironmode.sc")), "the lost ironman game's save is deleted");
		// The ironman fail screen takes the game back to the title.
		FailScreen fail = FailScreen.GetInstance();
		Assert.NotNull(fail);
		Assert.Equal("", Run("send returnButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Title, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		NoProblems();
	}
}
