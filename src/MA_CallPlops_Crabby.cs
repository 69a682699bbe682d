/*
 * Summons copies of a prefab until the mob side holds four. Each copy is placed at the outer edge
 * of its side and then marched back to where it spawned. Execute runs as a coroutine: it shows a
 * message, plays the animation, summons once per open slot with short pauses, then calls Complete.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MA_CallPlops_Crabby : MobAbility_Combat
{
	private int tuRange_min = 1;
	
	private int tuRange_max = 50;
	
	public GameObject mobToSummon;
	
	public override void SetStats()
	{
		_abilityName = "Call Plops";
		_cooldown = 0;
		_animString = "castAttack";
		
		_tuCost = 150;
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " summons reinforcements! ", 1.0f);
		yield return new WaitForSeconds(0.4f);
		
		DoAbilityAnimation();
		
		Character newCrab = null;
		
		// With 2 entries in the mob array, 4 - (2 - 1) = 3 are summoned; with 5 or more the count
		// is zero or negative and the loop is skipped.
		int numNeeded = 4 - ((CombatManagerScript.GetMobArray().Length) - 1);
		
		for(int x = 0; x < numNeeded; x++)
		{
			if(mobToSummon != null)
			{
				yield return new WaitForSeconds(0.1f);
				
				// Integer Random.Range excludes its max, so the roll is 1 to 49 and the starting
				// TU is 5 to 245.
				int _tu = (UnityEngine.Random.Range(tuRange_min, tuRange_max) * 5);
			 	newCrab = CombatManagerScript.AddMob(mobToSummon, _tu, -1);
				newCrab.gameObject.AddComponent<EFFECT_Summoned>();
				
				//march it
				MarchingOrders _order = newCrab.gameObject.AddComponent<MarchingOrders>();
				// The spawn point is saved as the march target before SetSummonPosition moves the
				// mob to the edge, and that edge position then becomes the march start.
				_order.endPosition = newCrab.transform.position;
				SetSummonPosition(newCrab);
				_order.startPosition = newCrab.transform.position;
				_order.StartMarch(newCrab, this);
				
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		yield return new WaitForSeconds(0.9f);
		
		StartCoroutine(Complete(0.1f));
	}
	
	/// <summary>
	/// The sign of the parent's local x picks the edge: positive goes to 1.5, zero or negative to
	/// -1.5.
	/// </summary>
	private void SetSummonPosition(Character target)
	{
		//orient bug at the right or left pos, duh
		if(target.gameObject.transform.parent.transform.localPosition.x > 0)
		{
			float edgeX = 1.5f;
			Vector3 pos = target.gameObject.transform.localPosition;
			pos.x = edgeX;
			target.gameObject.transform.localPosition = pos;
		}
		else
		{
			float edgeX = -1.5f;
			Vector3 pos = target.gameObject.transform.localPosition;
			pos.x = edgeX;
			target.gameObject.transform.localPosition = pos;
		}
	}
	
	public override void DoEyeCharge(int numFlag)
	{
		if(!IsActive) return;
		else
		{
		}
	}
	
	public override void DoEyeShieldEffect()
	{
		if(!IsActive) return;
		else
		{
		}
	}
}
