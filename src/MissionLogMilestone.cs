/*
 * Holds one serializable log milestone: a line of text and whether it marks success, failure or an
 * incomplete outcome.
 */
using System;

[Serializable]
public class MissionLogMilestone
{
	public string Text;
	public MissionLogMilestone.MilestoneType Type;
	public MissionLogMilestone(string text, MissionLogMilestone.MilestoneType type)
	{
		Text = text;
		Type = type;
	}
	[Serializable]
	public enum MilestoneType
	{
		Success,
		Failure,
		Incomplete
	}
}
