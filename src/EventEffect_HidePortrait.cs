/// <summary>
/// Hides the calling event's image, and does nothing when there is no caller.
/// </summary>
public class EventEffect_HidePortrait : global::EventEffect
{
	public override void TriggerEffect( EventClass caller )
	{
		if( caller ) caller.HideImage();
	}
}
