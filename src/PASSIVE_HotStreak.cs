using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_HotStreak : Effect {
	/*
	Count Critical hits. On reaching the required amount, acquire a Heat Stack.
	*/
	public int abilityLevel;
	public Ability_HotStreak reference;
	private int stacks;
	private int crits;
	public int crit;
	
	public override void Start () {
		isHidden = true;
		base.Start();
	}
	public override void SM_Init () {
		if (abilityLevel <= 0) return;
		RemoveEffect();
	}
	public override void RemoveEffect () {
		stacks = 0;
		crits = 0;
	}
	public virtual void StackConsumed () {
		// Nothing stops this from going below zero if more stacks are consumed than were gained.
		stacks--;
	}
	public virtual int GetStacks () { return stacks; }
	public override void SM_CriticalDamage (Character c){
		if (abilityLevel <= 0) return;
		//Critical hits add Stacks.
		crits++;
		// With crit at 0 or 1, every critical hit grants a stack.
		if (crits >= crit){
			stacks++;
			crits = 0;
		}
	}
}
