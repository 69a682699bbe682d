// The demo mode's job (PlayerInfo.DEBUG_DoPAX puts "PAX_Privateer" on the board): a story job like the first, on its map.
using UnityEngine;

public static class DemoContent
{
	public const string DemoJob = "PAX_Privateer";

	static Mission s_job;

	public static void Register(Mission first)
	{
		if (s_job == null) s_job = StoryContent.Job(first, DemoJob, "Privateer");
		Resources.Register("Prefabs/StaticMissions/" + DemoJob, s_job);
	}
}
