/*
 * Overrides the mission map's ambient light and fog from inspector values, each group only when
 * its MOD_ flag is set, then reapplies the map's render settings.
 */
using UnityEngine;
using CnControls;

[System.Serializable]
public class MissionMod_ModMap_Atmo : MissionMod {

public bool MOD_AmbientLight; 
public Color ambientLight;
public float ambientIntensity;

public bool MOD_Fog;
public bool useFog;
public Color fogColor;
public float fogDensity;
public float fogStart;


/// <summary>
/// An intensity of -1 or below keeps the map's own ambient intensity.
/// </summary>
public MissionMod_ModMap_Atmo() { ambientIntensity = -1; }

public override void ApplyMissionMod(Mission mis)
{
    base.ApplyMissionMod(mis);
    Map map = mission.GetMap();

    if (MOD_AmbientLight)
    {
        map.mapColor = ambientLight;
        if( !(ambientIntensity <= -1) )
            map.mapAmbientLightIntensity = ambientIntensity;
    }
    
    if (MOD_Fog)
    {
        map.useFog = useFog;
        map.fogColor = fogColor;
        map.fogDensity = fogDensity;
        map.fogStart = fogStart;
    }

    map.ApplyDefaultRenderSettings();
}


}
