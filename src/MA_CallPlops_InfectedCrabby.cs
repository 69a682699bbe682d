/*
 * Runs the same summon-to-four routine as the plain crab version, but also hands selection over to
 * a shell ability when it finishes. The ability starts unselectable, so it is chosen only after
 * something else enables it. After summoning, Execute makes the shell selectable and makes this
 * ability unselectable again. Each summoned mob that has a speech bubble shows a question icon in
 * MarchComplete.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MA_CallPlops_InfectedCrabby : MobAbility_Combat
{
	private int tuRange_min = 1;
	
	private int tuRange_max = 50;
	
	public GameObject mobToSummon;
	
	public MA_Shell_InfectedCrabby Ability_Shield;
	
	public override void SetStats()
	{
		_abilityName = "Call Plops";
		_cooldown = 0;
		_animString = "castAttack";
		
		_tuCost = 150;
		
		NotSelectable = true;
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		// Falls back to a shell ability on the same GameObject, because Execute needs it at the
		// end to hand over selection.
		if(!Ability_Shield)
			Ability_Shield = gameObject.GetComponent<MA_Shell_InfectedCrabby>();
		
		CreateMobAbilityMessage(_caster.GetName() + " calls for reinforcements... ", 1.0f);
		yield return new WaitForSeconds(0.4f);
		
		DoAbilityAnimation();
		
		Character newCrab = null;
		
		int numNeeded = 4 - ((CombatManagerScript.GetMobArray().Length) - 1);
		
		for(int x = 0; x < numNeeded; x++)
		{
			if(mobToSummon != null)
			{
				yield return new WaitForSeconds(0.1f);
				
				int _tu = (UnityEngine.Random.Range(tuRange_min, tuRange_max) * 5);
				newCrab = CombatManagerScript.AddMob(mobToSummon, _tu, -1);
				newCrab.gameObject.AddComponent<EFFECT_Summoned>();
				
				//march it
				MarchingOrders _order = newCrab.gameObject.AddComponent<MarchingOrders>();
				_order.endPosition = newCrab.transform.position;
				SetSummonPosition(newCrab);
				_order.startPosition = newCrab.transform.position;
				_order.StartMarch(newCrab, this);
				
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		// This message appears only when the computed count is exactly zero, for example with 5
		// entries in the mob array.
		if(numNeeded == 0)
		{
			CreateMobAbilityMessage("...but none appear! ", 1.0f);
			yield return new WaitForSeconds(0.4f);
		}
			
		
		yield return new WaitForSeconds(0.9f);
		
		Ability_Shield.NotSelectable = false;
		NotSelectable = true;
		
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
	
	/// <summary>
	/// Mobs without a speech bubble get no icon.
	/// </summary>
	public override void MarchComplete(Character marcher)
	{
		if(marcher.SpeechBubble)
		{
			marcher.SpeechBubble.ShowIcon("question");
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
