// The hub's places and menus: the menu hotkeys, the info log's standing, the character overview (rename, portrait,
// dismiss), the stash and its tabs.
using System.IO;
using UnityEngine;
using Xunit;

public class HubPlacesTests : GameTest
{
	[Fact]
	public void TheInfoLogShowsTheStandingAStimWon()
	{
		NewGame();
		BuyStim();
		Assert.Equal("", Run("send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "send closeMenusButton OnPointerClick"));
		// J opens the info log on the faction's tab; a click on it shows the standing.
		Assert.Contains("factionName: Syndicate", Run("key J", "wait 1", "screen"));
		string screen = Run("send FactionTab0/tabButton OnPointerClick", "screen");
		Assert.Contains("FactionNameText: Syndicate", screen);
		Assert.Contains("ReputationValueText: 10", screen);
		// Its codex lists the faction's dossier, its entries not yet found.
		Assert.Contains("titleText: <color=grey>Undiscovered : ? ? ? ?</color>", screen);
		NoProblems();
	}

	// A PNG file's start: its signature and header chunk with the picture's size.
	static byte[] Png(int width, int height)
	{
		var png = new byte[33];
		new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
		png[16] = (byte)(width >> 24); png[17] = (byte)(width >> 16); png[18] = (byte)(width >> 8); png[19] = (byte)width;
		png[20] = (byte)(height >> 24); png[21] = (byte)(height >> 16); png[22] = (byte)(height >> 8); png[23] = (byte)height;
		return png;
	}

	[Fact]
	public void ARecruitIsRenamedGivenAPortraitThatIsResetAndDismissed()
	{
		PlayerInfo info = NewGame();
		Directory.CreateDirectory(Path.Combine(data, "Images"));
		File.WriteAllBytes(Path.Combine(data, "Images", "ace.png"), Png(1024, 1024));
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send Menu_Recruit/recruitButton OnPointerClick",
			"send hubButton OnPointerClick", "wait 3"));
		PlayerCharacter recruit = info.Party.AllCharacters[1];

		// The overview on the recruit: its image panel renames it and sets its portrait from the data folder's Images/.
		Assert.Equal("", Run("key C", "wait 1", "send nextBtn OnPointerClick"));
		Assert.Same(recruit, info.Party.GetActiveCharacter());
		Assert.Equal("", Run("send editCharacterBtn OnPointerClick", "send renameInput set_text Ace", "send renameButton OnPointerClick"));
		Assert.Equal("Ace", recruit.GetName());
		Assert.Equal("", Run("send img_characterInput set_text ace", "send imageButton OnPointerClick"));
		Assert.Equal("ace", recruit.override_figureSprite);
		Assert.Equal(1024f, recruit.o_fig.rect.width);
		// resetImagesButton puts back the class's own picture.
		Assert.Equal("", Run("send resetImagesButton OnPointerClick"));
		Assert.Equal("", recruit.override_figureSprite);
		Assert.Null(recruit.o_fig);

		// Dismissed with the confirm: gone from the party, the overview on the hero.
		Assert.Contains("Dismiss Ace from the team?", Run("send fireCharacterBtn OnPointerClick", "screen"));
		Assert.Equal("", Run("send confirmFireButton OnPointerClick"));
		Assert.Equal(new[] { info.Party.GetHero() }, info.Party.AllCharacters);
		Assert.Null(GameObject.Find("fireCharacterPanel"));
		NoProblems();
	}

	[Fact]
	public void TheOverviewRefusesAnEmptyNameAMissingPortraitAndOneOfTheWrongSize()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		string name = hero.GetName();
		Assert.Equal("", Run("key C", "wait 1", "send editCharacterBtn OnPointerClick", "send renameButton OnPointerClick"));
		Assert.Equal(name, hero.GetName());
		Assert.Contains("img_failText: Could not rename " + name + " - please enter a valid name.", Run("screen"));
		Assert.Equal("", Run("send img_characterInput set_text nosuch", "send imageButton OnPointerClick"));
		Assert.Equal("", hero.override_figureSprite);
		Assert.Contains("img_failText: No file found at path: " + Application.persistentDataPath + "/Images/nosuch.png", Run("screen"));

