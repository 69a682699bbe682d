// The start's own commands that stand in for the mouse, the keyboard, the eye tracker and the inspector: drag, key chords,
// gaze and inspector fields set with send (NAME#N: OptionsTests' load menu picks the Nth save slot).
using UnityEngine;
using Xunit;

public class StartCommandTests : GameTest
{
	// An accessory bought at the store (its first wares are accessories) and in the backpack of the hub's character menu.
	PlayerInfo AccessoryInBackpack()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send storeButton OnPointerClick",
			"send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right",
			"send hubButton OnPointerClick", "send characterButton OnPointerClick"));
		return Game.GetPlayerInfo();
	}

	// The accessory dragged onto the armor slot stays in the backpack; onto the accessory slot it is equipped, the old
	// accessory going back to the backpack.
	[Fact]
	public void ABackpackItemDraggedOntoItsSlotIsEquipped()
	{
		PlayerInfo info = AccessoryInBackpack();
		PlayerCharacter hero = info.Party.GetHero();
		InventoryItem old = hero.Inventory.GetAccessory(), bought = Assert.Single(info.Inventory.GetItems());
		const string icon = "Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone)";

		Assert.Equal("", Run("drag " + icon + " Menu_CharacterInventory/Armor"));
		Assert.Same(old, hero.Inventory.GetAccessory());
		Assert.Equal(new[] { bought }, info.Inventory.GetItems());

		Assert.Equal("", Run("drag " + icon + " Menu_CharacterInventory/Accessory", "frames 1"));
		Assert.Same(bought, hero.Inventory.GetAccessory());
		Assert.Equal(new[] { old }, info.Inventory.GetItems());
		Assert.Same(old, Assert.Single(GameObject.Find("Menu_CharacterInventory/BackpackUI/ItemGrid").GetComponentsInChildren<UIItem>()).GetItem());
		NoProblems();
	}

	// Ctrl+Shift+Alt held together on the title resets the graphics prefs.
	[Fact]
	public void TheTitlesKeyChordResetsTheGraphicsPrefs()
	{
		StartTitle();
		Assert.Equal("", Run("send optionsButton OnPointerClick", "send tog_shadows set_isOn false", "key LeftControl+LeftShift"));
		Assert.Equal(0, PlayerPrefs.GetInt("PREF_shadows"));
		Assert.Equal("", Run("key LeftControl+LeftShift+LeftAlt"));
		Assert.Equal(1, PlayerPrefs.GetInt("PREF_shadows"));
		NoProblems();
	}

	// The job board's designer switch, set as the inspector would, rebuilds the board once.
	[Fact]
	public void AnInspectorFieldSetWithSendTakesEffect()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		Menu_MissionSelect board = Menu_MissionSelect.GetInstance();
		Object first = board.JobBoard.GetComponentInChildren<UI_JobListing>();
		Assert.Equal("", Run("send Menu_MissionSelect DEBUG_RefreshRandomMissions true"));
		Assert.False(board.DEBUG_RefreshRandomMissions);
		Assert.True(first == null);
		Assert.NotNull(board.JobBoard.GetComponentInChildren<UI_JobListing>());
		NoProblems();
	}

	// A gaze on the screen puts the eye tracker in use: the controls options show the eye-tracking hotkey.
	[Fact]
	public void AGazeShowsTheEyeTrackingHotkeyInTheOptions()
	{
		StartTitle();
		Assert.False(EyeXCheck.UsingEyeTracking());
		Assert.Contains("eyeXhotkey_text: LeftControl", Run("gaze 400 300", "send optionsButton OnPointerClick", "screen"));
		Assert.True(EyeXCheck.UsingEyeTracking());
		Assert.Equal("", Run("gaze off"));
		Assert.False(EyeXCheck.UsingEyeTracking());
		NoProblems();
	}

	// The screen shows what the devices do: the title lights the keyboard in the interface blue and plays its song;
	// the reset chord's one-shot sound plays, then ends.
	[Fact]
	public void TheScreenShowsTheKeyboardsLightingAndTheSoundsPlaying()
	{
		StartTitle();
		string screen = Run("screen");
		Assert.Contains("\nlighting: #72CAEE\n", screen);
		Assert.Contains("event:/music/mus_other_title_alt", screen.Substring(screen.IndexOf("\nplaying: ")));
		Assert.DoesNotContain("event:/ui/wirecall", screen);

		Assert.Contains("event:/ui/wirecall", Run("key LeftControl+LeftShift+LeftAlt", "screen"));
		screen = Run("wait 3", "screen");
		Assert.DoesNotContain("event:/ui/wirecall", screen);
		Assert.Contains("event:/music/mus_other_title_alt", screen);
		NoProblems();
	}
}
