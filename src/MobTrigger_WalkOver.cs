/*
 * Watches the nav node nearest to this object: Start adds an OnEnter_SendMessage there that calls
 * Trigger with the node. Trigger tags the mob standing on the node, optionally attaching a
 * particle, and when that mob has ifHasTags, DoMove places moveToMob on the node, can lock the mob
 * and destroys the listed components.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class MobTrigger_WalkOver : MonoBehaviour
{

	private OnEnter_SendMessage sm;
	
	public string mobRequiresTag = "";
	public string[] applyMobTags;
	public string[] ifHasTags;
	
	public GameObject onAddTag_attachParticle;
	
	public GameObject moveToMob;
	public Component[] onMove_destroy;
	public bool onMove_lockAi = true;
	
	private Enemy_AI_Explore ai;
	
	public virtual void Start()
	{
		LinkToNearestNavNode();
	}
	
	private void LinkToNearestNavNode() 
	{
		NavNode n = Game.GetMap().FindNearestNodeTo(transform.position);
		if (n)
		{
			sm = n.gameObject.AddComponent<OnEnter_SendMessage>();
			sm.targetObject = this.gameObject;
			sm.message = "Trigger";
			sm.includeNavNode = true;
		}
	}
	
	public virtual void Trigger(NavNode n)
	{
		if (applyMobTags.Length > 0 && n)
		{
			ai = n.GetOccupyingAI();
			if (ai && ai.GetCharacter())
			{
				// A non-empty mobRequiresTag ends the whole call for mobs lacking that tag, so the
				// move check below is skipped as well.
				if (mobRequiresTag != String.Empty && !ai.GetCharacter().HasTag(mobRequiresTag))
					return;
				if (!ai.GetCharacter().HasTags(ifHasTags))
					if (MusicPlayer.GetInstance())
						MusicPlayer.GetInstance().PlayAmbientEffect("event:/env/mission/08/node_touch_1", gameObject);
				foreach (string s in applyMobTags)
					if (!String.IsNullOrEmpty(s) && ai.GetCharacter().AddTag(s))
					{
						if (onAddTag_attachParticle)
						{
							GameObject p = Instantiate(onAddTag_attachParticle, ai.transform.position, Quaternion.identity);
							p.transform.SetParent(ai.transform);
						}
					}
			}
		}
		if (ifHasTags.Length > 0 && n)
		{
			ai = n.GetOccupyingAI();
			if (ai && ai.GetCharacter())
			{
				// DoMove runs once for each entry in applyMobTags while the mob has ifHasTags, so
				// an empty applyMobTags array means no move.
				foreach (string s in applyMobTags)
					if (ai.GetCharacter().HasTags(ifHasTags))
						DoMove(n);
			}
		}
	}
	
	private void DoMove(NavNode n)
	{
		if (moveToMob)
		{
			moveToMob.SetActive(true);
			if (n)
			{
				moveToMob.transform.position = n.transform.position;
				// ai is the field set by Trigger, so the lock depends on Trigger having found the
				// occupying mob.
				if (onMove_lockAi && ai)
				{
					if (MusicPlayer.GetInstance())
						MusicPlayer.GetInstance().PlayAmbientEffect("event:/env/mission/08/node_touch_3", gameObject);
					ai.LockMob();	
				}
			}
			foreach (Component c in onMove_destroy)
				if (c)
					Destroy(c);
		}
	}
}
