/*
 * Keeps a random subset of the listed objects, activates that subset, destroys the rest and by
 * default then removes itself. Start runs it at once or after delay seconds through a coroutine;
 * when a mission is loaded the draws are seeded from this object's position, so one placement
 * gives the same outcome each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class MapHelper_RandomActivations : MonoBehaviour
{
	public List<GameObject> objects = new List<GameObject>();
	
	public float delay;
	
	public int min = 1;
	public int max = 5;
	
	public bool activateOnAwake = true;
	
	public bool destroyOnCompletion = true;
	
	private List<GameObject> preserve = new List<GameObject>();
	
	public float seed;

	private IEnumerator SM_DelayActivate()
	{
		yield return new WaitForSeconds(delay);
		SM_Activate();
	}
	
	public virtual void SM_Activate()
	{
		if (Game.GetMission() != null)
		{			
			// The seed is the sum of x, y and z, e.g. (10, 2, -3) gives 9, and it steps by one
			// after each later draw.
			seed = (gameObject.transform.position.y + gameObject.transform.position.x + gameObject.transform.position.z);
			
			Random.seed = (int)this.seed;
		}
		
		if (objects.Count > 0)
		{
			// max is capped at Count-1 because slot 0 is never kept; with 5 objects keepCount
			// falls in min..4.
			if (max >= objects.Count) max = objects.Count - 1;
			if (min < 0) min = 0;
			
			int keepCount = Random.Range(min, max + 1);
			seed += 1;
			Random.seed = (int)this.seed;
			
			int n = 0;
			
			for (int i = 0; i < objects.Count; i++)
			{
				int other = Random.Range(0, objects.Count);
				seed += 1;
				Random.seed = (int)this.seed;
				
				if (objects[other] != null)
				{
					GameObject temp = objects[other];
					objects[other] = objects[i];
					objects[i] = temp;
				}
			}
			
			// Keeps slots 1..keepCount and destroys everything else, including slot 0.
			while (n < keepCount)
			{		
				n++;
				
				if (n < objects.Count && objects[n] != null)
				{
					preserve.Add(objects[n]);
					objects[n] = null;
				}
			}
			
			// Kept objects were nulled out of the list, so this loop destroys only the others.
			foreach (GameObject g in objects)
			{
				if (g)
					Destroy(g);
			}
			
			foreach (GameObject h in preserve)
			{
				if (h)
					h.SetActive(true);
			}
		}
		
		// Destroys only this component, not its GameObject.
		if (destroyOnCompletion) Destroy(this);
	}
	
	public virtual void Start()
	{
		if (activateOnAwake)
		{
			if (delay > 0)
				StartCoroutine(SM_DelayActivate());
			else
				SM_Activate();
		}
	}
}
