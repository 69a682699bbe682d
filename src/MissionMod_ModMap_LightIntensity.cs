/*
 * Multiplies every Light under the mission's map by lightIntensity; the default 1 changes nothing.
 */
using UnityEngine;
using CnControls;

[System.Serializable]
public class MissionMod_ModMap_LightIntensity : MissionMod {

public float lightIntensity;

public MissionMod_ModMap_LightIntensity() { lightIntensity = 1; }

public override void ApplyMissionMod(Mission mis)
{
        base.ApplyMissionMod(mis);
        Map map = mission.GetMap();
        Light[] lights = map.GetComponentsInChildren<Light>();
        foreach(Light ui in lights)
        {
            // Repeated application compounds the scaling.
            ui.intensity = ui.intensity * lightIntensity;
        }
}



}
