/*
 * Base mission modifier: ApplyMissionMod stores the mission for subclasses.
 */
using UnityEngine;
using CnControls;


[System.Serializable]
public class MissionMod : MonoBehaviour {

protected Mission mission;


public MissionMod() {}

public virtual void ApplyMissionMod(Mission mis)
{
    mission = mis;
}
}
