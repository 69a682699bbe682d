// The engine's trigger contacts: a collision trap in the mission's start room fires when the explore player walks into it.
using UnityEngine;
using Xunit;

public class TriggerTests : GameTest
{
	[Fact]
	public void ATripBeamFiresItsTrapWhenThePlayerWalksIntoIt()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		TRAP_Gas gas = Object.FindObjectOfType<TRAP_Gas>();
		TrapTrigger_TripBeam beam = Object.FindObjectOfType<TrapTrigger_TripBeam>();
		Assert.True(beam.isActive);
		Assert.False(beam.trapControl.isTripped);

		// D, D to the far node past the credit cache and the job's terminal: the trap is still armed.
		Assert.Equal("", Run("key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1", "key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1"));
		Assert.Equal(Trap.TrapState.Active, gas.State);

		// W walks through the beam: it trips its trigger control and the gas trap.
		Assert.Equal("", Run("key W", "wait 3"));
		Assert.True(beam.trapControl.isTripped);
		Assert.Equal(Trap.TrapState.Triggered, gas.State);
		NoProblems();
	}
}
