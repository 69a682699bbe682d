/*
 * Shuts down traps around the player when an event fires. It scans every room of the current map,
 * inactive children included, for traps whose category matches disarmType, or any trap when
 * disarmsAllTypes is set, within disarmRadius of the player. With disarmTriggers it also gathers
 * trap triggers in the same radius. Everything is collected first, then traps get SM_ShutDown and
 * triggers SM_Disarmed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventEffect_DisarmTrapType : EventEffect
{
	public Trap.TrapType disarmType = Trap.TrapType.Laser;
	public float disarmRadius = 300;
	public bool disarmsAllTypes = false;
	public bool disarmTriggers = false;
	
	public override void TriggerEffect(EventClass caller)
	{
		Map map = Game.GetMap();
		if(map)
		{
			PlayerControl player = PlayerControl.GetInstance();
			if(!player)
				return;
			
			List<Trap> allDisarmableTraps = new List<Trap>();
			List<TrapTrigger> triggers = new List<TrapTrigger>();
			
			foreach(Room r in map.GetRooms())
			{
					if(r)
					{
						Trap[] traps = r.gameObject.GetComponentsInChildren<Trap>(true);
						foreach(Trap t in traps)
						{
							if(t)
							{
								// disarmsAllTypes overrides the category test, so disarmType is
								// ignored when it is set.
								if(t.Category == disarmType || disarmsAllTypes == true)
								{
									// The radius is inclusive and measured in world units: a trap
									// exactly 300 units away with the default radius is disarmed.
									if(Vector3.Distance(player.transform.position, t.gameObject.transform.position) <= disarmRadius)
										allDisarmableTraps.Add(t);
								}
							}
						}

					if(disarmTriggers == true)
					{
						TrapTrigger[] triggs = r.gameObject.GetComponentsInChildren<TrapTrigger>(true);
						foreach(TrapTrigger t in triggs)
						{
							if(t && Vector3.Distance(player.transform.position, t.gameObject.transform.position) <= disarmRadius) 
							{
								triggers.Add(t);
							}
							
						}
					}
				}
				
				
			}

			foreach(Trap t in allDisarmableTraps)
			{
				if(t)
				{
					t.SM_ShutDown();
				}
			}

			foreach(TrapTrigger t in triggers)
			{
				if(t)
				{
					t.SM_Disarmed();
				}
			}
		}
	}
}
