// The engine's trigger contacts: a collision trap in the mission's start room fires when the explore player walks into it.
using UnityEngine;
using Xunit;

public class TriggerTests : GameTest
{
	TRAP_Gas gas;
	TrapTrigger_TripBeam beam;

	// The first job launched; D, D to the far node past the credit cache and the job's terminal, beside the beam: the
	// trap is still armed.
	void ToTheBeam()
	{
		NewGameToMission();
		gas = Object.FindObjectOfType<TRAP_Gas>();
		beam = Object.FindObjectOfType<TrapTrigger_TripBeam>();
		Assert.True(beam.isActive);
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1"));
		Assert.False(beam.trapControl.isTripped);
		Assert.Equal(Trap.TrapState.Active, gas.State);
	}

	[Fact]
	public void ATripBeamFiresItsTrapWhenThePlayerWalksIntoIt()
	{
		ToTheBeam();

		// W walks through the beam: it trips its trigger control and the gas trap.
		Assert.Equal("", Run("key W", "wait 3"));
		Assert.True(beam.trapControl.isTripped);
		Assert.Equal(Trap.TrapState.Triggered, gas.State);
		NoProblems();
	}

	// A click on the beam within reach disarms it; walking through it then trips nothing.
	[Fact]
	public void ADisarmedTripBeamLetsThePlayerPass()
	{
		ToTheBeam();
		Assert.Equal("", Run("send " + beam.name + " OnMouseDown", "send " + beam.name + " OnMouseUpAsButton", "frames 1"));
		Assert.False(beam.isActive);
		Assert.Equal("", Run("key W", "wait 3"));
		Assert.False(beam.trapControl.isTripped);
		Assert.Equal(Trap.TrapState.Active, gas.State);
		NoProblems();
	}
}
