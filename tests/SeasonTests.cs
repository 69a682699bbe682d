// The title's message of the day from the remote-settings stand-in's file, the remote holiday and the holiday override on the title and in the hub.
using System.IO;
using Xunit;

public class SeasonTests : GameTest
{
	public override void Dispose()
	{
		// The service's answer lives in the game's statics.
		Game.REMOTE_MOTD_title = Game.REMOTE_MOTD_message = Game.REMOTE_MOTD_url = Game.REMOTE_Holiday = "none";
		base.Dispose();
	}

	[Fact]
	public void TheTitleShowsTheMessageOfTheDay()
	{
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, RemoteSettings.FileName), "MOTD_title=Patch day\nMOTD_message=New jobs on the board.\nMOTD_url=https://example.org/notes\n");
		StartTitle();
		// The message shows once the title's music and lighting have started.
		string screen = Run("wait 12", "screen");
		Assert.Contains("MOTD_title_text: Patch day", screen);
		Assert.Contains("REMOTE_MOTD_message_text: New jobs on the board.", screen);
		Assert.Contains("REMOTE_MOTD_url_text: https://example.org/notes", screen);
		// A click on the link opens its page (the engine stand-in logs the URL).
		var log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try { Assert.Equal("", Run("send url OnPointerClick")); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("OpenURL: https://example.org/notes", log.ToString());
		NoProblems();
	}

	// The holiday the remote settings name (their answer comes once the title has started) plays its event on arrival in the
	// hub, and the title that the game comes back to shows its room.
	[Fact]
	public void TheRemoteHolidayBringsItsHubEventAndTitleRoom()
	{
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, RemoteSettings.FileName), "Holiday=xmas\n");
		StartTitle();
		NewGameToHub();
		Assert.Contains("text: Season's greetings: xmas on the station.", Run("screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1", "key Escape", "wait 6", "send quitToTitleButton OnPointerClick", "wait 8"));
		Assert.NotNull(UnityEngine.GameObject.Find("TitleRoom_xmas"));
		NoProblems();
	}

	// The override shows the holiday's title room; in the hub its set dressing is up, its event plays once on
	// arrival and its item is the one missions get, placed by the map and taken.
	[Fact]
	public void TheHolidayOverrideDressesTheTitleAndTheHub()
	{
		StartTitle();
		Assert.Equal("", Run("send MainScreen SetHolidayOverride xmas", "wait 1"));
		Assert.Equal("TitleRoom_xmas", UnityEngine.GameObject.Find("MainScreen").GetComponent<MainScreen>().activeRoom.name);
		Assert.Equal("xmas", Game.REMOTE_Holiday);
		NewGameToHub();
		Assert.Contains("text: Season's greetings: xmas on the station.", Run("screen"));
		Assert.True(UnityEngine.GameObject.Find("HolidayDressing_xmas").activeSelf);
		Assert.Equal("HOLIDAY_Item_xmas", Game.GetInstance().seasonalItem.name);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.DoesNotContain("Season's greetings", Run("screen"));
		Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("holidayEvent"));

		// In the first job the map puts the seasonal item on the second room's item locators; one is taken as a
		// faction item is (W, the door's console, A into the room).
		StartFirstMission();
		IntoTheSecondRoom();
		string prop = "HOLIDAY_Item_xmas(Clone)";
		Assert.NotNull(UnityEngine.GameObject.Find(prop));
		Assert.Equal("", Run("send " + prop + " OnMouseDown", "send " + prop + " OnMouseUpAsButton", "wait 1", "send btn_yes OnPointerClick", "wait 1"));
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i.BaseName == SeasonContent.SeasonalItemName(1));
		NoProblems();
	}
}
