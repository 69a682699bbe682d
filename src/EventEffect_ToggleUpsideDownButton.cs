/// <summary>
/// Either triggers the map's upside-down switch or sets the explore UI's upside-down button to
/// `setTo`. Each trigger is logged with the map so it can be replayed.
/// </summary>
public class EventEffect_ToggleUpsideDownButton : EventEffect
{
	public bool setTo;
	/// <summary>
	/// Cached on first use, and looked up again while it is still missing.
	/// </summary>
	private UIView_ExploreMode ui;
	public bool setPlayerUpsideDown;
	
	public EventEffect_ToggleUpsideDownButton()
	{
		setTo = true; 
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		if( setPlayerUpsideDown ) Game.GetMap().SM_TriggerUpsideDown();
		else
		{
			if( !ui ) ui = UIView_ExploreMode.GetInstance();
			if( ui ) ui.SetUpsideDownButton( setTo );
		}
	}
	public override void LogTrigger()
	{
		// Records this effect on the map, and does nothing when there is no map.
		if( Game.GetMap() ) Game.GetMap().LogEventEffectTrigger( this );
	}
	public override void TriggerEffectFromSave()
	{
		TriggerEffect( null );
		LogTrigger();
	}
}
