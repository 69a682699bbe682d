// The level's alarm from the start: a trip raises it a little, the security console's alarm switch raises it to the
// second level, where its light and the explore view's meter change and reinforcements come through the exit room.
using UnityEngine;
using Xunit;

public class LevelAlarmTests : GameTest
{
	void StartMission()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Assert.Equal(0f, AlarmControl.GetInstance().GetAlarmLevelInternal());
	}

	[Fact]
	public void TheAlarmSwitchBringsReinforcements()
	{
		StartMission();
		Assert.DoesNotContain("alarmText", Run("screen"));
		string screen = Run("send " + AlarmContent.ConsoleName + " OnMouseDown", "send " + AlarmContent.ConsoleName + " OnMouseUpAsButton", "wait 1", "screen");
		Assert.Contains("choiceText_1: " + AlarmContent.AlarmOptionText, screen);
		Assert.Contains("alarmText: ALERT LEVEL : MED", Run("send Choice1 OnPointerClick", "wait 2", "screen"));
		AlarmControl alarm = AlarmControl.GetInstance();
		Assert.Equal(2, alarm.GetAlarmLevelExternal());
		Assert.Equal(alarm.myAlarms[0].alarm2Color, alarm.myAlarms[0].myLights[0].myLight.color);
		Assert.Contains(MobPlacer.GetInstance().mobDataList, m => m.MobTag.Contains("_ALARM_"));
		NoProblems();
	}

	// Walking into the start room's trip beam raises the alarm by a tenth: below the first level, the meter stays hidden.
	[Fact]
	public void ATripRaisesTheAlarmALittle()
	{
		StartMission();
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key W", "wait 3"));
		Assert.True(Object.FindObjectOfType<TrapTrigger_TripBeam>().trapControl.isTripped);
		Assert.Equal(0.1f, AlarmControl.GetInstance().GetAlarmLevelInternal(), 3);
		Assert.Equal(0, AlarmControl.GetInstance().GetAlarmLevelExternal());
		Assert.DoesNotContain("alarmText", Run("screen"));
		Assert.DoesNotContain(MobPlacer.GetInstance().mobDataList, m => m.MobTag.Contains("_ALARM_"));
		NoProblems();
	}
}
