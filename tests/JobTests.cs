// The board's generated jobs at the progression index where the generator makes them: listed, accepted, played to their objective and paid.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JobTests : StoryGame
{
	static List<Mission> Jobs() { return Menu_MissionSelect.GetInstance().GeneratedMissions; }

	// At the jobs' index, the board opened. Its jobs are rolled from the clock (the board's and each job's seed are
	// the clock's millisecond); a refresh, as skip turn does, rolls it again until it holds what the test looks for.
	List<Mission> OpenBoard(System.Predicate<List<Mission>> holds)
	{
		ToJobsIndex();
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		for (int roll = 0; roll < 20 && !holds(Jobs()); roll++)
			Assert.Equal("", Run("send Menu_MissionSelect WipeBoard"));
		Assert.True(holds(Jobs()));
		return Jobs();
	}

	[Fact]
	public void TheBoardListsGeneratedJobsOfSeveralTypesAndFactionsAlongsideTheStoryJob()
	{
		List<Mission> jobs = OpenBoard(list => list.Exists(m => m.Name == JobContent.CustomTitle)
			&& list.Exists(m => m.AssigningFaction == JobContent.Rival) && list.Exists(m => m.PrimaryObjective is Objective_Interact));
		Assert.Equal(new List<string> { StoryContent.LastJob }, Board());
		var types = new HashSet<MissionObjective.PrimaryObjectiveType>();
		var factions = new HashSet<Faction>();
		foreach (Mission m in jobs)
		{
			types.Add(m.PrimaryObjective.GetObjectiveType());
			factions.Add(m.AssigningFaction);
			Assert.Same(JobContent.Map, m.MapPrefab);
		}
		Assert.True(jobs.Count >= 6, "jobs: " + jobs.Count);
		Assert.Equal(2, types.Count);
		Assert.Equal(2, factions.Count);
		// The Syndicate's retrieve jobs are written by its customizer.
		Assert.Contains(jobs, m => m.Name == JobContent.CustomTitle);
		Assert.DoesNotContain(jobs, m => m.Name == JobContent.CustomTitle && (m.AssigningFaction != HubContent.Faction
			|| m.PrimaryObjective.GetObjectiveType() != MissionObjective.PrimaryObjectiveType.Retrieve));
		// Each has its listing on the board after the story job's.
		string screen = Run("screen");
		Assert.Contains("Name: <color=white>Last Job</color>", screen);
		foreach (Mission m in jobs) Assert.Contains(m.Name + "</color>", screen);
		NoProblems();
	}

	// Beside the job picked, the others are dimmed: one pointed at shows as while browsing, pointed off it dims again.
	[Fact]
	public void AListingPointedAtLightsUpUntilThePointerLeaves()
	{
		OpenBoard(list => list.Count > 0);
		UI_JobListing listing = GameHost.Find("UI_JobListing(Clone)#2").GetComponent<UI_JobListing>();
		Assert.Equal("", Run("send UI_JobListing(Clone) OnPointerClick"));
		Assert.Equal(listing.Board.value_delisted, listing.canvasGroup.alpha);
		Assert.Equal("", Run("point UI_JobListing(Clone)#2"));
		Assert.Equal(listing.Board.value_inspected, listing.canvasGroup.alpha);
		Assert.Equal("", Run("point off"));
		Assert.Equal(listing.Board.value_delisted, listing.canvasGroup.alpha);
		NoProblems();
	}

	[Fact]
	public void TheSkipTurnEntryPaysTheUpkeepForANewBoard()
	{
		// The board's first entry shows the crew's upkeep; its button pays it and rolls a new board from a new seed.
		ToJobsIndex();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal("", Run("send jobBoardButton OnPointerClick", "send UI_SkipTurnListing(Clone) OnPointerClick"));
		int credits = info.Inventory.GetCredits();
		int upkeep = int.Parse(GameObject.Find("upkeepCost").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(upkeep > 0);
		List<Mission> before = new List<Mission>(Jobs());
		Assert.Equal("", Run("send skipTurnBtn OnPointerClick", "wait 1"));
		Assert.Equal(credits - upkeep, info.Inventory.GetCredits());
		Assert.NotEqual(before, Jobs());
		NoProblems();
	}

	[Fact]
	public void ALaterStartContinuingAtTheJobsIndexFindsGeneratedJobs()
	{
		// The save loaded on the title is the game's player before the board is wiped: its jobs are the loaded
		// player's, not the title's fresh player's (whose story has no generated jobs yet).
		ToJobsIndex();
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5", "send jobBoardButton OnPointerClick"));
		Assert.Contains(Jobs(), m => m != null && m.MapPrefab == JobContent.Map);
		NoProblems();
	}

	[Fact]
	public void AcceptingWithNoJobSelectedDoesNothingAndTheBoardsBackButtonClosesIt()
	{
		StartTitle();
		NewGameToHub();
		// No job selected, no accept button shown.
		Assert.Contains("no active object 'acceptButton'", Run("send jobBoardButton OnPointerClick", "send acceptButton OnPointerClick"));
		Assert.Null(Game.GetMission());
		Assert.True(Menu_MissionSelect.GetInstance().missionListPanel.activeSelf);
		// A job picked, then the back button: the board and the job's description go, the hub's buttons work, the board opens again.
		string hub = Run("send UI_JobListing(Clone) OnPointerClick", "send backbutton OnPointerClick", "send mailButton OnPointerClick", "screen");
		Assert.DoesNotContain("Tutorial", hub);
		Assert.Contains("subject_text: Subject : Syndicate Notice", hub);
		Assert.Contains("Name: <color=#76ed39>Tutorial", Run("send closeMailboxButton OnPointerClick", "send jobBoardButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send backbutton OnPointerClick"));
		NoProblems();
	}

	// The board's first generated job that matches accepted and launched; W, W reach the job site's target room
	// through its door.
	Mission LaunchJob(System.Predicate<Mission> match)
	{
		// The board lists the story job first, then the generated ones.
		int n = OpenBoard(list => list.Exists(match)).FindIndex(match) + 2;
		Assert.Equal("", Run("send UI_JobListing(Clone)#" + n + " OnPointerClick", "send acceptButton OnPointerClick", "send StartMissionButton OnPointerClick", "wait 10"));
		Mission mission = Game.GetMission();
		Assert.True(match(mission));
		Assert.Equal("", Run("key W", "wait 3", "key W", "wait 3"));
		Assert.Equal(JobContent.TargetGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
		return mission;
	}

	// Back to the exit door (S, S) and out through the job site's leave event.
	static string Leave()
	{
		return Run("key S", "wait 3", "key S", "wait 3", "send ExitDoor_0 OnMouseDown", "send ExitDoor_0 OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 5", "screen");
	}

	[Fact]
	public void AGeneratedJobIsPlayedToItsObjectiveAndPaysItsCreditsXpAndReputation()
	{
		// The Syndicate's customized retrieve job: its reward package holds the customizer's reputation with it.
		Mission mission = LaunchJob(m => m.Name == JobContent.CustomTitle);
		// The quest item lies in the objective locker the job placed: taken, the objective is done.
		Assert.Contains(JobContent.ItemName, ClickOn("QuestLocker(Clone)"));
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 1"));
		Assert.Equal(Mission.MissionStatus.Passed, mission.Status);

		PlayerInfo info = Game.GetPlayerInfo();
		PlayerCharacter hero = info.Party.GetHero();
		int credits = info.Inventory.GetCredits(), xp = hero.GetCurrentXp(), pay = mission.PrimaryObjective.CredReward;
		int gained = mission.GetRewardXpFor(hero, mission.RewardXP) + mission.GetRewardXpFor(hero, mission.GetBonusXp());
		FactionManager fm = FactionManager.GetInstance();
		Faction assigner = mission.AssigningFaction, target = mission.TargetFaction;
		float assignerRep = fm.GetReputation(assigner), targetRep = fm.GetReputation(target);
		string screen = Leave();
		Assert.Contains("titleText: MISSION COMPLETE", screen);
		Assert.Contains(JobContent.CustomDebrief, screen);
		Assert.Contains("paymentText: " + pay, screen);
		Assert.Contains("xpGainedText: +" + gained + " XP", screen);
		Assert.Contains("reputationText: <color=#d03536>-5 " + target.Name + "</color>\\n<color=#76ed39>+" + JobContent.CustomRep + " " + assigner.Name, screen);
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(credits + pay, info.Inventory.GetCredits());
		Assert.Equal(xp + gained, hero.GetCurrentXp());
		Assert.Equal(assignerRep + JobContent.CustomRep, fm.GetReputation(assigner));
		Assert.Equal(targetRep - 5, fm.GetReputation(target));
		// The info log's Cartel tab shows the target's standing moved, and the debrief's autosave keeps it for a new start's Continue.
		Assert.Same(JobContent.Rival, target);
		string cartel = "ReputationValueText: " + (targetRep - 5) + "\n";
		Assert.Contains(cartel, Standing(2));
		target.Reputation = 0;
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		Assert.Contains(cartel, Standing(2));
		NoProblems();
	}

	[Fact]
	public void AGeneratedHackJobIsDoneAtItsTerminals()
	{
		// The Cartel's: its standing, raised at the debrief, is shown by the info log's Cartel tab.
		var objective = (Objective_Interact)LaunchJob(m => m.PrimaryObjective is Objective_Interact && m.AssigningFaction == JobContent.Rival).PrimaryObjective;
		float rep = JobContent.Rival.Reputation;
		// Each terminal the job picked is hacked by a click in reach.
		for (int i = 0; i < objective._numberToInteractWith; i++)
			Assert.Equal("", Run("send OBJECTIVE_TERMINAL_" + i + "/QuestTerminal(Clone) OnMouseDown", "send OBJECTIVE_TERMINAL_" + i + "/QuestTerminal(Clone) OnMouseUpAsButton", "wait 1"));
		Assert.True(objective.IsComplete());
		Assert.Contains("titleText: MISSION COMPLETE", Leave());
		Assert.Contains("ReputationValueText: " + (rep + 5) + "\n", Run("send Menu_Debrief OnPointerClick", "wait 1") + Standing(2));
		NoProblems();
	}

	// A job's text sets its map location and then a map name made of the assigner's short name and that location.
	[Fact]
	public void AJobsTextSetsItsMapLocationAndAMapNameOfTheShortFactionName()
	{
		Mission m = OpenBoard(list => list.Count > 0)[0];
		MissionTextFormatter.GetInstance().Apply(new TextAsset("{COMMAND}{COM_set_mapLocation<depot>}{COM_set_mapName<aFactionShort mLocation>}{/COMMAND}"
			+ "{BRIEF}Go.{/BRIEF}"), m, 1f);
		Assert.Equal("depot", m.MIS_MapLocation);
		Assert.Equal(m.AssigningFaction.GetDisplayNameShort() + " Depot", m.MIS_MapName);
		NoProblems();
	}

	// A job's brief puts the article for its target item before the word: on a job with no item to retrieve (a terminal
	// to hack) the text is still written.
	[Fact]
	public void AJobsTextWithAnArticleForItsTargetItemIsWrittenOnAJobOfAnotherType()
	{
		Mission m = OpenBoard(list => list.Exists(j => j.PrimaryObjective is Objective_Interact)).Find(j => j.PrimaryObjective is Objective_Interact);
		MissionTextFormatter.GetInstance().Apply(new TextAsset("{BRIEF}Take {articleInsert<targetItem>} look.{/BRIEF}"), m, 1f);
		Assert.Equal("Take a look.", m._description);
		NoProblems();
	}
}
