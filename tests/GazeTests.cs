// Eye tracking in a fight: the gaze on the mob makes it the gaze target, and the eye-tracking key picks it as the target.
using UnityEngine;
using Xunit;

public class GazeTests : FightTest
{
	public override void Dispose()
	{
		Assert.Equal("", Run("gaze off"));
		base.Dispose();
	}

	[Fact]
	public void AGazeOnTheMobTargetsIt()
	{
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		WaitForPlayerTurn(combat);
		CombatTargeting targeting = combat.GetCombatTargeting();
		Character drone = combat.GetMobArray()[0];
		Assert.NotSame(drone, targeting.mobTarget);

		// Looking away from the mob picks nothing; looking at it (its slot shows left of centre through the battle
		// camera) and pressing the eye-tracking key (Left Control) targets it.
		Assert.Equal("", Run("gaze 1800 100", "key LeftControl", "frames 2"));
		Assert.NotSame(drone, targeting.mobTarget);
		Vector3 onScreen = Tobii.Gaming.TobiiAPI.CurrentUserViewPointCamera.WorldToScreenPoint(drone.transform.position);
		Assert.Equal("", Run("gaze " + (int)onScreen.x + " " + (int)onScreen.y, "frames 2", "key LeftControl", "frames 2"));
		Assert.Same(drone, targeting.mobTarget);
		Assert.True(targeting.GetIsEyeXTargeting());
		NoProblems();
	}
}
