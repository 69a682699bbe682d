// The hero classes: the new-game screen and the recruit menu offer every class (the Prototype once unlocked), each starting
// with a kit of its own kind that it fights with; a recruit's gear is generated as its class favours.
using UnityEngine;
using Xunit;

public class ClassTests : FightTest
{
	static readonly string[] Offered = { "Soldier", "Hacker", "Void Psyker", "Force Psyker", "Engineer", "Cyberninja", "Smuggler" };

	[Fact]
	public void ANewGameAndTheRecruitMenuOfferEveryClassThePrototypeOnceUnlocked()
	{
		// The new-game screen lists every class but the Prototype, which a new game has not unlocked.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5"));
		string screen = Run("screen");
		foreach (string name in Offered) Assert.Contains(": " + name + "\n", screen);
		Assert.DoesNotContain("classButton_Prototype", screen);

		// A Void Psyker starts with a kit of its own kind (a melee weapon, light armor and shield), all of it in its skills.
		Assert.Equal("", Run("send classButton_VoidPsyker OnPointerClick"));
		Assert.Contains("classTitle: Level 1 Void Psyker", Run("screen"));
		CreateHero();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.VoidPsyker, hero.Class.InternalName);
		Assert.Equal(Item_Weapon.WeaponCategory.Melee, ((Item_Weapon)hero.Inventory.GetWeapon()).Category);
		foreach (InventoryItem gear in new InventoryItem[] { hero.Inventory.GetWeapon(), hero.Inventory.GetArmor(), hero.Inventory.GetShield() })
			Assert.True(hero.Class.CanEquip(gear), gear.Type.ToString());

		// The recruit menu lists the classes not in the party; the Prototype not yet.
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick"));
		screen = Run("screen");
		foreach (string name in Offered)
			if (name == "Void Psyker") Assert.DoesNotContain("classButton_VoidPsyker", screen);
			else Assert.Contains(": " + name + "\n", screen);
		Assert.DoesNotContain("classButton_Prototype", screen);
		NoProblems();

		// Unlocked (no content the start reaches carries the game's unlock event effect: its own call), the menu opened again
		// lists the Prototype; a click on it shows its class.
		Game.GetPlayerInfo().UnlockTheProto();
		Assert.Equal("", Run("send newCharacterButton OnPointerClick"));
		Assert.Contains("classButton_Prototype: Prototype", Run("screen"));
		Assert.Equal("", Run("send classButton_Prototype OnPointerClick"));
		screen = Run("screen");
		Assert.Contains("classTitle: Level 1 Prototype", screen);
		Assert.Contains("recruitButtonText: HIRE PROTOTYPE", screen);
		NoProblems();
	}

	[Fact]
	public void ARecruitOfANewClassIsGeneratedGearOfItsClassKind()
	{
		// At the recruit menu a click on the Cyberninja and on Hire: its gear is generated for it, of the kinds its class's
		// loot favours (a paired melee weapon, light armor and shield), all of it in its skills.
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send classButton_Cyberninja OnPointerClick",
			"send Menu_Recruit/recruitButton OnPointerClick"));
		PlayerCharacter recruit = info.Party.AllCharacters[1];
		Assert.Equal(CharacterClass.ClassName.Cyberninja, recruit.Class.InternalName);
		Item_Weapon weapon = (Item_Weapon)recruit.Inventory.GetWeapon();
		Assert.Equal("Plain", weapon.Manufacturer);
		Assert.Equal(Item_Weapon.WeaponCategory.Melee, weapon.Category);
		Assert.Equal(Item_Weapon.SubTypeCategory.Multishot, weapon.SubType);
		Assert.True(weapon.isMelee);
		Assert.Equal(Item_Armor.ArmorCategory.Lite, ((Item_Armor)recruit.Inventory.GetArmor()).Category);
		Assert.Equal(Item_Shield.ShieldCategory.Lite, ((Item_Shield)recruit.Inventory.GetShield()).Category);
		foreach (InventoryItem gear in new InventoryItem[] { weapon, recruit.Inventory.GetArmor(), recruit.Inventory.GetShield() })
			Assert.True(recruit.Class.CanEquip(gear), gear.Type.ToString());
		NoProblems();
	}

	[Fact]
	public void AVoidPsykerStrikesTheLairsMobWithItsKitsBlade()
	{
		// The default attack of a Void Psyker's melee kit is a strike; its void energy shows on the fight's void meter.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_VoidPsyker OnPointerClick"));
		CreateHero();
		Character fighter = ToTheLairsFight();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Same(fighter.GetComponent<PASSIVE_VoidEnergy>(), GameObject.Find("Void_Widget").GetComponent<VoidMeterScript>().myVoidEnergy);
		Character mob = combat.GetMobArray()[0];
		float health = mob.GetHealth();
		Assert.IsType<Ability_Strike>(fighter.Abilities.EquippedAbilities[5]);
		Shoot(mob);
		WaitForPlayerTurn(combat);
		Assert.True(mob.GetHealth() < health);
		NoProblems();
	}
}