		// A portrait of the right size taken, then one too small refused (the engine can't cut a 1024 x 1024 sprite
		// from it): the hero keeps the first, through a save and a later start's Continue.
		Directory.CreateDirectory(Path.Combine(data, "Images"));
		File.WriteAllBytes(Path.Combine(data, "Images", "ace.png"), Png(1024, 1024));
		File.WriteAllBytes(Path.Combine(data, "Images", "small.png"), Png(512, 512));
		Assert.Equal("", Run("send img_characterInput set_text ace", "send imageButton OnPointerClick",
			"send img_characterInput set_text small", "send imageButton OnPointerClick"));
		Assert.Contains("img_failText: Incorrect dimensions on image small", Run("screen"));
		Assert.Contains("Could not create sprite", Assert.Single(problems));
		problems.Clear();
		Assert.Equal("ace", hero.override_figureSprite);
		Assert.Equal(1024f, hero.o_fig.rect.width);
		Assert.Equal("", Run("send closeMenusButton OnPointerClick", "send hubButton OnPointerClick"));
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		Assert.Equal("ace", Game.GetPlayerInfo().Party.GetHero().override_figureSprite);
		NoProblems();
	}

	// In the hub's saves the stash keeps what each of its tabs holds; Continue loads it back.
	[Fact]
	public void AnItemGoesToTheStashsSecondTabIsKeptThroughASaveAndComesBack()
	{
		PlayerInfo info = NewGame();
		BuyStim();
		Assert.Equal("", Run("send stashButton OnPointerClick", "send StashButton1 OnPointerClick",
			"send StashMenu/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.Equal("Stim", Assert.Single(info.Stash._inventoryItemsA).BaseName);
		Assert.Contains("CapacityText: 01/32", Run("screen"));
		// The first tab holds nothing.
		Assert.Contains("CapacityText: 00/32", Run("send StashButton0 OnPointerClick", "screen"));
		Assert.Null(GameObject.Find("StashMenu/UIBackpackStash/ItemGrid/BackpackIcon(Clone)"));

		Assert.Equal("", Run("send medbayButton OnPointerClick"));
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		info = Game.GetPlayerInfo();
		// The save keeps an item's shown name and its class.
		Assert.Equal("Stim", Assert.IsType<Item_ApplySyndrome>(Assert.Single(info.Stash._inventoryItemsA)).DisplayName);
		Assert.Equal("", Run("send stashButton OnPointerClick", "send StashButton1 OnPointerClick",
			"send StashMenu/UIBackpackStash/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Stash.GetAllItems());
		Assert.Equal("Stim", Assert.Single(info.Inventory.GetItems()).DisplayName);
		NoProblems();
	}

	[Fact]
	public void CAndIOpenTheCharacterMenusAndTheStoreKeepsEscapeToItself()
	{
		StartTitle();
		// On the new-game screen the hub's keys are off.
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Engineer OnPointerClick", "key C", "wait 1", "key Escape", "wait 1"));
		Assert.Null(GameObject.Find("Menu_CharacterOverview"));
		Assert.Null(GameObject.Find("quitToTitleButton"));
		CreateHero();
		Assert.Equal("", Run("key C", "wait 1"));
		Assert.NotNull(GameObject.Find("Menu_CharacterOverview"));
		Assert.NotNull(GameObject.Find("CharacterSelector"));
		Assert.Equal("", Run("key C", "wait 1"));
		Assert.Null(GameObject.Find("Menu_CharacterOverview"));
		Assert.Equal("", Run("key I", "wait 1"));
		Assert.NotNull(GameObject.Find("Menu_CharacterInventory"));
		Assert.Equal("", Run("key I", "wait 1"));
		Assert.Null(GameObject.Find("Menu_CharacterInventory"));

		// In the store the hub's keys are off: Escape opens no escape menu, C no overview.
		Assert.Equal("", Run("send storeButton OnPointerClick", "key Escape", "wait 1", "key C", "wait 1"));
		Assert.Null(GameObject.Find("quitToTitleButton"));
		Assert.Null(GameObject.Find("Menu_CharacterOverview"));
		// Back in the hub they work again.
		Assert.Equal("", Run("send hubButton OnPointerClick", "key Escape", "wait 1"));
		Assert.NotNull(GameObject.Find("quitToTitleButton"));
		NoProblems();
	}

	// The first visit to the bar plays the crew's talk; once it closes, the barkeeper is there. The talk is heard once.
	[Fact]
	public void AConversationPlaysOnEnteringTheBarThenTheBarkeeperServes()
	{
		PlayerInfo info = NewGame();
		string screen = Run("send barButton OnPointerClick", "wait 1", "screen");
		Assert.Contains(HubPlaces.BarText, screen);
		Assert.Contains(HubPlaces.SpaText, screen);
		Assert.Contains(HubPlaces.BarTalkText + "\\n" + info.Party.GetHero().GetName() + " : " + HubPlaces.BarTalkLine, screen);
		Assert.DoesNotContain(HubPlaces.BarkeeperLine, screen);

		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
		screen = Run("screen");
		Assert.Contains(HubPlaces.BarkeeperLine, screen);
		Assert.DoesNotContain(HubPlaces.BarTalkLine, screen);
		Assert.Equal(1, info.Progression.GetKey(HubPlaces.BarTalkKey));

		// A regular at the bar talks whenever she is clicked.
		Assert.Contains(HubPlaces.PatronText, Run("send patronButton OnPointerClick", "wait 1", "screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
		Assert.Contains(HubPlaces.BarkeeperLine, Run("screen"));

		// Back to the hub the bar closes; the next visit goes straight to the barkeeper.
		Assert.DoesNotContain(HubPlaces.BarText, Run("send hubButton OnPointerClick", "screen"));
		screen = Run("send barButton OnPointerClick", "wait 1", "screen");
		Assert.Contains(HubPlaces.BarkeeperLine, screen);
		Assert.DoesNotContain(HubPlaces.BarTalkText, screen);
		NoProblems();
	}
}
