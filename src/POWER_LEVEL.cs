using System;

/// <summary>
/// Room threat steps, on the scale MobPlacer uses: ordinary rooms have threat 1 and boosted rooms
/// 2 or 3.
/// </summary>
[Serializable]
public enum POWER_LEVEL
{
	LOW = 1,
	MEDIUM = 2,
	HIGH = 3
}
