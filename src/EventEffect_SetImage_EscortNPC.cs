/// <summary>
/// Gives the calling event either a com sprite or a left image, and the sprite wins when both are
/// set.
/// </summary>
public class EventEffect_SetImage_EscortNPC : global::EventEffect
{
	public UnityEngine.GameObject image;
	public UnityEngine.Sprite sprite;
	
	public EventEffect_SetImage_EscortNPC()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		if( caller )
		{
			if( image || sprite )
			{
				if( sprite ) caller.comImage = sprite;
				else caller.imageLeft = image;
			}
		}
	}
}
