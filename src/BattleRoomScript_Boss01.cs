using System;
using UnityEngine;

/// <summary>
/// Battle room of the first boss: four helpers stand ready off stage, and the boss's pounds
/// (TrashBossDemoParticleController) set their animators off.
/// </summary>
[Serializable]
public class BattleRoomScript_Boss01 : BattleRoomScript
{
	public EnvironmentObjectAnimator_Listener helper1;
	public EnvironmentObjectAnimator_Listener helper2;
	public EnvironmentObjectAnimator_Listener helper3;
	public EnvironmentObjectAnimator_Listener helper4;

	/// <summary>
	/// The current battle room when it is this boss's room, otherwise null.
	/// </summary>
	public new static BattleRoomScript_Boss01 GetInstance()
	{
		return BattleRoomScript.GetInstance() as BattleRoomScript_Boss01;
	}
}
