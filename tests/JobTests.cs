// The board's generated jobs at the progression index where the generator makes them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JobTests : StoryGame
{
	[Fact]
	public void TheBoardListsGeneratedJobsOfSeveralTypesAndFactionsAlongsideTheStoryJob()
	{
		ToJobsIndex();
		Assert.Equal("", Run("send Menu_MissionSelect Init"));
		Assert.Equal(new List<string> { StoryContent.LastJob }, Board());
		var types = new HashSet<MissionObjective.PrimaryObjectiveType>();
		var factions = new HashSet<Faction>();
		List<Mission> jobs = Menu_MissionSelect.GetInstance().GeneratedMissions;
		foreach (Mission m in jobs)
		{
			types.Add(m.PrimaryObjective.GetObjectiveType());
			factions.Add(m.AssigningFaction);
			Assert.Same(JobContent.Map, m.MapPrefab);
		}
		Assert.True(jobs.Count >= 6, "jobs: " + jobs.Count);
		Assert.Equal(2, types.Count);
		Assert.Equal(2, factions.Count);
		// Each has its listing on the board after the story job's.
		string screen = Run("screen");
		Assert.Contains("Name: <color=white>Last Job</color>", screen);
		foreach (Mission m in jobs) Assert.Contains(m.Name + "</color>", screen);
		NoProblems();
	}

	[Fact]
	public void AcceptingWithNoJobSelectedDoesNothing()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send Menu_MissionSelect Init", "send Menu_MissionSelect AcceptSelectedMission"));
		Assert.Null(Game.GetMission());
		Assert.True(Menu_MissionSelect.GetInstance().missionListPanel.activeSelf);
		NoProblems();
	}
}
