/*
 * Renames the mission's map to MapName unless it is empty, the constructor's default.
 */
using UnityEngine;
using CnControls;

[System.Serializable]
public class MissionMod_Mod_MapName : MissionMod {

public string MapName;

public MissionMod_Mod_MapName() { MapName = string.Empty; }

public override void ApplyMissionMod(Mission mis)
{
        base.ApplyMissionMod(mis);
        Map map = mission.GetMap();
        if (MapName != string.Empty)
            map.Set_MapName( MapName );
            
}



}
