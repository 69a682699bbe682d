/// <summary>
/// Sets the left image and optionally the com image on a target event, using the calling event when
/// no target is assigned.
/// </summary>
public class EventEffect_SetImage : global::EventEffect
{
	public EventClass targetEvent;
	public UnityEngine.GameObject image;
	public bool alsoSetHoloImage;
	public UnityEngine.Sprite holoImage;
	
	public EventEffect_SetImage()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		// This assignment is stored, so later triggers keep using the first caller.
		if( !targetEvent ) targetEvent = caller;
		if( targetEvent )
		{
			if( image ) targetEvent.imageLeft = image;
			if( alsoSetHoloImage ) targetEvent.SetComImage( holoImage );
		}
	}
}
