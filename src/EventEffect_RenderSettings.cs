/// <summary>
/// Changes the scene's global render settings when triggered, either restoring the map defaults or
/// applying the values whose `FLAG_` switch is on. Flags that are off leave the current setting as
/// it is, so several of these effects can layer partial changes.
/// </summary>
public class EventEffect_RenderSettings : EventEffect
{
	public bool isActive;
	/// <summary>
	/// When set, every flag and value below is ignored, and the map's default settings are applied
	/// instead.
	/// </summary>
	public bool ResetToDefault;
	public bool FLAG_doAmbientLight;
	public UnityEngine.Color ambientLight;
	public bool FLAG_doFog;
	public bool useFog;
	public bool FLAG_doFogColor;
	public UnityEngine.Color fogColor;
	public bool FLAG_doFogDensity;
	public float fogDensity;
	
	public EventEffect_RenderSettings()
	{
		isActive = true;
		FLAG_doAmbientLight = true;
		// The defaults turn all four changes on, with dark ambient and fog colours and thin fog.
		ambientLight = new global::UnityEngine.Color(0.098f, 0.086f, 0.196f);
		FLAG_doFog = true;
		useFog = true;
		FLAG_doFogColor = true;
		fogColor = new global::UnityEngine.Color(0, 0.031f, 0.125f);
		FLAG_doFogDensity = true;
		fogDensity = 0.001f;
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		// An inactive instance ignores triggers entirely.
		if( isActive ) ApplyRenderSettings();
	}
	
	private void ApplyRenderSettings()
	{
		if( ResetToDefault ) Game.GetMap().ApplyDefaultRenderSettings();
		else
		{
			if( FLAG_doAmbientLight )
			{
				UnityEngine.RenderSettings.ambientLight = ambientLight;
				// When the `Game` flag is set, the plain colour assigned just before is
				// overwritten with a scaled one.
				if( Game.UnityFuckedAmbientIntensity ) UnityEngine.RenderSettings.ambientLight = Game.MultiplyFuckedAmbientIntensityByThis * ambientLight;
			}
			if( FLAG_doFogColor ) UnityEngine.RenderSettings.fogColor = fogColor;
			if( FLAG_doFogDensity ) UnityEngine.RenderSettings.fogDensity = fogDensity;
			// `useFog` only takes effect when `FLAG_doFog` is set.
			if( FLAG_doFog ) UnityEngine.RenderSettings.fog = useFog;
		}
	}

	public virtual void Main(){}
}
