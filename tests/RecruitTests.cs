// Recruiting at the hub: the medbay's new-character panel hires a recruit, equipped by the item generators, for credits.
using UnityEngine;
using Xunit;

public class RecruitTests : GameTest
{
	// A new game to the hub (300 credits), then the medbay's new-character panel opened.
	PlayerInfo NewGameAtRecruiting(int credits)
	{
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		info.Inventory.SetCredits(credits);
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick"));
		return info;
	}

	[Fact]
	public void HiringARecruitCostsCreditsAndEquipsItFromTheGenerators()
	{
		PlayerInfo info = NewGameAtRecruiting(300);
		PlayerCharacter hero = Assert.Single(info.Party.AllCharacters);
		// A level-1 party: 100 credits base and 50 a level.
		Assert.Contains("recruitCostText: 150", Run("screen"));

		Assert.Equal("", Run("send Menu_Recruit/recruitButton OnPointerClick"));
		Assert.Equal(150, info.Inventory.GetCredits());
		Assert.Equal(2, info.Party.AllCharacters.Count);
		PlayerCharacter recruit = info.Party.AllCharacters[1];
		// The first class not yet in the party, at the party's level, and in the selection.
		Assert.NotSame(hero.Class, recruit.Class);
		Assert.Equal(1, recruit.GetLevel());
		Assert.Contains(recruit, info.Party.SelectedCharacters);
		// The hub tells of the joining.
		Assert.Contains("has joined your team!", Run("wait 3", "screen"));
		// Its gear is generated for its class, by the plain maker: on the easiest difficulty (the new game's here) all uncommon.
		Assert.Equal(0, Game.GetDifficulty());
		Item_Weapon weapon = (Item_Weapon)recruit.Inventory.GetWeapon();
		Assert.Equal(recruit.Class.FavoredWeaponClass, weapon.Category);
		Assert.Equal(recruit.Class.FavoredWeaponSubClass, weapon.SubType);
		Assert.Equal(InventoryItem.RarityCategory.Uncommon, weapon.Rarity);
		Assert.Equal("Plain", weapon.Manufacturer);
		Item_Armor armor = (Item_Armor)recruit.Inventory.GetArmor();
		Assert.Equal(recruit.Class.FavoredArmorClass, armor.Category);
		Assert.Equal(InventoryItem.RarityCategory.Uncommon, armor.Rarity);
		Item_Shield shield = (Item_Shield)recruit.Inventory.GetShield();
		Assert.Equal(recruit.Class.FavoredShieldClass, shield.Category);
		Assert.Equal(InventoryItem.RarityCategory.Uncommon, shield.Rarity);
		NoProblems();
	}

	[Fact]
	public void TheHireButtonIsOffWithoutTheCredits()
	{
		PlayerInfo info = NewGameAtRecruiting(149);
		Assert.Equal("", Run("send Menu_Recruit/recruitButton OnPointerClick"));
		Assert.Equal(149, info.Inventory.GetCredits());
		Assert.Single(info.Party.AllCharacters);
		Assert.Contains("recruitCostText: <color=#d03536>150</color>", Run("screen"));
		NoProblems();
	}
}
