/// <summary>
/// Marks each listed mission as available or unavailable in the player's progression, skipping null
/// entries.
/// </summary>
public class EventEffect_MissionGate : global::EventEffect
{
	public Mission[] TargetMissions;
	public bool DisableTargetMissions;
	
	public EventEffect_MissionGate()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		var storyProgress = Game.GetPlayerInfo().Progression;
		// An empty array only logs a warning, and the loop then does nothing.
		if( TargetMissions.Length <= 0 ) UnityEngine.Debug.LogWarning( "Triggered Mission Gate with no Target Missions!" );
		foreach( Mission mission in TargetMissions )
		{
			if( mission != null )
			{
				// `DisableTargetMissions` chooses the direction for every mission in the array at
				// once.
				if( DisableTargetMissions ) storyProgress.MakeUnavailable( mission );
				else storyProgress.MakeAvailable( mission );
			}
		}
	}
}
