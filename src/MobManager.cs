/*
 * Keeps the scene's registered exploring mobs and nanite swarm traps, and passes calls on to them:
 * per-tick updates, priming, destruction, player checks and minimap reveals. The lists may hold
 * destroyed objects, so each loop tests an entry with Unity's null check before using it. Only
 * primed mobs run their routine, and UpdateFastMobs repeats that for mobs flagged fast. One
 * instance is found lazily through GetInstance, and Init separately caches Main and CombatManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobManager : MonoBehaviour
{	
	public Main MainScript;
	private PlayerControl PlayerScript;
	private CombatManager CombatManagerScript;
	
	public GameObject potentialMobMarkerPrefab;
	
	public Room[] roomArray;
	
	/// <summary>
	/// -1 sets every bit, so all layers are included by default; the mask is given to each mob as
	/// it is added.
	/// </summary>
	public LayerMask roomLayerRay = -1;
	
	public List<Enemy_AI_Explore> mobList = new List<Enemy_AI_Explore>();
	
	public List<TRAP_NaniteSwarm> swarmList = new List<TRAP_NaniteSwarm>();
	
	private static MobManager _instance;
	
	public virtual void  CheckForPlayer ()
	{
		foreach(Enemy_AI_Explore mob in GetMobList())
		{
			if(mob)
			{
				mob.CheckForPlayer();
			}
		}
	}
	
	public virtual int GetMobCount ()
	{
		var count = 0;
		foreach(Enemy_AI_Explore mob in GetMobList())
		{
			if(mob) count++;
		}
		return count;
	}
	
	public virtual List<Enemy_AI_Explore> GetMobList ()
	{
		return mobList;
	}
	
	
	// GENERAL STUFF
	public virtual void  AddMob ( Enemy_AI_Explore mob  )
	{
		// A duplicate add is ignored, so SetRoomLayerMask and Init run once per mob.
		if(!mobList.Contains(mob))
		{
			mobList.Add(mob);
			mob.SetRoomLayerMask(roomLayerRay);
			mob.Init();
		}
	}
	
	public virtual void  AddSwarm ( TRAP_NaniteSwarm swarm  )
	{
		if(!swarmList.Contains(swarm))
		{
			swarmList.Add(swarm);
		}
	}

	
	public virtual void UpdateMobs ( Room playerRoom  )    
	{
		var primed = true;
		if(mobList != null && mobList.Count > 0)
		{
			// Walking from the end keeps the loop valid if a routine removes its own entry from
			// the list.
			for(var i = mobList.Count - 1; i >= 0; i-- )
			{
				if(mobList[i])
				if(mobList[i].GetPrimed() == primed)
				{
					mobList[i].DoRoutine();
				}
			}
		}
		
		if(swarmList != null && swarmList.Count > 0)
		{
			for(var i = swarmList.Count - 1; i >= 0; i-- )
			{
				if(swarmList[i])
				{
					swarmList[i].DoUpdate();
				}
			}
		}
	}
	
	public virtual void  UpdateFastMobs ()
	{
		var primed = true;
		for(var i = mobList.Count - 1; i >= 0; i-- )
		{
			Enemy_AI_Explore a = mobList[i];
			if(a != null)
			if(a.IsFast)
			if(a.GetPrimed() == primed)
			{
				a.DoRoutine();
			}
		}
	}
	
	public virtual void  DestructAll ()
	{
		foreach(Enemy_AI_Explore a in mobList)
		{
			if(a)
			{
				a.Destruct();
			}
		}
		// Only mobList is emptied; swarmList is left as it is.
		mobList.Clear();
	}
	
	public virtual void  PrimeAll ()
	{
		foreach(Enemy_AI_Explore a in mobList)
		{
			if(a)
			{
				a.Prime();
			}
		}
	}
	
	public virtual void  RevealAllMobs ()
	{
		foreach(Enemy_AI_Explore a in mobList)
		{
			if(a)
			{
				a.RevealOnMiniMap();
			}
		}
	}
    
    // add potential marker to potential mob locations
    public virtual void RevealPossibleMobs(int deviation)
    {
    	// A percent of 1.0 lets every inactive mob count toward the reveal.
    	RevealPossibleMobs(deviation, 1.0f);
    }
    
    public virtual void RevealPossibleMobs(int deviation, float percent)
    {
    	if(mobList.Count == 0) return;
    	
    	GameObject m = null;
        NavNode n = null;
        Map map = Game.GetMap();
        MiniMap minimap = MiniMap.GetInstance();

        // The count is truncated and then raised to at least 1; for example, 7 mobs at 0.5 gives
        // (int)3.5 = 3.
        int percentDetectAmount = (int)(mobList.Count * percent);
        if(percentDetectAmount < 1) percentDetectAmount = 1;
        var detected = 0;
        foreach(Enemy_AI_Explore mob in mobList)
        {
        	if(mob)
        	{
				if(!mob.GetActive())
				{
					if(detected >= percentDetectAmount) continue;
					// The count goes up before the room check, so an inactive mob in a discovered
					// room still uses a slot.
					detected ++;
	            	n = map.FindNearestNodeTo(mob.transform.position);
		            if(n)
		            if(!n.GetRoom().IsDiscovered())
		            {
		            	m = GameObject.Instantiate(potentialMobMarkerPrefab, mob.transform.position, Quaternion.identity);
		                minimap.AddTile(m);
		                mob.potentialMobMarker = m;
		                if(deviation > 0)
		                {
			                // now generate a random location within the deviation range
			                var randomPos = new Vector3(0,0,0);
			                
			                randomPos = mob.transform.position;
			                // Integer Random.Range excludes the max, so each axis shifts by
			                // -deviation to +deviation inclusive; deviation 2 gives -2 to 2.
			                randomPos.z += UnityEngine.Random.Range(-deviation, deviation+1);
			                randomPos.x += UnityEngine.Random.Range(-deviation, deviation+1);
			                
			                n = map.FindNearestNodeTo(randomPos);
			                m.transform.position = n.transform.position;
			                // The marker moves to the node nearest the offset point; if that
			                // node's room is already discovered, the marker is destroyed and this
			                // mob is skipped.
			                if(n.GetRoom().IsDiscovered())
			                {
			                	GameObject.Destroy(m);
			                	continue;
			                }
		                }
		                
		                // The marker listens on the room it ended up in, which is the mob's own
		                // room when deviation is 0.
		                n.GetRoom().AddDiscoverListener(m);
		            }
				}
        	}
        }
    }
	
	public virtual void  Init ()
	{
		MainScript = GameObject.Find("Main").GetComponent<Main>();
		CombatManagerScript = CombatManager.GetInstance();
	}
	
	
	public static MobManager GetInstance ()
	{
        // Cached after the first successful search; when none is found, an error is logged and
        // null is returned.
        if(_instance == null)
        {
            _instance = (MobManager)FindObjectOfType(typeof(MobManager));
            
            if(_instance == null)
                Debug.LogError("MobManager.GetInstance(): No MobManager component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
	}
}
