// The music in turn: the title's song, the hub's, the map's explore track, a fight's battle song.
using Xunit;

public class MusicTests : FightTest
{
	static string Playing()
	{
		foreach (string line in Run("screen").Split('\n'))
			if (line.StartsWith("playing:")) return line;
		return "";
	}

	[Fact]
	public void TheMusicFollowsTheTitleTheHubExploringAndAFight()
	{
		StartTitle();
		Assert.Contains("event:/music/mus_other_title_alt", Playing());
		NewGameToHub();
		Assert.Contains("event:/music/mus_hub_dirtyspacejazz", Playing());
		Assert.DoesNotContain("mus_other_title_alt", Playing());
		StartFirstMission();
		Assert.Contains("event:/music/mus_exp_", Playing());
		Assert.DoesNotContain("mus_hub_dirtyspacejazz", Playing());
		ToTheLair();
		Assert.Equal("", Run("wait 3"));
		Assert.Matches("event:/music/mus_battle_0[123]", Playing());
		NoProblems();
	}
}
