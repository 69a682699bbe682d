/*
 * A stacking damage buff in which each stack adds amount to the target's damage modifier, up to
 * stackMax (ten), and one stack is lost in each late update. When the stacks run out, RefreshCheck
 * decides between removing the effect and stacking again once per remaining duration, after which
 * duration is cleared. Every change first removes the whole previous bonus and then applies
 * amount*stackCount, so the modifier follows the stack count.
 */
using UnityEngine;
using System.Collections;

public class EFFECT_Optimization: Effect {
	int stackCount;
	
	int stackMax;
	public Ability reference;

	public EFFECT_Optimization(){
		stackMax=10;
	}
	
	public override void Start(){
		EFFECT_Optimization that=this;
		isBuff=true;
		that.Refresh();
		base.Start();
	}
	
	void Refresh(){
		display_name = "Optimization " + TextFormatter.IntToNumeral(stackCount);
		display_nameShort = display_name;
      if(stackCount == 1) display_description = "Damage boosted " + Mathf.Round(amount*stackCount*100)+ "%.\n"+ stackCount +" stack. Loses 1 stack each turn. ";
      else display_description = "Damage boosted " + Mathf.Round(amount*stackCount*100) + "%.\n"+ stackCount + " stacks. Loses 1 stack each turn. ";
	}
	
	public virtual void Init (Character tar, Character cas, float amo) {
		amount = amo;
		target = tar;
		caster = cas;
		stackCount=1;
		// Here duration is the number of stacks re-added in SM_EffectLateUpdate when the count
		// hits zero and RefreshCheck passes.
		duration=1;
		target.UpdateDamageMod(amount);
	}
	
	/// <summary>
	/// The full old bonus is removed and the new total applied, so the target holds only amount*stackCount
	/// however often it stacks.
	/// </summary>
	public override void Stack(){
		EFFECT_Optimization that=this;
		target.UpdateDamageMod(-(amount*stackCount));
		stackCount++;
		if(stackCount>stackMax) stackCount=stackMax;
		target.UpdateDamageMod(amount*stackCount);
      that.Refresh();
	}
	
	public override void LoseStack(){
      target.UpdateDamageMod(-(amount*stackCount));
      stackCount--;
      if(stackCount>stackMax) stackCount=stackMax;
		// For example, with an amount of 0.05 and 3 stacks, 0.15 is removed, the count drops to 2,
		// and 0.10 is applied; from 1 stack nothing is reapplied, leaving no bonus.
		if(stackCount<=0) stackCount=0;
		else target.UpdateDamageMod(amount*stackCount);
	}
	
	public override float EffectUpdate () {
		return 0f;
	}
	
	public override void SM_EffectLateUpdate()	{
		EFFECT_Optimization that=this;
		that.LoseStack();
		
      if(stackCount<=0){
			if(!that.RefreshCheck()){
				that.RemoveEffect();
				return;
			}
			else{
				// Stack counts up from zero here, so a duration of 1 brings the effect back at one
				// stack.
				while(duration>0){
					that.Stack();
					duration--;
				}
				duration=0;
			}
		}
		that.Refresh();
	}
	
	public override void RemoveEffect () {
		// Nothing needs to be removed when stackCount is already zero, because LoseStack applied
		// no bonus at that count.
		if(target) target.UpdateDamageMod(-(amount*stackCount));
		Destroy (this);
	}
}
