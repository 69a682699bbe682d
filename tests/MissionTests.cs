// A mission from the hub: the job board launches the first job, the mission scene builds its map and the player steps on it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> problems = new List<string>();

	public void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		return output.ToString();
	}

	[Fact]
	public void TheFirstJobStartsAndThePlayerSteps()
	{
		GameHost.Start(data);
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) problems.Add(message);
		});
		Assert.Equal("", Run("wait 6", "send MainScreen BTN_NewGame", "wait 5",
			"send Menu_NewGame BTN_CreateCharacter",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_A", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_B", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_C", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_Proceed", "wait 1"));
		Assert.NotNull(HubControl.GetInstance());

		// The job board lists the first job; picking it and launching with the party loads the mission.
		Assert.Equal("", Run("send Menu_MissionSelect Init"));
		Assert.Contains("First Job", Run("screen"));
		Assert.Equal("", Run("send UI_JobListing(Clone) OnClick", "send Menu_MissionSelect AcceptSelectedMission",
			"send uiParty StartMission", "wait 10"));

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
