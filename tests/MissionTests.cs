// A mission from the hub: the job board launches the first job, the mission scene builds its map and the player steps on it.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : GameTest
{
	[Fact]
	public void TheFirstJobStartsAndThePlayerSteps()
	{
		StartTitle();
		NewGameToHub();
		Assert.NotNull(HubControl.GetInstance());

		// After the tutorial the job board lists the first job; picking it and launching with the party loads the mission.
		StartFirstMission();
		Assert.Equal("First Job", Game.GetMission().Name);

		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.False(Game.IsBuildingMap, "the level is built");
		Assert.NotNull(Game.GetMap());
		PlayerControl player = PlayerControl.GetInstance();
		Assert.NotNull(player);
		NavNode start = PlayerControl.GetCurrentNavNode();
		Assert.NotNull(start);
		Assert.Same(Game.GetMap().GetPlayerSpawnNode(), start);

		// W walks one node forward (+z at the start facing).
		Assert.Equal("", Run("key W", "wait 2"));
		NavNode next = PlayerControl.GetCurrentNavNode();
		Assert.NotNull(next);
		Assert.NotSame(start, next);
		Assert.Equal(start.transform.position + new Vector3(0f, 0f, 100f), next.transform.position);
		Assert.Empty(problems);
	}
}
