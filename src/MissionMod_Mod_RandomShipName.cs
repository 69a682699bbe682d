/*
 * Gives the mission's ship and map the same name from the first enabled option: a specific name,
 * then a random generic, corporate or pirate name.
 */
using UnityEngine;
using CnControls;

[System.Serializable]
public class MissionMod_Mod_RandomShipName : MissionMod {


    public string specificShipName;
    public bool GenericShipName;
    public bool CorpShipName;
    public bool PirateShipName;

/// <summary>
/// Generic naming is on by default, so corporate or pirate flags act only after it is turned off.
/// </summary>
public MissionMod_Mod_RandomShipName() { specificShipName = string.Empty; GenericShipName = true; }

public override void ApplyMissionMod(Mission mis)
{
        base.ApplyMissionMod(mis);
        Map map = mission.GetMap();

        string tempName = string.Empty;

        // With every option empty or off, nothing changes.
        if (specificShipName != string.Empty )
        {
            map.Map_shipName = specificShipName;
            map.Set_MapName( specificShipName);
        }
        else if ( GenericShipName )
        {
            tempName = ShipNameGenerator.GetInstance().GetRandomShipName();
            map.Map_shipName = tempName;
            map.Set_MapName(tempName);
        }
        else if (CorpShipName )
        {
            tempName = ShipNameGenerator.GetInstance().GetRandomCorpShipName();
            map.Map_shipName = tempName;
            map.Set_MapName(tempName);
        }
        else if (PirateShipName)
        {
            tempName = ShipNameGenerator.GetInstance().GetRandomPirateShipName();
            map.Map_shipName = tempName;
            map.Set_MapName(tempName);
        }
            
}



}
