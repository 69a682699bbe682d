// The level's story arc and the event generator's timed event: the arc's event, placed by the story progression on a free
// node of the first job's level and of the board's generated jobs, met on a job once the crew has heard the regulars at
// Sam's bar, its result kept through a save to its next event on the next job; the generator's event coming after its
// steps; the paid options refused.
using UnityEngine;
using Xunit;

public class StoryArcTests : StoryGame
{
	static int Credits()
	{
		return Game.GetPlayerInfo().Inventory.GetCredits();
	}

	// The board's first easy generated hack job launched (its difficulty arms no traps).
	static void LaunchJob()
	{
		JobSiteTests.Launch(m => m.DifficultyMod < 0);
	}

	// Out through the exit door by the spawn node, past the debrief, to the hub.
	static void Leave()
	{
		Assert.Equal("", Run("send ExitDoor_0 OnMouseDown", "send ExitDoor_0 OnMouseUpAsButton", "wait 1", "send Choice1 OnPointerClick", "wait 5",
			"send Menu_Debrief OnPointerClick", "wait 1"));
	}

	// What the side room's floor event paid on the last tour.
	int floorPay;

	// W, W, S, S, A, A, A, D, D, D: through the job site's nodes (the side room's too) and back to the spawn node; an event met on
	// the way is answered with its first choice. Returns the screen the event showed, the side room's floor event aside.
	string Tour()
	{
		string met = null;
		floorPay = 0;
		foreach (string key in new[] { "W", "W", "S", "S", "A", "A", "A", "D", "D", "D" })
		{
			Assert.Equal("", Run("key " + key, "wait 3"));
			if (!PlayerControl.GetInstance().GetInEvent()) continue;
			string screen = Run("screen");
			Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
			if (screen.Contains(FloorEventContent.EventText)) floorPay += FloorEventContent.TakeAmount;
			else
			{
				Assert.Null(met);
				met = screen;
			}
		}
		return met;
	}

	[Fact]
	public void TheArcsEventIsMetOnAJobAndItsNextEventComesOnTheNextJobAfterASave()
	{
		ToJobsIndex();
		Assert.Equal("", Run("send barButton OnPointerClick", "wait 1", "send Choice1 OnPointerClick", "wait 2", "send hubButton OnPointerClick"));
		LaunchJob();
		Assert.Equal("SAE_Stash_1(Clone)", Object.FindObjectOfType<StoryArcEvent>().name);
		int credits = Credits();
		Assert.True(credits < StoryArcContent.BribeAmount);

		// Met on the tour: the paid option isn't offered; the free one pays and records the arc's result.
		string screen = Tour();
		Assert.Contains(StoryArcContent.FirstText, screen);
		Assert.Contains("choiceText_1: " + StoryArcContent.TakeText, screen);
		Assert.DoesNotContain(StoryArcContent.BribeText, screen);
		Assert.Equal(credits + StoryArcContent.TakeAmount + floorPay, Credits());
		Assert.Equal(new[] { 0 }, Game.GetPlayerInfo().Progression.GetStoryArcResults(StoryArcContent.ArcTitle));

		// Out through the exit door to the hub, then to the title, which saves; Continue loads the save with the arc's result.
		Leave();
		StoryProgression before = Game.GetPlayerInfo().Progression;
		Assert.Equal("", Run("key Escape", "wait 6", "send quitToTitleButton OnPointerClick", "wait 8", "send continueButton OnPointerClick", "wait 5"));
		Assert.NotSame(before, Game.GetPlayerInfo().Progression);
		Assert.Equal(new[] { 0 }, Game.GetPlayerInfo().Progression.GetStoryArcResults(StoryArcContent.ArcTitle));

		// The next job holds the arc's next event; met, its option ends the arc.
		LaunchJob();
		Assert.Equal("SAE_Stash_2(Clone)", Object.FindObjectOfType<StoryArcEvent>().name);
		credits = Credits();
		Assert.Contains(StoryArcContent.NextText, Tour());
		Assert.Equal(credits + StoryArcContent.ClearAmount + floorPay, Credits());
		Assert.Equal(new[] { 0, 0 }, Game.GetPlayerInfo().Progression.GetStoryArcResults(StoryArcContent.ArcTitle));

		// The arc done, the job after holds none of its events.
		Leave();
		LaunchJob();
		Assert.Null(Object.FindObjectOfType<StoryArcEvent>());
		NoProblems();
	}

	// The first job lets random events run: the story progression places the arc's first event on a node of its level.
	[Fact]
	public void TheFirstJobsLevelHoldsTheArcsEvent()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		StoryArcEvent placed = Object.FindObjectOfType<StoryArcEvent>();
		Assert.Equal("SAE_Stash_1(Clone)", placed.name);
		Assert.Contains(placed.GetComponent<EventTrigger_WalkOver>().Node.GetRoom(), Game.GetMap().GetRooms());
		NoProblems();
	}

	[Fact]
	public void TheGeneratorsEventComesAfterItsStepsAndTheArcsEventStaysShutUnheard()
	{
		ToJobsIndex();
		LaunchJob();
		Assert.NotNull(Object.FindObjectOfType<StoryArcEvent>());
		// A tour passes the arc's node without its event (the bar's talk unheard); the twelfth step brings the generator's event.
		Assert.Null(Tour());
		int credits = Credits();
		Assert.True(credits < StoryArcContent.StallAmount);
		Assert.Equal("", Run("key W", "wait 3"));
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		string screen = Run("key W", "wait 3", "screen");
		Assert.Contains(StoryArcContent.CallText, screen);
		Assert.Contains("choiceText_1: " + StoryArcContent.TipText, screen);
		Assert.DoesNotContain(StoryArcContent.StallText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + StoryArcContent.TipAmount, Credits());
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		NoProblems();
	}
}
