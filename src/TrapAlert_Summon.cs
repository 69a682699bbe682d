/*
 * On a trap alert in a given room, has the mission summon security there, unless this component is
 * disabled or the mission ignores summon traps.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]

public class TrapAlert_Summon : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual void SM_TrapAlert(Room room)
	{
		if (this.enabled == true && room && !Game.GetMission().FLAG_IgnoreSummonTraps)
		{
			Game.GetMission().SM_SummonSecurity(room);
		}
	}
}
