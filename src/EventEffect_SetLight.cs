/// <summary>
/// Applies an intensity and colour to a light. The sentinels -1 and black mean "leave unchanged",
/// so neither value can be applied as such.
/// </summary>
public class EventEffect_SetLight : global::EventEffect
{
	public UnityEngine.Light SetLight;
	public float intensity;
	public UnityEngine.Color color;
	
	public EventEffect_SetLight()
	{
		intensity = -1;
		color = UnityEngine.Color.black;
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		if( SetLight )
		{
			if( intensity > -1 ) SetLight.intensity = intensity;
			if( color != UnityEngine.Color.black ) SetLight.color = color;
		}
	}
}
